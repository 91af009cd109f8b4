/*
 * Runs a four-step Windows Forms wizard that gathers a club's Massachusetts return entries and
 * prints them to a PDF. PreLaunch must run before the form is used. It prepares the club data,
 * asks about a short-year return, distributes earnings, restores saved entries, fills the member
 * list and lets the user pick residents. The CurrentStep setter stacks four group boxes in one
 * place and shows only the current one. Finish saves the entries, has ReportTaxPrinter2008 compute
 * Form 3 and per-member 3K-1 data, drops unselected members, and writes and opens final_ma.pdf.
 * calculateShortYearReturn, memberID and residents carry state from PreLaunch to Finish.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2008State 
{
	using java.io;
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics;
	using System.Windows.Forms;
	using JalmeTro.Data;
	using JalmeTro.Util;
	using JalmeTro.ClubAccounting;
	using JalmeTro.ClubAccounting.Desktop;
	using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;

	/// <summary>
	/// Wizard for the Massachusetts state return.
	/// </summary>
	public class StateMA : StateBase
	{
		#region Private data

        /// <summary>
        /// Holds disposables owned by the form. PreLaunch adds the club manager here, and Dispose
        /// releases everything it holds.
        /// </summary>
        private System.ComponentModel.IContainer components;
		/// <summary>
		/// Backing field for CurrentStep. Change it only through the property, so group visibility
		/// and button states stay in step with it.
		/// </summary>
		private int currentStep = 1;
		/// <summary>
		/// Set in PreLaunch. Nothing in the constructor touches clubManager or club, so PreLaunch
		/// must run before Finish or the settings methods use club.
		/// </summary>
		private ClubManager clubManager;
		private DesktopClub club;
        private GroupBox Group1;
		private Button BackButton;
		private System.Windows.Forms.Button NextButton;
        private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;
		private Label label1;
		private Label label2;
		private Label label3;
		private GroupBox Group2;
		private GroupBox Group3;
		private GroupBox Group4;
		private Label label13;
		private Label label15;
		private Label label16;
		private TextBox city;
		private TextBox street;
		private ListBox lstMember;
		private CheckBox chbSchK;
		private Button SelectAllButton;
		private Button ClearAllButton;
		/// <summary>
		/// Shows the selection status as "Complete", "Partial" or "Empty"; setBlinker rewrites it.
		/// </summary>
		private Label blinker;
        private Label label14;
		private TextBox zip;
		private Label label9;
		private Label label10;
		/// <summary>
		/// Set once in PreLaunch. LoadK1Members reads it to choose its date range, and
		/// FinishButton_Click passes it to ReportTaxPrinter2008.
		/// </summary>
		private bool calculateShortYearReturn = false;
		private CheckBox chbInitial;
		private CheckBox chbFinal;
		private TextBox gov_interest;
        private TextBox ma_interest;
		private TextBox state;
		private Label label12;
		private CheckBox chbNameChange;
		private CheckBox chbAddressChange;
		private CheckBox chbAmended;
		private TextBox nonma_interest;
		private Label label4;
        /// <summary>
        /// Opens a help page in the default browser through the shell.
        /// </summary>
        private Button HlpButton;
		/// <summary>
		/// Parallel to lstMember.Items: entry i holds the member ID for list row i. Both are filled
		/// together in LoadK1Members, and FinishButton_Click relies on that order.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// Replaced only when the resident dialog returns OK; otherwise it stays empty.
		/// </summary>
		private Hashtable residents = new Hashtable();

		#endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public StateMA()
        {
            // The container must exist before PreLaunch adds to it. With the designer values, the
            // size set below is 460 wide (446 + 7·2) and 405 high (319 + 14 + 28 + 7·2 + 30), well
            // under the designer's 913 by 658 layout grid.
            components = new System.ComponentModel.Container();

            // Init controls
            InitializeComponent();

            // Set size
            Width = Group1.Width + Group1.Left * 2;
            // Leaves room for the button row below the group, with the gap above the buttons
            // repeated below them, plus 30 pixels.
            Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

            // Set dialog boxes position
            Group2.Top = Group3.Top = Group4.Top = Group1.Top;
            // The designer lays the four groups out in a grid. At runtime they are stacked on
            // Group1's spot, and only the current one is visible.
            Group2.Left = Group3.Left = Group4.Left = Group1.Left;

            // Set current step
            CurrentStep = 1;

            // Set version of the app
            SetVersion();

        }

		/// <summary>
		/// Current wizard step (1-4).
		/// </summary>
		private int CurrentStep
		{
			// Next and Back change the step through ++ and --, which read this getter and then
			// pass through the clamping setter.
			get{ return currentStep; }
			// Each assignment recomputes every button state. Entering step 4 enables Finish
			// whatever is selected; setBlinker narrows that only when a selection changes later.
			set
			{
				// Out-of-range steps are clamped to 1..4, so Back on step 1 and Next on step 4
				// leave the step unchanged.
				currentStep = value;
				if (currentStep < 1) currentStep = 1;
				if (currentStep > 4) currentStep = 4;

				// Hide all group boxes
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;

				// Enable buttons
				BackButton.Enabled = NextButton.Enabled = true;
				// Finish stays disabled everywhere except step 4.
				FinishButton.Enabled = false;

				// After clamping, exactly one case runs. It makes one group visible and adjusts
				// the buttons that differ from the defaults set above.
				switch (currentStep)
				{
					// Not reachable after clamping.
					default:
						return;
					
					// On the first step there is nowhere to go back to.
					case 1:
						Group1.Visible = true;
						BackButton.Enabled = false;
						return;

					case 2:
						Group2.Visible = true;
						return;

					case 3:
						Group3.Visible = true;
						return;

					// On the last step Next is replaced by Finish.
					case 4:
						Group4.Visible = true;
						NextButton.Enabled = false;
						FinishButton.Enabled = true;
						return;
				}
			}
		}

		#region Dispose and InitializeComponent

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is true, the container also disposes the club manager that PreLaunch
			// added.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// This method is required for Windows Forms Designer support - 
		/// do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Group1 = new System.Windows.Forms.GroupBox();
            this.state = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.zip = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.city = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.street = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chbInitial = new System.Windows.Forms.CheckBox();
            this.chbFinal = new System.Windows.Forms.CheckBox();
            this.BackButton = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.FinishButton = new System.Windows.Forms.Button();
            this.QuitButton = new System.Windows.Forms.Button();
            this.Group2 = new System.Windows.Forms.GroupBox();
            this.chbAmended = new System.Windows.Forms.CheckBox();
            this.chbNameChange = new System.Windows.Forms.CheckBox();
            this.chbAddressChange = new System.Windows.Forms.CheckBox();
            this.Group3 = new System.Windows.Forms.GroupBox();
            this.nonma_interest = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.gov_interest = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.ma_interest = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.Group4 = new System.Windows.Forms.GroupBox();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.ClearAllButton = new System.Windows.Forms.Button();
            this.lstMember = new System.Windows.Forms.ListBox();
            this.label16 = new System.Windows.Forms.Label();
            this.chbSchK = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.blinker = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.HlpButton = new System.Windows.Forms.Button();
            this.Group1.SuspendLayout();
            this.Group2.SuspendLayout();
            this.Group3.SuspendLayout();
            this.Group4.SuspendLayout();
            this.SuspendLayout();
            // 
            // Group1
            // 
            this.Group1.Controls.Add(this.state);
            this.Group1.Controls.Add(this.label12);
            this.Group1.Controls.Add(this.zip);
            this.Group1.Controls.Add(this.label14);
            this.Group1.Controls.Add(this.city);
            this.Group1.Controls.Add(this.label3);
            this.Group1.Controls.Add(this.street);
            this.Group1.Controls.Add(this.label2);
            this.Group1.Controls.Add(this.label1);
            this.Group1.Location = new System.Drawing.Point(7, 7);
            this.Group1.Name = "Group1";
            this.Group1.Size = new System.Drawing.Size(446, 319);
            this.Group1.TabIndex = 0;
            this.Group1.TabStop = false;
            // 
            // state
            // 
            this.state.Location = new System.Drawing.Point(240, 97);
            this.state.Name = "state";
            this.state.Size = new System.Drawing.Size(113, 20);
            this.state.TabIndex = 2;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(227, 83);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(126, 14);
            this.label12.TabIndex = 21;
            this.label12.Text = "Enter state:";
            // 
            // zip
            // 
            this.zip.Location = new System.Drawing.Point(33, 153);
            this.zip.Name = "zip";
            this.zip.Size = new System.Drawing.Size(84, 20);
            this.zip.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(20, 139);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(173, 14);
            this.label14.TabIndex = 18;
            this.label14.Text = "Enter zip code:";
            // 
            // city
            // 
            this.city.Location = new System.Drawing.Point(33, 104);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(147, 20);
            this.city.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(20, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(127, 14);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town:";
            // 
            // street
            // 
            this.street.Location = new System.Drawing.Point(33, 55);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(320, 20);
            this.street.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(20, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(227, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Enter number, street, and room or suite no.";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(20, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Club Information:";
            // 
            // chbInitial
            // 
            this.chbInitial.Location = new System.Drawing.Point(20, 35);
            this.chbInitial.Name = "chbInitial";
            this.chbInitial.Size = new System.Drawing.Size(293, 20);
            this.chbInitial.TabIndex = 0;
            this.chbInitial.Text = "Check this box if you are filing an initial return.";
            // 
            // chbFinal
            // 
            this.chbFinal.Location = new System.Drawing.Point(20, 76);
            this.chbFinal.Name = "chbFinal";
            this.chbFinal.Size = new System.Drawing.Size(293, 21);
            this.chbFinal.TabIndex = 1;
            this.chbFinal.Text = "Check this box if you are filing a final return.";
            // 
            // BackButton
            // 
            this.BackButton.Location = new System.Drawing.Point(133, 333);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(74, 28);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "< Back";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Location = new System.Drawing.Point(213, 333);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(74, 28);
            this.NextButton.TabIndex = 2;
            this.NextButton.Text = "Next >";
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // FinishButton
            // 
            this.FinishButton.Location = new System.Drawing.Point(293, 333);
            this.FinishButton.Name = "FinishButton";
            this.FinishButton.Size = new System.Drawing.Size(74, 28);
            this.FinishButton.TabIndex = 3;
            this.FinishButton.Text = "Finish";
            this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
            // 
            // QuitButton
            // 
            this.QuitButton.Location = new System.Drawing.Point(373, 333);
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.Size = new System.Drawing.Size(74, 28);
            this.QuitButton.TabIndex = 4;
            this.QuitButton.Text = "Quit";
            this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
            // 
            // Group2
            // 
            this.Group2.Controls.Add(this.chbAmended);
            this.Group2.Controls.Add(this.chbNameChange);
            this.Group2.Controls.Add(this.chbAddressChange);
            this.Group2.Controls.Add(this.chbInitial);
            this.Group2.Controls.Add(this.chbFinal);
            this.Group2.Location = new System.Drawing.Point(460, 7);
            this.Group2.Name = "Group2";
            this.Group2.Size = new System.Drawing.Size(447, 319);
            this.Group2.TabIndex = 5;
            this.Group2.TabStop = false;
            // 
            // chbAmended
            // 
            this.chbAmended.Location = new System.Drawing.Point(20, 194);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(293, 21);
            this.chbAmended.TabIndex = 4;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // chbNameChange
            // 
            this.chbNameChange.Location = new System.Drawing.Point(20, 111);
            this.chbNameChange.Name = "chbNameChange";
            this.chbNameChange.Size = new System.Drawing.Size(293, 21);
            this.chbNameChange.TabIndex = 2;
            this.chbNameChange.Text = "Check this box if your club\'s name has changed.";
            // 
            // chbAddressChange
            // 
            this.chbAddressChange.Location = new System.Drawing.Point(20, 153);
            this.chbAddressChange.Name = "chbAddressChange";
            this.chbAddressChange.Size = new System.Drawing.Size(293, 20);
            this.chbAddressChange.TabIndex = 3;
            this.chbAddressChange.Text = "Check this box if your club\'s address has changed.";
            // 
            // Group3
            // 
            this.Group3.Controls.Add(this.nonma_interest);
            this.Group3.Controls.Add(this.label4);
            this.Group3.Controls.Add(this.gov_interest);
            this.Group3.Controls.Add(this.label10);
            this.Group3.Controls.Add(this.ma_interest);
            this.Group3.Controls.Add(this.label9);
            this.Group3.Location = new System.Drawing.Point(7, 333);
            this.Group3.Name = "Group3";
            this.Group3.Size = new System.Drawing.Size(446, 319);
            this.Group3.TabIndex = 6;
            this.Group3.TabStop = false;
            // 
            // nonma_interest
            // 
            this.nonma_interest.Location = new System.Drawing.Point(27, 208);
            this.nonma_interest.Name = "nonma_interest";
            this.nonma_interest.Size = new System.Drawing.Size(140, 20);
            this.nonma_interest.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(27, 180);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(393, 14);
            this.label4.TabIndex = 8;
            this.label4.Text = "Interest income from Non-Massachusetts municipal bonds:";
            // 
            // gov_interest
            // 
            this.gov_interest.Location = new System.Drawing.Point(27, 139);
            this.gov_interest.Name = "gov_interest";
            this.gov_interest.Size = new System.Drawing.Size(140, 20);
            this.gov_interest.TabIndex = 1;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(27, 111);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(393, 14);
            this.label10.TabIndex = 6;
            this.label10.Text = "Interest from U.S. government obligations:";
            // 
            // ma_interest
            // 
            this.ma_interest.Location = new System.Drawing.Point(27, 76);
            this.ma_interest.Name = "ma_interest";
            this.ma_interest.Size = new System.Drawing.Size(140, 20);
            this.ma_interest.TabIndex = 0;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(27, 49);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(393, 20);
            this.label9.TabIndex = 4;
            this.label9.Text = "Interest income from Massachusetts banks:";
            // 
            // Group4
            // 
            this.Group4.Controls.Add(this.SelectAllButton);
            this.Group4.Controls.Add(this.ClearAllButton);
            this.Group4.Controls.Add(this.lstMember);
            this.Group4.Controls.Add(this.label16);
            this.Group4.Controls.Add(this.chbSchK);
            this.Group4.Controls.Add(this.label15);
            this.Group4.Controls.Add(this.blinker);
            this.Group4.Controls.Add(this.label13);
            this.Group4.Location = new System.Drawing.Point(460, 333);
            this.Group4.Name = "Group4";
            this.Group4.Size = new System.Drawing.Size(447, 319);
            this.Group4.TabIndex = 7;
            this.Group4.TabStop = false;
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Location = new System.Drawing.Point(227, 277);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(80, 21);
            this.SelectAllButton.TabIndex = 8;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ClearAllButton
            // 
            this.ClearAllButton.Location = new System.Drawing.Point(133, 277);
            this.ClearAllButton.Name = "ClearAllButton";
            this.ClearAllButton.Size = new System.Drawing.Size(80, 21);
            this.ClearAllButton.TabIndex = 7;
            this.ClearAllButton.Text = "Clear All";
            this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // lstMember
            // 
            this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lstMember.ItemHeight = 12;
            this.lstMember.Location = new System.Drawing.Point(100, 153);
            this.lstMember.Name = "lstMember";
            this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMember.Size = new System.Drawing.Size(260, 112);
            this.lstMember.TabIndex = 6;
            this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(137, 130);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(196, 20);
            this.label16.TabIndex = 5;
            this.label16.Text = "Schedule 3K-1 (Members return)";
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Location = new System.Drawing.Point(140, 76);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(193, 21);
            this.chbSchK.TabIndex = 3;
            this.chbSchK.Text = "Form 3 (club return overview)";
            this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label15.Location = new System.Drawing.Point(200, 49);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(107, 13);
            this.label15.TabIndex = 2;
            this.label15.Text = "return selected";
            // 
            // blinker
            // 
            this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.blinker.Location = new System.Drawing.Point(147, 49);
            this.blinker.Name = "blinker";
            this.blinker.Size = new System.Drawing.Size(53, 13);
            this.blinker.TabIndex = 1;
            this.blinker.Text = "Complete";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label13.Location = new System.Drawing.Point(127, 21);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(180, 21);
            this.label13.TabIndex = 0;
            this.label13.Text = "Select forms to generate";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HlpButton
            // 
            this.HlpButton.Location = new System.Drawing.Point(13, 333);
            this.HlpButton.Name = "HlpButton";
            this.HlpButton.Size = new System.Drawing.Size(74, 28);
            this.HlpButton.TabIndex = 10;
            this.HlpButton.Text = "Help";
            this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
            // 
            // StateMA
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(913, 658);
            this.ControlBox = false;
            this.Controls.Add(this.HlpButton);
            this.Controls.Add(this.Group4);
            this.Controls.Add(this.Group2);
            this.Controls.Add(this.QuitButton);
            this.Controls.Add(this.FinishButton);
            this.Controls.Add(this.NextButton);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(this.Group1);
            this.Controls.Add(this.Group3);
            this.Name = "StateMA";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Massachusetts Tax Printer 2008";
            this.Group1.ResumeLayout(false);
            this.Group1.PerformLayout();
            this.Group2.ResumeLayout(false);
            this.Group3.ResumeLayout(false);
            this.Group3.PerformLayout();
            this.Group4.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		
		#endregion


		#region PreLaunch
		/// <summary>
		/// Prelaunch the dialog.
		/// </summary>
		/// <returns></returns>
		public bool PreLaunch(ClubManager _clubManager)
		{
			// Adding the manager to the container means components.Dispose in Dispose also
			// disposes it.
			components.Add(clubManager = _clubManager);
			// Every later step of PreLaunch and the Finish handler works on this club object.
			club = clubManager.CurrentClub;

            // convert NCI to Dividends (if club earnings are distributed.)
            club.ConvertNoncommnIncomeToDividends(2008);

			// Activate
			if(!ActivateProduct(club)) return false;

            // Get flag
            bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "ma_ShowDraftWarning", true);
            // The draft warning is only offered for draft builds. The stored flag is rewritten on
            // every run, so unticking the option in the dialog persists.
            if (!PDFGenerator.IsDraftMA) showDraftWarning = false;

            // Show draft warning
            if (showDraftWarning)
            {
                // Disposed in finally so the dialog is released even if ShowDialog throws.
                DraftWarning warn = new DraftWarning();
                // ShowDraftWarning is read back from the dialog only when ShowDialog returns
                // normally. If it throws, the flag keeps its stored value, but the exception still
                // leaves PreLaunch.
                try
                {
                    // Show dialog
                    warn.ShowDialog(this);

					// Change flag
                    showDraftWarning = warn.ShowDraftWarning;
                }
                finally
                {
                    // Close
                    if (warn != null) warn.Dispose();
                }
            }

            // Store flag
            club.SetNode(Config.RegistryKey, "ma_ShowDraftWarning", showDraftWarning);

			// Show message
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
            
            // Ask about a short-year return
            if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
            {
                // Answering Yes moves the member date range one year forward and skips
                // DistributeEarnings below.
                calculateShortYearReturn = (MessageBox.Show(
                    "Your club has been dissolved in " + (Config.TaxYear + 1) + ".  Would you like to use this software to " +
                    "calculate a " + (Config.TaxYear + 1) + " final return using " + (Config.TaxYear) + " tax forms?  " +
                    "\n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.",
                    "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes);
            }
            

            // A short-year return skips distributing earnings. calculateShortYearReturn must
            // already be set here, because LoadK1Members also reads it for its date range.
            if (!calculateShortYearReturn)
            {
                // Distribute earnings
                using (DistributeEarnings distr = new DistributeEarnings(club, Config.TaxYear))
                {
                    // A failed distribution ends PreLaunch with false, before settings are loaded
                    // or members are listed.
                    if (!distr.Distribute())
                        return false;
                }
            }

            // Load Sch B settings
            LoadSchBSettings();

            // load all member's info
            LoadK1Members();

            // Choose residents
            ArrayList members = club.loadAllMembers();
            // Keeps only members who had distributions in the period, so LoadK1Members must run
            // before this. With an empty memberID, every member would be dropped. Iterating from
            // the end keeps Remove from skipping entries.
            for (int i = members.Count - 1; i >= 0; i--)
            {
                // ArrayList.Contains compares with Equals, so the member ID is matched against
                // memberID's boxed values by value and type.
                Member m = (Member)members[i];
                if (!memberID.Contains(m.ID))
                    members.Remove(m);
            }
            // The dialog receives only the members with distributions in the period, together with
            // the state code.
            using (SelectResidents sr = new SelectResidents(members, "MA"))
            {
                // Any result other than OK leaves residents as it was; on a first run that is the
                // empty table.
                if (sr.ShowDialog() == DialogResult.OK)
                    this.residents = sr.residents;
            }

            // true tells the caller the wizard is prepared and can be shown.
            return true;
		}
		#endregion

        #region Button click handlers

        /// <summary>
        /// ControlBox is off in the designer, so this button is the form's visible way to close.
        /// </summary>
        private void QuitButton_Click(object sender, System.EventArgs e)
		{ Close(); }

		/// <summary>
		/// At step 4 Next is disabled, and the setter would clamp 5 back to 4 anyway.
		/// </summary>
		private void NextButton_Click(object sender, System.EventArgs e)
		{ CurrentStep++; }

        /// <summary>
        /// At step 1 Back is disabled, and the setter would clamp 0 back to 1 anyway.
        /// </summary>
        private void BackButton_Click(object sender, System.EventArgs e)
		{ CurrentStep--; }

		/// <summary>
		/// Collects all wizard entries, computes the return, filters the 3K-1s by the list
		/// selection, then writes and opens the PDF. Because settings are saved first, they persist
		/// even if the user cancels at the e-file warning.
		/// </summary>
		private void FinishButton_Click(object sender, System.EventArgs e)
		{
            // Store settings
            SaveSchBSettings();

            // Get tax data
            ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club, calculateShortYearReturn);
			ReportTaxPrinter2008.CF3MA f3ma = new ReportTaxPrinter2008.CF3MA();
            // Receives one 3K-1 record per member from CalculateReportMA; entries are removed
            // below as needed.
            ArrayList k1_ma = new ArrayList();
            // CalculateReportMA returns false when the club meets an e-filing condition, hence the
            // negation.
            bool mustEfile = !report.CalculateReportMA(club.Name, club.EIN, street.Text, city.Text, state.Text, zip.Text,
                chbAmended.Checked, chbFinal.Checked, chbInitial.Checked, chbNameChange.Checked, chbAddressChange.Checked, 
                ma_interest.Text, gov_interest.Text, nonma_interest.Text,
                new Hashtable(), this.residents, out f3ma, out k1_ma);

            // Warning for efiling conditions
            if (mustEfile)
                if (MessageBox.Show(this, "The tax printer has found that your club meets one of the following " +
                    "\ncriteria and, by law, must 'efile': " +
                    "\n\n1. Have 25 or more partners (as determined by number of Schedule K-1s " +
                    "\n    at the federal level or Schedule 3K-1s at the state level) " +
                    "\n2. Have more than $50,000 in gross income (sum of interest, " +
                    "\n    dividend, and other income for investment clubs) " +
                    "\n3. Have more than $100,000 in stock sale proceeds (gross " +
                    "\n    sales proceeds, not taxable capital gain)  " +
                    "\n\nThe tax printer can still generate your Member 3K-1 forms, and the data " +
                    "\ngenerated for your Club Form 3 may help facilitate the completion of " +
                    "\nyour 'efiled' return.  See www.dor.state.ma.us for more information. " +
                    "\nPlease choose to 'Continue' or 'Cancel'.",
                    "Important Information", MessageBoxButtons.OKCancel, 
                    MessageBoxIcon.Information) == DialogResult.Cancel)
                    return;

            // Generate
            PDFGenerator pdf = new PDFGenerator(club);

            // Create outputstream
            ByteArrayOutputStream baos = new ByteArrayOutputStream();


            // Collects the member IDs of the selected list rows.
            ArrayList members = new ArrayList();
            // SelectedIndices are list row positions. They map to IDs only because memberID and
            // lstMember.Items were filled in the same order.
            foreach (int member in this.lstMember.SelectedIndices)
            {
                members.Add(this.memberID[member]);
            }
            // remove k1_ma entries from K1 array not selected in the form
            for (int j = k1_ma.Count - 1; j >= 0; j--)
            {
                // Worked example: if the selected IDs are {3, 7} and k1_ma holds records for
                // members 3, 5 and 7, only member 5's record is removed. Looping from the end
                // keeps Remove from skipping the next record.
                ReportTaxPrinter2008.CK1_MA k1 = (ReportTaxPrinter2008.CK1_MA)k1_ma[j];
                bool delete = true;
                foreach (int member in members)
                {
                    // memberID holds boxed ints, which foreach unboxes for the comparison.
                    if (k1.memId == member)
                    {
                        delete = false;
                        break;
                    }
                }
                // With nothing selected in the list, every 3K-1 record is removed. Only Form 3 can
                // then be printed, and only if chbSchK is checked.
                if (delete)
                    k1_ma.Remove(k1);
            }


            // Create forms
            pdf.GenerateMA(chbSchK.Checked ? f3ma : null, k1_ma, ref baos);

            // Output filename
            string filename = "final_ma.pdf";

            // Save pdf
            FileOutputStream fos = new FileOutputStream(filename);
            // The relative name writes into the current working directory and replaces any earlier
            // file of that name.
            fos.write(baos.toByteArray());
            // Flush, then close, so the whole buffer reaches the file before the viewer opens it.
            fos.flush();
            fos.close();

            // Open pdf in reader
            Process pr = System.Diagnostics.Process.Start(filename);
            // Process.Start can return null when the file is handed to an already running viewer.
            // Otherwise the wizard blocks until the viewer exits.
            if (pr != null)
                pr.WaitForExit();
        }

		#endregion

        #region Methods for saving/loading settings

        /// <summary>
        /// Persists every wizard entry under Config.RegistryKey. Booleans are stored as booleans
        /// and amounts as raw text, so no number parsing happens here.
        /// </summary>
        private void SaveSchBSettings()
        {
            // The keys must match those read in LoadSchBSettings.
            club.SetNode(Config.RegistryKey, "ma_street", street.Text);
            club.SetNode(Config.RegistryKey, "ma_city", city.Text);
            club.SetNode(Config.RegistryKey, "ma_state", state.Text); 
            club.SetNode(Config.RegistryKey, "ma_zip", zip.Text);
            club.SetNode(Config.RegistryKey, "ma_amended", chbAmended.Checked);
            club.SetNode(Config.RegistryKey, "ma_final", chbFinal.Checked);
            club.SetNode(Config.RegistryKey, "ma_initial", chbInitial.Checked);
            club.SetNode(Config.RegistryKey, "ma_address_change", chbAddressChange.Checked);
            club.SetNode(Config.RegistryKey, "ma_name_change", chbNameChange.Checked);
            club.SetNode(Config.RegistryKey, "ma_ma_interest", ma_interest.Text);
            club.SetNode(Config.RegistryKey, "ma_nonma_interest", nonma_interest.Text);
            club.SetNode(Config.RegistryKey, "ma_gov_interest", gov_interest.Text);

        }

        /// <summary>
        /// Called from PreLaunch after earnings are distributed and before the member list is
        /// built. It restores the entries saved by a previous Finish.
        /// </summary>
        private void LoadSchBSettings()
        {
            // The control's current value is the fallback, so on first use the designer defaults
            // remain.
            street.Text = club.GetNodeString(Config.RegistryKey, "ma_street", street.Text);
            city.Text = club.GetNodeString(Config.RegistryKey, "ma_city", city.Text);
            state.Text = club.GetNodeString(Config.RegistryKey, "ma_state", state.Text);
            zip.Text = club.GetNodeString(Config.RegistryKey, "ma_zip", zip.Text);
            chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "ma_amended", chbAmended.Checked);
            chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "ma_final", chbFinal.Checked);
            chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "ma_initial", chbInitial.Checked);
            chbAddressChange.Checked = club.GetNodeBool(Config.RegistryKey, "ma_address_change", chbAddressChange.Checked);
            chbNameChange.Checked = club.GetNodeBool(Config.RegistryKey, "ma_name_change", chbNameChange.Checked);
            ma_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_ma_interest", ma_interest.Text);
            nonma_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_nonma_interest", nonma_interest.Text);
            gov_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_gov_interest", gov_interest.Text);
        }

        private void LoadK1Members()
        {
            // The table prefix comes from the same DB object and is added in front of both table
            // names.
            OleDbDataSource db = club.DB;

            // Create command
            IDbCommand cmd = db.Cmd(" SELECT DISTINCT cdm_member     as MemberID," +
                " dmp_tax_id     as SSN, dmp_first_name as FirstName, dmp_last_name  as LastName " +
                " FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D " +
                " INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP " +
                " ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
                " WHERE cdm_club=@club AND " +
                "       cdm_date>@start_date AND " +
                "       cdm_date<=@end_date " +
                " ORDER BY dmp_last_name, dmp_first_name");

            // Reused for each row. It holds only the text shown in the list.
            String tax_id = "";

            // Add filters
            db.Param(cmd, "@club", club.ID);

            // The start bound is exclusive and the end bound inclusive, so a distribution dated
            // exactly January 1 counts toward the previous year. With TaxYear 2008 this selects
            // dates after 2008-01-01 up to and including 2009-01-01. A short-year return shifts
            // both bounds one year later.
            db.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
            // Example for a short-year return with TaxYear 2008: the range runs after 2009-01-01
            // up to and including 2010-01-01.
            db.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));

            // Execute
            memberID.Clear();
            // The using block disposes the reader even if a cast below throws.
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // A database NULL converts to an empty string here, so it also gets the
                    // placeholder.
                    tax_id = dr["SSN"].ToString();
                    // The placeholder only affects the list text; it is not passed on.
                    if (tax_id == "")
                        tax_id = "No Tax ID Entered";
                    // The cast requires the member column to be read as a 32-bit integer.
                    memberID.Add((Int32)dr["MemberID"]);
                    // Each row reads "First Last | tax id". It is added right after its ID so the
                    // two lists keep the same index.
                    lstMember.Items.Add( dr["FirstName"].ToString() + " "  + dr["LastName"].ToString()
                        + " | " + tax_id );
                }
            }
            // All members start out selected.
            for (int i = 0; i < lstMember.Items.Count; i++)
            {
                // Each SetSelected raises SelectedIndexChanged, so setBlinker runs once per row
                // while the list fills.
                lstMember.SetSelected(i, true);
            }
        }

        private void ClearAllButton_Click(object sender, System.EventArgs e)
        {
            // This raises SelectedIndexChanged, so the status becomes "Partial" or "Empty"
            // depending on the Form 3 box.
            lstMember.ClearSelected();
        }

        private void SelectAllButton_Click(object sender, System.EventArgs e)
        {
            // Same loop as at the end of LoadK1Members. Each call updates the status through the
            // SelectedIndexChanged handler.
            for (int i = 0; i < lstMember.Items.Count; i++)
            {
                lstMember.SetSelected(i, true);
            }
        }

        #endregion

        #region Form selection status
        /// <summary>
        /// Scores the current choices and updates the status label, and on step 4 the Finish
        /// button.
        /// </summary>
        private void setBlinker()
        {
            // Example: Form 3 checked with 2 of 5 members selected gives 1 + 1 = 2, shown as
            // "Partial". Form 3 unchecked with no members gives 0, shown as "Empty".
            int status = 0;
            if (chbSchK.Checked)
                status++;
            // Form 3 scores 1, all members score 2 and some members score 1, so only 3 means
            // Complete. Form 3 plus half the members gives 2, which is Partial. An empty member
            // list counts as all selected, since 0 equals 0.
            if (lstMember.SelectedIndices.Count == lstMember.Items.Count)
                status += 2;
            else if (lstMember.SelectedIndices.Count > 0)
                status++;

            // The highest possible score is 3, so "Complete" needs Form 3 and every listed member.
            if (status == 3) blinker.Text = "Complete";
            else if (status > 0) blinker.Text = "Partial";
            else blinker.Text = "Empty";
            // Finish is only re-evaluated on step 4, where at least Form 3 or one member must be
            // chosen.
            if (CurrentStep == 4) FinishButton.Enabled = (status > 0);
        }

        /// <summary>
        /// Shared by the Form 3 checkbox and the member list, so either change refreshes the
        /// status.
        /// </summary>
        private void CheckedChanged(object sender, System.EventArgs e)
        {
            setBlinker();
        }
        #endregion

        private void HlpButton_Click(object sender, System.EventArgs e)
        {
            // The address is handed to the shell, which opens it in the default browser; the
            // returned process is not kept.
            ProcessStartInfo psi = new ProcessStartInfo("http://www.clubtaxhelp.example/taxes/2008_ma.html");
            Process.Start(psi);
        }
	}
}
