/*
 * Drives the New York partnership return from club preparation to a written PDF. PreLaunch must
 * run before the form is used, because it sets the club that every later step reads. It converts
 * income, checks activation, asks about a short-year return, distributes earnings, restores saved
 * field values, lists K-1 members, and collects residency and partner-status tables from two
 * dialogs. The user then moves through the steps with Back and Next. FinishButton_Click saves the
 * fields, calculates the report through ReportTaxPrinter2012, and writes and opens one PDF for the
 * club form and the selected members.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using JalmeTro.Data;
using JalmeTro.Util;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2012StatePDF;

namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
	/// <summary>
	/// Four-step wizard for the New York partnership return. The four group boxes share one
	/// position, and only the group for the current step is visible.
	/// </summary>
	public class StateNY : StateBase
	{
		/// <summary>
		/// PreLaunch adds the club manager to this container, so the manager is disposed together
		/// with the form's own components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ClubManager clubManager;
		/// <summary>
		/// Assigned only in PreLaunch. Every load, save and report path reads it, so none of them
		/// works before PreLaunch.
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
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;

		/// <summary>
		/// Set only when the club was dissolved the year after the tax year and the user answers
		/// Yes. It skips earnings distribution, shifts the K-1 date window one year later, and is
		/// passed to the report calculation.
		/// </summary>
		private bool calculateShortYearReturn;
		
		
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label9;
		/// <summary>
		/// Backing field for CurrentStep. Changes go through the property so group visibility and
		/// button states follow.
		/// </summary>
		private int currentStep = 1;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox gov_interest;
		private System.Windows.Forms.TextBox tf_interest;
		private System.Windows.Forms.CheckBox chbNewAddress;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox reason;
		private System.Windows.Forms.CheckBox chb2005;
		private System.Windows.Forms.CheckBox chb2006;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.RadioButton c1_5;
		private System.Windows.Forms.RadioButton c1_4;
		private System.Windows.Forms.RadioButton c1_3;
		private System.Windows.Forms.CheckBox chbAudit;

		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;

		/// <summary>
		/// Member IDs held in the same order as lstMember.Items. It also filters which members the
		/// residency and partner dialogs receive.
		/// </summary>
		private System.Collections.ArrayList memberID = new ArrayList();
		/// <summary>
		/// This table and the two after it hold the SelectResidentsNY results and are passed
		/// unchanged to CalculateReportNY.
		/// </summary>
		private Hashtable residents = new Hashtable();
		private Hashtable residents2 = new Hashtable();
		private Hashtable residents3 = new Hashtable();
		/// <summary>
		/// Filled from SelectPartnerStatusNY when that dialog returns OK.
		/// </summary>
		private Hashtable partner_status = new Hashtable();

		public StateNY()
		{
			//
			// Required for Windows Form Designer support
			//
			this.components = new System.ComponentModel.Container();
			// Must run before the sizing lines below, which read the geometry of Group1 and
			// BackButton.
			InitializeComponent();
			
			// The form is sized from Group1. With the designer values, Width = 446 + 7*2 = 460 and
			// Height = 319 + 14 + 28 + (333 - 326)*2 + 30 = 405.
			this.Width=Group1.Width+Group1.Left*2;
			this.Height=Group1.Height+Group1.Top*2+BackButton.Height+(BackButton.Top-Group1.Bottom)*2+30;

			// In the designer the groups sit in a two-by-two grid, for example Group4 at (460,
			// 333). These assignments stack all four at Group1's position (7, 7) so that only the
			// visible one shows.
			Group2.Top=Group3.Top=Group4.Top=Group1.Top;
			Group2.Left=Group3.Left=Group4.Left=Group1.Left;

			// Applies the step-1 state: Group1 is shown, Back is disabled and Finish is off.
			CurrentStep=1;
			SetVersion();
		}
		private int CurrentStep
		{
			get
			{
				return currentStep;
			}
			set
			{
				currentStep=value;
				// Clamps the step to the range 1 to 4, so Back on step 1 and Next on step 4 do
				// nothing.
				if (currentStep<1)
					currentStep=1;
				else if (currentStep>4)
					currentStep=4;
				// Every group is hidden and the buttons are reset first, so only the group and
				// buttons for the new step end up active.
				Group1.Visible=Group2.Visible=Group3.Visible=Group4.Visible=false;
				BackButton.Enabled=NextButton.Enabled=true;
				FinishButton.Enabled=false;
				switch (currentStep)
				{
					case 1:
						Group1.Visible=true;
						BackButton.Enabled=false;
						break;
					case 2:
						Group2.Visible=true;
						break;
					case 3:
						Group3.Visible=true;
						break;
					case 4:
						Group4.Visible=true;
						NextButton.Enabled=false;
						// Finish is re-enabled on entering step 4 even when nothing is selected.
						// FinishButton_Click then returns without writing a file.
						FinishButton.Enabled=true;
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
			this.c1_5 = new System.Windows.Forms.RadioButton();
			this.c1_4 = new System.Windows.Forms.RadioButton();
			this.c1_3 = new System.Windows.Forms.RadioButton();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.label5 = new System.Windows.Forms.Label();
			this.c1_2 = new System.Windows.Forms.RadioButton();
			this.c1_1 = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.chbNewAddress = new System.Windows.Forms.CheckBox();
			this.state = new System.Windows.Forms.TextBox();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.street = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.FinishButton = new System.Windows.Forms.Button();
			this.QuitButton = new System.Windows.Forms.Button();
			this.Group2 = new System.Windows.Forms.GroupBox();
			this.chbAudit = new System.Windows.Forms.CheckBox();
			this.chb2006 = new System.Windows.Forms.CheckBox();
			this.chb2005 = new System.Windows.Forms.CheckBox();
			this.reason = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.chbFinal = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.gov_interest = new System.Windows.Forms.TextBox();
			this.tf_interest = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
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
			this.Group1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.c1_5,
																				 this.c1_4,
																				 this.c1_3,
																				 this.startDate,
																				 this.label5,
																				 this.c1_2,
																				 this.c1_1,
																				 this.label6,
																				 this.chbNewAddress,
																				 this.state,
																				 this.zip,
																				 this.label14,
																				 this.label4,
																				 this.city,
																				 this.label3,
																				 this.street,
																				 this.label2,
																				 this.label1});
			this.Group1.Location = new System.Drawing.Point(7, 7);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(446, 319);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// c1_5
			// 
			this.c1_5.Location = new System.Drawing.Point(53, 279);
			this.c1_5.Name = "c1_5";
			this.c1_5.Size = new System.Drawing.Size(194, 16);
			this.c1_5.TabIndex = 35;
			this.c1_5.Text = "Other";
			// 
			// c1_4
			// 
			this.c1_4.Location = new System.Drawing.Point(53, 263);
			this.c1_4.Name = "c1_4";
			this.c1_4.Size = new System.Drawing.Size(194, 16);
			this.c1_4.TabIndex = 34;
			this.c1_4.Text = "Limited Liability Company";
			// 
			// c1_3
			// 
			this.c1_3.Location = new System.Drawing.Point(53, 248);
			this.c1_3.Name = "c1_3";
			this.c1_3.Size = new System.Drawing.Size(210, 15);
			this.c1_3.TabIndex = 33;
			this.c1_3.Text = "Portfolio Investment Partnership";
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
			this.c1_2.Location = new System.Drawing.Point(53, 232);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(220, 16);
			this.c1_2.TabIndex = 31;
			this.c1_2.Text = "Limited Liability Partnership";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(53, 217);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(194, 15);
			this.c1_1.TabIndex = 6;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(27, 197);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(246, 14);
			this.label6.TabIndex = 29;
			this.label6.Text = "1. Type of partnership:";
			// 
			// chbNewAddress
			// 
			this.chbNewAddress.Location = new System.Drawing.Point(29, 163);
			this.chbNewAddress.Name = "chbNewAddress";
			this.chbNewAddress.Size = new System.Drawing.Size(293, 21);
			this.chbNewAddress.TabIndex = 5;
			this.chbNewAddress.Text = "Check this box if this is a new address.";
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
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(27, 28);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(293, 21);
			this.chbAmended.TabIndex = 0;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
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
			this.Group2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.chbAudit,
																				 this.chb2006,
																				 this.chb2005,
																				 this.reason,
																				 this.label9,
																				 this.chbFinal,
																				 this.chbAmended});
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// chbAudit
			// 
			this.chbAudit.Location = new System.Drawing.Point(27, 248);
			this.chbAudit.Name = "chbAudit";
			this.chbAudit.Size = new System.Drawing.Size(413, 43);
			this.chbAudit.TabIndex = 14;
			this.chbAudit.Text = "Is the partnership being audited by the IRS or has it been audited in a prior year" +
				"?";
			// 
			// chb2006
			// 
			this.chb2006.Location = new System.Drawing.Point(27, 135);
			this.chb2006.Name = "chb2006";
			this.chb2006.Size = new System.Drawing.Size(413, 28);
			this.chb2006.TabIndex = 3;
			this.chb2006.Text = "Check this box if you filed a 2011 New York State return.";
			// 
			// chb2005
			// 
			this.chb2005.Location = new System.Drawing.Point(27, 94);
			this.chb2005.Name = "chb2005";
			this.chb2005.Size = new System.Drawing.Size(413, 28);
			this.chb2005.TabIndex = 2;
			this.chb2005.Text = "Check this box if you filed a 2010 New York State return.";
			// 
			// reason
			// 
			this.reason.Location = new System.Drawing.Point(31, 208);
			this.reason.Name = "reason";
			this.reason.Size = new System.Drawing.Size(360, 20);
			this.reason.TabIndex = 4;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(24, 181);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(393, 22);
			this.label9.TabIndex = 13;
			this.label9.Text = "If you didn\'t file 2010 or 2011 New York tax return state a reason:";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(27, 61);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(413, 27);
			this.chbFinal.TabIndex = 1;
			this.chbFinal.Text = "Check this box if you are filing a final return.";
			// 
			// Group3
			// 
			this.Group3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.gov_interest,
																				 this.tf_interest,
																				 this.label8,
																				 this.label7});
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// gov_interest
			// 
			this.gov_interest.Location = new System.Drawing.Point(33, 180);
			this.gov_interest.Name = "gov_interest";
			this.gov_interest.Size = new System.Drawing.Size(100, 20);
			this.gov_interest.TabIndex = 1;
			// 
			// tf_interest
			// 
			this.tf_interest.Location = new System.Drawing.Point(33, 97);
			this.tf_interest.Name = "tf_interest";
			this.tf_interest.Size = new System.Drawing.Size(100, 20);
			this.tf_interest.TabIndex = 0;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(27, 146);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(306, 27);
			this.label8.TabIndex = 2;
			this.label8.Text = "US Government interest/dividends:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(27, 62);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(366, 28);
			this.label7.TabIndex = 0;
			this.label7.Text = "Municipal bond interest/dividends from sources outside NY:";
			// 
			// Group4
			// 
			this.Group4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.SelectAllButton,
																				 this.ClearAllButton,
																				 this.lstMember,
																				 this.label16,
																				 this.chbSchK,
																				 this.label15,
																				 this.blinker,
																				 this.label13});
			this.Group4.Location = new System.Drawing.Point(460, 333);
			this.Group4.Name = "Group4";
			this.Group4.Size = new System.Drawing.Size(447, 319);
			this.Group4.TabIndex = 7;
			this.Group4.TabStop = false;
			// 
			// SelectAllButton
			// 
			this.SelectAllButton.Location = new System.Drawing.Point(227, 282);
			this.SelectAllButton.Name = "SelectAllButton";
			this.SelectAllButton.Size = new System.Drawing.Size(80, 21);
			this.SelectAllButton.TabIndex = 10;
			this.SelectAllButton.Text = "Select All";
			this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
			// 
			// ClearAllButton
			// 
			this.ClearAllButton.Location = new System.Drawing.Point(134, 282);
			this.ClearAllButton.Name = "ClearAllButton";
			this.ClearAllButton.Size = new System.Drawing.Size(80, 21);
			this.ClearAllButton.TabIndex = 9;
			this.ClearAllButton.Text = "Clear All";
			this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
			// 
			// lstMember
			// 
			this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lstMember.ItemHeight = 12;
			this.lstMember.Location = new System.Drawing.Point(102, 160);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(260, 112);
			this.lstMember.TabIndex = 6;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(127, 138);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(207, 20);
			this.label16.TabIndex = 7;
			this.label16.Text = "Schedule K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(130, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(191, 41);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form IT-204 (club return overview)";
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
			this.blinker.Location = new System.Drawing.Point(130, 49);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(70, 25);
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
			// StateNY
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1103, 767);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.HlpButton,
																		  this.Group4,
																		  this.Group2,
																		  this.QuitButton,
																		  this.FinishButton,
																		  this.NextButton,
																		  this.BackButton,
																		  this.Group1,
																		  this.Group3});
			this.Name = "StateNY";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New York Tax Printer 2012";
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

		/// <summary>
		/// Returns false if activation fails or earnings distribution does not complete. Otherwise
		/// it loads the saved settings, the K-1 members, and the residency and partner choices.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			int i;

			// Adding the manager to the container ties its disposal to the form's Dispose.
			components.Add(clubManager=_clubManager);
			// Later steps read the club from this field instead of from the manager.
			club=clubManager.CurrentClub;

			// Runs before the activation check, so it is applied even when PreLaunch then returns
			// false.
			club.ConvertNoncommnIncomeToDividends(2012);
			if (!ActivateProduct(club))
				return false;
			// Defaults to true when nothing is stored. It is then forced off whenever
			// PDFGenerator.IsDraftNY is false.
			bool showMessage = club.GetNodeBool(Config.RegistryKey, "ny_ShowDraftWarning", true);
			if(PDFGenerator.IsDraftNY == false)
				showMessage = false;
			if(showMessage){
				using (DraftWarning draftWarning = new DraftWarning())
				{
					draftWarning.ShowDialog(this);
					// The dialog's answer replaces the flag, which lets the user turn the warning
					// off.
					showMessage = draftWarning.ShowDraftWarning;
				}
			}
			// The flag is stored even when no dialog was shown. A non-draft run stores false,
			// which keeps the warning off on later runs.
			club.SetNode(Config.RegistryKey, "ny_ShowDraftWarning", showMessage);

			// Shown on every launch, whatever the draft setting.
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			// The short-year choice must be settled before LoadK1Members, because it shifts the
			// distribution date window by one year.
			if (ReportTaxPrinter2012.ClubDissolvedNextYear(club))
			{
				// The question names the year after the tax year. For TaxYear 2012 it offers a
				// 2013 final return on 2012 forms, and Yes sets the flag.
				calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear+1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear+1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
			}
			
			// Earnings are distributed only for the regular return. A short-year return uses the
			// data as it stands.
			if(!calculateShortYearReturn)
			{
				using (DistributeEarnings distributeMe = new DistributeEarnings(club, Config.TaxYear))
				{
					// A failed or abandoned distribution ends PreLaunch with false.
					if(!distributeMe.Distribute())
						return false;
				}
			}
			
			// Starts as now, but is copied to the picker only when a first transaction date is
			// found.
			DateTime fistDate = DateTime.Now;
			if(AccountingBusinessLogic.FirstTransactionDate(club, ref fistDate))
				startDate.Value = fistDate;
			
			// Runs after the first-transaction date is set. A saved start date therefore wins, and
			// the transaction date is only the fallback.
			LoadSchBSettings();
			LoadK1Members();


			// Only members who appear in memberID are passed to the residency dialogs, so
			// LoadK1Members must run first.
			ArrayList list = club.loadAllMembers();
			// The loop runs backwards so that removing an entry does not skip the next one.
			for (i = list.Count - 1; i>=0; i--)
			{
				Member m = (Member)list[i];
				if(!memberID.Contains(m.ID))
					list.Remove(m);
			}

			// Both dialogs get the filtered list, so only members with distributions in the window
			// can be given residency or partner status.
			using (SelectResidentsNY select = new SelectResidentsNY(list))
			{
				// If either dialog is cancelled, the matching tables stay empty.
				if (select.ShowDialog() == DialogResult.OK)
				{
					residents = select.residents;
					residents2 = select.residents2;
					residents3 = select.residents3;
				}
			}
			
			using (SelectPartnerStatusNY select2 = new SelectPartnerStatusNY(list))
			{
				if(select2.ShowDialog() == DialogResult.OK)
				{
					partner_status = select2.partner_status;
				}
			}
			
			return true;
		}

		
		/// <summary>
		/// Lists each member who received a distribution in the return's date window, sorted by
		/// last name and then first name. Rows are appended to lstMember, and their IDs go into
		/// memberID.
		/// </summary>
		private void LoadK1Members()
		{
			// DISTINCT over ID, tax ID and both names gives one row per member, however many
			// distributions they have. Table names carry the club.DB.Prefix prefix.
			IDbCommand Command = club.DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, "
				+ "                  dmp_tax_id     as SSN, "
				+ "                  dmp_first_name as FirstName, "
				+ "                  dmp_last_name  as LastName "
				+ " FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D "
				+ " INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) "
				+ " WHERE cdm_club=@club AND        cdm_date>@start_date AND        cdm_date<=@end_date "
				+ " ORDER BY dmp_last_name, dmp_first_name"
				);
			club.DB.Param (Command,"@club", club.ID); 
			// The window excludes its start and includes its end. For TaxYear 2012 it covers dates
			// after 2012-01-01 up to and including 2013-01-01. A short-year return uses 2013 and
			// 2014.
			club.DB.Param (Command,"@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1)); 
			club.DB.Param (Command,"@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));

			memberID.Clear();
			using (IDataReader dr = Command.ExecuteReader())
			{
				while (dr.Read())
				{
					string ssn = dr["SSN"].ToString();
					// The placeholder only changes the displayed text; memberID still gets the
					// member's ID.
					if (ssn == "") ssn = "No Tax ID Entered";
					// memberID is filled in the same order as lstMember.Items. FinishButton_Click
					// maps the selected list indices back through it, so the two must stay in
					// step.
					memberID.Add((int) dr["MemberID"]);
					lstMember.Items.Add(dr["FirstName"].ToString() + " " + dr["LastName"].ToString() + " | " + ssn);
				}
			}
			// All members start selected.
			for (int i = 0; i < lstMember.Items.Count; ++i)
				lstMember.SetSelected(i, true);
		}
		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		/// <summary>
		/// The setter clamps at 4, so an extra Next leaves step 4 as it is.
		/// </summary>
		private void NextButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep++;
		}
		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep--;
		}
		/// <summary>
		/// Saves the fields, calculates the club figures, then renders the club form and the
		/// selected K-1 pages into one PDF and opens it.
		/// </summary>
		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Settings are saved before the early return below, so they persist even when no PDF
			// is written.
			SaveSchBSettings();

			// The short-year flag selects the same shifted year that LoadK1Members used.
			ReportTaxPrinter2012 rtp = new ReportTaxPrinter2012(club, calculateShortYearReturn);
			ReportTaxPrinter2012.C204NY c204 = new ReportTaxPrinter2012.C204NY();

			// Every field from steps 1 to 3 and the dialog tables are passed in. The club form
			// data comes back through the out parameter c204.
			rtp.CalculateReportNY(
				club.Name,
				club.EIN,
				street.Text,
				city.Text,
				state.Text,
				zip.Text,
				startDate.Value,
				chbNewAddress.Checked,
				PartnershipType,
				chbAmended.Checked,
				chbFinal.Checked,
				chb2005.Checked,
				chb2006.Checked,
				reason.Text,
				chbAudit.Checked,
				tf_interest.Text,
				gov_interest.Text,
				new Hashtable(),
				residents, residents2, residents3,
				partner_status,
				out c204				
				);
			
			PDFGenerator pdf=new PDFGenerator(club);
			java.io.ByteArrayOutputStream ms=new java.io.ByteArrayOutputStream();
			ArrayList selected = new ArrayList();
			
			// Maps list positions to member IDs. Selecting rows 0 and 2 adds memberID[0] and
			// memberID[2].
			foreach (int x in lstMember.SelectedIndices)
				selected.Add(memberID[x]);

			// The checkbox decides whether the club form is produced, whatever the report
			// calculation set.
			c204.generated = chbSchK.Checked;
			
			if (!c204.generated && selected.Count == 0)
				return;
		
			// Renders the club form, if flagged, and one set of pages per selected member into the
			// in-memory stream.
			pdf.GenerateNY (c204, selected, ref ms);
			String fileName="final_ny.pdf";
			// The file name is relative, so the file lands in the current working directory and
			// replaces any earlier one.
			java.io.FileOutputStream f=new java.io.FileOutputStream (fileName);
			f.write(ms.toByteArray());
			f.flush();
			f.close();
			// Starts the file by name so that the application associated with PDF files opens it.
			System.Diagnostics.Process pr = System.Diagnostics.Process.Start(fileName);
			// Blocks this form until the viewer process exits. Start can return null, in which
			// case nothing waits.
			if (pr != null)
				pr.WaitForExit();
		}
		/// <summary>
		/// Turns the radio buttons into a code from 1 to 5, with General Partnership as 1 and Other
		/// as 5. The code is saved as ny_c1 and passed to the report.
		/// </summary>
		private int PartnershipType
		{
			get
			{
				if (c1_1.Checked)
					return 1;
				if (c1_2.Checked)
					return 2;
				if (c1_3.Checked)
					return 3;
				if (c1_4.Checked)
					return 4;
				// Returns 5 when no button is checked, so a club with no saved "ny_c1" value loads
				// with "Other" selected.
				return 5;
			}
		}
		/// <summary>
		/// Writes each field under its own key for this club. The start date is stored as a short
		/// date string, which LoadSchBSettings reads back through GetNodeDateTime.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "ny_street", street.Text);
			club.SetNode(Config.RegistryKey, "ny_city", city.Text);
			club.SetNode(Config.RegistryKey, "ny_state", state.Text);
			club.SetNode(Config.RegistryKey, "ny_zip", zip.Text);
			club.SetNode(Config.RegistryKey, "ny_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "ny_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "ny_newAddress", chbNewAddress.Checked);
			club.SetNode(Config.RegistryKey, "ny_final", chbFinal.Checked);
			// chb2005 is labelled 2010 and chb2006 is labelled 2011. The keys follow the labels,
			// and the same pairing must hold in LoadSchBSettings.
			club.SetNode(Config.RegistryKey, "ny_2010", chb2005.Checked);
			club.SetNode(Config.RegistryKey, "ny_2011", chb2006.Checked);
			club.SetNode(Config.RegistryKey, "ny_audit", chbAudit.Checked);
			club.SetNode(Config.RegistryKey, "ny_c1", PartnershipType);
			club.SetNode(Config.RegistryKey, "ny_reason", reason.Text);
			club.SetNode(Config.RegistryKey, "ny_tf_interest", tf_interest.Text);
			club.SetNode(Config.RegistryKey, "ny_gov_interest", gov_interest.Text);
		}
		/// <summary>
		/// Each read passes the control's current value as the default, so a missing key leaves
		/// that value in place, including the first-transaction start date.
		/// </summary>
		private void LoadSchBSettings()
		{
			street.Text = club.GetNodeString(Config.RegistryKey, "ny_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "ny_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "ny_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "ny_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "ny_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "ny_amended", chbAmended.Checked);
			chbNewAddress.Checked = club.GetNodeBool(Config.RegistryKey, "ny_newAddress", chbNewAddress.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "ny_final", chbFinal.Checked);
			chb2005.Checked = club.GetNodeBool(Config.RegistryKey, "ny_2010", chb2005.Checked);
			chb2006.Checked = club.GetNodeBool(Config.RegistryKey, "ny_2011", chb2006.Checked);
			chbAudit.Checked = club.GetNodeBool(Config.RegistryKey, "ny_audit", chbAudit.Checked);
			int c1 =club.GetNodeInt(Config.RegistryKey, "ny_c1", PartnershipType);

			// Any stored value other than 2 to 5 falls back to General Partnership.
			if (c1 == 2)
				c1_2.Checked = true;
			else if (c1 == 3)
				c1_3.Checked = true;
			else if (c1 == 4)
				c1_4.Checked = true;
			else if (c1 == 5)
				c1_5.Checked = true;
			else
				c1_1.Checked = true;
			
			reason.Text = club.GetNodeString(Config.RegistryKey, "ny_reason", reason.Text);
			tf_interest.Text = club.GetNodeString(Config.RegistryKey, "ny_tf_interest", tf_interest.Text);
			gov_interest.Text = club.GetNodeString(Config.RegistryKey, "ny_gov_interest", gov_interest.Text);
		}
		private void setBlinker()
		{
			// Scores the selection. The club form adds 1, and members add 2 when all are selected
			// or 1 when only some are. For example, the club form checked with 2 of 5 members
			// selected scores 2, which shows "Partial".
			int iBilnk = 0;
			if (chbSchK.Checked) 
				iBilnk++;
			// An empty member list counts as fully selected. With no K-1 members, a checked club
			// form shows "Complete".
			if (lstMember.SelectedIndices.Count == lstMember.Items.Count) 
				iBilnk += 2;
			else if (lstMember.SelectedIndices.Count > 0) 
				iBilnk++; 
			if (iBilnk == 3)
				blinker.Text = "Complete";
			else if (iBilnk > 0) 
				blinker.Text = "Partial";
			else
				blinker.Text = "Empty";
			// Finish is touched only on step 4, so selection changes on other steps cannot enable
			// it.
			if (CurrentStep == 4) 
				FinishButton.Enabled = iBilnk > 0;
		}

		/// <summary>
		/// Shared by the club-form checkbox and the member list, so either change refreshes the
		/// status text and the Finish state.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}

		/// <summary>
		/// Opens the help page with the system's default handler for the address.
		/// </summary>
		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2012_ny.html");
			System.Diagnostics.Process.Start(pi); 
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			// Deselects every member and leaves the club-form checkbox as it is.
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			// Selects every row, as LoadK1Members does after loading.
			for (int i = 0; i < lstMember.Items.Count; ++i)
				lstMember.SetSelected(i, true);
		}
	}
}
