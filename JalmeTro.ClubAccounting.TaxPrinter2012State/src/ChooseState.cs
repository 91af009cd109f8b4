/*
 * Shows a dialog where the user picks one state to prepare taxes for. There are fourteen radio
 * buttons, and each button's Tag holds a two-letter code. The constructor builds the controls and
 * adds " (DRAFT)" to each label whose PDFGenerator draft flag is set. It also reads the last
 * chosen code from a key under the current user's registry hive. On Load, that code selects its
 * button, or else the first enabled button in the group's control order. OK copies the checked
 * button's Tag into result, may change static PDFGenerator flags, writes the code back to the
 * registry, and calls Close when a code was found.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.TaxPrinter2012StatePDF;
using Microsoft.Win32;

namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
    public class ChooseState : Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.RadioButton ButtonArizona;
        private System.Windows.Forms.RadioButton ButtonCalifornia;
        private System.Windows.Forms.RadioButton ButtonMinnesota;
        private System.Windows.Forms.RadioButton ButtonGeorgia;
        private System.Windows.Forms.RadioButton ButtonMissouri;
        private System.Windows.Forms.RadioButton ButtonMaryland;
        private System.Windows.Forms.RadioButton ButtonMassachusetts;
        private System.Windows.Forms.RadioButton ButtonNewYork;
        private System.Windows.Forms.RadioButton ButtonColorado;
        private System.Windows.Forms.RadioButton ButtonPennsylvania;
        private System.Windows.Forms.RadioButton ButtonNewJersey;
        private System.Windows.Forms.RadioButton ButtonIowa;
        private System.Windows.Forms.RadioButton ButtonWisconsin;
        private System.Windows.Forms.RadioButton ButtonIndiana;

        /// <summary>
        /// Stays empty until OK finds a checked button. After the dialog closes, the caller reads
        /// it to get the chosen code, such as "NY".
        /// </summary>
        public string result = "";
        /// <summary>
        /// Code read from the registry and, on OK, replaced by result before it is saved. Load
        /// compares it with each button's Tag.
        /// </summary>
        string default_state;
        public ChooseState()
        {
            InitializeComponent();
            // Load preselects only enabled buttons, so a button disabled here could not become the
            // default.
            ButtonArizona.Enabled = true;
            ButtonCalifornia.Enabled = true;
            ButtonColorado.Enabled = true;
            ButtonGeorgia.Enabled = true;
            ButtonIowa.Enabled = true;
            ButtonIndiana.Enabled = true;
            ButtonMaryland.Enabled = true;
            ButtonMassachusetts.Enabled = true;
            ButtonMinnesota.Enabled = true;
            ButtonMissouri.Enabled = true;
            ButtonNewJersey.Enabled = true;
            ButtonNewYork.Enabled = true;
            ButtonPennsylvania.Enabled = true;
            ButtonWisconsin.Enabled = true;
            // The Contains("draft") test stops the suffix being added twice. For example,
            // "Arizona" becomes "Arizona (DRAFT)", and a later pass leaves it unchanged.
            if (PDFGenerator.IsDraftAZ && !ButtonArizona.Text.ToLower().Contains("draft")) { ButtonArizona.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftCA && !ButtonCalifornia.Text.ToLower().Contains("draft")) { ButtonCalifornia.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftCO && !ButtonColorado.Text.ToLower().Contains("draft")) { ButtonColorado.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftGA && !ButtonGeorgia.Text.ToLower().Contains("draft")) { ButtonGeorgia.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftIN && !ButtonIndiana.Text.ToLower().Contains("draft")) { ButtonIndiana.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftIA && !ButtonIowa.Text.ToLower().Contains("draft")) { ButtonIowa.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftMD && !ButtonMaryland.Text.ToLower().Contains("draft")) { ButtonMaryland.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftMA && !ButtonMassachusetts.Text.ToLower().Contains("draft")) { ButtonMassachusetts.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftMN && !ButtonMinnesota.Text.ToLower().Contains("draft")) { ButtonMinnesota.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftMO && !ButtonMissouri.Text.ToLower().Contains("draft")) { ButtonMissouri.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftNJ && !ButtonNewJersey.Text.ToLower().Contains("draft")) { ButtonNewJersey.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftNY && !ButtonNewYork.Text.ToLower().Contains("draft")) { ButtonNewYork.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftWI && !ButtonWisconsin.Text.ToLower().Contains("draft")) { ButtonWisconsin.Text += " (DRAFT)"; }
            if (PDFGenerator.IsDraftPA && !ButtonPennsylvania.Text.ToLower().Contains("draft")) { ButtonPennsylvania.Text += " (DRAFT)"; }
            LoadStateFromTheRegitry();
        }

        /// <summary>
        /// Runs at the end of the constructor, so default_state is set before the Load event reads
        /// it.
        /// </summary>
        private void LoadStateFromTheRegitry() // Load the state from the registry
        {
            // OpenSubKey without a second argument opens the key read-only. If the key is missing
            // it is created here, so GetValue always has a key to query.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(Config.RegistryKey);
            if (rk == null) { rk = Registry.CurrentUser.CreateSubKey(Config.RegistryKey); }
            default_state = CUtils.notNull(rk.GetValue("default_state"));
        }
        private void SaveStateToTheRegitry() // Save the state to the registry
        {
            // The key is opened writable this time. If it does not exist nothing is written, but
            // the constructor has normally created it.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(Config.RegistryKey, true);
            if (rk != null) { rk.SetValue("default_state", default_state); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each button's Tag holds the code that ends up in result and the registry. The order of
        /// groupBox1.Controls.Add sets the order Load walks through, so Indiana comes first.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ButtonIndiana = new System.Windows.Forms.RadioButton();
            this.ButtonWisconsin = new System.Windows.Forms.RadioButton();
            this.ButtonIowa = new System.Windows.Forms.RadioButton();
            this.ButtonPennsylvania = new System.Windows.Forms.RadioButton();
            this.ButtonNewJersey = new System.Windows.Forms.RadioButton();
            this.ButtonColorado = new System.Windows.Forms.RadioButton();
            this.ButtonArizona = new System.Windows.Forms.RadioButton();
            this.ButtonCalifornia = new System.Windows.Forms.RadioButton();
            this.ButtonGeorgia = new System.Windows.Forms.RadioButton();
            this.ButtonMaryland = new System.Windows.Forms.RadioButton();
            this.ButtonMassachusetts = new System.Windows.Forms.RadioButton();
            this.ButtonMinnesota = new System.Windows.Forms.RadioButton();
            this.ButtonMissouri = new System.Windows.Forms.RadioButton();
            this.ButtonNewYork = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ButtonIndiana);
            this.groupBox1.Controls.Add(this.ButtonWisconsin);
            this.groupBox1.Controls.Add(this.ButtonIowa);
            this.groupBox1.Controls.Add(this.ButtonPennsylvania);
            this.groupBox1.Controls.Add(this.ButtonNewJersey);
            this.groupBox1.Controls.Add(this.ButtonColorado);
            this.groupBox1.Controls.Add(this.ButtonArizona);
            this.groupBox1.Controls.Add(this.ButtonCalifornia);
            this.groupBox1.Controls.Add(this.ButtonGeorgia);
            this.groupBox1.Controls.Add(this.ButtonMaryland);
            this.groupBox1.Controls.Add(this.ButtonMassachusetts);
            this.groupBox1.Controls.Add(this.ButtonMinnesota);
            this.groupBox1.Controls.Add(this.ButtonMissouri);
            this.groupBox1.Controls.Add(this.ButtonNewYork);
            this.groupBox1.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(13, 49);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(240, 395);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ButtonIndiana
            // 
            this.ButtonIndiana.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonIndiana.Location = new System.Drawing.Point(34, 120);
            this.ButtonIndiana.Name = "ButtonIndiana";
            this.ButtonIndiana.Size = new System.Drawing.Size(200, 21);
            this.ButtonIndiana.TabIndex = 13;
            this.ButtonIndiana.Tag = "IN";
            this.ButtonIndiana.Text = "Indiana";
            // 
            // ButtonWisconsin
            // 
            this.ButtonWisconsin.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonWisconsin.Location = new System.Drawing.Point(34, 361);
            this.ButtonWisconsin.Name = "ButtonWisconsin";
            this.ButtonWisconsin.Size = new System.Drawing.Size(200, 20);
            this.ButtonWisconsin.TabIndex = 12;
            this.ButtonWisconsin.Tag = "WI";
            this.ButtonWisconsin.Text = "Wisconsin";
            // 
            // ButtonIowa
            // 
            this.ButtonIowa.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonIowa.Location = new System.Drawing.Point(34, 145);
            this.ButtonIowa.Name = "ButtonIowa";
            this.ButtonIowa.Size = new System.Drawing.Size(200, 21);
            this.ButtonIowa.TabIndex = 4;
            this.ButtonIowa.Tag = "IA";
            this.ButtonIowa.Text = "Iowa";
            // 
            // ButtonPennsylvania
            // 
            this.ButtonPennsylvania.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonPennsylvania.Location = new System.Drawing.Point(34, 334);
            this.ButtonPennsylvania.Name = "ButtonPennsylvania";
            this.ButtonPennsylvania.Size = new System.Drawing.Size(200, 20);
            this.ButtonPennsylvania.TabIndex = 11;
            this.ButtonPennsylvania.Tag = "PA";
            this.ButtonPennsylvania.Text = "Pennsylvania";
            // 
            // ButtonNewJersey
            // 
            this.ButtonNewJersey.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonNewJersey.Location = new System.Drawing.Point(34, 280);
            this.ButtonNewJersey.Name = "ButtonNewJersey";
            this.ButtonNewJersey.Size = new System.Drawing.Size(200, 21);
            this.ButtonNewJersey.TabIndex = 9;
            this.ButtonNewJersey.Tag = "NJ";
            this.ButtonNewJersey.Text = "New Jersey";
            // 
            // ButtonColorado
            // 
            this.ButtonColorado.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonColorado.Location = new System.Drawing.Point(35, 67);
            this.ButtonColorado.Name = "ButtonColorado";
            this.ButtonColorado.Size = new System.Drawing.Size(200, 21);
            this.ButtonColorado.TabIndex = 2;
            this.ButtonColorado.Tag = "CO";
            this.ButtonColorado.Text = "Colorado";
            // 
            // ButtonArizona
            // 
            this.ButtonArizona.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonArizona.Location = new System.Drawing.Point(34, 13);
            this.ButtonArizona.Name = "ButtonArizona";
            this.ButtonArizona.Size = new System.Drawing.Size(200, 22);
            this.ButtonArizona.TabIndex = 0;
            this.ButtonArizona.Tag = "AZ";
            this.ButtonArizona.Text = "Arizona";
            // 
            // ButtonCalifornia
            // 
            this.ButtonCalifornia.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonCalifornia.Location = new System.Drawing.Point(34, 41);
            this.ButtonCalifornia.Name = "ButtonCalifornia";
            this.ButtonCalifornia.Size = new System.Drawing.Size(200, 20);
            this.ButtonCalifornia.TabIndex = 1;
            this.ButtonCalifornia.Tag = "CA";
            this.ButtonCalifornia.Text = "California";
            // 
            // ButtonGeorgia
            // 
            this.ButtonGeorgia.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonGeorgia.Location = new System.Drawing.Point(35, 94);
            this.ButtonGeorgia.Name = "ButtonGeorgia";
            this.ButtonGeorgia.Size = new System.Drawing.Size(200, 20);
            this.ButtonGeorgia.TabIndex = 3;
            this.ButtonGeorgia.Tag = "GA";
            this.ButtonGeorgia.Text = "Georgia";
            // 
            // ButtonMaryland
            // 
            this.ButtonMaryland.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonMaryland.Location = new System.Drawing.Point(34, 172);
            this.ButtonMaryland.Name = "ButtonMaryland";
            this.ButtonMaryland.Size = new System.Drawing.Size(200, 21);
            this.ButtonMaryland.TabIndex = 5;
            this.ButtonMaryland.Tag = "MD";
            this.ButtonMaryland.Text = "Maryland";
            // 
            // ButtonMassachusetts
            // 
            this.ButtonMassachusetts.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonMassachusetts.Location = new System.Drawing.Point(34, 199);
            this.ButtonMassachusetts.Name = "ButtonMassachusetts";
            this.ButtonMassachusetts.Size = new System.Drawing.Size(200, 21);
            this.ButtonMassachusetts.TabIndex = 6;
            this.ButtonMassachusetts.Tag = "MA";
            this.ButtonMassachusetts.Text = "Massachusetts";
            // 
            // ButtonMinnesota
            // 
            this.ButtonMinnesota.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonMinnesota.Location = new System.Drawing.Point(34, 226);
            this.ButtonMinnesota.Name = "ButtonMinnesota";
            this.ButtonMinnesota.Size = new System.Drawing.Size(200, 20);
            this.ButtonMinnesota.TabIndex = 7;
            this.ButtonMinnesota.Tag = "MN";
            this.ButtonMinnesota.Text = "Minnesota";
            // 
            // ButtonMissouri
            // 
            this.ButtonMissouri.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonMissouri.Location = new System.Drawing.Point(34, 252);
            this.ButtonMissouri.Name = "ButtonMissouri";
            this.ButtonMissouri.Size = new System.Drawing.Size(200, 22);
            this.ButtonMissouri.TabIndex = 8;
            this.ButtonMissouri.Tag = "MO";
            this.ButtonMissouri.Text = "Missouri";
            // 
            // ButtonNewYork
            // 
            this.ButtonNewYork.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonNewYork.Location = new System.Drawing.Point(34, 307);
            this.ButtonNewYork.Name = "ButtonNewYork";
            this.ButtonNewYork.Size = new System.Drawing.Size(200, 21);
            this.ButtonNewYork.TabIndex = 10;
            this.ButtonNewYork.Tag = "NY";
            this.ButtonNewYork.Text = "New York";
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
            this.okButton.Location = new System.Drawing.Point(54, 450);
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
            this.cancelButton.Location = new System.Drawing.Point(130, 450);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(79, 29);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ChooseState
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(262, 491);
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
        /// <summary>
        /// The chain checks the buttons one by one, and only the first checked button counts. Every
        /// branch sets result from that button's Tag.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            bool useDraftForms = false;
            bool useGridsForForms = false;
            bool useGridsForMA = false;
            bool useGridsForNY = false;
            bool useGridsForPA = false;

            // Because this is set to true, choosing Indiana always sets
            // PDFGenerator.UseGridsForIN.
            useGridsForForms = true;

            // Compares with ==, so useDraftForms is true only when Control alone is held while OK
            // is clicked. Holding Control with Shift, for example, does not match. When true, the
            // chosen state's draft flag is cleared, and the change lasts for later uses of
            // PDFGenerator.
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Control) { useDraftForms = true; }
            if (ButtonArizona.Checked)          {
                result = ButtonArizona.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftAZ = false; } }
            else if (ButtonCalifornia.Checked)  {
                result = ButtonCalifornia.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftCA = false; } }
            else if (ButtonColorado.Checked)    {
                result = ButtonColorado.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftCO = false; } }
            else if (ButtonGeorgia.Checked)     {
                result = ButtonGeorgia.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftGA = false; } }
            else if (ButtonIowa.Checked)        {
                result = ButtonIowa.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftIA = false; } }
            else if (ButtonIndiana.Checked) {
                result = ButtonIndiana.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftIN = false; }
                // The flag is only ever set to true here, so it stays set for the rest of the run
                // once Indiana has been chosen.
                if (useGridsForForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.UseGridsForIN = true; } }
            else if (ButtonMaryland.Checked)    {
                result = ButtonMaryland.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftMD = false; } }
            else if (ButtonMassachusetts.Checked) {
                result = ButtonMassachusetts.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftMA = false; }
                if (useGridsForMA) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.UseGridsForMA = true; } }
            else if (ButtonMinnesota.Checked)   {
                result = ButtonMinnesota.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftMN = false; } }
            else if (ButtonMissouri.Checked)   {
                result = ButtonMissouri.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftMO = false; } }
            else if (ButtonNewYork.Checked) {
                result = ButtonNewYork.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftNY = false; }
                if (useGridsForNY) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.UseGridsForNY = true; } }
            else if (ButtonNewJersey.Checked)   {
                result = ButtonNewJersey.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftNJ = false; } }
            else if (ButtonPennsylvania.Checked) {
                result = ButtonPennsylvania.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftPA = false; }
                if (useGridsForPA) {JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.UseGridsForPA = true; } }
            else if (ButtonWisconsin.Checked)   {
                result = ButtonWisconsin.Tag.ToString();
                if (useDraftForms) { JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftWI = false; } }

            // The stored default is overwritten even when result is empty.
            default_state = result;
            SaveStateToTheRegitry();
            // Close is not called here when no button was checked.
            if (result != "")
                Close();
        }
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Leaves result empty and the registry unchanged, so the caller can tell a cancel from
            // a choice.
            Close();
        }
        /// <summary>
        /// Walks the group in the order set by InitializeComponent. It stops at a button whose Tag
        /// equals the stored code; until then, the first enabled button is checked as a fallback.
        /// </summary>
        private void ChooseState_Load(object sender, EventArgs e)
        {
            bool one_button_has_been_checked = false;

            // The loop casts every child of the group to RadioButton, so any other control added
            // to groupBox1 would throw here.
            foreach (RadioButton rb in this.groupBox1.Controls)
            {
                // A match checks its button, which unchecks the fallback because radio buttons in
                // one container exclude each other. For example, with "NY" stored, Indiana is
                // checked first and then replaced by New York.
                if (rb.Enabled && rb.Tag.ToString() == default_state) { rb.Checked = true; break; }
                // Marks the first enabled button so the dialog opens with a selection. If the
                // stored code is empty or matches no Tag, Indiana stays checked.
                if (rb.Enabled && !one_button_has_been_checked) { rb.Checked = true; one_button_has_been_checked = true; }
            }
        }
    }
}
