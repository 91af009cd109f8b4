/*
 * A dialog that lets the user pick one state and returns that state's two-letter code. The
 * constructor enables every state radio button, adds a " (DRAFT)" marker to labels whose
 * PDFGenerator draft flag is set, and reads the last chosen code from the current user's registry.
 * On load, the button whose Tag matches that code is checked; if none matches, the first enabled
 * button in the group box is checked. OK copies the checked button's Tag into the public result
 * field and may clear a draft flag or set a grid flag on PDFGenerator, depending on the modifier
 * key held. It then writes the code back to the registry, so the caller reads result after the
 * dialog closes.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;

    /// <summary>
    /// Lets the user choose the state to prepare taxes for.
    /// </summary>
    public class ChooseState : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set only by okButton_Click, to the Tag code of the checked button, such as "NY"; it
        /// stays empty until OK is clicked with a state selected.
        /// </summary>
        public string result = "";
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
        /// Filled from the registry value "default_state" by the constructor and used by
        /// ChooseState_Load to preselect a button. okButton_Click overwrites it with result before
        /// saving it back.
        /// </summary>
        string default_state;

        public ChooseState()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // ChooseState_Load considers only enabled buttons when choosing what to preselect, so
            // a button disabled here could never start out checked.
            this.ButtonArizona.Enabled = true;
            this.ButtonCalifornia.Enabled = true;
            this.ButtonColorado.Enabled = true;
            this.ButtonGeorgia.Enabled = true;
            this.ButtonIndiana.Enabled = true;
            this.ButtonIowa.Enabled = true;
            this.ButtonMaryland.Enabled = true;
            this.ButtonMassachusetts.Enabled = true;
            this.ButtonMinnesota.Enabled = true;
            this.ButtonMissouri.Enabled = true;
            this.ButtonNewJersey.Enabled = true;
            this.ButtonNewYork.Enabled = true;
            this.ButtonPennsylvania.Enabled = true;
            this.ButtonWisconsin.Enabled = true;

            // The Contains check on the lower-cased label keeps the marker from being added twice.
            // If okButton_Click has already cleared a state's flag, a later instance of this
            // dialog shows that state's label without the marker.
            if (PDFGenerator.IsDraftAZ && !this.ButtonArizona.Text.ToLower().Contains("draft"))
            {
                this.ButtonArizona.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftCA && !this.ButtonCalifornia.Text.ToLower().Contains("draft"))
            {
                this.ButtonCalifornia.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftCO && !this.ButtonColorado.Text.ToLower().Contains("draft"))
            {
                this.ButtonColorado.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftGA && !this.ButtonGeorgia.Text.ToLower().Contains("draft"))
            {
                this.ButtonGeorgia.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftIN && !this.ButtonIndiana.Text.ToLower().Contains("draft"))
            {
                this.ButtonIndiana.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftIA && !this.ButtonIowa.Text.ToLower().Contains("draft"))
            {
                this.ButtonIowa.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftMD && !this.ButtonMaryland.Text.ToLower().Contains("draft"))
            {
                this.ButtonMaryland.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftMA && !this.ButtonMassachusetts.Text.ToLower().Contains("draft"))
            {
                this.ButtonMassachusetts.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftMN && !this.ButtonMinnesota.Text.ToLower().Contains("draft"))
            {
                this.ButtonMinnesota.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftMO && !this.ButtonMissouri.Text.ToLower().Contains("draft"))
            {
                this.ButtonMissouri.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftNJ && !this.ButtonNewJersey.Text.ToLower().Contains("draft"))
            {
                this.ButtonNewJersey.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftNY && !this.ButtonNewYork.Text.ToLower().Contains("draft"))
            {
                this.ButtonNewYork.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftWI && !this.ButtonWisconsin.Text.ToLower().Contains("draft"))
            {
                this.ButtonWisconsin.Text += " (DRAFT)";
            }
            if (PDFGenerator.IsDraftPA && !this.ButtonPennsylvania.Text.ToLower().Contains("draft"))
            {
                this.ButtonPennsylvania.Text += " (DRAFT)";
            }

            // Load the default state from the registry..
            LoadStateFromTheRegitry();
        }

        /// <summary>
        /// Opens the subkey read-only under HKEY_CURRENT_USER and passes the stored "default_state"
        /// value through CUtils.notNull. This runs from the constructor, before ChooseState_Load
        /// needs the value.
        /// </summary>
        private void LoadStateFromTheRegitry()
        {
            RegistryKey key =
                Registry.CurrentUser.OpenSubKey(Config.RegistryKey);
            // Creating the subkey when it is missing gives GetValue a non-null key to read. It
            // also lets SaveStateToTheRegitry, which only opens the key, find it later.
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(Config.RegistryKey);
            }
            this.default_state = CUtils.notNull(key.GetValue("default_state"));
        }

        /// <summary>
        /// Opens the same subkey with write access and stores default_state. If the key cannot be
        /// opened, nothing is written and no error is raised.
        /// </summary>
        private void SaveStateToTheRegitry()
        {
            RegistryKey key =
                Registry.CurrentUser.OpenSubKey(Config.RegistryKey, true);
            if (key != null)
            {
                key.SetValue("default_state", this.default_state);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only an explicit Dispose call frees the components container; finalization skips it.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.groupBox1.Location = new System.Drawing.Point(16, 57);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(288, 455);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ButtonIndiana
            // 
            this.ButtonIndiana.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonIndiana.Location = new System.Drawing.Point(41, 138);
            this.ButtonIndiana.Name = "ButtonIndiana";
            this.ButtonIndiana.Size = new System.Drawing.Size(240, 25);
            this.ButtonIndiana.TabIndex = 13;
            this.ButtonIndiana.Tag = "IN";
            this.ButtonIndiana.Text = "Indiana";
            // 
            // ButtonWisconsin
            // 
            this.ButtonWisconsin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonWisconsin.Location = new System.Drawing.Point(41, 417);
            this.ButtonWisconsin.Name = "ButtonWisconsin";
            this.ButtonWisconsin.Size = new System.Drawing.Size(240, 23);
            this.ButtonWisconsin.TabIndex = 12;
            this.ButtonWisconsin.Tag = "WI";
            this.ButtonWisconsin.Text = "Wisconsin";
            // 
            // ButtonIowa
            // 
            this.ButtonIowa.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonIowa.Location = new System.Drawing.Point(41, 167);
            this.ButtonIowa.Name = "ButtonIowa";
            this.ButtonIowa.Size = new System.Drawing.Size(240, 25);
            this.ButtonIowa.TabIndex = 4;
            this.ButtonIowa.Tag = "IA";
            this.ButtonIowa.Text = "Iowa";
            // 
            // ButtonPennsylvania
            // 
            this.ButtonPennsylvania.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonPennsylvania.Location = new System.Drawing.Point(41, 385);
            this.ButtonPennsylvania.Name = "ButtonPennsylvania";
            this.ButtonPennsylvania.Size = new System.Drawing.Size(240, 23);
            this.ButtonPennsylvania.TabIndex = 11;
            this.ButtonPennsylvania.Tag = "PA";
            this.ButtonPennsylvania.Text = "Pennsylvania";
            // 
            // ButtonNewJersey
            // 
            this.ButtonNewJersey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonNewJersey.Location = new System.Drawing.Point(41, 323);
            this.ButtonNewJersey.Name = "ButtonNewJersey";
            this.ButtonNewJersey.Size = new System.Drawing.Size(240, 24);
            this.ButtonNewJersey.TabIndex = 9;
            this.ButtonNewJersey.Tag = "NJ";
            this.ButtonNewJersey.Text = "New Jersey";
            // 
            // ButtonColorado
            // 
            this.ButtonColorado.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonColorado.Location = new System.Drawing.Point(42, 77);
            this.ButtonColorado.Name = "ButtonColorado";
            this.ButtonColorado.Size = new System.Drawing.Size(240, 25);
            this.ButtonColorado.TabIndex = 2;
            this.ButtonColorado.Tag = "CO";
            this.ButtonColorado.Text = "Colorado";
            // 
            // ButtonArizona
            // 
            this.ButtonArizona.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonArizona.Location = new System.Drawing.Point(41, 15);
            this.ButtonArizona.Name = "ButtonArizona";
            this.ButtonArizona.Size = new System.Drawing.Size(240, 25);
            this.ButtonArizona.TabIndex = 0;
            this.ButtonArizona.Tag = "AZ";
            this.ButtonArizona.Text = "Arizona";
            // 
            // ButtonCalifornia
            // 
            this.ButtonCalifornia.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonCalifornia.Location = new System.Drawing.Point(41, 47);
            this.ButtonCalifornia.Name = "ButtonCalifornia";
            this.ButtonCalifornia.Size = new System.Drawing.Size(240, 23);
            this.ButtonCalifornia.TabIndex = 1;
            this.ButtonCalifornia.Tag = "CA";
            this.ButtonCalifornia.Text = "California";
            // 
            // ButtonGeorgia
            // 
            this.ButtonGeorgia.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonGeorgia.Location = new System.Drawing.Point(42, 108);
            this.ButtonGeorgia.Name = "ButtonGeorgia";
            this.ButtonGeorgia.Size = new System.Drawing.Size(240, 24);
            this.ButtonGeorgia.TabIndex = 3;
            this.ButtonGeorgia.Tag = "GA";
            this.ButtonGeorgia.Text = "Georgia";
            // 
            // ButtonMaryland
            // 
            this.ButtonMaryland.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonMaryland.Location = new System.Drawing.Point(41, 198);
            this.ButtonMaryland.Name = "ButtonMaryland";
            this.ButtonMaryland.Size = new System.Drawing.Size(240, 25);
            this.ButtonMaryland.TabIndex = 5;
            this.ButtonMaryland.Tag = "MD";
            this.ButtonMaryland.Text = "Maryland";
            // 
            // ButtonMassachusetts
            // 
            this.ButtonMassachusetts.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonMassachusetts.Location = new System.Drawing.Point(41, 230);
            this.ButtonMassachusetts.Name = "ButtonMassachusetts";
            this.ButtonMassachusetts.Size = new System.Drawing.Size(240, 24);
            this.ButtonMassachusetts.TabIndex = 6;
            this.ButtonMassachusetts.Tag = "MA";
            this.ButtonMassachusetts.Text = "Massachusetts";
            // 
            // ButtonMinnesota
            // 
            this.ButtonMinnesota.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonMinnesota.Location = new System.Drawing.Point(41, 261);
            this.ButtonMinnesota.Name = "ButtonMinnesota";
            this.ButtonMinnesota.Size = new System.Drawing.Size(240, 23);
            this.ButtonMinnesota.TabIndex = 7;
            this.ButtonMinnesota.Tag = "MN";
            this.ButtonMinnesota.Text = "Minnesota";
            // 
            // ButtonMissouri
            // 
            this.ButtonMissouri.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonMissouri.Location = new System.Drawing.Point(41, 291);
            this.ButtonMissouri.Name = "ButtonMissouri";
            this.ButtonMissouri.Size = new System.Drawing.Size(240, 25);
            this.ButtonMissouri.TabIndex = 8;
            this.ButtonMissouri.Tag = "MO";
            this.ButtonMissouri.Text = "Missouri";
            // 
            // ButtonNewYork
            // 
            this.ButtonNewYork.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ButtonNewYork.Location = new System.Drawing.Point(41, 354);
            this.ButtonNewYork.Name = "ButtonNewYork";
            this.ButtonNewYork.Size = new System.Drawing.Size(240, 24);
            this.ButtonNewYork.TabIndex = 10;
            this.ButtonNewYork.Tag = "NY";
            this.ButtonNewYork.Text = "New York";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label1.Location = new System.Drawing.Point(24, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 40);
            this.label1.TabIndex = 1;
            this.label1.Text = "Please select the state you wish to prepare taxes for:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(80, 523);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 24);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(168, 523);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(76, 24);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ChooseState
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(320, 556);
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Name = "ChooseState";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Choose State";
            this.Load += new System.EventHandler(this.ChooseState_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Reads the held modifier keys first, then walks the state buttons to find the checked
        /// one. It records that button's code, adjusts PDFGenerator flags for that state only,
        /// saves the code, and closes.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            {
                Boolean lOverrideDraftStatus = false;

                Boolean lPAUseGrids = false;
                Boolean lNYUseGrids = false;
                Boolean lMAUseGrids = false;

                // The comparison is against the exact modifier combination. Ctrl alone clears the
                // draft flag. Shift alone clears it and also turns on grids. Ctrl+Shift together
                // matches neither branch, so it behaves like a plain click.
                if (Control.ModifierKeys == Keys.Control)
                {
                    lOverrideDraftStatus = true;
                }
                else if (Control.ModifierKeys == Keys.Shift)
                {
                    lOverrideDraftStatus = true;

                    lPAUseGrids = true;
                    lNYUseGrids = true;
                    lMAUseGrids = true;
                }

                // Radio buttons in one group box exclude each other, so at most one branch runs.
                // If no button is checked, result keeps its earlier value, which starts as "".
                if (ButtonArizona.Checked)
                {
                    result = ButtonArizona.Tag.ToString();

                    // A cleared flag is never set back to true here. Other code that reads
                    // PDFGenerator.IsDraftAZ, and any later ChooseState, sees it as false.
                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftAZ = false;
                    }
                }
                else if (ButtonCalifornia.Checked)
                {
                    result = ButtonCalifornia.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftCA = false;
                    }
                }
                else if (ButtonColorado.Checked)
                {
                    result = ButtonColorado.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftCO = false;
                    }
                }
                else if (ButtonGeorgia.Checked)
                {
                    result = ButtonGeorgia.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftGA = false;
                    }
                }
                else if (ButtonIowa.Checked)
                {
                    result = ButtonIowa.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftIA = false;
                    }
                }
                else if (ButtonIndiana.Checked)
                {
                    result = ButtonIndiana.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftIN = false;
                    }
                }
                else if (ButtonMaryland.Checked)
                {
                    result = ButtonMaryland.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftMD = false;
                    }
                }
                else if (ButtonMassachusetts.Checked)
                {
                    result = ButtonMassachusetts.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftMA = false;
                    }

                    // Only Massachusetts, New York and Pennsylvania have a grid flag. Shift sets
                    // it to true for the chosen state, and nothing here resets it.
                    if (lMAUseGrids)
                    {
                        PDFGenerator.UseGridsForMA = true;
                    }
                }
                else if (ButtonMinnesota.Checked)
                {
                    result = ButtonMinnesota.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftMN = false;
                    }
                }
                else if (ButtonMissouri.Checked)
                {
                    result = ButtonMissouri.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftMO = false;
                    }
                }
                else if (ButtonNewYork.Checked)
                {
                    result = ButtonNewYork.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftNY = false;
                    }

                    if (lNYUseGrids)
                    {
                        PDFGenerator.UseGridsForNY = true;
                    }
                }
                else if (ButtonNewJersey.Checked)
                {
                    result = ButtonNewJersey.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftNJ = false;
                    }
                }
                else if (ButtonPennsylvania.Checked)
                {
                    result = ButtonPennsylvania.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftPA = false;
                    }

                    if (lPAUseGrids)
                    {
                        PDFGenerator.UseGridsForPA = true;
                    }
                }
                else if (ButtonWisconsin.Checked)
                {
                    result = ButtonWisconsin.Tag.ToString();

                    if (lOverrideDraftStatus)
                    {
                        PDFGenerator.IsDraftWI = false;
                    }
                }

                // The registry write happens before the check below, so the stored default follows
                // whatever result holds at this point.
                default_state = result;
                SaveStateToTheRegitry();
                // Close is called only once a state code has been taken from a checked button.
                if (result != "")
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Closes without touching result or the registry. The button's DialogResult is Cancel, so
        /// a caller using ShowDialog can tell this apart from OK.
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs after the constructor has loaded default_state. It walks the group box's Controls
        /// in the order InitializeComponent added them: Indiana, Wisconsin, Iowa, Pennsylvania and
        /// so on, with New York last. The loop casts every child to RadioButton, so the group box
        /// must hold only radio buttons.
        /// </summary>
        private void ChooseState_Load(object sender, System.EventArgs e)
        {
            bool b = false;
            foreach (RadioButton radio in groupBox1.Controls)
            {
                // A match checks its button and stops the loop. Checking one radio button unchecks
                // the provisional choice made earlier. For example, with "NY" saved, Indiana is
                // checked first, and New York replaces it at the end of the walk.
                if (radio.Enabled && radio.Tag.ToString() == default_state)
                {
                    radio.Checked = true;
                    break;
                }
                else if ((radio.Enabled) && (!b))
                {
                    radio.Checked = true;
                    b = true;
                }

            }
        }
    }
}
