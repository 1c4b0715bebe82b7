using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HardwareSetup
{
    public partial class App : Application
    {

        public App()
        {
            // The handlers are attached in the constructor, so they are in place before Startup is
            // raised.
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // RootVisual must be set before the loop, because each parameter is applied by casting
            // it to Page. Keys other than sn, fn and role are ignored.
            this.RootVisual = new Page();

            // The bootstrapper passes init parameters to the application,
            // such as the serial number, friendly name and access role.
            foreach (string strKey in e.InitParams.Keys)
            {
                if (strKey.CompareTo("sn") == 0)
                { // serial number
                    ((Page)this.RootVisual).SerialNumber = e.InitParams[strKey];
                }
                else
                    if (strKey.CompareTo("fn") == 0)
                    { // friendly name
                        ((Page)this.RootVisual).FriendlyName = e.InitParams[strKey];
                    }
                    else
                        if (strKey.CompareTo("role") == 0)
                        { //protected feature access
                            string role = e.InitParams[strKey];
                            char[] access = role.ToCharArray();
                            // Only the third character of role is read, as a single digit from 0
                            // to 9. For example, "ab5" gives level 5, which enables OK but
                            // collapses ProdTab. A role shorter than three characters, or with a
                            // non-digit there, throws.
                            short access_level = short.Parse(access[2].ToString());
                            bool bSetButton = access_level >= 3;
                            ((Page)this.RootVisual).buttOK.IsEnabled = bSetButton;
                            ((Page)this.RootVisual).ProdTab.Visibility = (access_level >= 8) ? Visibility.Visible : Visibility.Collapsed;
                        }
            }
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception
            // to the hosting browser page.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                e.Handled = true;
                // Reporting is queued on the dispatcher, so it runs after this handler has
                // returned. With a debugger attached the exception stays unhandled.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            // Any failure while reporting is swallowed, so this method never throws from the error
            // path.
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes are doubled first, so the backslashes added by later replacements
                // are not doubled again. Double quotes become single quotes, so they cannot end
                // the script string. "\r\n" is replaced before a lone "\n" or "\r", so each line
                // break becomes one \n and not two.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n").Replace("\n", @"\n").Replace("\r", @"\n");

                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
