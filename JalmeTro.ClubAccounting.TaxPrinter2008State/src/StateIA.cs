/*
 * Runs a four-step wizard that gathers the inputs for an Iowa partnership return for the current
 * club, then builds the Iowa form as a PDF and opens it. PreLaunch must be called before the form
 * is used: it binds the club manager and club, runs activation and the draft warning, distributes
 * earnings for a regular return, restores saved inputs and lets the user pick residents. Only the
 * members who received a distribution are offered in that pick. The CurrentStep property alone
 * decides which of the four stacked panels shows and which navigation buttons are enabled. On
 * Finish, the inputs are saved back to club settings. If the form checkbox is ticked, the report
 * calculation feeds the PDF generator, and the result is written to disk and opened.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using JalmeTro.Data;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;

using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	/// <summary>
	/// PreLaunch fills the club, resident and short-year state, and the Finish handler later reads
	/// that same state.
	/// </summary>
	public class StateIA : StateBase
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set in PreLaunch and added to components, so the form's Dispose also disposes it.
		/// </summary>
		private JalmeTro.ClubAccounting.Desktop.ClubManager	clubManager;
		private JalmeTro.ClubAccounting.Desktop.DesktopClub	club;


		private System.Windows.Forms.GroupBox Group1;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox Group2;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;

		/// <summary>
		/// Holds the IDs of members with a distribution in the tax-year window. LoadK1Members fills
		/// it, and PreLaunch uses it to filter the resident list.
		/// </summary>
		private ArrayList memberID = new ArrayList();
        
		/// <summary>
		/// Replaced by the dialog's table only when the user clicks OK; otherwise it stays empty
		/// and is passed to the report as it is.
		/// </summary>
		private Hashtable residents = new Hashtable();

		/// <summary>
		/// Set once in PreLaunch, before LoadK1Members runs. When true it skips earnings
		/// distribution, moves the query window a year later and is passed to the report
		/// constructor.
		/// </summary>
		private bool calculateShortYearReturn = false;

		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox interest_iowa;
		private System.Windows.Forms.TextBox income_3y_ago;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.TextBox interest_federal;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox income_1y_ago;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox income_2y_ago;
		private System.Windows.Forms.Label label11;

		/// <summary>
		/// Only written through CurrentStep, so panel visibility never drifts from the step number.
		/// </summary>
		private int currentStep = 1;

		public StateIA()
		{
			components = new System.ComponentModel.Container();
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Sizes the form to one panel plus margins. 446 + 7*2 = 460 wide; 319 + 14 + 28 + (333
			// - 326)*2 + 30 = 405 high.
			this.Width = Group1.Width + Group1.Left*2;
			this.Height = Group1.Height + Group1.Top*2 + BackButton.Height + (BackButton.Top - Group1.Bottom)*2 + 30;

			// The designer spreads the four panels out in a grid. This stacks them in one spot,
			// and CurrentStep shows one at a time.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Must run after the layout above, because the setter drives panel visibility and
			// button state.
			CurrentStep = 1;

			SetVersion();
		}

		/// <summary>
		/// Next and Back just add or subtract one, so the clamp holds the range. For example, 4 + 1
		/// = 5 is stored as 4, and 1 - 1 = 0 is stored as 1.
		/// </summary>
		private int CurrentStep
		{
			get { return currentStep; }
			// Clamps the step to 1..4. Step 1 disables Back; step 4 disables Next and enables
			// Finish.
			set
			{
				currentStep = value;
				if(currentStep < 1) currentStep = 1;
				else if(currentStep > 4) currentStep = 4;

				// Hides every panel and resets the buttons first, so each case only switches on
				// what differs from that baseline.
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;

				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;

				switch(currentStep)
				{
					case	1:
						Group1.Visible = true;
						BackButton.Enabled = false;
						break;
					case	2:
						Group2.Visible = true;
						break;
					case	3:
						Group3.Visible = true;
						break;
					case	4:
						Group4.Visible = true;
						NextButton.Enabled = false;
						FinishButton.Enabled = true;
						break;
				}
			}
		}

		/// <summary>
		/// Disposing components also disposes the club manager added in PreLaunch.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.label5 = new System.Windows.Forms.Label();
			this.c1_2 = new System.Windows.Forms.RadioButton();
			this.c1_1 = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.state = new System.Windows.Forms.TextBox();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.street = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.FinishButton = new System.Windows.Forms.Button();
			this.QuitButton = new System.Windows.Forms.Button();
			this.Group2 = new System.Windows.Forms.GroupBox();
			this.interest_federal = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.interest_iowa = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.income_1y_ago = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.income_2y_ago = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.income_3y_ago = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.Group4 = new System.Windows.Forms.GroupBox();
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
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(this.label5);
			this.Group1.Controls.Add(this.c1_2);
			this.Group1.Controls.Add(this.c1_1);
			this.Group1.Controls.Add(this.label6);
			this.Group1.Controls.Add(this.state);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
			this.Group1.Controls.Add(this.label4);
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
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(240, 139);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(127, 20);
			this.startDate.TabIndex = 4;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(233, 125);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(174, 14);
			this.label5.TabIndex = 32;
			this.label5.Text = "Date business started:";
			// 
			// c1_2
			// 
			this.c1_2.Location = new System.Drawing.Point(53, 253);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(220, 21);
			this.c1_2.TabIndex = 7;
			this.c1_2.Text = "Limited Liability Company";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(53, 226);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(194, 21);
			this.c1_1.TabIndex = 6;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(27, 198);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(246, 14);
			this.label6.TabIndex = 29;
			this.label6.Text = "1. Type of entity:";
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(240, 97);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(83, 20);
			this.state.TabIndex = 2;
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(33, 139);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 3;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(27, 125);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(106, 14);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(233, 83);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(114, 14);
			this.label4.TabIndex = 5;
			this.label4.Text = "Enter state:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(33, 97);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(134, 20);
			this.city.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(27, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(226, 14);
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
			this.label2.Location = new System.Drawing.Point(27, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(313, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Enter number, street, and room or suite no.";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(20, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(127, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "Club Information:";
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
			this.Group2.Controls.Add(this.interest_federal);
			this.Group2.Controls.Add(this.label10);
			this.Group2.Controls.Add(this.interest_iowa);
			this.Group2.Controls.Add(this.label9);
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// interest_federal
			// 
			this.interest_federal.Location = new System.Drawing.Point(26, 127);
			this.interest_federal.Name = "interest_federal";
			this.interest_federal.Size = new System.Drawing.Size(140, 20);
			this.interest_federal.TabIndex = 1;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(23, 97);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(393, 27);
			this.label10.TabIndex = 15;
			this.label10.Text = "US Government interest/dividends:";
			// 
			// interest_iowa
			// 
			this.interest_iowa.Location = new System.Drawing.Point(26, 58);
			this.interest_iowa.Name = "interest_iowa";
			this.interest_iowa.Size = new System.Drawing.Size(140, 20);
			this.interest_iowa.TabIndex = 0;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(23, 28);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(393, 27);
			this.label9.TabIndex = 13;
			this.label9.Text = "Municipal bond interest/dividends from sources outside IA:";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.income_1y_ago);
			this.Group3.Controls.Add(this.label12);
			this.Group3.Controls.Add(this.income_2y_ago);
			this.Group3.Controls.Add(this.label11);
			this.Group3.Controls.Add(this.income_3y_ago);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.label7);
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// income_1y_ago
			// 
			this.income_1y_ago.Location = new System.Drawing.Point(33, 233);
			this.income_1y_ago.Name = "income_1y_ago";
			this.income_1y_ago.Size = new System.Drawing.Size(100, 20);
			this.income_1y_ago.TabIndex = 2;
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(27, 210);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(39, 20);
			this.label12.TabIndex = 6;
			this.label12.Text = "2007:";
			// 
			// income_2y_ago
			// 
			this.income_2y_ago.Location = new System.Drawing.Point(33, 176);
			this.income_2y_ago.Name = "income_2y_ago";
			this.income_2y_ago.Size = new System.Drawing.Size(100, 20);
			this.income_2y_ago.TabIndex = 1;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(27, 153);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(39, 20);
			this.label11.TabIndex = 4;
			this.label11.Text = "2006:";
			// 
			// income_3y_ago
			// 
			this.income_3y_ago.Location = new System.Drawing.Point(33, 120);
			this.income_3y_ago.Name = "income_3y_ago";
			this.income_3y_ago.Size = new System.Drawing.Size(100, 20);
			this.income_3y_ago.TabIndex = 0;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(27, 97);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(39, 20);
			this.label8.TabIndex = 2;
			this.label8.Text = "2005:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(27, 51);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(366, 46);
			this.label7.TabIndex = 0;
			this.label7.Text = "Enter Iowa net income for three preceding years.  You should be using the  totals" +
				" from Column(7), Part 2 of the respective years.";
			// 
			// Group4
			// 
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
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(140, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(193, 41);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 1065 (club return overview) + nonresident K1s.";
			this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label15
			// 
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label15.Location = new System.Drawing.Point(200, 49);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(107, 13);
			this.label15.TabIndex = 2;
			this.label15.Text = "return selected";
			// 
			// blinker
			// 
			this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.blinker.Location = new System.Drawing.Point(147, 49);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(53, 13);
			this.blinker.TabIndex = 1;
			this.blinker.Text = "Complete";
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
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
			// StateIA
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
			this.Name = "StateIA";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Iowa Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group1.PerformLayout();
			this.Group2.ResumeLayout(false);
			this.Group2.PerformLayout();
			this.Group3.ResumeLayout(false);
			this.Group3.PerformLayout();
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Returns false when product activation or earnings distribution fails, and any steps that
		/// already ran are not undone. It returns true otherwise, even when the resident dialog is
		/// cancelled.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			// Adding the manager to components ties its disposal to this form's Dispose.
			components.Add(clubManager = _clubManager);
			club = clubManager.CurrentClub;

			// Runs before the activation check, so the conversion happens even when activation
			// then fails.
			club.ConvertNoncommnIncomeToDividends(2008);

			if(!ActivateProduct(club)) return false;

			// Defaults to true, so on a first run a draft build shows the warning.
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "ia_ShowDraftWarning", true);
			// When the generator is not a draft build, the warning is skipped, and the false value
			// is saved at the next step.
			if(!PDFGenerator.IsDraftIA) showDraftWarning = false;

			if(showDraftWarning)
			{
				using(DraftWarning dw = new DraftWarning()) 
				{
					dw.ShowDialog(this);
					showDraftWarning = dw.ShowDraftWarning;
				}
			}
			// Written on every launch, so the choice from the dialog persists.
			club.SetNode(Config.RegistryKey, "ia_ShowDraftWarning", showDraftWarning);

			MessageBox.Show("Before running your taxes, make sure to " +
				"go to the TOOLS menu and use the Year End Tasks " +
				"wizard to properly close your books for the year.");

			// With a TaxYear of 2008, the prompt offers a 2009 final return on 2008 forms; Yes
			// sets the short-year flag.
			if(ReportTaxPrinter2008.ClubDissolvedNextYear(club))
			{
				calculateShortYearReturn = MessageBox.Show(
					"Your club has been dissolved in " + (Config.TaxYear+1) + 
					".  Would you like to use this software to calculate" +
					" a " + (Config.TaxYear+1) + " final return using " + (Config.TaxYear) + 
					" tax forms?  " +
					"\n\r\n\rClick 'No' if you need to calculate a " + 
					Config.TaxYear + " return.",
					"Short-year final return",
					MessageBoxButtons.YesNo) == DialogResult.Yes;
			}

			if(!calculateShortYearReturn)
			{
            
				using(DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear))
				{
					// Earnings are distributed only for a regular return. If distribution fails,
					// the launch is aborted.
					if(!de.Distribute()) { return false; };
				}
			}
            
			// --- start date ---

			DateTime startDateTime = DateTime.Now;
			// If no first transaction is found, the picker keeps DateTime.Now. LoadSchBSettings
			// runs next, so a saved start date always overrides this value.
			if(AccountingBusinessLogic.FirstTransactionDate(club, ref startDateTime))
				startDate.Value = startDateTime;

			// --- restore settings ---
			LoadSchBSettings();

			// --- select residents ---
			LoadK1Members();

			// get club member list
			ArrayList members = club.loadAllMembers();

			// Walks backward so that removing an entry does not skip the one after it. Only
			// members who received a distribution in the window are offered in the resident
			// dialog.
			for (int m=members.Count-1; m >= 0; m--)
				if (!memberID.Contains(((Member)members[m]).ID))
					members.Remove(members[m]);
			
			// display select resident box
			using (SelectResidents dlgS = new SelectResidents(members, "IA"))
				if(dlgS.ShowDialog() == DialogResult.OK) 
					residents = dlgS.residents;

			return true;
		}

		/// <summary>
		/// Only MemberID is read from each row, even though the query also selects tax ID and
		/// names. Table names get the database prefix, and results are sorted by last name, then
		/// first name.
		/// </summary>
		private void LoadK1Members()
		{
			OleDbDataSource DB = club.DB;
			IDbCommand cmd = DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, " +
				"                 dmp_tax_id     as SSN, " +
				"                 dmp_first_name as FirstName, " +
				"                 dmp_last_name  as LastName " +
				" FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " +
				club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " +
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name");

			DB.Param(cmd, "@club", club.ID);
			// The window is exclusive at the start and inclusive at the end. With TaxYear 2008 it
			// keeps distributions after 1/1/2008 up to and including 1/1/2009; a short-year return
			// moves both bounds a year later, to after 1/1/2009 through 1/1/2010.
			DB.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn?1:0), 1, 1));
			DB.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn?1:0), 1, 1));
			memberID.Clear();

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					// The cast needs the column to come back as a 32-bit integer; any other type
					// throws InvalidCastException.
					memberID.Add((int)reader["MemberID"]);
				}
			}
		}

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Inputs are saved before any output is made, so they persist even when no form is
			// selected.
			SaveSchBSettings();

			// -----------
			// Processing body
			// -----------

			if(chbSchK.Checked)
			{
				// The short-year flag chosen in PreLaunch changes how the report is calculated.
				ReportTaxPrinter2008 report = 
					new ReportTaxPrinter2008(club, calculateShortYearReturn);

				// The out argument of CalculateReportIA replaces this instance.
				ReportTaxPrinter2008.C1065IA c1065 = new ReportTaxPrinter2008.C1065IA();
	            
				// The text fields go in unparsed. The entity type is 2 for Limited Liability
				// Company and 1 otherwise, matching the stored setting, and a new empty Hashtable
				// goes in the position before the residents table.
				report.CalculateReportIA (
					club.Name,
					club.EIN, 
					street.Text, 
					city.Text, 
					state.Text, 
					zip.Text, 
					startDate.Value, 
					c1_2.Checked ? 2 : 1, 
					interest_iowa.Text, 
					interest_federal.Text, 
					income_3y_ago.Text, 
					income_2y_ago.Text, 
					income_1y_ago.Text, 
					new Hashtable(), 
					residents, 
					out c1065 );

				PDFGenerator gen = new PDFGenerator(club);
				// The generator writes into this in-memory stream through the ref argument. The
				// bytes are then written to the file in one call.
				java.io.ByteArrayOutputStream os = new java.io.ByteArrayOutputStream();
				gen.GenerateIA(c1065, ref os);

				// The relative name writes into the current working directory, replacing the file
				// from any earlier run.
				string fileName = "final_ia.pdf";

				java.io.FileOutputStream fos = new java.io.FileOutputStream(fileName);
				fos.write(os.toByteArray());
				fos.flush();
				fos.close();

				Process procUSER_GUIDE = Process.Start(fileName);
				// Process.Start returns null when an existing process handles the file; otherwise
				// the form waits until the viewer exits.
				if(procUSER_GUIDE != null) procUSER_GUIDE.WaitForExit();
			}
		}

		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "ia_street", street.Text);
			club.SetNode(Config.RegistryKey, "ia_city", city.Text);
			club.SetNode(Config.RegistryKey, "ia_state", state.Text);
			club.SetNode(Config.RegistryKey, "ia_zip", zip.Text);
			// Saved as a short date string and read back by GetNodeDateTime in LoadSchBSettings.
			club.SetNode(Config.RegistryKey, "ia_startDate", startDate.Value.ToShortDateString());
			// Stored as 2 for Limited Liability Company and 1 otherwise.
			club.SetNode(Config.RegistryKey, "ia_c1", c1_2.Checked ? 2 : 1);
			club.SetNode(Config.RegistryKey, "ia_interest_iowa", interest_iowa.Text);
			club.SetNode(Config.RegistryKey, "ia_interest_federal", interest_federal.Text);
			club.SetNode(Config.RegistryKey, "ia_income_3y", income_3y_ago.Text);
			club.SetNode(Config.RegistryKey, "ia_income_2y", income_2y_ago.Text);
			club.SetNode(Config.RegistryKey, "ia_income_1y", income_1y_ago.Text);
		}

		/// <summary>
		/// Each control's current value is the fallback, so a missing key leaves that field as it
		/// is.
		/// </summary>
		private void LoadSchBSettings()
		{
			street.Text = club.GetNodeString(Config.RegistryKey, "ia_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "ia_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "ia_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "ia_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "ia_startDate", startDate.Value);

			// The fallback comes from the current radio state. If neither button is checked yet,
			// it is 1.
			int c1 = club.GetNodeInt(Config.RegistryKey, "ia_c1", c1_2.Checked ? 2 : 1);
			// Any stored value other than 2 selects General Partnership.
			if(c1 == 2) c1_2.Checked = true;
			else c1_1.Checked = true;

			interest_iowa.Text = club.GetNodeString(Config.RegistryKey, "ia_interest_iowa", interest_iowa.Text);
			interest_federal.Text = club.GetNodeString(Config.RegistryKey, "ia_interest_federal", interest_federal.Text);
			income_3y_ago.Text = club.GetNodeString(Config.RegistryKey, "ia_income_3y", income_3y_ago.Text);
			income_2y_ago.Text = club.GetNodeString(Config.RegistryKey, "ia_income_2y", income_2y_ago.Text);
			income_1y_ago.Text = club.GetNodeString(Config.RegistryKey, "ia_income_1y", income_1y_ago.Text);
		}

		/// <summary>
		/// There is only one checkbox, so the count is 0 or 1, giving "Empty" or "Complete".
		/// </summary>
		private void setBlinker()
		{
			int countChecked = 0;
			if(chbSchK.Checked) countChecked ++;

			if(countChecked == 1) blinker.Text = "Complete";
			else blinker.Text = "Empty";

			// The Finish button is changed only while the last step is shown.
			if(CurrentStep == 4) FinishButton.Enabled = countChecked > 0;
		}

		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}

		/// <summary>
		/// Opens the help page through the shell's default handler. Nothing waits for it to close.
		/// </summary>
		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			ProcessStartInfo pSI = new ProcessStartInfo("http://www.taxhelp.example/taxes/2008_ia.html");
			Process.Start(pSI);
		}
	}
}
