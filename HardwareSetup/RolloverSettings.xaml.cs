/*
 * Dialog for editing a RollOver settings object in place: five coefficients appear through the
 * DataContext of grpTopFactors, and the list of mass/factor pairs appears in dgFactors. The caller
 * sets Values, calls Bind, shows the window and reads DialogResult after it closes. Adding and
 * editing pairs open HPQ3MassFactor dialogs without blocking, and their Closed handlers write the
 * results back into MassFactors. After every change to the list the grid is rebound so that it
 * shows the list's new contents.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HardwareSetup
{
    public partial class RolloverSettings : ChildWindow
    {
        /// <summary>
        /// Each handler changes this object directly, so Cancel leaves earlier edits in place and
        /// only reports false.
        /// </summary>
        private RollOver  m_gValues;
        public RolloverSettings()
        {
            InitializeComponent();          
        }

        /// <summary>
        /// Must be set before Bind, which reads it without a null check.
        /// </summary>
        public RollOver Values
        {
            get
            {
                return m_gValues;
            }
            set
            {
                m_gValues = value;
            }
        }

        /// <summary>
        /// Call after Values is assigned, and again if Values is replaced, because both bindings
        /// hold the object that was current at the time of the call.
        /// </summary>
        public void Bind()
        {
            this.grpTopFactors.DataContext = m_gValues;
            dgFactors.ItemsSource = m_gValues.MassFactors;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {            
            // Setting DialogResult closes the ChildWindow, and the caller reads the value in its
            // Closed handler.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            HPQ3MassFactor frm = new HPQ3MassFactor();
            frm.Mode = MassFactorModeEnum.Add;
            // Show does not wait for the dialog, so the outcome is handled in dlgAdd_Closed, which
            // must be attached before Show.
            frm.Closed +=new EventHandler(dlgAdd_Closed);
            frm.Show();
        }

        private void dlgAdd_Closed(object sender, EventArgs e)
        {
            HPQ3MassFactor frm = (HPQ3MassFactor)sender;

            // A null DialogResult, from closing without either button, counts as a cancel.
            if (frm.DialogResult ?? false)
            {
                int     iMassIndex = -1;

                // Scans the whole list without stopping at a match, so if a mass appears twice the
                // last index wins.
                for(int i = 0; i < m_gValues.MassFactors.Count; i++)
                {
                    if (m_gValues.MassFactors[i].Mass == frm.Mass)
                    {
                        iMassIndex = i;
                    }
                }

                if (iMassIndex == -1)
                {
                    m_gValues.MassFactors.Add(new MassFactor(frm.Mass, frm.Factor));
                    // Sorting uses MassFactor's own ordering and keeps the grid rows in the order
                    // that list indexes expect.
                    m_gValues.MassFactors.Sort();
                    // Setting ItemsSource to null and back makes the grid reread the list after it
                    // changed in place.
                    dgFactors.ItemsSource = null;
                    dgFactors.ItemsSource = m_gValues.MassFactors;
                }
                else
                {
                    if (MessageBox.Show("Mass already exists in the list.  Would you like to edit the value ?", "Factor exists", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        HPQ3MassFactor frmEdit = new HPQ3MassFactor();

                        frmEdit.Closed += new EventHandler(dlgEdit_Closed);
                        frmEdit.Mode = MassFactorModeEnum.Edit;
                        // Rounds to the nearest whole mass, e.g. 14.6 + 0.5 = 15.1, which floors
                        // to 15.
                        frmEdit.Mass = (int)Math.Floor(m_gValues.MassFactors[iMassIndex].Mass + 0.5f);
                        frmEdit.Factor = m_gValues.MassFactors[iMassIndex].Factor;
                        frmEdit.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Matches the dialog's Mass against the list and overwrites only Factor. If no entry
        /// matches, only the grid is refreshed.
        /// </summary>
        private void dlgEdit_Closed(object sender, EventArgs e)
        {
            HPQ3MassFactor frm = (HPQ3MassFactor)sender;
            int     iMassIndex = -1;

            for (int i = 0; i < m_gValues.MassFactors.Count; i++)
            {
                if (m_gValues.MassFactors[i].Mass == frm.Mass)
                {
                    iMassIndex = i;
                }
            }

            if (iMassIndex != -1)
            {
                m_gValues.MassFactors[iMassIndex].Factor = frm.Factor;
            }

            dgFactors.ItemsSource = null;
            dgFactors.ItemsSource = m_gValues.MassFactors;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            HPQ3MassFactor frm = new HPQ3MassFactor();

            frm.Closed += new EventHandler(dlgEdit_Closed);
            frm.Mode = MassFactorModeEnum.Edit;
            
            // With no selection, no dialog opens and Edit stays disabled until
            // dgFactors_SelectionChanged enables it again.
            if (dgFactors.SelectedIndex != -1)
            {
                btnEdit.IsEnabled = true;
                frm.Mass = (int)Math.Floor(m_gValues.MassFactors[dgFactors.SelectedIndex].Mass + 0.5f);
                frm.Factor = m_gValues.MassFactors[dgFactors.SelectedIndex].Factor;
                frm.Show();
            }
            else
            {
                btnEdit.IsEnabled = false;
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // The grid's SelectedIndex serves as the list index because the grid is bound directly
            // to MassFactors in the same order.
            int iIndex = dgFactors.SelectedIndex ;

            if (iIndex != -1)
            {
                m_gValues.MassFactors.RemoveAt(iIndex);
                m_gValues.MassFactors.Sort();
                dgFactors.ItemsSource = null;
                dgFactors.ItemsSource = m_gValues.MassFactors;
            }
        }

        private void btnResetMassPts_Click(object sender, RoutedEventArgs e)
        {

            if (MessageBox.Show("Are you sure you want to reset to defaults ?", "Question", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Replaces every entry, including any the user added, with the twelve fixed
                // default pairs.
                m_gValues.MassFactors.Clear();
                m_gValues.MassFactors.Add(new MassFactor(2, 0.43f));
                m_gValues.MassFactors.Add(new MassFactor(4, 0.34f));
                m_gValues.MassFactors.Add(new MassFactor(14, 0.58f));
                m_gValues.MassFactors.Add(new MassFactor(15, 0.33f));
                m_gValues.MassFactors.Add(new MassFactor(17, 0.41f));
                m_gValues.MassFactors.Add(new MassFactor(18, 0.41f));
                m_gValues.MassFactors.Add(new MassFactor(28, 0.58f));
                m_gValues.MassFactors.Add(new MassFactor(29, 0.58f));
                m_gValues.MassFactors.Add(new MassFactor(32, 0.55f));
                m_gValues.MassFactors.Add(new MassFactor(36, 1));
                m_gValues.MassFactors.Add(new MassFactor(38, 1));
                m_gValues.MassFactors.Add(new MassFactor(40, 1));                
                dgFactors.ItemsSource = null;
                dgFactors.ItemsSource = m_gValues.MassFactors;
            }
        }

        private void btnResetFactors_Click(object sender, RoutedEventArgs e)
        {

            if (MessageBox.Show("Are you sure you want to reset to defaults ?", "Question", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Only the coefficients are restored here; the mass list has its own reset button.
                m_gValues.B1 = 0.15f;
                m_gValues.B2 = -0.91f;
                m_gValues.BP1 = 0.0012f;
                m_gValues.M1 = -470;
                m_gValues.M2 = -250;
                // Clearing and restoring DataContext makes the bound fields show the new values.
                this.grpTopFactors.DataContext = null;
                this.grpTopFactors.DataContext = m_gValues;
            }
        }

        private void dgFactors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dgFactors.SelectedIndex != -1)
            {
                // Entries marked IsPreset can be edited but not removed.
                btnRemove.IsEnabled = !m_gValues.MassFactors[dgFactors.SelectedIndex].IsPreset;
                btnEdit.IsEnabled = true;
            }
            else
            {
                btnRemove.IsEnabled = false;
            }
        }
    }
}
