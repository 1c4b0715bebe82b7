/*
 * A child dialog for entering a mass and a factor, in either Add or Edit mode; Edit mode disables
 * the mass box. Setting Mass or Factor writes both the field and its text box. Leaving a box
 * parses its text back into the field, and SetState marks the box as valid or invalid. OK closes
 * with a true result only when both texts parse as numbers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using System.Text.RegularExpressions;

namespace HardwareSetup
{
    public enum MassFactorModeEnum { Add, Edit }

    public partial class HPQ3MassFactor : ChildWindow
    {
        private MassFactorModeEnum m_nMode;
        private int m_nMass = 1;
        private float m_fFactor = 0.5f;

        public HPQ3MassFactor()
        {
            InitializeComponent();
            if (m_nMode == MassFactorModeEnum.Edit)
            {
                txtMass.IsEnabled = false;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            float value;
            // Both texts are parsed only to check them and the parsed value is discarded; if
            // either parse fails, the dialog stays open with no result set.
            if (!float.TryParse(txtMass.Text, out value) || !float.TryParse(txtFactor.Text, out value))
            {
                return;
            }
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public void SetState(Control c, string message, string state)
        {
            if (state == "Invalid")
            {
                // Focus returns whether the control took focus, and that picks the focused or
                // unfocused invalid state.
                if (c.Focus())
                {
                    VisualStateManager.GoToState(c, "InvalidFocused", false);
                }
                else
                {
                    VisualStateManager.GoToState(c, "InvalidUnfocused", false);
                }
                // The control's first visual child is cast to a Grid, and the tooltip is looked up
                // by name inside it, so the control template must have that layout.
                ToolTip tooltip = ((Grid)VisualTreeHelper.GetChild(c, 0)).FindName("validationTooltip") as ToolTip;
                tooltip.DataContext = message;
                tooltip.Template = LayoutRoot.Resources["ValidationToolTipTemplate"] as ControlTemplate;
            }
            else
            {
                VisualStateManager.GoToState(c, "Valid", false);
            }
        }

        public int Mass
        {
            get { return m_nMass; }
            set 
            { 
                m_nMass = value;
                txtMass.Text = Convert.ToString(m_nMass);
            }
        }
        public float Factor
        {
            get { return m_fFactor; }
            set
            { 
                m_fFactor = value;
                txtFactor.Text = Convert.ToString(m_fFactor);
            }
        }
        public MassFactorModeEnum Mode
        {
            get { return m_nMode; }
            set {
                m_nMode = value; 
                // Add mode enables the mass box and Edit mode disables it.
                txtMass.IsEnabled = (m_nMode == MassFactorModeEnum.Add);
            }
        }

        private void txtFactor_LostFocus(object sender, RoutedEventArgs e)
        {
            Regex regex = new Regex(@"[-+]?([0-9]*\.)?[0-9]+");
            bool valid = regex.IsMatch(txtFactor.Text); 
            float value;
            // The factor field keeps its old value when either check fails.
            if(!valid || !float.TryParse(txtFactor.Text, out value))
            {
                SetState(txtFactor, "Please Enter a valid number", "Invalid");
                return;
            }
            m_fFactor = value;
            SetState(txtFactor, "", "Valid");
        }

        private void txtMass_LostFocus(object sender, RoutedEventArgs e)
        {
            // IsMatch succeeds when any digit appears anywhere in the text, so TryParse is what
            // rejects text such as 12a.
            Regex regex = new Regex(@"([0-9])");
            bool valid = regex.IsMatch(txtMass.Text);
            float value;
            if (!valid || !float.TryParse(txtMass.Text, out value))
            {
                SetState(txtMass, "Please Enter a valid number", "Invalid");
                return;
            }
            // The parsed float is rounded half up to an int, so 2.5 becomes 3 and 2.4 becomes 2.
            m_nMass = (int)Math.Floor(value + 0.5f);
            SetState(txtMass, "", "Valid");
        }
    }
}
