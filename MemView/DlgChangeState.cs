/*
 * A small modal dialog that offers a fixed list of state names and OK and Cancel buttons. On OK,
 * the text of the chosen entry is copied into _selectedState, which the caller reads after
 * ShowDialog returns. Both buttons carry a DialogResult, so either one closes the form. Enter and
 * Esc act as OK and Cancel through AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace MemView
{
    /// <summary>
    /// Asks for the state to set in the shared block.
    /// </summary>
    public class DlgChangeState : Form
    {
        public ComboBox cboNewState;
        /// <summary>
        /// Stays empty when the dialog is cancelled; OK with nothing selected also leaves it empty,
        /// because a DropDownList with no selection has empty text.
        /// </summary>
        public string _selectedState = String.Empty;
        private Button btnOK;
        private Button btnCancel;

        public DlgChangeState()
        {
            this.cboNewState = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            // 
            // cboNewState
            // 
            this.cboNewState.DropDownStyle = ComboBoxStyle.DropDownList;
            // The caller receives the display text of the entry, not its index, so these strings
            // are what it must recognise.
            this.cboNewState.Items.AddRange(new object[] {
                "Dormant", "Launching real-time", "Idle", "Launching install", "Install fail",
                "Install real-time success", "Install installer success", "Booting" });
            this.cboNewState.Location = new System.Drawing.Point(12, 12);
            this.cboNewState.Size = new System.Drawing.Size(200, 21);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(12, 45);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(137, 45);
            this.btnCancel.Text = "Cancel";
            // 
            // DlgChangeState
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 80);
            this.Controls.Add(this.cboNewState);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = "Change state";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Runs on OK before ShowDialog returns, so the value is set by the time the caller
            // checks the DialogResult.
            _selectedState = cboNewState.Text;
        }
    }
}
