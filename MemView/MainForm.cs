/*
 * Shows values read from the static MV2SharedData class in labels and refreshes them on a timer.
 * The constructor builds the controls, picks the first analog channel in each combo box, fills the
 * view once and then starts the timer. Each tick advances a progress counter and calls UpdateView
 * again. The text box sets the refresh period in whole seconds, and a value of zero or less stops
 * it. The hidden Change button opens a dialog and writes the chosen state, and for some states
 * installer fields too, back into MV2SharedData.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CYMENEX.mv2State;

#endregion

namespace MemView
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public class MainForm : Form
    {
        private MainMenu mainMenu1;
        private Label label1;
        private Label lblWatchdogTick;
        private Label label3;
        private Label lblWatchdogTimeout;
        private Label label5;
        private Label lblState;
        private Label label7;
        private Label lblForceReboot;
        private Label label9;
        private Label lblForceKeepalive;
        private Label label11;
        private Label lblDigIOB;
        private Label label13;
        private Label lblDigIOA;
        private Label label15;
        private Label lblInstallerAutopackage;
        private Label label17;
        private TextBox txtUpdateEvery;
        private Label label18;
        private Label label19;
        private Label lblInstallerResult;
        private Label label21;
        private Label lblInstallerFailText;
        private Label lblInstallerFailTextExtra;
        private System.Windows.Forms.Timer mainTimer;
        private MenuItem menuItem1;
        private MenuItem mnuAbout;
        private MenuItem menuItem3;
        private MenuItem mnuExit;
        private ProgressBar progressBar;
        private ComboBox cboAnalogInput;
        private Label lblAnalogInput;
        private ComboBox cboAnalogOutput;
        private Label lblAnalogOutput;
        private Button btnChangeState;
        private Label label2;
        private Label lblExtHardware;
        private IContainer components;
        /// <summary>
        /// Static, so it is shared by every MainForm instance. It starts at 1 and wraps to 0 after
        /// passing the progress bar's Maximum.
        /// </summary>
        private static int _progress = 1;

        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Both indexes must be set before the first UpdateView, because UpdateView uses them
            // to index the analog arrays and an index of -1 would throw.
            cboAnalogInput.SelectedIndex = 0;
            cboAnalogOutput.SelectedIndex = 0;
            UpdateView();
            // The timer starts only after the first UpdateView, so the view is filled at once. The
            // designer interval of 5000 ms matches the text box's initial "5".
            mainTimer.Enabled = true;
        }

        /// <summary>
        /// A function to update the fields on the view.
        /// </summary>
        private void UpdateView()
        {
            // force keep alive
            lblForceKeepalive.Text = MV2SharedData.ForceKeepAlive.ToString();
            // force reboot
            lblForceReboot.Text = MV2SharedData.ForceReboot.ToString();
            // installer auto pkg
            lblInstallerAutopackage.Text = MV2SharedData.InstallerAutoPkg.ToString();
            // result
            string result;
            string faultdetail;
            // The installer result code is returned, and its two texts come back through the out
            // parameters.
            lblInstallerResult.Text = MV2SharedData.GetInstallerResult(out result, out faultdetail).ToString();
            // fault texts
            lblInstallerFailTextExtra.Text = faultdetail;
            lblInstallerFailText.Text = result;
            // state
            string detail;
            lblState.Text = MV2SharedData.GetState(out detail).ToString();
            // The detail is appended only when it is not empty, giving "State: detail".
            if (detail != String.Empty)
                lblState.Text += ": " + detail;
            // watchdog tick
            lblWatchdogTick.Text = MV2SharedData.WatchdogTick.ToString();
            // watchdog timeout
            lblWatchdogTimeout.Text = MV2SharedData.WatchdogTimeout.ToString();
            // digtal IO
            uint[] digIO = MV2SharedData.DigitalIO;
            // This relies on DigitalIO holding at least two elements.
            lblDigIOA.Text = digIO[0].ToString();
            lblDigIOB.Text = digIO[1].ToString();
            // analog input
            float[] vIn = MV2SharedData.AnalogInputs;
            // The combo index picks the channel, so AnalogInputs needs at least 24 elements to
            // match items AI 0 to AI 23.
            lblAnalogInput.Text = FloatText(vIn[cboAnalogInput.SelectedIndex]);
            // analog output
            float[] vOut = MV2SharedData.AnalogOutputs;
            lblAnalogOutput.Text = FloatText(vOut[cboAnalogOutput.SelectedIndex]);
            // external hardware
            lblExtHardware.Text = MV2SharedData.ExternalHardware.ToString();
            // progress
            progressBar.Value = _progress;
        }

        /// <summary>
        /// NaN gives "n/a", positive infinity gives "Over", negative infinity gives "Under", and
        /// any other value uses float.ToString.
        /// </summary>
        private string FloatText(float f)
        {
            string result = "n/a";
            if (!float.IsNaN(f))
            {
                if (float.IsPositiveInfinity(f))
                    result = "Over";
                else 
                if (float.IsNegativeInfinity(f))
                    result = "Under";
                else
                    result = f.ToString();
            }
            return result;
        }

        private void mainTimer_Tick(object sender, EventArgs e)
        {
            // With Maximum 5 the counter goes 2, 3, 4, 5, then 6 exceeds 5 and resets to 0, so the
            // bar cycles through 0 to 5.
            _progress++;
            if (_progress > progressBar.Maximum)
                _progress = 0;
            UpdateView();
        }

        private void txtUpdateEvery_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // protect from empyt textbox and weird values
                string txt = txtUpdateEvery.Text;
                // An empty box leaves the timer as it is, so clearing the field while typing does
                // not stop refreshing.
                if (txt == "")
                    return;
                bool wasEnabled = mainTimer.Enabled;
                // Non-numeric or out-of-range text throws here, before the timer is touched, and
                // the catch below reports it.
                int value = Convert.ToInt32(txt);
                // A value of zero or less stops refreshing.
                mainTimer.Enabled = value > 0;
                if (mainTimer.Enabled)
                {
                    // Seconds are converted to milliseconds, so 5 becomes 5000.
                    mainTimer.Interval = value * 1000;
                    // When refreshing is restarted from a stopped timer, the view is updated at
                    // once instead of after a full interval.
                    if (!wasEnabled)
                        mainTimer_Tick(null, null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not update timer: " + ex.Message);
            }
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Shared Memory Viewer v1.0\r\n(c) CYMENEX 2009", "About Shared Memory Viewer");
        }

        private void btnChangeState_Click(object sender, EventArgs e)
        {
            DlgChangeState form = new DlgChangeState();
            // The dialog opens with its third entry preselected.
            form.cboNewState.SelectedIndex = 2;
            if (form.ShowDialog() == DialogResult.Cancel)
                return;
            // The choice is matched by lowercase substring. The first branch that matches wins,
            // and text matching no branch leaves the state unchanged.
            string newState = form._selectedState.ToLower();
            if (newState.Contains("dormant"))
            {
                MV2SharedData.State = StateMapStates.Dormant;
            }
            else
            if (newState.Contains("launching real-time"))
            {
                MV2SharedData.State = StateMapStates.LaunchingRealTime;
            }
            else
            if (newState.Contains("idle"))
            {
                MV2SharedData.State = StateMapStates.Idle;
            }
            else
            if (newState.Contains("launching install"))
            {
                MV2SharedData.State = StateMapStates.LaunchingInstallAutoPackage;
                // The installer result is cleared to code 0 with empty texts, and auto-package is
                // set to 1.
                MV2SharedData.SetInstallerResult(0, "", "");
                MV2SharedData.InstallerAutoPkg = 1;
            }
            else
// this one needs result string
            if (newState.Contains("install fail"))
            {
                MV2SharedData.State = StateMapStates.InstallActionFailed;
                // A failed install is shown as result code 1 with a fixed message, and
                // auto-package is cleared.
                MV2SharedData.SetInstallerResult(1, "The package is already installed", "");
                MV2SharedData.InstallerAutoPkg = 0;
            }
            else
            if (newState.Contains("install real-time success"))
            {
                // The real-time success case only sets the state, while the installer success
                // below also clears auto-package.
                MV2SharedData.State = StateMapStates.InstallActionSucceeded;
            }
            else
            if (newState.Contains("install installer success"))
            {
                MV2SharedData.State = StateMapStates.InstallActionSucceeded;
                MV2SharedData.InstallerAutoPkg = 0;
            }
            else
            if (newState.Contains("booting"))
            {
                MV2SharedData.State = StateMapStates.RebootInProgress;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.lblWatchdogTick = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblWatchdogTimeout = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblForceReboot = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblForceKeepalive = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblDigIOB = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lblDigIOA = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.lblInstallerAutopackage = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.txtUpdateEvery = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.lblInstallerResult = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.lblInstallerFailText = new System.Windows.Forms.Label();
            this.lblInstallerFailTextExtra = new System.Windows.Forms.Label();
            this.mainTimer = new System.Windows.Forms.Timer();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.cboAnalogInput = new System.Windows.Forms.ComboBox();
            this.lblAnalogInput = new System.Windows.Forms.Label();
            this.cboAnalogOutput = new System.Windows.Forms.ComboBox();
            this.lblAnalogOutput = new System.Windows.Forms.Label();
            this.btnChangeState = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.lblExtHardware = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.mnuAbout);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.MenuItems.Add(this.mnuExit);
            this.menuItem1.Text = "File";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Text = "About ...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // mnuExit
            // 
            this.mnuExit.Text = "Exit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "Watchdog tick";
            // 
            // lblWatchdogTick
            // 
            this.lblWatchdogTick.Location = new System.Drawing.Point(153, 29);
            this.lblWatchdogTick.Name = "lblWatchdogTick";
            this.lblWatchdogTick.Size = new System.Drawing.Size(100, 20);
            this.lblWatchdogTick.Text = "label2";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(124, 20);
            this.label3.Text = "Watchdog Timeout";
            // 
            // lblWatchdogTimeout
            // 
            this.lblWatchdogTimeout.Location = new System.Drawing.Point(153, 49);
            this.lblWatchdogTimeout.Name = "lblWatchdogTimeout";
            this.lblWatchdogTimeout.Size = new System.Drawing.Size(100, 20);
            this.lblWatchdogTimeout.Text = "label4";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(12, 272);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(52, 20);
            this.label5.Text = "State";
            // 
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(153, 272);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(302, 40);
            this.lblState.Text = "label6";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(12, 69);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 20);
            this.label7.Text = "Force reboot";
            // 
            // lblForceReboot
            // 
            this.lblForceReboot.Location = new System.Drawing.Point(153, 69);
            this.lblForceReboot.Name = "lblForceReboot";
            this.lblForceReboot.Size = new System.Drawing.Size(65, 20);
            this.lblForceReboot.Text = "label8";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(12, 89);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(100, 20);
            this.label9.Text = "Force keepalive";
            // 
            // lblForceKeepalive
            // 
            this.lblForceKeepalive.Location = new System.Drawing.Point(153, 89);
            this.lblForceKeepalive.Name = "lblForceKeepalive";
            this.lblForceKeepalive.Size = new System.Drawing.Size(65, 20);
            this.lblForceKeepalive.Text = "label10";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(12, 187);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(148, 20);
            this.label11.Text = "Installer auto-package";
            // 
            // lblDigIOB
            // 
            this.lblDigIOB.Location = new System.Drawing.Point(153, 146);
            this.lblDigIOB.Name = "lblDigIOB";
            this.lblDigIOB.Size = new System.Drawing.Size(100, 20);
            this.lblDigIOB.Text = "label12";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(12, 126);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(100, 20);
            this.label13.Text = "Dig IO A";
            // 
            // lblDigIOA
            // 
            this.lblDigIOA.Location = new System.Drawing.Point(153, 126);
            this.lblDigIOA.Name = "lblDigIOA";
            this.lblDigIOA.Size = new System.Drawing.Size(100, 20);
            this.lblDigIOA.Text = "label14";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(12, 146);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(100, 20);
            this.label15.Text = "Dig IO B";
            // 
            // lblInstallerAutopackage
            // 
            this.lblInstallerAutopackage.Location = new System.Drawing.Point(153, 187);
            this.lblInstallerAutopackage.Name = "lblInstallerAutopackage";
            this.lblInstallerAutopackage.Size = new System.Drawing.Size(100, 20);
            this.lblInstallerAutopackage.Text = "label16";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(239, 52);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(100, 20);
            this.label17.Text = "Update every";
            // 
            // txtUpdateEvery
            // 
            this.txtUpdateEvery.Location = new System.Drawing.Point(325, 52);
            this.txtUpdateEvery.Name = "txtUpdateEvery";
            this.txtUpdateEvery.Size = new System.Drawing.Size(24, 23);
            this.txtUpdateEvery.TabIndex = 17;
            this.txtUpdateEvery.Text = "5";
            this.txtUpdateEvery.TextChanged += new System.EventHandler(this.txtUpdateEvery_TextChanged);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(355, 52);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(68, 20);
            this.label18.Text = "seconds";
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(12, 207);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(100, 20);
            this.label19.Text = "Installer result";
            // 
            // lblInstallerResult
            // 
            this.lblInstallerResult.Location = new System.Drawing.Point(153, 207);
            this.lblInstallerResult.Name = "lblInstallerResult";
            this.lblInstallerResult.Size = new System.Drawing.Size(100, 20);
            this.lblInstallerResult.Text = "label20";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(12, 227);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(114, 20);
            this.label21.Text = "Installer fail text";
            // 
            // lblInstallerFailText
            // 
            this.lblInstallerFailText.Location = new System.Drawing.Point(153, 227);
            this.lblInstallerFailText.Name = "lblInstallerFailText";
            this.lblInstallerFailText.Size = new System.Drawing.Size(271, 20);
            this.lblInstallerFailText.Text = "label22";
            // 
            // lblInstallerFailTextExtra
            // 
            this.lblInstallerFailTextExtra.Location = new System.Drawing.Point(153, 247);
            this.lblInstallerFailTextExtra.Name = "lblInstallerFailTextExtra";
            this.lblInstallerFailTextExtra.Size = new System.Drawing.Size(271, 20);
            this.lblInstallerFailTextExtra.Text = "label23";
            // 
            // mainTimer
            // 
            this.mainTimer.Interval = 5000;
            this.mainTimer.Tick += new System.EventHandler(this.mainTimer_Tick);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(239, 29);
            this.progressBar.Maximum = 5;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(164, 20);
            // 
            // cboAnalogInput
            // 
            this.cboAnalogInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAnalogInput.Items.Add("AI 0");
            this.cboAnalogInput.Items.Add("AI 1");
            this.cboAnalogInput.Items.Add("AI 2");
            this.cboAnalogInput.Items.Add("AI 3");
            this.cboAnalogInput.Items.Add("AI 4");
            this.cboAnalogInput.Items.Add("AI 5");
            this.cboAnalogInput.Items.Add("AI 6");
            this.cboAnalogInput.Items.Add("AI 7");
            this.cboAnalogInput.Items.Add("AI 8");
            this.cboAnalogInput.Items.Add("AI 9");
            this.cboAnalogInput.Items.Add("AI 10");
            this.cboAnalogInput.Items.Add("AI 11");
            this.cboAnalogInput.Items.Add("AI 12");
            this.cboAnalogInput.Items.Add("AI 13");
            this.cboAnalogInput.Items.Add("AI 14");
            this.cboAnalogInput.Items.Add("AI 15");
            this.cboAnalogInput.Items.Add("AI 16");
            this.cboAnalogInput.Items.Add("AI 17");
            this.cboAnalogInput.Items.Add("AI 18");
            this.cboAnalogInput.Items.Add("AI 19");
            this.cboAnalogInput.Items.Add("AI 20");
            this.cboAnalogInput.Items.Add("AI 21");
            this.cboAnalogInput.Items.Add("AI 22");
            this.cboAnalogInput.Items.Add("AI 23");
            this.cboAnalogInput.Location = new System.Drawing.Point(239, 123);
            this.cboAnalogInput.Name = "cboAnalogInput";
            this.cboAnalogInput.Size = new System.Drawing.Size(69, 23);
            this.cboAnalogInput.TabIndex = 36;
            // 
            // lblAnalogInput
            // 
            this.lblAnalogInput.Location = new System.Drawing.Point(314, 126);
            this.lblAnalogInput.Name = "lblAnalogInput";
            this.lblAnalogInput.Size = new System.Drawing.Size(100, 20);
            this.lblAnalogInput.Text = "label2";
            // 
            // cboAnalogOutput
            // 
            this.cboAnalogOutput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAnalogOutput.Items.Add("AO 0");
            this.cboAnalogOutput.Items.Add("AO 1");
            this.cboAnalogOutput.Location = new System.Drawing.Point(239, 152);
            this.cboAnalogOutput.Name = "cboAnalogOutput";
            this.cboAnalogOutput.Size = new System.Drawing.Size(69, 23);
            this.cboAnalogOutput.TabIndex = 38;
            // 
            // lblAnalogOutput
            // 
            this.lblAnalogOutput.Location = new System.Drawing.Point(314, 155);
            this.lblAnalogOutput.Name = "lblAnalogOutput";
            this.lblAnalogOutput.Size = new System.Drawing.Size(100, 20);
            this.lblAnalogOutput.Text = "label2";
            // 
            // btnChangeState
            // 
            this.btnChangeState.Location = new System.Drawing.Point(57, 272);
            this.btnChangeState.Name = "btnChangeState";
            this.btnChangeState.Size = new System.Drawing.Size(55, 20);
            this.btnChangeState.TabIndex = 64;
            this.btnChangeState.Text = "Change";
            this.btnChangeState.Visible = false;
            this.btnChangeState.Click += new System.EventHandler(this.btnChangeState_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(239, 187);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 20);
            this.label2.Text = "Ext H/W";
            // 
            // lblExtHardware
            // 
            this.lblExtHardware.Location = new System.Drawing.Point(314, 187);
            this.lblExtHardware.Name = "lblExtHardware";
            this.lblExtHardware.Size = new System.Drawing.Size(100, 20);
            this.lblExtHardware.Text = "label4";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.lblExtHardware);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnChangeState);
            this.Controls.Add(this.lblAnalogOutput);
            this.Controls.Add(this.cboAnalogOutput);
            this.Controls.Add(this.lblAnalogInput);
            this.Controls.Add(this.cboAnalogInput);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblInstallerFailTextExtra);
            this.Controls.Add(this.lblInstallerFailText);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.lblInstallerResult);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.txtUpdateEvery);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.lblInstallerAutopackage);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.lblDigIOA);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.lblDigIOB);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.lblForceKeepalive);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.lblForceReboot);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblWatchdogTimeout);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblWatchdogTick);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "Shared Memory Viewer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
