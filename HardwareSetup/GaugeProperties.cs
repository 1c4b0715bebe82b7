/*
 * Dialog for editing a gauge's analog-input and total-pressure settings. The caller sets HasTurbo
 * and both value properties, then calls Bind. OK closes with DialogResult true and Cancel closes
 * with false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HardwareSetup
{
    public partial class GaugeProperties : ChildWindow
    {
        #region Properties

        private bool bHasTurbo = true;
        public bool HasTurbo
        {
            get { return this.bHasTurbo; }
            set { bHasTurbo = value; }
        }

        private AnalogInputs m_AnalogInputs;
        public AnalogInputs AnalogInputValues
        {
            get { return m_AnalogInputs; }
            // Keeps a new AnalogInputs built from the assigned one, so edits are read back through
            // this getter.
            set 
            {
                m_AnalogInputs = new AnalogInputs(value); 
            }
        }

        private TotalPressure m_TotalPress;
        public TotalPressure TotalPressureValues
        {
            get { return m_TotalPress; }
            set 
            {
                m_TotalPress = new TotalPressure(value);
            }
        }

        #endregion

        #region Methods

        public GaugeProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call once, after the properties are set: each call without turbo removes the entry at
        /// index 4 again, and AnalogInputValues must be assigned because its Log is read.
        /// </summary>
        public void Bind()
        {
            // Hide the turbo option from the menu
            if (!this.bHasTurbo)
                this.cmboCtrlMeth.Items.RemoveAt(4);

            this.LayoutRoot.DataContext = m_AnalogInputs;
            this.cmboCtrlMeth.DataContext = m_TotalPress;
            this.txtCalFactor.DataContext = m_TotalPress;
            // The log checkbox is not data-bound; any nonzero Log shows as checked, and OK stores
            // it back as 1 or 0.
            this.chkLog.IsChecked = m_AnalogInputs.Log != 0;
        }

        #endregion

        #region Event Handling
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            m_AnalogInputs.Log = this.chkLog.IsChecked == true ? 1 : 0;
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion
    }
}
