/*
 * Runs a four-step wizard that collects answers for an Arizona partnership return, lets the user
 * choose which member K-1 pages to print, and writes the result to a PDF. Call PreLaunch before
 * showing the form. It binds the club, may ask about a short-year final return, runs earnings
 * distribution, restores saved answers, fills the member list from distributions in the tax-year
 * window and asks which members are residents. Back and Next move through the CurrentStep
 * property, which shows one group at a time. Finish saves the answers, computes the forms, marks
 * which K-1 entries print, writes the PDF and opens it. The club, the short-year flag, the
 * resident table and the memberID list are shared between these steps.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using JalmeTro.Data;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	/// <summary>
	/// Wizard form built on StateBase. It is only usable after PreLaunch returns true, because the
	/// club, the member list and the residents are set up there.
	/// </summary>
	public class StateAZ : StateBase
	{
		private System.ComponentModel.IContainer components;
		private ClubManager clubManager;
		private DesktopClub club;
		private GroupBox Group1;
		private Button BackButton;
		private Button NextButton;
		private Button FinishButton;
		private Button QuitButton;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private GroupBox Group2;
		private GroupBox Group3;
		private GroupBox Group4;
		private Label label13;
		private Label label15;
		private Label label16;
		private CheckBox chbAmended;
		private TextBox city;
		private TextBox street;
		private ListBox lstMember;
		private CheckBox chbSchK;
		private DateTimePicker startDate;
		private Button SelectAllButton;
		private Button ClearAllButton;
		private Label blinker;
		private Label label14;
		private TextBox zip;
		private Label label5;
		private Label label6;
		private Label label11;
		private Label label7;
		private Label label8;
		private Label label9;
		private Label label10;
		private CheckBox c1;
		private CheckBox c4;
		private TextBox c2_text;
		private TextBox c3_text;
		private TextBox c5_text;
		private TextBox c6_text;
		private TextBox c7_text;
		private TextBox c8_text;
		private TextBox c9_text;
		private CheckBox c6;
		/// <summary>
		/// Stays false unless the club was dissolved in the following year and the user answered
		/// Yes in PreLaunch. It shifts the K-1 date window in LoadK1Members and is passed to
		/// ReportTaxPrinter2008 on Finish.
		/// </summary>
		private bool calculateShortYearReturn;

		/// <summary>
		/// Backing field for CurrentStep. The initializer alone does not hide any group; the
		/// constructor's CurrentStep = 1 does that.
		/// </summary>
		private int currentStep = 1;
		/// <summary>
		/// Holds one member ID per K-1 candidate. It is cleared and refilled by LoadK1Members, and
		/// PreLaunch also uses it to decide which members the resident dialog offers.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		private System.Windows.Forms.Button HlpButton;
		/// <summary>
		/// Passed as-is to CalculateReportAZ. It is replaced only when the resident dialog returns
		/// OK.
		/// </summary>
		private Hashtable residents = new Hashtable();

		public StateAZ()
		{
			// The container must exist before PreLaunch, which adds clubManager to it, and before
			// Dispose, which releases it.
			components = new System.ComponentModel.Container();
			InitializeComponent();

			// The form is sized for one group. With Group1 at (7,7) and 446x319 it becomes 460
			// wide, and the height is 319+14+28+14+30 = 405.
			this.Width = Group1.Width + Group1.Left*2;
			this.Height = Group1.Height + Group1.Top*2 + BackButton.Height + (BackButton.Top-Group1.Bottom)*2 + 30;
			// All four groups share Group1's position, so only the visible one shows.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Going through the setter hides Group2 to Group4, which the designer leaves visible.
			// It also disables Back and Finish for the first page.
			CurrentStep = 1;

			SetVersion();
		}

		/// <summary>
		/// The setter rebuilds the whole navigation state from the step number. For example, Next
		/// on step 3 gives step 4: Group4 is shown, Next is disabled and Finish is enabled. The
		/// setter does not consult setBlinker, so Finish is enabled on entering step 4 until a
		/// selection change updates it.
		/// </summary>
		private int CurrentStep 
		{
			get { return currentStep; }
			set 
			{
				currentStep = value;

				// The step is clamped to 1..4, so Back on step 1 and Next on step 4 have no
				// effect.
				if (currentStep < 1) 
					currentStep = 1;
				else if (currentStep > 4)
					currentStep = 4;

				// Every group is hidden and both buttons are reset first, so only the case below
				// decides what is visible and enabled.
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
		/// After PreLaunch, components also holds clubManager, so disposing the form releases it
		/// here before the base class disposes itself.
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.c6 = new System.Windows.Forms.CheckBox();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.chbAmended = new System.Windows.Forms.CheckBox();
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
			this.c5_text = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.c3_text = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.c2_text = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.c1 = new System.Windows.Forms.CheckBox();
			this.c4 = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.c9_text = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.c8_text = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.c7_text = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.c6_text = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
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
			this.Group1.Controls.Add(this.c6);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(this.chbAmended);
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
			// c6
			// 
			this.c6.Location = new System.Drawing.Point(20, 187);
			this.c6.Name = "c6";
			this.c6.Size = new System.Drawing.Size(293, 21);
			this.c6.TabIndex = 4;
			this.c6.Text = "Is this a new address?";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(33, 139);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 2;
			this.zip.Text = "";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(20, 125);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(173, 14);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(227, 139);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(126, 20);
			this.startDate.TabIndex = 3;
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(20, 229);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(293, 21);
			this.chbAmended.TabIndex = 5;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(213, 125);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(227, 14);
			this.label4.TabIndex = 5;
			this.label4.Text = "Date business started:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(33, 97);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(320, 20);
			this.city.TabIndex = 1;
			this.city.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(20, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(227, 14);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter city or town AND state:";
			// 
			// street
			// 
			this.street.Location = new System.Drawing.Point(33, 55);
			this.street.Name = "street";
			this.street.Size = new System.Drawing.Size(320, 20);
			this.street.TabIndex = 0;
			this.street.Text = "";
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
			this.Group2.Controls.Add(this.c5_text);
			this.Group2.Controls.Add(this.label11);
			this.Group2.Controls.Add(this.c3_text);
			this.Group2.Controls.Add(this.label6);
			this.Group2.Controls.Add(this.c2_text);
			this.Group2.Controls.Add(this.label5);
			this.Group2.Controls.Add(this.c1);
			this.Group2.Controls.Add(this.c4);
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// c5_text
			// 
			this.c5_text.Location = new System.Drawing.Point(33, 284);
			this.c5_text.Name = "c5_text";
			this.c5_text.Size = new System.Drawing.Size(380, 20);
			this.c5_text.TabIndex = 4;
			this.c5_text.Text = "";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(33, 236);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(400, 41);
			this.label11.TabIndex = 17;
			this.label11.Text = "5. If the Internal  Revenue Service has made any adjustments to any federal part" +
				"nership return  (Form 1065) which has not been reported to the Arizona DOR, list" +
				" the years:";
			// 
			// c3_text
			// 
			this.c3_text.Location = new System.Drawing.Point(33, 153);
			this.c3_text.Name = "c3_text";
			this.c3_text.Size = new System.Drawing.Size(380, 20);
			this.c3_text.TabIndex = 2;
			this.c3_text.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(33, 118);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(400, 28);
			this.label6.TabIndex = 15;
			this.label6.Text = "3. Have you filed amended federal partnership return for prior years?  If yes, l" +
				"ist years:";
			// 
			// c2_text
			// 
			this.c2_text.Location = new System.Drawing.Point(33, 90);
			this.c2_text.Name = "c2_text";
			this.c2_text.Size = new System.Drawing.Size(380, 20);
			this.c2_text.TabIndex = 1;
			this.c2_text.Text = "";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(33, 55);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(407, 28);
			this.label5.TabIndex = 13;
			this.label5.Text = "2. If you did NOT file 2006 or 2007 Arizona Partnership Returns (Form 165), stat" +
				"e reason:";
			// 
			// c1
			// 
			this.c1.Location = new System.Drawing.Point(20, 21);
			this.c1.Name = "c1";
			this.c1.Size = new System.Drawing.Size(413, 28);
			this.c1.TabIndex = 0;
			this.c1.Text = "1. Is this the partnership\'s final return?";
			// 
			// c4
			// 
			this.c4.Location = new System.Drawing.Point(20, 194);
			this.c4.Name = "c4";
			this.c4.Size = new System.Drawing.Size(413, 28);
			this.c4.TabIndex = 3;
			this.c4.Text = "4. Have you attached a copy of your Federal Form 1065 and supporting schedules to" +
				" this return, including Schedule(s) K-1?";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.c9_text);
			this.Group3.Controls.Add(this.label10);
			this.Group3.Controls.Add(this.c8_text);
			this.Group3.Controls.Add(this.label9);
			this.Group3.Controls.Add(this.c7_text);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.c6_text);
			this.Group3.Controls.Add(this.label7);
			this.Group3.Location = new System.Drawing.Point(7, 340);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// c9_text
			// 
			this.c9_text.Location = new System.Drawing.Point(27, 277);
			this.c9_text.Name = "c9_text";
			this.c9_text.Size = new System.Drawing.Size(140, 20);
			this.c9_text.TabIndex = 3;
			this.c9_text.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(27, 250);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(393, 13);
			this.label10.TabIndex = 6;
			this.label10.Text = "Interest on obligations of United States:";
			// 
			// c8_text
			// 
			this.c8_text.Location = new System.Drawing.Point(27, 222);
			this.c8_text.Name = "c8_text";
			this.c8_text.Size = new System.Drawing.Size(140, 20);
			this.c8_text.TabIndex = 2;
			this.c8_text.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(27, 187);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(393, 28);
			this.label9.TabIndex = 4;
			this.label9.Text = "State and municipal bond interest other than Arizona or political subdivision " +
				"thereof:";
			// 
			// c7_text
			// 
			this.c7_text.Location = new System.Drawing.Point(27, 125);
			this.c7_text.Multiline = true;
			this.c7_text.Name = "c7_text";
			this.c7_text.Size = new System.Drawing.Size(393, 48);
			this.c7_text.TabIndex = 1;
			this.c7_text.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(27, 104);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(306, 20);
			this.label8.TabIndex = 2;
			this.label8.Text = "located at:";
			// 
			// c6_text
			// 
			this.c6_text.Location = new System.Drawing.Point(27, 49);
			this.c6_text.Multiline = true;
			this.c6_text.Name = "c6_text";
			this.c6_text.Size = new System.Drawing.Size(393, 48);
			this.c6_text.TabIndex = 0;
			this.c6_text.Text = "";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(27, 28);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(366, 20);
			this.label7.TabIndex = 0;
			this.label7.Text = "The partnership books are in care of:";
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
			this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lstMember.ItemHeight = 12;
			this.lstMember.Location = new System.Drawing.Point(100, 153);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(260, 100);
			this.lstMember.TabIndex = 6;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(153, 132);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(167, 20);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(140, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(193, 21);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 165 (club return overview)";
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
			this.HlpButton.TabIndex = 8;
			this.HlpButton.Text = "Help";
			this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
			// 
			// StateAZ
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
			this.Name = "StateAZ";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Arizona Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region helper functions

		/// <summary>
		/// Returns false when product activation or earnings distribution fails, and the form
		/// should then not be shown. It returns true otherwise, even if the resident dialog was
		/// cancelled.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			// Adding clubManager to components means disposing this form also disposes it.
			components.Add(clubManager = _clubManager);
			club = clubManager.CurrentClub;
            club.ConvertNoncommnIncomeToDividends(2008);
	
			// Activation is checked before any dialog or settings change, so a failed activation
			// leaves the stored draft flag untouched.
			if (!ActivateProduct(club))
			{
				return false;
			}

			// The warning applies only to draft forms. The flag is written back even when it is
			// forced to false.
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "az_ShowDraftWarning", true);
			if (!JalmeTro.ClubAccounting.TaxPrinter2008StatePDF.PDFGenerator.IsDraftAZ)
			{
				showDraftWarning = false;
			}

			if (showDraftWarning)
			{
				DraftWarning draftWarning = new DraftWarning();
				using (draftWarning)
				{
					draftWarning.ShowDialog(this);
					// The user's choice in the dialog becomes the stored flag, so it can turn the
					// warning off for later runs.
					showDraftWarning = draftWarning.ShowDraftWarning;
				}
			}
			club.SetNode(Config.RegistryKey, "az_ShowDraftWarning", showDraftWarning);

			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			// The question is asked only for a club dissolved in the year after Config.TaxYear.
			// With TaxYear 2008 the message offers a 2009 final return on 2008 forms.
			if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
			{
				calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear+1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear+1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
			}

			// Earnings are distributed only for a regular return. If Distribute returns false,
			// PreLaunch returns false.
			if (!calculateShortYearReturn)
			{
				using (DistributeEarnings distributeEarnings = new DistributeEarnings(club, Config.TaxYear))
				{
					if (!distributeEarnings.Distribute())
					{
						return false;
					}
				}
			}

			// Order matters here. The short-year answer must be known before the K-1 query, and
			// memberID must be filled before the resident list is filtered below.
			LoadSchBSettings();
			// LoadK1Members also selects every list entry, so all K-1 pages are chosen by default.
			LoadK1Members();

			// The list returned by loadAllMembers is narrowed in place to the members found by
			// LoadK1Members.
			System.Collections.ArrayList AllMembers = club.loadAllMembers();
			// This walks backwards so that removing an entry does not skip the one after it.
			for (int i=AllMembers.Count - 1; i >= 0; i--)
			{
				Member m =(Member)AllMembers[i];
				if (!memberID.Contains(m.ID))
					AllMembers.Remove(m);
			}
			// Only members who received a distribution in the window are offered. If the dialog is
			// not confirmed, residents stays an empty table.
			SelectResidents SelResidents = new SelectResidents(AllMembers, "AZ");
			
			using (SelResidents)
			{
				if (SelResidents.ShowDialog() == DialogResult.OK)
				{
					residents = SelResidents.residents;
				}
			}
			return true;
		}

		#endregion

		#region event handlers

		/// <summary>
		/// Closes without calling SaveSchBSettings, so answers typed on the pages are not stored.
		/// </summary>
		private void QuitButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			// The setter clamps the step, so extra clicks beyond step 4 change nothing.
			CurrentStep += 1;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep -= 1;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Answers are stored before the calculation, so they persist even if a later step
			// throws.
			SaveSchBSettings();

			ReportTaxPrinter2008 reportTaxPrinter2008 = new ReportTaxPrinter2008(club, calculateShortYearReturn);
			ReportTaxPrinter2008.C165AZ Form165 = new ReportTaxPrinter2008.C165AZ();
			ArrayList K1 = new ArrayList();
			
			// CalculateReportAZ must assign Form165 and K1 through its out parameters, so the
			// objects created just above are replaced.
			reportTaxPrinter2008.CalculateReportAZ((club.Name), club.EIN,
				street.Text, city.Text, "", zip.Text, startDate.Value, c1.Checked, c2_text.Text,
				c3_text.Text, c4.Checked, c5_text.Text, c6.Checked, c6_text.Text, c7_text.Text,
				c8_text.Text, c9_text.Text, chbAmended.Checked, new Hashtable(), residents,
				out Form165, out K1);

			
			JalmeTro.ClubAccounting.TaxPrinter2008StatePDF.PDFGenerator pdf = new JalmeTro.ClubAccounting.TaxPrinter2008StatePDF.PDFGenerator(club);
			// Passed by ref to GenerateAZ, which writes the finished document into it.
			java.io.ByteArrayOutputStream pdfBytes = new java.io.ByteArrayOutputStream();

			ArrayList members = new ArrayList();
			// SelectedIndices are list positions, which map to member IDs through the parallel
			// memberID list.
			foreach (int index in lstMember.SelectedIndices)
				members.Add((int) memberID[index]);

			//set selected members
			for (int i=K1.Count - 1; i >= 0; i--)
			{
				ReportTaxPrinter2008.C165K1_AZ k = (ReportTaxPrinter2008.C165K1_AZ)K1[i];
				bool contain = false;
				foreach (int member in members)
					if (k.memId == member)
					{
						contain = true;
						break;
					}
				k.print = contain;
			}

			// When the Form 165 box is unchecked, null is passed so the overview is left out.
			pdf.GenerateAZ(
				chbSchK.Checked ? Form165 : null, K1, ref pdfBytes);

			// The path is relative, so the file lands in the current working directory and
			// replaces any earlier file there.
			string filename = "final_az.pdf";
			// The whole byte array is written in one call, and the stream is closed before the
			// viewer opens the file.
			java.io.FileOutputStream outputStream = new java.io.FileOutputStream(filename);
			outputStream.write(pdfBytes.toByteArray());
			outputStream.flush();
			outputStream.close();

			// Start can return null when no new process is created. Otherwise the form blocks
			// until the viewer closes.
			System.Diagnostics.Process process = System.Diagnostics.Process.Start(filename);
			if (process != null)
				process.WaitForExit();
		}

		/// <summary>
		/// Writes every answer under Config.RegistryKey with an az_ prefix. LoadSchBSettings reads
		/// the same key names, so a rename must be made in both places. The start date is stored as
		/// a short date string and read back by GetNodeDateTime.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "az_street", street.Text);
			club.SetNode(Config.RegistryKey, "az_city", city.Text);
			club.SetNode(Config.RegistryKey, "az_zip", zip.Text);
			club.SetNode(Config.RegistryKey, "az_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "az_amended", chbAmended.Checked);

			club.SetNode(Config.RegistryKey, "az_c1", c1.Checked);
			club.SetNode(Config.RegistryKey, "az_c2_text", c2_text.Text);
			club.SetNode(Config.RegistryKey, "az_c3_text", c3_text.Text);
			club.SetNode(Config.RegistryKey, "az_c4", c4.Checked);
			club.SetNode(Config.RegistryKey, "az_c5_text", c5_text.Text);
			club.SetNode(Config.RegistryKey, "az_c6", c6.Checked);
			club.SetNode(Config.RegistryKey, "az_c6_text", c6_text.Text);
			club.SetNode(Config.RegistryKey, "az_c7_text", c7_text.Text);
			club.SetNode(Config.RegistryKey, "az_c8_text", c8_text.Text);
			club.SetNode(Config.RegistryKey, "az_c9_text", c9_text.Text);
		}

		private void LoadSchBSettings()
		{
			// The first transaction date is only a default. A saved az_startDate replaces it
			// below.
			System.DateTime test = DateTime.Now;
			// When FirstTransactionDate returns false, the default becomes January 1 of the
			// current year.
			if (AccountingBusinessLogic.FirstTransactionDate(club, 0, 0, true, ref test))
				startDate.Value = test;
			else
				startDate.Value = new DateTime(DateTime.Now.Year,1,1);

			// Each saved value falls back to the control's current value when the key is absent.
			street.Text = club.GetNodeString(Config.RegistryKey, "az_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "az_city", city.Text);

			zip.Text = club.GetNodeString(Config.RegistryKey, "az_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "az_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "az_amended", chbAmended.Checked);

			c2_text.Text = club.GetNodeString(Config.RegistryKey, "az_c2_text", c2_text.Text);
			c3_text.Text = club.GetNodeString(Config.RegistryKey, "az_c3_text", c3_text.Text);

			c1.Checked = club.GetNodeBool(Config.RegistryKey, "az_c1", c1.Checked);
			c4.Checked = club.GetNodeBool(Config.RegistryKey, "az_c4", c4.Checked);
			c5_text.Text = club.GetNodeString(Config.RegistryKey, "az_c5_text", c5_text.Text);
			c6.Checked = club.GetNodeBool(Config.RegistryKey, "az_c6", c6.Checked);
			c6_text.Text = club.GetNodeString(Config.RegistryKey, "az_c6_text", c6_text.Text);
			c7_text.Text = club.GetNodeString(Config.RegistryKey, "az_c7_text", c7_text.Text);
			c8_text.Text = club.GetNodeString(Config.RegistryKey, "az_c8_text", c8_text.Text);
			c9_text.Text = club.GetNodeString(Config.RegistryKey, "az_c9_text", c9_text.Text);
		}

		private void LoadK1Members()
		{
			// Fills lstMember and memberID from distributions made to members in the tax-year
			// window. It must run after the short-year answer is known.
			OleDbDataSource db = club.DB;

			// DISTINCT gives one row per member no matter how many distributions they received.
			// Rows are sorted by last name, then first name.
			IDbCommand cmd = db.Cmd(" SELECT DISTINCT cdm_member     as MemberID, " +
				"                 dmp_tax_id     as SSN, " +
				"                 dmp_first_name as FirstName, " +
				"                 dmp_last_name  as LastName FROM " + club.DB.Prefix +
				"ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " +
				club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP "+
				"ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " +
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name");
			// Values are bound as command parameters rather than concatenated. Only the table
			// prefix is built into the SQL text.
			db.Param(cmd, "@club", club.ID);
			db.Param(cmd, "@start_date", new DateTime(Config.TaxYear+(calculateShortYearReturn ? 1 : 0), 1, 1));
			// The window is (start, end]: with TaxYear 2008 it is after 2008-01-01 up to and
			// including 2009-01-01. A short-year return moves both ends one year later. This reads
			// calculateShortYearReturn, so it must run after PreLaunch has asked about it.
			db.Param(cmd, "@end_date", new DateTime(Config.TaxYear+1+(calculateShortYearReturn ? 1 : 0), 1, 1));

			// Clearing keeps memberID aligned with lstMember even if this method runs again.
			// lstMember itself is not cleared here.
			memberID.Clear();
			using (IDataReader reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					// A database NULL becomes an empty string through ToString, so missing tax IDs
					// also get the placeholder text.
					string ssn = reader["SSN"].ToString();
					// A blank tax ID is shown as placeholder text in the list.
					if (ssn == "")
					{
						ssn = "No Tax ID Entered";
					}

					// memberID is parallel to lstMember.Items, so a list index is also an index
					// into memberID. FinishButton_Click relies on this.
					memberID.Add((int)reader["MemberID"]);
					lstMember.Items.Add(reader["FirstName"].ToString() + " " + reader["LastName"].ToString() + " | " + ssn);
				}

			for (int i = 0; i < lstMember.Items.Count; i++)
			{
				// Each SetSelected raises SelectedIndexChanged, which runs setBlinker and
				// refreshes the status label.
				lstMember.SetSelected(i, true);
			}
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			// Raises SelectedIndexChanged. On step 4, if the Form 165 box is also unchecked, this
			// disables Finish.
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			// Same selection loop as in LoadK1Members. It reaches setBlinker through
			// SelectedIndexChanged for each item.
			for (int i = 0; i < lstMember.Items.Count; i++)
			{
				lstMember.SetSelected(i, true);
			}
		}

		/// <summary>
		/// Scoring works like this. The overview counts 1, all members count 2, and some members
		/// count 1. For example, overview plus 2 of 5 members gives 2, which is Partial. An empty
		/// member list counts as all selected, because 0 equals 0.
		/// </summary>
		private void setBlinker()
		{
			int selected = 0;
			if (chbSchK.Checked) selected++;
			// The Form 165 checkbox contributes the overview point, and the list selection
			// contributes the member points.
			if (lstMember.SelectedIndices.Count == lstMember.Items.Count) 
				selected += 2;
			else if (lstMember.SelectedIndices.Count > 0) 
				selected ++;

			// A score of 3 needs both the Form 165 box checked and every member selected.
			if (selected == 3)
				blinker.Text = "Complete";
			else if (selected > 0)
				blinker.Text = "Partial";
			else
				blinker.Text = "Empty";

			// Finish is only changed while on the last step. Earlier steps keep the state set by
			// CurrentStep.
			if (CurrentStep == 4)
				FinishButton.Enabled = selected > 0;
		}

		/// <summary>
		/// Shared handler for chbSchK.CheckedChanged and lstMember.SelectedIndexChanged, so both
		/// keep the status label and Finish in step.
		/// </summary>
		private void CheckedChanged(object sender, EventArgs e)
		{
			setBlinker();
		}


		#endregion

		private void HlpButton_Click(object sender, EventArgs e)
		{
			// Starting the address as a process hands it to the shell, which opens it in the
			// default browser. The returned process is not awaited.
			System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2008_az.html");
			System.Diagnostics.Process.Start(p);
		}

	}
}
