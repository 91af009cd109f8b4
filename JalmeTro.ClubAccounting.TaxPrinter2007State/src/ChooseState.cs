/*
 * Lets the user pick one state from a column of radio buttons and returns the chosen button's Tag
 * code in result. The constructor builds the buttons and then reads the saved code. The Load event
 * checks the matching button, or the first button if none matches. Clicking OK copies the checked
 * button's Tag into result and writes that code back to the same registry key, so the next dialog
 * starts on it.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{
    /// <summary>
    /// Modal picker for the state whose tax forms are prepared; it remembers the last choice per
    /// user under HKEY_CURRENT_USER.
    /// </summary>
    public class ChooseState : Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        /// <summary>
        /// Two-letter Tag code of the chosen state, for example "NY".
        /// </summary>
        public string result = "";
        /// <summary>
        /// Code read from the registry value "default_state". The Load handler compares it with
        /// each button's Tag, and OK overwrites it with result.
        /// </summary>
        string default_state;
        public ChooseState()
        {
            InitializeComponent();
            // Must follow InitializeComponent and run before the Load event, which reads
            // default_state to pick the checked button.
            LoadStateFromTheRegitry();
        }

        private void LoadStateFromTheRegitry() // Load the state from the registry
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(Config.RegistryKey);
            // Creates the key on first use, so rk is not null when the value is read.
            if (rk == null) { rk = Registry.CurrentUser.CreateSubKey(Config.RegistryKey); }
            default_state = CUtils.notNull(rk.GetValue("default_state"));
        }
        private void SaveStateToTheRegitry() // Save the state to the registry
        {
            // Opened writable. If the key is absent, nothing is written and no error is raised.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(Config.RegistryKey, true);
            if (rk != null) { rk.SetValue("default_state", default_state); }
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1: one button a state with a 2007 form
            // 
            string[,] states = { { "AZ", "Arizona" }, { "IA", "Iowa" }, { "MA", "Massachusetts" },
                { "NJ", "New Jersey" }, { "NY", "New York" }, { "WI", "Wisconsin" } };
            for (int i = 0; i < states.GetLength(0); i++)
            {
                RadioButton button = new RadioButton();
                button.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                button.Location = new System.Drawing.Point(34, 13 + 27 * i);
                button.Name = "Button" + states[i, 1].Replace(" ", "");
                button.Size = new System.Drawing.Size(200, 21);
                button.TabIndex = i;
                button.Tag = states[i, 0];
                button.Text = states[i, 1];
                this.groupBox1.Controls.Add(button);
            }
            this.groupBox1.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(13, 49);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(240, 180);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(20, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(233, 52);
            this.label1.TabIndex = 1;
            this.label1.Text = "Please select the state you wish to prepare taxes for:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okButton.Location = new System.Drawing.Point(54, 235);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(70, 29);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelButton.Location = new System.Drawing.Point(130, 235);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(79, 29);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            // 
            // ChooseState
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(262, 276);
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Name = "ChooseState";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Choose State";
            this.Load += new System.EventHandler(this.ChooseState_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private void okButton_Click(object sender, EventArgs e)
        {
            // Each control in the group is cast to RadioButton, so adding any other control type
            // to groupBox1 would throw here.
            foreach (RadioButton rb in this.groupBox1.Controls)
            {
                // If no button is checked, result keeps its previous value, which starts as "".
                if (rb.Checked) { result = rb.Tag.ToString(); }
            }
            // Saved even when result is empty.
            default_state = result;
            SaveStateToTheRegitry();
        }
        private void ChooseState_Load(object sender, EventArgs e)
        {
            bool one_button_has_been_checked = false;

            // The first button is checked as a fallback; a later Tag match with the saved state
            // replaces it.
            foreach (RadioButton rb in this.groupBox1.Controls)
            {
                // Setting Checked on a radio button unchecks its siblings in the same group, which
                // is how a match replaces the fallback.
                if (rb.Tag.ToString() == default_state) { rb.Checked = true; break; }
                if (!one_button_has_been_checked) { rb.Checked = true; one_button_has_been_checked = true; }
            }
        }
    }
}
