/*
 * Runs a four-step wizard that collects a club's Massachusetts return details and then writes Form
 * 3 and the chosen Schedule 3K-1 forms to a PDF. The caller must call PreLaunch before showing the
 * form. PreLaunch binds the club, handles the draft warning and the short-year question,
 * distributes earnings, restores saved answers and fills the member list. The CurrentStep setter
 * decides which group box and which navigation buttons are live. FinishButton_Click saves the
 * answers under "ma_" keys, runs the report calculation, drops 3K-1s for unselected members, then
 * writes and opens the PDF.
 */
using System;
using System.Drawing;
using System.Collections;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.Data;
using JalmeTro.Util;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using JalmeTro.ClubAccounting.TaxPrinter2012StatePDF;


namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
	public class StateMA : StateBase
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set in PreLaunch and added to components there, so disposing the form disposes the
		/// manager as well.
		/// </summary>
		private JalmeTro.ClubAccounting.Desktop.ClubManager clubManager;
		/// <summary>
		/// Null until PreLaunch runs; every settings read or write, the member query and the report
		/// calculation go through this club.
		/// </summary>
		private JalmeTro.ClubAccounting.Desktop.DesktopClub club;
		private System.Windows.Forms.GroupBox Group1;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;

		/// <summary>
		/// Written only through CurrentStep, so the visible group and the button states never drift
		/// from the stored step.
		/// </summary>
		private int currentStep = 1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox Group2;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		/// <summary>
		/// Holds "Complete", "Partial" or "Empty" as computed by setBlinker from the Form 3 box and
		/// the member selection.
		/// </summary>
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		/// <summary>
		/// Member IDs in the same order as lstMember.Items, filled by LoadK1Members. PreLaunch also
		/// uses it to limit the residents dialog to these members.
		/// </summary>
		private System.Collections.ArrayList memberID = new System.Collections.ArrayList();
		/// <summary>
		/// Becomes true only when the club dissolves in the following year and the user answers
		/// Yes. It shifts the distribution query window by a year and is passed to
		/// ReportTaxPrinter2012.
		/// </summary>
		private bool calculateShortYearReturn;
		private System.Windows.Forms.CheckBox chbInitial;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox gov_interest;
		private System.Windows.Forms.TextBox ma_interest;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbNameChange;
		private System.Windows.Forms.CheckBox chbAddressChange;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox nonma_interest;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button HlpButton;
		/// <summary>
		/// The four entity-type radios share Group1, so they are mutually exclusive.
		/// LoadSchBSettings checks exactly one of them, and the chain c1_4, c1_3, c1_2 else 1 turns
		/// that choice into a code.
		/// </summary>
		private System.Windows.Forms.RadioButton c1_4;
		private System.Windows.Forms.RadioButton c1_3;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.CheckBox chbAudit;
		/// <summary>
		/// Starts empty and is replaced only when the residents dialog closes with OK; otherwise
		/// the empty table reaches CalculateReportMA.
		/// </summary>
		private Hashtable residents = new Hashtable();

		public StateMA()
		{
			//
			// Required for Windows Form Designer support
			//
			components = new System.ComponentModel.Container();
			InitializeComponent();

			// The form is sized from Group1 alone. The other groups are moved onto Group1's
			// position, since the designer lays them out apart.
			this.Width = Group1.Width + Group1.Left*2;
			// With the designer values this gives width 714 + 11*2 = 736 and height 466 + 10*2 +
			// 41 + (487 - 476)*2 + 30 = 579. The buttons stay at top 487, below Group1.
			this.Height = Group1.Height + Group1.Top*2 + BackButton.Height + (BackButton.Top - Group1.Bottom)*2 + 30;

			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;
			
			// Going through the setter applies the initial visibility and button states.
			CurrentStep = 1;
			SetVersion();
		}

		/// <summary>
		/// The value is clamped to 1–4, so Next and Back need no bounds checks. The setter shows
		/// exactly one group and enables Finish only on step 4.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return this.currentStep;
			}
			set
			{
				this.currentStep = value;
				if(this.currentStep < 1)
				{
					this.currentStep = 1;
				}
				else if(this.currentStep > 4)
				{
					this.currentStep = 4;
				}

				// Determine which group to show
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				// Every control is reset before the switch, so each case only turns on what
				// differs from the defaults of Back on, Next on and Finish off.
				this.BackButton.Enabled = this.NextButton.Enabled = true;
				this.FinishButton.Enabled = false;

				switch(this.currentStep)
				{
					case 1:
						Group1.Visible = true;
						this.BackButton.Enabled = false;
						break;
					case 2:
						Group2.Visible = true;
						break;
					case 3:
						Group3.Visible = true;
						break;
					case 4:
						Group4.Visible = true;
						this.NextButton.Enabled = false;
						this.FinishButton.Enabled = true;
						break;
					default:
						break;
				}

			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					// The container also holds clubManager, which PreLaunch adds, so that manager
					// is disposed here too.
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
			this.c1_4 = new System.Windows.Forms.RadioButton();
			this.c1_3 = new System.Windows.Forms.RadioButton();
			this.c1_1 = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.c1_2 = new System.Windows.Forms.RadioButton();
			this.chbAudit = new System.Windows.Forms.CheckBox();
			this.Group1.SuspendLayout();
			this.Group2.SuspendLayout();
			this.Group3.SuspendLayout();
			this.Group4.SuspendLayout();
			this.SuspendLayout();
			// 
			// Group1
			// 
			this.Group1.Controls.Add(this.c1_2);
			this.Group1.Controls.Add(this.c1_4);
			this.Group1.Controls.Add(this.c1_3);
			this.Group1.Controls.Add(this.c1_1);
			this.Group1.Controls.Add(this.label6);
			this.Group1.Controls.Add(this.state);
			this.Group1.Controls.Add(this.label12);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
			this.Group1.Controls.Add(this.city);
			this.Group1.Controls.Add(this.label3);
			this.Group1.Controls.Add(this.street);
			this.Group1.Controls.Add(this.label2);
			this.Group1.Controls.Add(this.label1);
			this.Group1.Location = new System.Drawing.Point(11, 10);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(714, 466);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(384, 152);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(181, 26);
			this.state.TabIndex = 2;
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(363, 132);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(202, 20);
			this.label12.TabIndex = 21;
			this.label12.Text = "Enter state:";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(53, 206);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(134, 26);
			this.zip.TabIndex = 3;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(32, 186);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(277, 20);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(53, 152);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(235, 26);
			this.city.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(32, 132);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(203, 20);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter city or town:";
			// 
			// street
			// 
			this.street.Location = new System.Drawing.Point(53, 98);
			this.street.Name = "street";
			this.street.Size = new System.Drawing.Size(512, 26);
			this.street.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(32, 79);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(363, 19);
			this.label2.TabIndex = 1;
			this.label2.Text = "Enter number, street, and room or suite no.";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(32, 31);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(203, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Club Information:";
			// 
			// chbInitial
			// 
			this.chbInitial.Location = new System.Drawing.Point(32, 45);
			this.chbInitial.Name = "chbInitial";
			this.chbInitial.Size = new System.Drawing.Size(469, 30);
			this.chbInitial.TabIndex = 0;
			this.chbInitial.Text = "Check this box if you are filing an initial return.";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(32, 98);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(469, 31);
			this.chbFinal.TabIndex = 1;
			this.chbFinal.Text = "Check this box if you are filing a final return.";
			// 
			// BackButton
			// 
			this.BackButton.Location = new System.Drawing.Point(213, 487);
			this.BackButton.Name = "BackButton";
			this.BackButton.Size = new System.Drawing.Size(118, 41);
			this.BackButton.TabIndex = 1;
			this.BackButton.Text = "< Back";
			this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
			// 
			// NextButton
			// 
			this.NextButton.Location = new System.Drawing.Point(341, 487);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new System.Drawing.Size(118, 41);
			this.NextButton.TabIndex = 2;
			this.NextButton.Text = "Next >";
			this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
			// 
			// FinishButton
			// 
			this.FinishButton.Location = new System.Drawing.Point(469, 487);
			this.FinishButton.Name = "FinishButton";
			this.FinishButton.Size = new System.Drawing.Size(118, 41);
			this.FinishButton.TabIndex = 3;
			this.FinishButton.Text = "Finish";
			this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
			// 
			// QuitButton
			// 
			this.QuitButton.Location = new System.Drawing.Point(597, 487);
			this.QuitButton.Name = "QuitButton";
			this.QuitButton.Size = new System.Drawing.Size(118, 41);
			this.QuitButton.TabIndex = 4;
			this.QuitButton.Text = "Quit";
			this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
			// 
			// Group2
			// 
			this.Group2.Controls.Add(this.chbAudit);
			this.Group2.Controls.Add(this.chbAmended);
			this.Group2.Controls.Add(this.chbNameChange);
			this.Group2.Controls.Add(this.chbAddressChange);
			this.Group2.Controls.Add(this.chbInitial);
			this.Group2.Controls.Add(this.chbFinal);
			this.Group2.Location = new System.Drawing.Point(736, 10);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(715, 466);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(32, 275);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(469, 30);
			this.chbAmended.TabIndex = 4;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// chbNameChange
			// 
			this.chbNameChange.Location = new System.Drawing.Point(32, 152);
			this.chbNameChange.Name = "chbNameChange";
			this.chbNameChange.Size = new System.Drawing.Size(469, 31);
			this.chbNameChange.TabIndex = 2;
			this.chbNameChange.Text = "Check this box if your club\'s name has changed.";
			// 
			// chbAddressChange
			// 
			this.chbAddressChange.Location = new System.Drawing.Point(32, 215);
			this.chbAddressChange.Name = "chbAddressChange";
			this.chbAddressChange.Size = new System.Drawing.Size(469, 29);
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
			this.Group3.Location = new System.Drawing.Point(11, 487);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(714, 466);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// nonma_interest
			// 
			this.nonma_interest.Location = new System.Drawing.Point(43, 304);
			this.nonma_interest.Name = "nonma_interest";
			this.nonma_interest.Size = new System.Drawing.Size(224, 26);
			this.nonma_interest.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(43, 263);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(629, 21);
			this.label4.TabIndex = 8;
			this.label4.Text = "Interest income from Non-Massachusetts municipal bonds:";
			// 
			// gov_interest
			// 
			this.gov_interest.Location = new System.Drawing.Point(43, 203);
			this.gov_interest.Name = "gov_interest";
			this.gov_interest.Size = new System.Drawing.Size(224, 26);
			this.gov_interest.TabIndex = 1;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(43, 162);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(629, 21);
			this.label10.TabIndex = 6;
			this.label10.Text = "Interest from U.S. government obligations:";
			// 
			// ma_interest
			// 
			this.ma_interest.Location = new System.Drawing.Point(43, 111);
			this.ma_interest.Name = "ma_interest";
			this.ma_interest.Size = new System.Drawing.Size(224, 26);
			this.ma_interest.TabIndex = 0;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(43, 72);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(629, 29);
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
			this.Group4.Location = new System.Drawing.Point(736, 487);
			this.Group4.Name = "Group4";
			this.Group4.Size = new System.Drawing.Size(715, 466);
			this.Group4.TabIndex = 7;
			this.Group4.TabStop = false;
			// 
			// SelectAllButton
			// 
			this.SelectAllButton.Location = new System.Drawing.Point(363, 405);
			this.SelectAllButton.Name = "SelectAllButton";
			this.SelectAllButton.Size = new System.Drawing.Size(128, 31);
			this.SelectAllButton.TabIndex = 8;
			this.SelectAllButton.Text = "Select All";
			this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
			// 
			// ClearAllButton
			// 
			this.ClearAllButton.Location = new System.Drawing.Point(213, 405);
			this.ClearAllButton.Name = "ClearAllButton";
			this.ClearAllButton.Size = new System.Drawing.Size(128, 31);
			this.ClearAllButton.TabIndex = 7;
			this.ClearAllButton.Text = "Clear All";
			this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
			// 
			// lstMember
			// 
			this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lstMember.ItemHeight = 18;
			this.lstMember.Location = new System.Drawing.Point(160, 224);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(416, 148);
			this.lstMember.TabIndex = 6;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(219, 190);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(314, 29);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule 3K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(224, 111);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(309, 31);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 3 (club return overview)";
			this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label15
			// 
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label15.Location = new System.Drawing.Point(320, 72);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(171, 19);
			this.label15.TabIndex = 2;
			this.label15.Text = "return selected";
			// 
			// blinker
			// 
			this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.blinker.Location = new System.Drawing.Point(235, 72);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(85, 19);
			this.blinker.TabIndex = 1;
			this.blinker.Text = "Complete";
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label13.Location = new System.Drawing.Point(203, 31);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(288, 30);
			this.label13.TabIndex = 0;
			this.label13.Text = "Select forms to generate";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// HlpButton
			// 
			this.HlpButton.Location = new System.Drawing.Point(21, 487);
			this.HlpButton.Name = "HlpButton";
			this.HlpButton.Size = new System.Drawing.Size(118, 41);
			this.HlpButton.TabIndex = 10;
			this.HlpButton.Text = "Help";
			this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
			// 
			// c1_4
			// 
			this.c1_4.Location = new System.Drawing.Point(85, 397);
			this.c1_4.Name = "c1_4";
			this.c1_4.Size = new System.Drawing.Size(352, 30);
			this.c1_4.TabIndex = 37;
			this.c1_4.Text = "Limited Liability Partnership";
			// 
			// c1_3
			// 
			this.c1_3.Location = new System.Drawing.Point(85, 364);
			this.c1_3.Name = "c1_3";
			this.c1_3.Size = new System.Drawing.Size(352, 30);
			this.c1_3.TabIndex = 35;
			this.c1_3.Text = "Limited Liability Company";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(85, 295);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(310, 31);
			this.c1_1.TabIndex = 34;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(43, 262);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(394, 21);
			this.label6.TabIndex = 36;
			this.label6.Text = "Type of entity:";
			// 
			// c1_2
			// 
			this.c1_2.Location = new System.Drawing.Point(85, 329);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(310, 31);
			this.c1_2.TabIndex = 38;
			this.c1_2.Text = "Limited Partnership";
			// 
			// chbAudit
			// 
			this.chbAudit.Location = new System.Drawing.Point(32, 330);
			this.chbAudit.Name = "chbAudit";
			this.chbAudit.Size = new System.Drawing.Size(606, 52);
			this.chbAudit.TabIndex = 5;
			this.chbAudit.Text = "Check this box if this partnership is under audit by the IRS, or has been audited" +
				" in a prior year";
			// 
			// StateMA
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.ClientSize = new System.Drawing.Size(1482, 939);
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
			this.Text = "Massachusetts Tax Printer 2012";
			this.Group1.ResumeLayout(false);
			this.Group1.PerformLayout();
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group3.PerformLayout();
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Prepares everything FinishButton_Click relies on: club, saved answers, memberID,
		/// lstMember and residents. It returns false when activation or earnings distribution
		/// fails. Along the way it may show the draft warning, a reminder box, the short-year
		/// question and the residents dialog.
		/// </summary>
		public bool PreLaunch(JalmeTro.ClubAccounting.Desktop.ClubManager _clubManager)
		{
			// Adding the manager to components means it is disposed together with this form.
			components.Add(this.clubManager =  _clubManager);
			club = clubManager.CurrentClub;
			// This runs before activation is checked, so the conversion happens even when
			// PreLaunch later returns false.
			club.ConvertNoncommnIncomeToDividends(2012);

			// A false return tells the caller not to show the form.
			if(!ActivateProduct(club))
			{
				return false;
			}

			// Defaults to true when no value has been stored for this club.
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "ma_ShowDraftWarning", true);

			// When the forms are not drafts, the warning is suppressed and false is stored below.
			if(!PDFGenerator.IsDraftMA)
			{
				showDraftWarning = false;
			}

			if(showDraftWarning)
			{
				DraftWarning warning = new DraftWarning();
				try
				{
					warning.ShowDialog(this);
					// The user's choice in the dialog decides whether the warning appears next
					// time.
					showDraftWarning = warning.ShowDraftWarning;
				}
				finally
				{
					if(warning != null)
					{
						((IDisposable)warning).Dispose();
					}
				}
			}
			// Written on every launch, so a non-draft run stores false.
			club.SetNode(Config.RegistryKey, "ma_ShowDraftWarning", showDraftWarning);
			
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu "+
				"and use the Year End Tasks wizard to properly close your books for the year.");
			
			// When this is false, no question is asked and calculateShortYearReturn keeps its
			// default of false.
			if(ReportTaxPrinter2012.ClubDissolvedNextYear(club))
			{
				// With TaxYear 2012 the box reads "dissolved in 2013" and offers a 2013 final
				// return on 2012 forms. Only Yes sets the flag.
				calculateShortYearReturn = MessageBox.Show(
					"Your club has been dissolved in " + (Config.TaxYear + 1) + "." +	
					"  Would you like to use this software to calculate a " +
					(Config.TaxYear + 1) + " final return using " +
					Config.TaxYear + 
					" tax forms?  \n\r\n\rClick 'No' if you need to calculate a " +
					Config.TaxYear + " return.", "Short-year final return" ,
					MessageBoxButtons.YesNo) == DialogResult.Yes ? true:false;
			}

			// Earnings are distributed only for a normal-year return, not for the short-year final
			// return.
			if(!calculateShortYearReturn)
			{
				// Distribute partnership earnings - only for non-final returns
				using(DistributeEarnings earnings = new DistributeEarnings(this.club, Config.TaxYear))
				{
					// A failed distribution aborts the launch. The using block still disposes the
					// distributor.
					if(!earnings.Distribute())
					{
						return false;
					}
				}
			}

			LoadSchBSettings();
			// This must run after the short-year question above, since the query window depends on
			// calculateShortYearReturn.
			LoadK1Members();

			// Loads every member of the club. The loop below keeps only the members present in
			// memberID.
			ArrayList activeMembers = club.loadAllMembers();
			// This walks backwards because items are removed while iterating. It keeps only
			// members who got distributions in the window, so the residents dialog lists the same
			// people as the 3K-1 list.
			for(int i = activeMembers.Count - 1; i >= 0; i--)
			{
				Member m = (Member)activeMembers[i];
				if(!memberID.Contains(m.ID))
				{
					activeMembers.Remove(m);
				}
			}
			// "MA" is passed through to the dialog together with the filtered member list.
			using(SelectResidents sr = new SelectResidents(activeMembers, "MA"))
			{
				if(sr.ShowDialog() == DialogResult.OK)
				{
					// update residents 
					residents = sr.residents;
				}
			}
			return true;
		}

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep += 1;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep -= 1;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Settings are saved before calculating, so they persist even if the user cancels at
			// the e-file prompt.
			SaveSchBSettings();

			// The short-year flag chosen in PreLaunch travels into the report, alongside the date
			// window LoadK1Members already used.
			ReportTaxPrinter2012 rpt = new ReportTaxPrinter2012(this.club, calculateShortYearReturn);
			// This instance and the empty list below are replaced by the out arguments of
			// CalculateReportMA.
			ReportTaxPrinter2012.CF3MA k3 = new ReportTaxPrinter2012.CF3MA();
			
			ArrayList k1MAs = new ArrayList();
			// CalculateReportMA returns false when the club must e-file, so the result is negated
			// here.
			bool mustEfile = !rpt.CalculateReportMA(
				this.club.Name, this.club.EIN, 
				this.street.Text, this.city.Text, this.state.Text, this.zip.Text, c1_4.Checked ? 4 : c1_3.Checked ? 3 : c1_2.Checked ? 2 : 1,
				this.chbAudit.Checked,
				chbAmended.Checked, chbFinal.Checked, chbInitial.Checked,
				chbNameChange.Checked, chbAddressChange.Checked, ma_interest.Text, gov_interest.Text, nonma_interest.Text,
				new Hashtable(), 
				residents, 
				out k3, out k1MAs);
		
			// Cancel stops before any PDF is written. OK still produces the forms.
			if(mustEfile && MessageBox.Show(this,
				"The tax printer has found that your club meets one of the following " +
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
			{
				// The answers were already saved above, so nothing entered is lost by cancelling
				// here.
				return;
			}

			// Generate PDF
			PDFGenerator generator = new PDFGenerator(this.club);
			// GenerateMA fills this in-memory stream by ref, and its bytes are then copied into
			// the file.
			java.io.ByteArrayOutputStream bout = new java.io.ByteArrayOutputStream();
			
			ArrayList selectedMemId = new ArrayList();
			foreach(int i in lstMember.SelectedIndices)
			{
				// This relies on memberID being index-aligned with lstMember.Items. Selected index
				// 2 maps to the third ID loaded.
				selectedMemId.Add((int)memberID[i]);
			}
			// This walks backwards so removals don't shift indices still to be visited. It drops
			// every 3K-1 whose member is not selected in lstMember.
			for(int i = k1MAs.Count-1; i >= 0; i--)
			{
				ReportTaxPrinter2012.CK1_MA k1MA = (ReportTaxPrinter2012.CK1_MA)k1MAs[i];
				bool selected = false;
				// Linear search over the selected IDs. With selections {7, 12}, a 3K-1 whose memId
				// is 9 finds no match and is removed.
				foreach(int memId in selectedMemId)
				{
					if(k1MA.memId == memId)
					{
						selected = true;
						break;
					}
				}
				if(!selected)
				{
					k1MAs.Remove(k1MA);
				}
			}

			// Passing null for k3 leaves Form 3 out, so only the selected 3K-1s are generated.
			generator.GenerateMA(chbSchK.Checked ? k3 : null, k1MAs, ref bout);

			// The relative name writes into the current working directory and replaces any earlier
			// file of that name.
			string filename = "final_ma.pdf";
			// A failure to open or write the file is not caught here and propagates out of the
			// click handler.
			java.io.FileOutputStream fos = new java.io.FileOutputStream(filename);
			fos.write(bout.toByteArray());
			fos.flush();
			fos.close();
			// Open file in default application so user can view
			Process p;
			// Process.Start can return null when no new process is started. Otherwise this blocks
			// the form until the viewer exits.
			p = Process.Start(filename);
			if(p != null)
			{
				p.WaitForExit();
			}
		}
		/// <summary>
		/// Stores every wizard answer under Config.RegistryKey with "ma_" keys, mirroring
		/// LoadSchBSettings key for key. Booleans are stored for check boxes and an int for the
		/// entity type.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "ma_street", this.street.Text);
			club.SetNode(Config.RegistryKey, "ma_city", this.city.Text);
			club.SetNode(Config.RegistryKey, "ma_state", this.state.Text);
			club.SetNode(Config.RegistryKey, "ma_zip", this.zip.Text);

			club.SetNode(Config.RegistryKey, "ma_amended", this.chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "ma_final", this.chbFinal.Checked);
			club.SetNode(Config.RegistryKey, "ma_initial", this.chbInitial.Checked);
			club.SetNode(Config.RegistryKey, "ma_address_change", this.chbAddressChange.Checked);
			club.SetNode(Config.RegistryKey, "ma_name_change", this.chbNameChange.Checked);

			club.SetNode(Config.RegistryKey, "ma_ma_interest", this.ma_interest.Text);
			club.SetNode(Config.RegistryKey, "ma_nonma_interest", this.nonma_interest.Text);
			club.SetNode(Config.RegistryKey, "ma_gov_interest", this.gov_interest.Text);
			// Entity codes are 4 for LLP, 3 for LLC, 2 for limited partnership and 1 for general
			// partnership. LoadSchBSettings reads them back the same way.
			club.SetNode(Config.RegistryKey, "ma_type", c1_4.Checked ? 4 : c1_3.Checked ? 3 : c1_2.Checked ? 2 : 1);
			club.SetNode(Config.RegistryKey, "ma_audit", this.chbAudit.Checked);
		}

		/// <summary>
		/// Called from PreLaunch before LoadK1Members, so the form opens with the previous run's
		/// answers for this club.
		/// </summary>
		private void LoadSchBSettings()
		{
			// Each control's current value is the default, so fields keep their designer values
			// when nothing is stored.
			street.Text = club.GetNodeString(Config.RegistryKey, "ma_street", this.street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "ma_city", this.city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "ma_state", this.state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "ma_zip", this.zip.Text);

			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "ma_amended", chbAmended.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "ma_final", chbFinal.Checked);
			chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "ma_initial", chbInitial.Checked);
			chbAddressChange.Checked = club.GetNodeBool(Config.RegistryKey, "ma_address_change", chbAddressChange.Checked);
			chbNameChange.Checked = club.GetNodeBool(Config.RegistryKey, "ma_name_change", chbNameChange.Checked);

			ma_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_ma_interest", this.ma_interest.Text);
			nonma_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_nonma_interest", this.nonma_interest.Text);
			gov_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_gov_interest", this.gov_interest.Text);
			// The current radio state is the default. Any stored value other than 2, 3 or 4 falls
			// back to General Partnership.
			int entity = club.GetNodeInt(Config.RegistryKey, "ma_type", c1_4.Checked ? 4 : c1_3.Checked ? 3 : c1_2.Checked ? 2 : 1);
			if(entity == 4)
			{
				c1_4.Checked = true;
			}
			else if(entity == 3)
			{
				c1_3.Checked = true;
			}
			else if(entity == 2)
			{
				c1_2.Checked = true;
			}
			else
			{
				c1_1.Checked = true;
			}
			chbAudit.Checked = club.GetNodeBool(Config.RegistryKey, "ma_audit", chbAudit.Checked);
		}

		// load list of partners that received distributions in the tax year
		private void LoadK1Members()
		{
			// Lists each member who received a distribution in the date window, joined to the
			// member profile for name and tax ID. Rows are sorted by last name and then first
			// name.
			OleDbDataSource db = club.DB;

			// DISTINCT applies to all four columns, so a member with several distributions in the
			// window appears once.
			IDbCommand cmd = db.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID," +
				"                 dmp_tax_id     as SSN," +
				"                 dmp_first_name as FirstName," +
				"                 dmp_last_name  as LastName" +
				" FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D" +
				" INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club)" +
				" AND (D.cdm_member = MP.dmp_member)" +
				" WHERE cdm_club=@club AND" +
				"       cdm_date>@start_date AND" +
				"       cdm_date<=@end_date" +
				" ORDER BY dmp_last_name, dmp_first_name");

			// The three Param calls follow the order in which @club, @start_date and @end_date
			// appear in the SQL.
			db.Param(cmd, "@club", club.ID);
			// Both dates shift forward one year for a short-year final return. With TaxYear 2012
			// the window runs from after 2012-01-01 up to and including 2013-01-01; for a short
			// year it runs from after 2013-01-01 through 2014-01-01.
			db.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (this.calculateShortYearReturn ? 1 : 0), 1, 1));
			db.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (this.calculateShortYearReturn ? 1 : 0), 1, 1));

			memberID.Clear();
			using(IDataReader dr = cmd.ExecuteReader())
			{
				while(dr.Read())
				{
					string ssn = dr["SSN"].ToString();
					// A blank tax ID is shown as placeholder text in the list only.
					if(ssn == "")
					{
						ssn = "No Tax ID Entered";
					}
					// memberID must stay index-aligned with lstMember.Items, because
					// FinishButton_Click maps each selected list index straight to memberID[i].
					memberID.Add((int)dr["MemberID"]);
					// The row is shown as "First Last | taxid" in the list's fixed-width font. The
					// member ID is kept only in memberID.
					this.lstMember.Items.Add(dr["FirstName"].ToString() + " " + dr["LastName"] + " | " + ssn);
				}
			}

			// Every member starts selected. Each SetSelected raises SelectedIndexChanged, which
			// runs setBlinker.
			for(int i=0; i < lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			// Raises SelectedIndexChanged, so the status label updates. On step 4, Finish is
			// disabled unless Form 3 is still checked.
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			// Each SetSelected fires the selection event, so setBlinker runs once per item.
			for(int i=0; i < lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		/// <summary>
		/// Form 3 counts 1, all members selected counts 2, and some members counts 1. For example,
		/// Form 3 plus 2 of 5 members gives 2, which shows "Partial". An empty member list counts
		/// as all selected.
		/// </summary>
		private void setBlinker()
		{
			int state = 0;
			if(this.chbSchK.Checked)
				state++;
			// With no members listed, 0 equals 0, so this branch adds 2. Form 3 checked then gives
			// 3, which shows "Complete".
			if(this.lstMember.SelectedIndices.Count == lstMember.Items.Count)
				state+=2;
			else if(this.lstMember.SelectedIndices.Count > 0)
				state++;

			if(state == 3)
				blinker.Text = "Complete";
			else if(state > 0)
				blinker.Text = "Partial";
			else
				blinker.Text = "Empty";

			// Finish is touched only on step 4, so the step setter's disabled state on earlier
			// steps is not overridden.
			if(CurrentStep == 4)
			{
				// Finish is disabled only when neither Form 3 nor any member is selected, meaning
				// state is 0.
				this.FinishButton.Enabled = state > 0;
			}
		}

		/// <summary>
		/// Shared handler for the Form 3 check box and the member list's selection changes.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}
		
		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// Opens the fixed help page for this form through the shell's default handler for the
			// address.
			ProcessStartInfo sInfo = new ProcessStartInfo("http://www.taxhelp.example/taxes/2012_ma.html");
			System.Diagnostics.Process.Start(sInfo); 
		}
	}
}
