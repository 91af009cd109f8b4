/*
 * A four-step Windows Forms wizard that gathers a club's address, entity type, filing flags,
 * contact person, prior-year income and interest figures, and then produces an Iowa partnership
 * return as a PDF. PreLaunch prepares the club before the form is used: it converts income, checks
 * activation, may show a draft warning, may ask about a short-year return, and runs the earnings
 * distribution. It then restores saved answers, finds the members who got distributions in the
 * return's window, and asks which of them are residents. Back and Next only move the CurrentStep
 * setter, which shows one group box at a time. Finish saves the answers under "ia_" keys, feeds
 * them with the residents and the short-year flag into the report calculation, renders the PDF in
 * memory, writes it to disk and opens it. The club, the short-year flag, memberID and residents
 * are set in PreLaunch and read later, so PreLaunch must run before the wizard's handlers.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalmeTro.Data;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2012StatePDF;

namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
	/// <summary>
	/// ActivateProduct and SetVersion are not declared in this class, so they come from the
	/// StateBase hierarchy.
	/// </summary>
	public class StateIA : StateBase
	{
		/// <summary>
		/// Everything added here is disposed with the form, including the ClubManager that
		/// PreLaunch adds.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ClubManager clubManager;
		/// <summary>
		/// This is null until PreLaunch sets it, and the settings, query and Finish code all
		/// dereference it.
		/// </summary>
		private DesktopClub club;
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
		/// This is set only by the dissolution prompt in PreLaunch. It moves the LoadK1Members date
		/// window forward one year and is passed to the report.
		/// </summary>
		private bool calculateShortYearReturn;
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
		private System.Windows.Forms.RadioButton c1_3;
		private System.Windows.Forms.CheckBox amended;
		private System.Windows.Forms.CheckBox other_activity;
		private System.Windows.Forms.CheckBox rent_within_iowa;
		private System.Windows.Forms.CheckBox income_within_iowa;
		private System.Windows.Forms.CheckBox address_change;
		private System.Windows.Forms.TextBox contact_person;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox contact_person_phone;
		private System.Windows.Forms.Label label17;
		private int currentStep = 1;
		/// <summary>
		/// These are the IDs of members with distributions in the return's window, refilled by
		/// LoadK1Members. They decide which members the resident dialog offers.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// This is the table returned by the SelectResidents dialog and is passed unchanged into
		/// CalculateReportIA.
		/// </summary>
		private Hashtable residents = new Hashtable();
		public StateIA()
		{
			components = new System.ComponentModel.Container();
			InitializeComponent();
		
			// The form is sized around Group1. The other groups are then stacked on Group1's spot,
			// so only the visible one shows.
			this.Width = Group1.Width + Group1.Left * 2;
			// With the designer sizes, the width is 714 + 11*2 = 736 and the height is 466 + 10*2
			// + 41 + (487 - 476)*2 + 30 = 579.
			this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;
		
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;
		
			// This goes through the setter rather than the field. Controls start visible, so
			// without it all four groups would be shown stacked on top of each other.
			CurrentStep = 1;
			SetVersion();
		}
		/// <summary>
		/// The step is clamped to 1..4. Exactly one group is visible at a time. Back is disabled on
		/// step 1, and only step 4 enables Finish and disables Next.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return this.currentStep;
			}
			set
			{
				currentStep = value;
				if (currentStep < 1)
				{
					currentStep = 1;
				}
				else
				{
					if (currentStep > 4)
					{
						currentStep = 4;
					}
				}
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;
				switch (currentStep)
				{
					case 1:
						Group1.Visible = true;
						BackButton.Enabled = false;
						break;
					case 2:
						Group2.Visible = true;
						break;
					case 3:
						Group3.Visible = true;
						break;
					case 4:
						Group4.Visible = true;
						NextButton.Enabled = false;
						FinishButton.Enabled = true;
						break;
				}
			}
		}
		/// <summary>
		/// The ClubManager added to components in PreLaunch is disposed here as well, but only when
		/// disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// At design time the groups are laid out in a two-by-two grid, at (11,10), (736,10),
		/// (11,487) and (736,487). The constructor later moves them all onto Group1's position.
		/// chbSchK starts checked, and its CheckedChanged is the only handler that refreshes the
		/// blinker label.
		/// </summary>
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.c1_3 = new System.Windows.Forms.RadioButton();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			label5 = new System.Windows.Forms.Label();
			this.c1_2 = new System.Windows.Forms.RadioButton();
			this.c1_1 = new System.Windows.Forms.RadioButton();
			label6 = new System.Windows.Forms.Label();
			this.state = new System.Windows.Forms.TextBox();
			this.zip = new System.Windows.Forms.TextBox();
			label14 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			label3 = new System.Windows.Forms.Label();
			this.street = new System.Windows.Forms.TextBox();
			label2 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.FinishButton = new System.Windows.Forms.Button();
			this.QuitButton = new System.Windows.Forms.Button();
			this.Group2 = new System.Windows.Forms.GroupBox();
			this.contact_person_phone = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.contact_person = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.other_activity = new System.Windows.Forms.CheckBox();
			this.rent_within_iowa = new System.Windows.Forms.CheckBox();
			this.income_within_iowa = new System.Windows.Forms.CheckBox();
			this.address_change = new System.Windows.Forms.CheckBox();
			this.amended = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.interest_federal = new System.Windows.Forms.TextBox();
			this.interest_iowa = new System.Windows.Forms.TextBox();
			label10 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			this.income_1y_ago = new System.Windows.Forms.TextBox();
			label12 = new System.Windows.Forms.Label();
			this.income_2y_ago = new System.Windows.Forms.TextBox();
			label11 = new System.Windows.Forms.Label();
			this.income_3y_ago = new System.Windows.Forms.TextBox();
			label7 = new System.Windows.Forms.Label();
			label8 = new System.Windows.Forms.Label();
			this.Group4 = new System.Windows.Forms.GroupBox();
			this.chbSchK = new System.Windows.Forms.CheckBox();
			label15 = new System.Windows.Forms.Label();
			this.blinker = new System.Windows.Forms.Label();
			label13 = new System.Windows.Forms.Label();
			this.HlpButton = new System.Windows.Forms.Button();
			Group1.SuspendLayout();
			this.Group2.SuspendLayout();
			this.Group3.SuspendLayout();
			this.Group4.SuspendLayout();
			this.SuspendLayout();
			// 
			// Group1
			// 
			this.Group1.Controls.Add(this.c1_3);
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(label5);
			this.Group1.Controls.Add(this.c1_2);
			this.Group1.Controls.Add(this.c1_1);
			this.Group1.Controls.Add(label6);
			this.Group1.Controls.Add(this.state);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(label14);
			this.Group1.Controls.Add(label4);
			this.Group1.Controls.Add(this.city);
			this.Group1.Controls.Add(label3);
			this.Group1.Controls.Add(this.street);
			this.Group1.Controls.Add(label2);
			this.Group1.Controls.Add(label1);
			this.Group1.Location = new System.Drawing.Point(11, 10);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(714, 466);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// c1_3
			// 
			this.c1_3.Location = new System.Drawing.Point(85, 406);
			this.c1_3.Name = "c1_3";
			this.c1_3.Size = new System.Drawing.Size(352, 30);
			this.c1_3.TabIndex = 7;
			this.c1_3.Text = "Limited Liability Partnership";
			// 
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(384, 203);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(203, 26);
			this.startDate.TabIndex = 4;
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(373, 183);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(278, 20);
			label5.TabIndex = 32;
			label5.Text = "Date business started:";
			// 
			// c1_2
			// 
			this.c1_2.Location = new System.Drawing.Point(85, 367);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(352, 30);
			this.c1_2.TabIndex = 6;
			this.c1_2.Text = "Limited Liability Company";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(85, 330);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(310, 31);
			this.c1_1.TabIndex = 5;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			label6.Location = new System.Drawing.Point(43, 289);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(394, 21);
			label6.TabIndex = 29;
			label6.Text = "1. Type of entity:";
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(384, 142);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(133, 26);
			this.state.TabIndex = 2;
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(53, 203);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(134, 26);
			this.zip.TabIndex = 3;
			// 
			// label14
			// 
			label14.Location = new System.Drawing.Point(43, 183);
			label14.Name = "label14";
			label14.Size = new System.Drawing.Size(170, 20);
			label14.TabIndex = 18;
			label14.Text = "Enter zip code:";
			// 
			// label4
			// 
			label4.Location = new System.Drawing.Point(373, 121);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(182, 21);
			label4.TabIndex = 5;
			label4.Text = "Enter state:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(53, 142);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(214, 26);
			this.city.TabIndex = 1;
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(43, 121);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(362, 21);
			label3.TabIndex = 3;
			label3.Text = "Enter city or town:";
			// 
			// street
			// 
			this.street.Location = new System.Drawing.Point(53, 80);
			this.street.Name = "street";
			this.street.Size = new System.Drawing.Size(512, 26);
			this.street.TabIndex = 0;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(43, 61);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(501, 19);
			label2.TabIndex = 1;
			label2.Text = "Enter number, street, and room or suite no.";
			// 
			// label1
			// 
			label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			label1.Location = new System.Drawing.Point(32, 31);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(203, 20);
			label1.TabIndex = 0;
			label1.Text = "Club Information:";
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
			this.Group2.Controls.Add(this.contact_person_phone);
			this.Group2.Controls.Add(this.label17);
			this.Group2.Controls.Add(this.contact_person);
			this.Group2.Controls.Add(this.label16);
			this.Group2.Controls.Add(this.other_activity);
			this.Group2.Controls.Add(this.rent_within_iowa);
			this.Group2.Controls.Add(this.income_within_iowa);
			this.Group2.Controls.Add(this.address_change);
			this.Group2.Controls.Add(this.amended);
			this.Group2.Location = new System.Drawing.Point(736, 10);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(715, 466);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// contact_person_phone
			// 
			this.contact_person_phone.Location = new System.Drawing.Point(34, 341);
			this.contact_person_phone.Name = "contact_person_phone";
			this.contact_person_phone.Size = new System.Drawing.Size(214, 26);
			this.contact_person_phone.TabIndex = 7;
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(24, 320);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(362, 21);
			this.label17.TabIndex = 8;
			this.label17.Text = "Phone number of contact person:";
			// 
			// contact_person
			// 
			this.contact_person.Location = new System.Drawing.Point(34, 275);
			this.contact_person.Name = "contact_person";
			this.contact_person.Size = new System.Drawing.Size(214, 26);
			this.contact_person.TabIndex = 5;
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(24, 254);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(362, 21);
			this.label16.TabIndex = 6;
			this.label16.Text = "Name of contact person:";
			// 
			// other_activity
			// 
			this.other_activity.Location = new System.Drawing.Point(28, 178);
			this.other_activity.Name = "other_activity";
			this.other_activity.Size = new System.Drawing.Size(641, 51);
			this.other_activity.TabIndex = 4;
			this.other_activity.Text = "Does the partnership’s income / loss come from any activity other than interest, " +
    "dividends, or capital gain from the sale of stocks or bonds?";
			this.other_activity.UseVisualStyleBackColor = true;
			// 
			// rent_within_iowa
			// 
			this.rent_within_iowa.AutoSize = true;
			this.rent_within_iowa.Location = new System.Drawing.Point(28, 144);
			this.rent_within_iowa.Name = "rent_within_iowa";
			this.rent_within_iowa.Size = new System.Drawing.Size(557, 24);
			this.rent_within_iowa.TabIndex = 3;
			this.rent_within_iowa.Text = "Is any of the partnership’s income/loss from real property within Iowa?";
			this.rent_within_iowa.UseVisualStyleBackColor = true;
			// 
			// income_within_iowa
			// 
			this.income_within_iowa.AutoSize = true;
			this.income_within_iowa.Location = new System.Drawing.Point(28, 102);
			this.income_within_iowa.Name = "income_within_iowa";
			this.income_within_iowa.Size = new System.Drawing.Size(685, 24);
			this.income_within_iowa.TabIndex = 2;
			this.income_within_iowa.Text = "Does the partnership have income/loss from business activities carried on within I" +
    "owa?";
			this.income_within_iowa.UseVisualStyleBackColor = true;
			// 
			// address_change
			// 
			this.address_change.AutoSize = true;
			this.address_change.Location = new System.Drawing.Point(28, 61);
			this.address_change.Name = "address_change";
			this.address_change.Size = new System.Drawing.Size(404, 24);
			this.address_change.TabIndex = 1;
			this.address_change.Text = "Check this box if there is a name/address change";
			this.address_change.UseVisualStyleBackColor = true;
			// 
			// amended
			// 
			this.amended.AutoSize = true;
			this.amended.Location = new System.Drawing.Point(28, 25);
			this.amended.Name = "amended";
			this.amended.Size = new System.Drawing.Size(408, 24);
			this.amended.TabIndex = 0;
			this.amended.Text = "Check this box if you are filing an amended return.";
			this.amended.UseVisualStyleBackColor = true;
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.interest_federal);
			this.Group3.Controls.Add(this.income_1y_ago);
			this.Group3.Controls.Add(label10);
			this.Group3.Controls.Add(label12);
			this.Group3.Controls.Add(this.interest_iowa);
			this.Group3.Controls.Add(this.income_2y_ago);
			this.Group3.Controls.Add(label9);
			this.Group3.Controls.Add(label11);
			this.Group3.Controls.Add(this.income_3y_ago);
			this.Group3.Controls.Add(label8);
			this.Group3.Controls.Add(label7);
			this.Group3.Location = new System.Drawing.Point(11, 487);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(714, 466);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// interest_federal
			// 
			this.interest_federal.Location = new System.Drawing.Point(48, 357);
			this.interest_federal.Name = "interest_federal";
			this.interest_federal.Size = new System.Drawing.Size(224, 26);
			this.interest_federal.TabIndex = 4;
			// 
			// interest_iowa
			// 
			this.interest_iowa.Location = new System.Drawing.Point(48, 279);
			this.interest_iowa.Name = "interest_iowa";
			this.interest_iowa.Size = new System.Drawing.Size(224, 26);
			this.interest_iowa.TabIndex = 3;
			// 
			// label10
			// 
			label10.Location = new System.Drawing.Point(43, 325);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(629, 39);
			label10.TabIndex = 15;
			label10.Text = "US Government interest/dividends:";
			label10.Click += new System.EventHandler(this.label10_Click);
			// 
			// label9
			// 
			label9.Location = new System.Drawing.Point(43, 248);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(629, 39);
			label9.TabIndex = 13;
			label9.Text = "Municipal bond interest/dividends from sources outside IA:";
			// 
			// income_1y_ago
			// 
			this.income_1y_ago.Location = new System.Drawing.Point(502, 164);
			this.income_1y_ago.Name = "income_1y_ago";
			this.income_1y_ago.Size = new System.Drawing.Size(160, 26);
			this.income_1y_ago.TabIndex = 2;
			// 
			// label12
			// 
			label12.Location = new System.Drawing.Point(492, 130);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(63, 29);
			label12.TabIndex = 6;
			label12.Text = "2011:";
			// 
			// income_2y_ago
			// 
			this.income_2y_ago.Location = new System.Drawing.Point(276, 163);
			this.income_2y_ago.Name = "income_2y_ago";
			this.income_2y_ago.Size = new System.Drawing.Size(160, 26);
			this.income_2y_ago.TabIndex = 1;
			// 
			// label11
			// 
			label11.Location = new System.Drawing.Point(266, 130);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(63, 29);
			label11.TabIndex = 4;
			label11.Text = "2010:";
			// 
			// income_3y_ago
			// 
			this.income_3y_ago.Location = new System.Drawing.Point(53, 163);
			this.income_3y_ago.Name = "income_3y_ago";
			this.income_3y_ago.Size = new System.Drawing.Size(160, 26);
			this.income_3y_ago.TabIndex = 0;
			// 
			// label8
			// 
			label8.Location = new System.Drawing.Point(43, 130);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(63, 29);
			label8.TabIndex = 2;
			label8.Text = "2009:";
			// 
			// label7
			// 
			label7.Location = new System.Drawing.Point(43, 75);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(586, 67);
			label7.TabIndex = 0;
			label7.Text = "Enter Iowa net income for three preceding years.  You should be using the  totals" +
    " from Column(7), Part 2 of the respective years.";
			// 
			// Group4
			// 
			this.Group4.Controls.Add(this.chbSchK);
			this.Group4.Controls.Add(label15);
			this.Group4.Controls.Add(this.blinker);
			this.Group4.Controls.Add(label13);
			this.Group4.Location = new System.Drawing.Point(736, 487);
			this.Group4.Name = "Group4";
			this.Group4.Size = new System.Drawing.Size(715, 466);
			this.Group4.TabIndex = 7;
			this.Group4.TabStop = false;
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(224, 111);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(309, 60);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 1065 (club return overview) + individual K1s.";
			this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label15
			// 
			label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			label15.Location = new System.Drawing.Point(320, 72);
			label15.Name = "label15";
			label15.Size = new System.Drawing.Size(171, 19);
			label15.TabIndex = 2;
			label15.Text = "return selected";
			// 
			// blinker
			// 
			this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.blinker.Location = new System.Drawing.Point(235, 72);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(85, 19);
			this.blinker.TabIndex = 1;
			this.blinker.Text = "Complete";
			// 
			// label13
			// 
			label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			label13.Location = new System.Drawing.Point(203, 31);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(288, 30);
			label13.TabIndex = 0;
			label13.Text = "Select forms to generate";
			label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			// StateIA
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.ClientSize = new System.Drawing.Size(1480, 1046);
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
			this.Text = "Iowa Tax Printer 2012";
			Group1.ResumeLayout(false);
			Group1.PerformLayout();
			this.Group2.ResumeLayout(false);
			this.Group2.PerformLayout();
			this.Group3.ResumeLayout(false);
			this.Group3.PerformLayout();
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	
	/// <summary>
	/// This returns false to abort when activation or the earnings distribution fails, and true
	/// otherwise. The steps run in order: income conversion, activation, draft warning, year-end
	/// reminder, short-year prompt, distribution, start date, saved settings, distribution members,
	/// and resident selection.
	/// </summary>
	public bool PreLaunch(ClubManager _clubManager)
    {
		// Adding the manager to components ties its disposal to this form's Dispose.
		components.Add(this.clubManager = _clubManager);
		this.club = this.clubManager.CurrentClub;
		
		//ADJUST BOOKS FOR INCOME TAX REPORTING PURPOSES TAX YEAR 2012 FORWARD
		club.ConvertNoncommnIncomeToDividends(2012);
		
		// The income conversion above has already run by this point, so it has taken effect even
		// when activation aborts the launch.
		if (!ActivateProduct(club))
			return false;

		//SHOW WARNING BOX UNTIL NOTICED THAT IT IS DRAFT VERSION.
		Boolean sdw = club.GetNodeBool(Config.RegistryKey, "ia_ShowDraftWarning", true);
		// Non-draft builds store false here, so the warning is not shown for them.
		if (PDFGenerator.IsDraftIA == false) sdw = false;					// Only draft versions scream
		if (sdw == true)
		{
			using (DraftWarning d = new DraftWarning())
			{
				d.ShowDialog(this);
				// The dialog is disposed by the using block only after its checkbox answer has
				// been read here.
				sdw = d.ShowDraftWarning;
			}
		}
		// The dialog's answer is saved, so turning the warning off keeps it off on later launches.
		club.SetNode(Config.RegistryKey, "ia_ShowDraftWarning", sdw);

		//check in club/tools for year-end close being done
		MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

		// The question is asked only for a club dissolved in the following year. Otherwise the
		// flag stays false.
		if (ReportTaxPrinter2012.ClubDissolvedNextYear(club))
			calculateShortYearReturn =
				MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear + 1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear + 1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return", MessageBoxButtons.YesNo)
				== DialogResult.Yes;

		// A short-year return skips the earnings distribution. A failed distribution aborts the
		// launch.
		if (!calculateShortYearReturn)
		{
			// The try/finally disposes the distribution form even when Distribute throws.
			DistributeEarnings df = new DistributeEarnings(this.club, Config.TaxYear);
			try
			{
				if (!df.Distribute()) 
					return false;
			}
			finally
			{
				df.Dispose();
			}
		
		}
		
		// If the club has no transactions, the date defaults to today.
		System.DateTime firstTransaction = DateTime.Now;
		// startDate is assigned only when the call reports that a first transaction was found.
		if (AccountingBusinessLogic.FirstTransactionDate(club, ref firstTransaction))
			startDate.Value = firstTransaction;

		// Saved answers load after the first-transaction date, so a stored start date replaces the
		// one taken from the books.
		LoadSchBSettings();
		
		// This must run after calculateShortYearReturn is set, because that flag shifts the
		// distribution window. It must also run before the member filter below, which reads
		// memberID.
		LoadK1Members();

		// This starts from every member of the club and keeps only those whose ID is in memberID.
		ArrayList clubmembers = club.loadAllMembers();
		// The loop walks backwards so that removing an item does not shift the entries still to be
		// visited.
		for (int i = clubmembers.Count - 1; i >= 0; i--)
		  {
		    Member mem = (Member)clubmembers[i];
		    if (!memberID.Contains(mem.ID)) 
		      {
			clubmembers.Remove(mem);
		      }
		  }
		// If the dialog is cancelled, residents keeps its previous value, which is an empty table
		// on first launch.
		SelectResidents sr = new SelectResidents(clubmembers, "IA");
		// The dialog is shown without an owner. It is disposed in finally whether it returns OK or
		// not.
		try
		  {
		    if ( sr.ShowDialog() == DialogResult.OK ) 
		      {
			residents = sr.residents;
		      }
		  }
		finally
		  {
		    sr.Dispose();
		  }

		return true;
    }
    
		/// <summary>
		/// The query returns each member at most once through DISTINCT, ordered by last and first
		/// name. Only the MemberID column is kept.
		/// </summary>
		private void LoadK1Members()
    {		    
      // Read member information
      OleDbDataSource DB = club.DB;
		
      // Because of the INNER JOIN, a distribution whose member has no matching profile row for the
      // club adds no ID.
      System.Data.IDbCommand cmd = DB.Cmd( @"
		 SELECT DISTINCT cdm_member     as MemberID,
                 dmp_tax_id     as SSN, 
                 dmp_first_name as FirstName,
                 dmp_last_name  as LastName
		 FROM " + club.DB.Prefix + @"ICA_DISTRIBUTION_TO_MEMBER AS D 
               INNER JOIN " 
		 + club.DB.Prefix + @"DCA_MEMBER_PROFILE AS MP
                 ON (D.cdm_club = MP.dmp_club) AND 
                    (D.cdm_member = MP.dmp_member)
		 WHERE cdm_club=@club AND
        	       cdm_date>@start_date AND
        	       cdm_date<=@end_date
		 ORDER BY dmp_last_name, dmp_first_name"
      );
		
			club.DB.Param(cmd, "@club", this.club.ID);
      // The window runs after 1 January of the tax year through 1 January of the next. With
      // TaxYear 2012 that is 2012-01-01 to 2013-01-01, or 2013-01-01 to 2014-01-01 on a short-year
      // return.
      club.DB.Param(cmd, "@start_date", new System.DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
      club.DB.Param(cmd, "@end_date", new System.DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));
		

      // The list is cleared first, so a repeated call replaces the IDs instead of appending
      // duplicates.
      memberID.Clear();

      System.Data.IDataReader rd = cmd.ExecuteReader();
      try
      {
				while(rd.Read())
				{
					// The reader value is cast to int, so memberID holds boxed ints for the
					// Contains test on Member.ID.
					memberID.Add((int) rd["MemberID"]);
				}
      }
      finally
      {
				// The reader is disposed in finally even if a row fails the int cast.
				rd.Dispose();
      }
		}
		private void QuitButton_Click(object sender, EventArgs e)
		{
			// This closes the form without calling SaveSchBSettings, so edits made since the last
			// Finish are not stored.
			this.Close();
		}
		private void NextButton_Click(object sender, EventArgs e)
		{
			// No bounds check is needed here or in BackButton_Click, because the setter clamps the
			// step to 1..4.
			CurrentStep++;
		}
		private void BackButton_Click(object sender, EventArgs e)
		{
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, EventArgs e)
		{
			// Answers are saved before the checkbox test, so they persist even when no return is
			// generated.
			SaveSchBSettings();

			if(!this.chbSchK.Checked) return; // No Schedule K needed.

			// The same short-year flag that shaped the member window also drives the report's
			// calculation.
			ReportTaxPrinter2012 report =  new ReportTaxPrinter2012(club, calculateShortYearReturn);
			ReportTaxPrinter2012.C1065IA c1065IAinput = new ReportTaxPrinter2012.C1065IA();

			// Entity type uses the same 3/2/1 encoding as the saved settings.
			report.CalculateReportIA(club.Name,club.EIN,street.Text,city.Text,state.Text,zip.Text,startDate.Value,
				c1_3.Checked?3:c1_2.Checked?2:1,interest_iowa.Text,
				interest_federal.Text,income_3y_ago.Text,income_2y_ago.Text,income_1y_ago.Text,new Hashtable(),residents,amended.Checked,
				address_change.Checked,income_within_iowa.Checked,rent_within_iowa.Checked,other_activity.Checked,
				this.contact_person.Text,this.contact_person_phone.Text,out c1065IAinput);

			PDFGenerator pdfGenerator = new PDFGenerator(club);
			// GenerateIA writes the whole PDF into this in-memory stream, and the bytes are then
			// copied to disk in a single write.
			java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();

			pdfGenerator.GenerateIA(c1065IAinput, ref baos);

			// A relative name writes into the current working directory and replaces any earlier
			// file there.
			string fileName = "final_ia.pdf";
			// The file is written, flushed and closed before it is opened, so the viewer reads the
			// complete file.
			java.io.FileOutputStream fos = new java.io.FileOutputStream(fileName);

			fos.write(baos.toByteArray());
			fos.flush();
			fos.close();
			// Start can return null when an already running viewer takes the file. Otherwise this
			// blocks the form until the viewer exits.
			System.Diagnostics.Process process = System.Diagnostics.Process.Start(fileName);
			if (process != null)
				process.WaitForExit();
		}

		private void SaveSchBSettings()
		{
			// Each key must match the one LoadSchBSettings reads. Check boxes are stored as bools
			// and text boxes as their raw text.
			club.SetNode(Config.RegistryKey, "ia_street", street.Text);
			club.SetNode(Config.RegistryKey, "ia_city", city.Text);
			club.SetNode(Config.RegistryKey, "ia_state", state.Text);
			club.SetNode(Config.RegistryKey, "ia_zip",  zip.Text);
			club.SetNode(Config.RegistryKey, "ia_startDate", startDate.Value.ToShortDateString());
			// This uses the same encoding LoadSchBSettings reads back. With nothing checked it
			// saves 1.
			club.SetNode(Config.RegistryKey, "ia_c1", c1_3.Checked?3:c1_2.Checked?2:1);
			club.SetNode(Config.RegistryKey, "ia_interest_iowa", interest_iowa.Text);
			club.SetNode(Config.RegistryKey, "ia_interest_federal", interest_federal.Text);
			club.SetNode(Config.RegistryKey, "ia_income_3y", income_3y_ago.Text);
			club.SetNode(Config.RegistryKey, "ia_income_2y", income_2y_ago.Text);
			club.SetNode(Config.RegistryKey, "ia_income_1y",  income_1y_ago.Text);
			club.SetNode(Config.RegistryKey, "ia_contact_person", contact_person.Text);
			club.SetNode(Config.RegistryKey, "ia_contact_person_phone", contact_person_phone.Text);
			club.SetNode(Config.RegistryKey, "ia_address_change", address_change.Checked);
			club.SetNode(Config.RegistryKey, "ia_amended", amended.Checked);
			club.SetNode(Config.RegistryKey, "ia_income_within_iowa", income_within_iowa.Checked);
			club.SetNode(Config.RegistryKey, "ia_rent_within_iowa", rent_within_iowa.Checked);
			club.SetNode(Config.RegistryKey, "ia_other_activity", other_activity.Checked);
		}

		/// <summary>
		/// Each read passes the control's current value as its default, so a key that was never
		/// saved leaves that control as it was.
		/// </summary>
		private void LoadSchBSettings()
		{
			street.Text = club.GetNodeString(Config.RegistryKey, "ia_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "ia_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "ia_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "ia_zip", zip.Text);
			// The stored value is a short date string, so only the date part survives a round
			// trip.
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "ia_startDate", startDate.Value);
			// The entity type is stored as 3 = LLP, 2 = LLC, 1 = general partnership. Any other
			// stored value, or no radio checked, maps to 1.
			int val = club.GetNodeInt(Config.RegistryKey, "ia_c1", (c1_3.Checked?3:c1_2.Checked?2:1));
			// For example, a stored 2 checks c1_2. The radio buttons share Group1, so checking one
			// clears the others.
			if(val == 3)
			{
				c1_3.Checked = true;
			}
			else if(val == 2)
			{
				c1_2.Checked = true;
			}
			else
			{
				c1_1.Checked = true;
			}
			interest_iowa.Text = club.GetNodeString(Config.RegistryKey, "ia_interest_iowa", interest_iowa.Text);
			interest_federal.Text = club.GetNodeString(Config.RegistryKey, "ia_interest_federal", interest_federal.Text);
			income_3y_ago.Text = club.GetNodeString(Config.RegistryKey, "ia_income_3y", income_3y_ago.Text);
			income_2y_ago.Text = club.GetNodeString(Config.RegistryKey, "ia_income_2y", income_2y_ago.Text);
			income_1y_ago.Text = club.GetNodeString(Config.RegistryKey, "ia_income_1y", income_1y_ago.Text);

			amended.Checked = club.GetNodeBool(Config.RegistryKey, "ia_amended", amended.Checked);
			address_change.Checked = club.GetNodeBool(Config.RegistryKey, "ia_address_change", address_change.Checked);
			income_within_iowa.Checked = club.GetNodeBool(Config.RegistryKey, "ia_income_within_iowa", income_within_iowa.Checked);
			rent_within_iowa.Checked = club.GetNodeBool(Config.RegistryKey, "ia_rent_within_iowa", rent_within_iowa.Checked);
			other_activity.Checked = club.GetNodeBool(Config.RegistryKey, "ia_other_activity", other_activity.Checked);
			contact_person.Text = club.GetNodeString(Config.RegistryKey, "ia_contact_person", contact_person.Text);
			contact_person_phone.Text = club.GetNodeString(Config.RegistryKey, "ia_contact_person_phone", contact_person_phone.Text);
		}

		/// <summary>
		/// chbSchK is the only output counted, so c is 0 or 1. Checked gives "Complete" and
		/// unchecked gives "Empty".
		/// </summary>
		void setBlinker(){
			int c = 0;
			if(chbSchK.Checked)c++;
			if(c == 1){
				blinker.Text = "Complete";
			}else{
				blinker.Text = "Empty";
			}
			// Finish is only re-evaluated here while on step 4. On other steps the step setter
			// controls it.
			if(CurrentStep == 4)FinishButton.Enabled = c > 0;
		}

		/// <summary>
		/// This is wired only to chbSchK's CheckedChanged event.
		/// </summary>
		void CheckedChanged(object sender, EventArgs e){
			setBlinker();
		}

		private void HlpButton_Click(object sender, EventArgs e)
		{
			// The shell opens this address in the default handler, and the form does not wait for
			// it.
			System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2012_ia.html");
			System.Diagnostics.Process.Start(sInfo);
		}

		private void label10_Click(object sender, EventArgs e)
		{

		}

	}
}
