/*
 * Runs a four-step wizard that collects a club's Indiana partnership return details and prints
 * Form IT-65 and Schedule IN K-1 pages into a PDF. PreLaunch must run before the form is shown. It
 * binds the club, converts noncommon income, distributes earnings, restores saved answers and
 * fills the K-1 member list, whose row order is mirrored in memberID. The CurrentStep property
 * shows one panel at a time and sets the Back, Next and Finish buttons. Finish saves the answers
 * to the club's settings, has ReportTaxPrinter2008 compute the return, stops K-1s for unselected
 * members from printing, then writes the PDF and opens it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using JalmeTro.Data;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	/// <summary>
	/// StateIN tax report.
	/// </summary>
	public class StateIN : StateBase
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		private JalmeTro.ClubAccounting.Desktop.ClubManager clubManager;
		private JalmeTro.ClubAccounting.Desktop.DesktopClub club;
		private System.Windows.Forms.GroupBox Group1;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;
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
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox interest_us;
		private System.Windows.Forms.CheckBox chbInitial;
		private System.Windows.Forms.TextBox phone;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox county;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chbFederalExtension;
		private System.Windows.Forms.TextBox state_of_formation;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox first_return;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.CheckBox chbMemberOfOtherPartnership;
		#endregion

		/// <summary>
		/// Wizard position, kept within 1..4 by the CurrentStep setter. Change it through the
		/// property so the panels and buttons follow.
		/// </summary>
		private int		currentStep		= 1;
		/// <summary>
		/// Boxed member IDs in the same order as the lstMember rows. LoadK1Members fills it,
		/// PreLaunch uses it to filter the residents dialog, and Finish uses it to map selected
		/// rows back to members.
		/// </summary>
		private ArrayList		memberID		= new ArrayList();
		/// <summary>
		/// Set in PreLaunch when the user asks for a short-year final return. It skips earnings
		/// distribution, moves the K-1 query window one year later, and is handed to
		/// ReportTaxPrinter2008.
		/// </summary>
		private bool	calculateShortYearReturn = false;

		/// <summary>
		/// Collection of resident members.
		/// </summary>
		private Hashtable residents = new Hashtable();

		#region Constructor
		public StateIN()
		{
			//
			// Required for Windows Form Designer support
			//
			components = new System.ComponentModel.Container();
			InitializeComponent();

			// All four panels are stacked on Group1's position and the form is sized around one
			// panel plus the button row, so the designer's side-by-side layout never shows at run
			// time.
			this.Width				= this.Group1.Width+this.Group1.Left*2;
			// With the designer values, Width is 536+8*2 = 552. Height is 368 + 8*2 + 33 +
			// (384-376)*2 + 30 = 463, which leaves room for one panel and the button row beneath
			// it.
			this.Height				= this.Group1.Height+this.Group1.Top*2+this.BackButton.Height+(this.BackButton.Top-this.Group1.Bottom)*2+30;
			this.Group2.Top			= this.Group3.Top		= this.Group4.Top	= this.Group1.Top;
			this.Group2.Left		= this.Group3.Left		= this.Group4.Left	= this.Group1.Left;
			// Setting the property rather than the field makes step 1's panel and button states
			// take effect.
			this.CurrentStep		= 1;
			this.SetVersion();
		}
		#endregion

		#region Current Step Property
		/// <summary>
		/// Move to different steps.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return currentStep;
			}
			set
			{
				// Out-of-range steps are clamped to 1..4, so Back on step 1 and Next on step 4
				// leave the step unchanged.
				this.currentStep = value;
				if (this.currentStep < 1) this.currentStep		= 1;
				if (this.currentStep > 4) this.currentStep		= 4;

				// Open panel
				this.Group1.Visible	= this.Group2.Visible = this.Group3.Visible = this.Group4.Visible = false;
				// Every step starts from all panels hidden and Finish disabled; each case then
				// turns on only what applies to that step.
				this.BackButton.Enabled = this.NextButton.Enabled	= true;
				this.FinishButton.Enabled = false;
				// No default case is needed, because the clamping above guarantees one of the four
				// cases matches.
				switch (this.currentStep)
				{
					case 1:
						this.Group1.Visible			= true;
						this.BackButton.Enabled		= false;
						break;
					case 2:
						this.Group2.Visible			= true;
						break;
					case 3:
						this.Group3.Visible			= true;
						break;
					case 4:
						this.Group4.Visible			= true;
						this.NextButton.Enabled		= false;
						this.FinishButton.Enabled	= true;
						break;
				}
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// The club manager that PreLaunch added to this container is disposed here
					// along with the form.
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Pre Launch method
		/// <summary>
		/// Handle everything before launch application.
		/// </summary>
		public bool PreLaunch(JalmeTro.ClubAccounting.Desktop.ClubManager _clubManager)
		{
			// Registering the manager in components ties its lifetime to this form. The club field
			// is set first because every later step and the Finish handler read it.
			this.components.Add(this.clubManager		= _clubManager);
			this.club				= this.clubManager.CurrentClub;

			// Convert noncommon income to dividends.
			club.ConvertNoncommnIncomeToDividends(2008);

			// Activate product
			if (!this.ActivateProduct(club)) return false;

			// Show the draft warning if needed.
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "in_ShowDraftWarning", true);
			// The warning is never shown for a non-draft form set, and saving false here also
			// turns it off for later runs.
			if (!PDFGenerator.IsDraftIN) showDraftWarning = false;
			if (showDraftWarning)
			{
				using (DraftWarning warningDialog = new DraftWarning())
				{
					warningDialog.ShowDialog(this);
					// The checkbox inside the dialog decides whether the warning appears on later
					// launches.
					showDraftWarning = warningDialog.ShowDraftWarning;
				}
			}
			club.SetNode(Config.RegistryKey, "in_ShowDraftWarning", showDraftWarning);

			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS " +
				"menu and use the Year End Tasks wizard to properly close your books for the year.");

			// Get short-year return if needed
			if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
			{
				// Only a Yes answer sets the flag. A No answer, or a club not dissolved next year,
				// leaves it false and produces a normal Config.TaxYear return.
				calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " +
					(Config.TaxYear+1) + ".  Would you like to use " +
					"this software to calculate a " + (Config.TaxYear+1) + " final return using " +
					Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " +
					Config.TaxYear + " return.",
					"Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
			}

			// Distribute earnings
			if (!this.calculateShortYearReturn)
			{
				using (DistributeEarnings distribute = new DistributeEarnings(this.club, Config.TaxYear))
				{
					// A failed distribution makes PreLaunch return false, the same result as a
					// failed product activation.
					if (!distribute.Distribute())
					{
						return false;
					}
				}
			}

			// Load settings
			this.LoadSchBSettings();
			// Must run after the short-year choice is made, because the query window depends on
			// calculateShortYearReturn.
			this.LoadK1Members();		// List of K-1 members

			// Display only K-1 members
			ArrayList memberList = this.club.loadAllMembers();
			// Walks backwards so removing an entry does not shift the indexes still to be visited.
			for (int i = memberList.Count-1; i >= 0; i--)
			{
				Member member = (Member)memberList[i];
				// Only members who received a distribution in the query window stay in the list,
				// so the residents dialog offers the same people as the K-1 list.
				if (!memberID.Contains(member.ID))
				{
					memberList.Remove(member);
				}
			}

			// Get residents.
			using (SelectResidents selectResidents = new SelectResidents(memberList, "IN"))
			{
				// Cancelling the dialog keeps the residents table empty rather than failing the
				// launch.
				if (selectResidents.ShowDialog() == DialogResult.OK)
				{
					this.residents = selectResidents.residents;
				}
			}
			return true;
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.c1_2 = new System.Windows.Forms.RadioButton();
			this.c1_1 = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.label5 = new System.Windows.Forms.Label();
			this.state = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.street = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chbFinal = new System.Windows.Forms.CheckBox();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.FinishButton = new System.Windows.Forms.Button();
			this.QuitButton = new System.Windows.Forms.Button();
			this.Group2 = new System.Windows.Forms.GroupBox();
			this.chbMemberOfOtherPartnership = new System.Windows.Forms.CheckBox();
			this.chbFederalExtension = new System.Windows.Forms.CheckBox();
			this.chbInitial = new System.Windows.Forms.CheckBox();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.interest_us = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.first_return = new System.Windows.Forms.TextBox();
			this.state_of_formation = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.phone = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.county = new System.Windows.Forms.TextBox();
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
			this.Group1.Controls.Add(this.c1_2);
			this.Group1.Controls.Add(this.c1_1);
			this.Group1.Controls.Add(this.label6);
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(this.label5);
			this.Group1.Controls.Add(this.state);
			this.Group1.Controls.Add(this.label12);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
			this.Group1.Controls.Add(this.city);
			this.Group1.Controls.Add(this.label3);
			this.Group1.Controls.Add(this.street);
			this.Group1.Controls.Add(this.label2);
			this.Group1.Controls.Add(this.label1);
			this.Group1.Location = new System.Drawing.Point(8, 8);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(536, 368);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// c1_2
			// 
			this.c1_2.Location = new System.Drawing.Point(56, 261);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(264, 19);
			this.c1_2.TabIndex = 7;
			this.c1_2.Text = "Limited Liability Company";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(56, 237);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(232, 18);
			this.c1_1.TabIndex = 5;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(24, 212);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(296, 21);
			this.label6.TabIndex = 27;
			this.label6.Text = "Type of partnership:";
			// 
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(288, 178);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(136, 22);
			this.startDate.TabIndex = 4;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(272, 162);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(168, 15);
			this.label5.TabIndex = 23;
			this.label5.Text = "Date business started:";
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(288, 112);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(136, 22);
			this.state.TabIndex = 2;
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(272, 96);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(152, 16);
			this.label12.TabIndex = 21;
			this.label12.Text = "Enter state:";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(40, 177);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(100, 22);
			this.zip.TabIndex = 3;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(24, 160);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(208, 17);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(40, 120);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(176, 22);
			this.city.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 104);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(152, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter city or town:";
			// 
			// street
			// 
			this.street.Location = new System.Drawing.Point(40, 66);
			this.street.Name = "street";
			this.street.Size = new System.Drawing.Size(384, 22);
			this.street.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(272, 15);
			this.label2.TabIndex = 1;
			this.label2.Text = "Enter number, street, and room or suite no.";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(152, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Club Information:";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(32, 54);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(352, 24);
			this.chbFinal.TabIndex = 0;
			this.chbFinal.Text = "Check this box if you are filing a final return.";
			// 
			// BackButton
			// 
			this.BackButton.Location = new System.Drawing.Point(160, 384);
			this.BackButton.Name = "BackButton";
			this.BackButton.Size = new System.Drawing.Size(88, 33);
			this.BackButton.TabIndex = 1;
			this.BackButton.Text = "< Back";
			this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
			// 
			// NextButton
			// 
			this.NextButton.Location = new System.Drawing.Point(256, 384);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new System.Drawing.Size(88, 33);
			this.NextButton.TabIndex = 2;
			this.NextButton.Text = "Next >";
			this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
			// 
			// FinishButton
			// 
			this.FinishButton.Location = new System.Drawing.Point(352, 384);
			this.FinishButton.Name = "FinishButton";
			this.FinishButton.Size = new System.Drawing.Size(88, 33);
			this.FinishButton.TabIndex = 3;
			this.FinishButton.Text = "Finish";
			this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
			// 
			// QuitButton
			// 
			this.QuitButton.Location = new System.Drawing.Point(448, 384);
			this.QuitButton.Name = "QuitButton";
			this.QuitButton.Size = new System.Drawing.Size(88, 33);
			this.QuitButton.TabIndex = 4;
			this.QuitButton.Text = "Quit";
			this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
			// 
			// Group2
			// 
			this.Group2.Controls.Add(this.chbMemberOfOtherPartnership);
			this.Group2.Controls.Add(this.chbFederalExtension);
			this.Group2.Controls.Add(this.chbInitial);
			this.Group2.Controls.Add(this.chbAmended);
			this.Group2.Controls.Add(this.chbFinal);
			this.Group2.Controls.Add(this.interest_us);
			this.Group2.Controls.Add(this.label8);
			this.Group2.Location = new System.Drawing.Point(552, 8);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(486, 368);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// chbMemberOfOtherPartnership
			// 
			this.chbMemberOfOtherPartnership.Location = new System.Drawing.Point(32, 144);
			this.chbMemberOfOtherPartnership.Name = "chbMemberOfOtherPartnership";
			this.chbMemberOfOtherPartnership.Size = new System.Drawing.Size(526, 54);
			this.chbMemberOfOtherPartnership.TabIndex = 35;
			this.chbMemberOfOtherPartnership.Text = "Check this box if partnership is a member of any other partnership(s).";
			// 
			// chbFederalExtension
			// 
			this.chbFederalExtension.Location = new System.Drawing.Point(32, 114);
			this.chbFederalExtension.Name = "chbFederalExtension";
			this.chbFederalExtension.Size = new System.Drawing.Size(395, 24);
			this.chbFederalExtension.TabIndex = 34;
			this.chbFederalExtension.Text = "Check this box if federal extension has been granted.";
			// 
			// chbInitial
			// 
			this.chbInitial.Location = new System.Drawing.Point(32, 24);
			this.chbInitial.Name = "chbInitial";
			this.chbInitial.Size = new System.Drawing.Size(352, 24);
			this.chbInitial.TabIndex = 9;
			this.chbInitial.Text = "Check this box if you are filing an initial return.";
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(32, 84);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(384, 24);
			this.chbAmended.TabIndex = 1;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// interest_us
			// 
			this.interest_us.Location = new System.Drawing.Point(44, 263);
			this.interest_us.Name = "interest_us";
			this.interest_us.Size = new System.Drawing.Size(168, 22);
			this.interest_us.TabIndex = 1;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(29, 237);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(471, 23);
			this.label8.TabIndex = 8;
			this.label8.Text = "Interest from Federal obligations that is exludible from Indiana income:";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.first_return);
			this.Group3.Controls.Add(this.state_of_formation);
			this.Group3.Controls.Add(this.label10);
			this.Group3.Controls.Add(this.label9);
			this.Group3.Controls.Add(this.phone);
			this.Group3.Controls.Add(this.label4);
			this.Group3.Controls.Add(this.label7);
			this.Group3.Controls.Add(this.county);
			this.Group3.Location = new System.Drawing.Point(8, 384);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(536, 368);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// first_return
			// 
			this.first_return.Location = new System.Drawing.Point(40, 65);
			this.first_return.Name = "first_return";
			this.first_return.Size = new System.Drawing.Size(100, 22);
			this.first_return.TabIndex = 34;
			// 
			// state_of_formation
			// 
			this.state_of_formation.Location = new System.Drawing.Point(40, 252);
			this.state_of_formation.Name = "state_of_formation";
			this.state_of_formation.Size = new System.Drawing.Size(100, 22);
			this.state_of_formation.TabIndex = 32;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(24, 45);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(276, 17);
			this.label10.TabIndex = 35;
			this.label10.Text = "Enter year of first IN return:";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(24, 234);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(276, 18);
			this.label9.TabIndex = 33;
			this.label9.Text = "Enter state where club was formed:";
			// 
			// phone
			// 
			this.phone.Location = new System.Drawing.Point(40, 187);
			this.phone.Name = "phone";
			this.phone.Size = new System.Drawing.Size(100, 22);
			this.phone.TabIndex = 30;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 107);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(208, 16);
			this.label4.TabIndex = 29;
			this.label4.Text = "Enter Indiana county:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(24, 170);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(208, 17);
			this.label7.TabIndex = 31;
			this.label7.Text = "Enter telephone number:";
			// 
			// county
			// 
			this.county.Location = new System.Drawing.Point(40, 123);
			this.county.Name = "county";
			this.county.Size = new System.Drawing.Size(100, 22);
			this.county.TabIndex = 28;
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
			this.Group4.Location = new System.Drawing.Point(552, 384);
			this.Group4.Name = "Group4";
			this.Group4.Size = new System.Drawing.Size(536, 368);
			this.Group4.TabIndex = 7;
			this.Group4.TabStop = false;
			// 
			// SelectAllButton
			// 
			this.SelectAllButton.Location = new System.Drawing.Point(272, 320);
			this.SelectAllButton.Name = "SelectAllButton";
			this.SelectAllButton.Size = new System.Drawing.Size(96, 24);
			this.SelectAllButton.TabIndex = 8;
			this.SelectAllButton.Text = "Select All";
			this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
			// 
			// ClearAllButton
			// 
			this.ClearAllButton.Location = new System.Drawing.Point(160, 320);
			this.ClearAllButton.Name = "ClearAllButton";
			this.ClearAllButton.Size = new System.Drawing.Size(96, 24);
			this.ClearAllButton.TabIndex = 7;
			this.ClearAllButton.Text = "Clear All";
			this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
			// 
			// lstMember
			// 
			this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lstMember.ItemHeight = 17;
			this.lstMember.Location = new System.Drawing.Point(137, 162);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(312, 106);
			this.lstMember.TabIndex = 1;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(168, 136);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(248, 23);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule IN K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(168, 88);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(281, 24);
			this.chbSchK.TabIndex = 0;
			this.chbSchK.Text = "Form IT-65 (club return overview)";
			this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label15
			// 
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label15.Location = new System.Drawing.Point(240, 57);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(128, 27);
			this.label15.TabIndex = 2;
			this.label15.Text = "return selected";
			// 
			// blinker
			// 
			this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.blinker.Location = new System.Drawing.Point(168, 57);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(72, 27);
			this.blinker.TabIndex = 1;
			this.blinker.Text = "Complete";
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label13.Location = new System.Drawing.Point(152, 24);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(216, 24);
			this.label13.TabIndex = 0;
			this.label13.Text = "Select forms to generate";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// HlpButton
			// 
			this.HlpButton.Location = new System.Drawing.Point(16, 384);
			this.HlpButton.Name = "HlpButton";
			this.HlpButton.Size = new System.Drawing.Size(88, 33);
			this.HlpButton.TabIndex = 10;
			this.HlpButton.Text = "Help";
			this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
			// 
			// StateIN
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(1131, 790);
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
			this.Name = "StateIN";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Indiana Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group1.PerformLayout();
			this.Group2.ResumeLayout(false);
			this.Group2.PerformLayout();
			this.Group3.ResumeLayout(false);
			this.Group3.PerformLayout();
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Control Events

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			// No bounds check is needed here, because the setter clamps the value.
			this.CurrentStep += 1;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			// On step 1 this goes to 0, and the setter clamps it back to 1.
			this.CurrentStep -= 1;
		}
		#endregion

		#region Button Finish
		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Data settings
			this.SaveSchBSettings();
			
			// Data
			ReportTaxPrinter2008.C65IN IN65 = new ReportTaxPrinter2008.C65IN();
			// Both initial objects are replaced by the out arguments of CalculateReportIN.
			ArrayList listIN_K1				= new ArrayList();

			// Create report
			ReportTaxPrinter2008 reportTaxPrinter2008 = new ReportTaxPrinter2008(this.club, this.calculateShortYearReturn);
			// The partnership type is passed as 2 for Limited Liability Company and 1 otherwise.
			// The residents table is whatever SelectResidents returned, or empty if that dialog
			// was cancelled.
			reportTaxPrinter2008.CalculateReportIN(this.club.Name, this.club.EIN,
				this.street.Text, this.city.Text, this.state.Text, this.zip.Text, this.startDate.Value,
				this.c1_2.Checked?2:1,
				this.chbAmended.Checked, this.chbFinal.Checked, this.chbInitial.Checked, this.chbFederalExtension.Checked, this.chbMemberOfOtherPartnership.Checked,
				this.interest_us.Text, phone.Text, county.Text, state_of_formation.Text, first_return.Text,
				new Hashtable(),
				this.residents,
				out IN65, out listIN_K1);
			
			// Print
			PDFGenerator pdfGenerator = new PDFGenerator(this.club);
			// GenerateIN fills this in-memory buffer through its ref parameter, and its bytes are
			// then copied to the output file.
			java.io.ByteArrayOutputStream bo = new ByteArrayOutputStream();

			// Convert selected members
			ArrayList selectedMember = new ArrayList();
			// Maps selected list rows back to member IDs through the shared index order built in
			// LoadK1Members.
			foreach (int i in this.lstMember.SelectedIndices)
			{
				selectedMember.Add(memberID[i]);
			}

			// Set print
			for (int i = listIN_K1.Count-1; i >= 0; i--)
			{
				// Example: with IDs 4 and 9 selected, a K-1 for member 7 finds no match and gets
				// print = false. Selection never sets print back to true, so a K-1 the report
				// already marked false stays unprinted.
				ReportTaxPrinter2008.CK1_IN k1		= (ReportTaxPrinter2008.CK1_IN) listIN_K1[i];
				bool isSelected				= false;

				// Find in selected members
				foreach (int j in selectedMember)
				{
					if (k1.memId == j)
					{
						isSelected = true;
						break;
					}
				}
				// Clear if not selected
				if (!isSelected)
				{
					k1.print = false;
				}
			}

			// Generate report
			pdfGenerator.GenerateIN(this.chbSchK.Checked? IN65 : null, listIN_K1, ref bo);
			// The PDF is written to a relative file name, so it lands in the current working
			// directory and overwrites the previous run's output.
			string outname = "final_in.pdf";
			FileOutputStream fo = new FileOutputStream(outname);
			fo.write(bo.toByteArray());
			fo.flush();
			fo.close();
			// Process.Start returns null when the file is handed to an already running viewer, so
			// waiting is only possible when a new process was started.
			System.Diagnostics.Process p = System.Diagnostics.Process.Start(outname);
			// WaitForExit blocks the UI thread, so the form stays unresponsive until the viewer
			// process exits.
			if (p != null)
				p.WaitForExit();
		}
		#endregion

		#region Settings
		/// <summary>
		/// Save and load settings.
		/// </summary>
		private void SaveSchBSettings()
		{
			// This runs at the start of Finish, so the entries are stored even if report
			// generation fails afterwards. Each in_ key must match the one read in
			// LoadSchBSettings.
			this.club.SetNode(Config.RegistryKey, "in_street", this.street.Text);
			this.club.SetNode(Config.RegistryKey, "in_city", this.city.Text);
			this.club.SetNode(Config.RegistryKey, "in_state", this.state.Text);
			this.club.SetNode(Config.RegistryKey, "in_zip", this.zip.Text);
			// The date is stored in the current culture's short date format and read back through
			// GetNodeDateTime.
			this.club.SetNode(Config.RegistryKey, "in_startDate", this.startDate.Value.ToShortDateString());
			this.club.SetNode(Config.RegistryKey, "in_amended", this.chbAmended.Checked);
			this.club.SetNode(Config.RegistryKey, "in_final", this.chbFinal.Checked);
			// Stored as "1" or "2" and read back as an int in LoadSchBSettings; any value other
			// than 2 selects General Partnership.
			this.club.SetNode(Config.RegistryKey, "in_c1", this.c1_1.Checked? "1" : "2");
			this.club.SetNode(Config.RegistryKey, "in_interest_us", this.interest_us.Text);
			this.club.SetNode(Config.RegistryKey, "in_initial", this.chbInitial.Checked);
			this.club.SetNode(Config.RegistryKey, "in_extension", this.chbFederalExtension.Checked);
			this.club.SetNode(Config.RegistryKey, "in_member_of_other", this.chbMemberOfOtherPartnership.Checked);
			this.club.SetNode(Config.RegistryKey, "in_first_return", this.first_return.Text);
			this.club.SetNode(Config.RegistryKey, "in_phone", this.phone.Text);
			this.club.SetNode(Config.RegistryKey, "in_county", this.county.Text);
			this.club.SetNode(Config.RegistryKey, "in_state_of_formation", this.state_of_formation.Text);
		}

		private void LoadSchBSettings()
		{			
			// Each setting falls back to the control's current value when the club has nothing
			// stored.
			this.street.Text						= this.club.GetNodeString(Config.RegistryKey, "in_street", this.street.Text);
			this.city.Text							= this.club.GetNodeString(Config.RegistryKey, "in_city", this.city.Text);
			this.state.Text							= this.club.GetNodeString(Config.RegistryKey, "in_state", this.state.Text);
			this.zip.Text							= this.club.GetNodeString(Config.RegistryKey, "in_zip", this.zip.Text);
			this.startDate.Value					= this.club.GetNodeDateTime(Config.RegistryKey, "in_startDate", this.startDate.Value);
			this.chbAmended.Checked					= this.club.GetNodeBool(Config.RegistryKey, "in_amended", this.chbAmended.Checked);
			this.chbFinal.Checked					= this.club.GetNodeBool(Config.RegistryKey, "in_final", this.chbFinal.Checked);
			this.interest_us.Text					= this.club.GetNodeString(Config.RegistryKey, "in_interest_us", this.interest_us.Text);
			// The default of 1 means a club with no saved choice starts on General Partnership.
			int c1									= this.club.GetNodeInt(Config.RegistryKey, "in_c1", 1);
			if (c1 == 2)
				this.c1_2.Checked = true;
			else
				this.c1_1.Checked = true;

			// Get transaction date
			DateTime firstTransactionDate = System.DateTime.Now;
			// When the club has a first transaction, that date replaces any stored start date.
			if (AccountingBusinessLogic.FirstTransactionDate(this.club, ref firstTransactionDate))
			{
				this.startDate.Value				= firstTransactionDate;
			}

			this.chbInitial.Checked					= this.club.GetNodeBool(Config.RegistryKey, "in_initial", this.chbInitial.Checked);
			this.chbFederalExtension.Checked		= this.club.GetNodeBool(Config.RegistryKey, "in_extension", this.chbFederalExtension.Checked);
			this.chbMemberOfOtherPartnership.Checked= this.club.GetNodeBool(Config.RegistryKey, "in_member_of_other", this.chbMemberOfOtherPartnership.Checked);
			this.first_return.Text					= this.club.GetNodeString(Config.RegistryKey, "in_first_return", this.first_return.Text);
			this.phone.Text							= this.club.GetNodeString(Config.RegistryKey, "in_phone", this.phone.Text);
			this.county.Text						= this.club.GetNodeString(Config.RegistryKey, "in_county", this.county.Text);
			// State of formation defaults to "IN" instead of the control's value.
			this.state_of_formation.Text			= this.club.GetNodeString(Config.RegistryKey, "in_state_of_formation", "IN");
		}

		private void LoadK1Members()
		{
			// Load
			JalmeTro.Data.OleDbDataSource oleDbDataSource = this.club.DB;
			// DISTINCT leaves one row per member, even when that member received several
			// distributions in the window. The join supplies the name and tax ID shown in the
			// list.
			IDbCommand iDbCommand		=  oleDbDataSource.Cmd(" SELECT DISTINCT cdm_member     as MemberID, "+
				" dmp_tax_id     as SSN, "+
				" dmp_first_name as FirstName, "+
				" dmp_last_name  as LastName FROM "+
				oleDbDataSource.Prefix+"ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN "+
				oleDbDataSource.Prefix+"DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) "+
				" WHERE cdm_club=@club AND "+
				"       cdm_date>@start_date AND "+
				"       cdm_date<=@end_date "+
				" ORDER BY dmp_last_name, dmp_first_name");
			oleDbDataSource.Param(iDbCommand, "@club",		this.club.ID);
			// For tax year Y, the window covers dates after the first day of Y up to and including
			// the first day of Y+1. For a short-year return both bounds move forward one year.
			oleDbDataSource.Param(iDbCommand, "@start_date", new DateTime(Config.TaxYear+(this.calculateShortYearReturn?1:0), 1, 1));
			oleDbDataSource.Param(iDbCommand, "@end_date",	new DateTime(Config.TaxYear+1+(this.calculateShortYearReturn?1:0), 1, 1));
			
			this.memberID.Clear();
			using (IDataReader dataReader = iDbCommand.ExecuteReader())
			{
				while (dataReader.Read())
				{
					// ToString on a DBNull tax ID also gives an empty string, so missing tax IDs
					// get the same placeholder as blank ones.
					string ssn = dataReader["SSN"].ToString();
					// Blank tax IDs are shown as placeholder text in the list only; the stored
					// member ID is unaffected.
					if (ssn.Equals(""))
						ssn = "No Tax ID Entered";

					// memberID and lstMember items are added in the same order, so a list index
					// doubles as an index into memberID; anything that reorders or filters one
					// must do the same to the other.
					this.memberID.Add((int)dataReader["MemberID"]);
					this.lstMember.Items.Add(
						dataReader["FirstName"].ToString() + " " + dataReader["LastName"].ToString() + " | " + ssn);
				}
			}
			
			// Mark all members as selected
			for (int i = 0; i < this.lstMember.Items.Count; i++)
			{
				// Each SetSelected raises SelectedIndexChanged and runs setBlinker. At that point
				// the wizard is still on step 1, so only the status label changes.
				this.lstMember.SetSelected(i, true);
			}
		}
		#endregion			

		#region Clear and Select All
		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			// Clearing the selection raises SelectedIndexChanged, so the status label and the
			// Finish button update through CheckedChanged.
			this.lstMember.ClearSelected();
		}
		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			// Select all
			for (int i = 0; i < this.lstMember.Items.Count; i++)
			{
				// Each call raises SelectedIndexChanged, so setBlinker recomputes the status after
				// every row is selected.
				this.lstMember.SetSelected(i, true);
			}
		}
		#endregion

		#region Select Changes
		private void setBlinker()
		{
			// Scoring: the IT-65 box counts 1, all members 2, some members 1; only 3 means
			// Complete, 0 means Empty, anything between is Partial.
			int selectCount = 0;

			if (this.chbSchK.Checked) selectCount++;
			// Example: the IT-65 box is checked and 2 of 5 members are selected, giving 1+1 = 2,
			// which is Partial. With all 5 selected the score is 1+2 = 3, which is Complete.
			if (this.lstMember.SelectedIndices.Count == this.lstMember.Items.Count)
			{
				selectCount += 2;
			}
			else if (this.lstMember.SelectedIndices.Count > 0)
			{
				selectCount++;
			}

			if (selectCount == 3) this.blinker.Text = "Complete";
			else if (selectCount > 0) this.blinker.Text = "Partial";
			else this.blinker.Text = "Empty";

			// Finish button
			if (this.CurrentStep == 4)
				this.FinishButton.Enabled = selectCount > 0;
		}

		private void CheckedChanged(object sender, System.EventArgs e)
		{
			// This shared handler is wired to both the IT-65 checkbox and the member list, so
			// either change refreshes the status and the Finish button.
			this.setBlinker();
		}
		#endregion

		#region Help Button
		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// The shell opens the help address with the system's default handler, and the returned
			// process is not kept.
			System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2008_in.html");
			System.Diagnostics.Process.Start(processStartInfo);
		}
		#endregion
	}
}
