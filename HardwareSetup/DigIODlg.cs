/*
 * A child dialog for editing a list of digital bits in a data grid. The Digitals setter fills a
 * new list with one new DigitalBit per incoming entry, and Bind then makes that list the grid's
 * source. Rows whose bit is reserved are disabled as they load. OK and Cancel only set the dialog
 * result, so callers read Digitals back after a true result.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HardwareSetup
{
    public partial class DigIODlg : ChildWindow
    {
        private List<DigitalBit> m_Digitals;

        public DigIODlg()
        {
            InitializeComponent();
        }

        private void dgDigitals_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            int i = e.Row.GetIndex();
            if (i <= m_Digitals.Count && m_Digitals[i].Reserved)
            {
                e.Row.IsEnabled = false;
            }
        }

        public List<DigitalBit> Digitals
        {
            get { return m_Digitals; }
            set
            {
                // A new list is built on every set, so the list the caller passed in is never the
                // grid's source.
                m_Digitals = new List<DigitalBit>();
                for (int i = 0; i < value.Count; i++)
                {
                    DigitalBit digital = new DigitalBit(value[i]);
                    m_Digitals.Add(digital);
                }
            }
        }

        /// <summary>
        /// Call this only after Digitals has been set, because the grid's rows and the reserved
        /// check both come from that list.
        /// </summary>
        public void Bind()
        {
            dgDigitals.ItemsSource = m_Digitals;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // The list is shown open as soon as the combo box loads.
            cb.IsDropDownOpen = true;
        }
    }
}
