/*
 * Runs a four-step wizard that gathers a club's Wisconsin return details and then builds the
 * return as a PDF. The caller constructs the form and must call PreLaunch before showing it.
 * PreLaunch binds the club and runs the activation, draft-warning and earnings-distribution steps.
 * It then loads saved answers, fills the member list and collects the resident choices. Back and
 * Next move through the groups via CurrentStep. Finish saves the answers, computes the report,
 * drops unselected members' schedules from printing, writes final_wi.pdf and opens it. The list of
 * member IDs, the two partner tables and the short-year flag are set during PreLaunch and read
 * again at Finish.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	/// <summary>
	/// Summary description for the Wisconsin form.
	/// </summary>
	public class StateWI : StateBase
	{
		/// <summary>
		/// Holds disposables owned by the form; PreLaunch adds the club manager here, so Dispose
		/// releases it along with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region UI variables

		/// <summary>
		/// Both are set only in PreLaunch; the settings, member-loading and Finish code all
		/// dereference club, so PreLaunch must run before any of them.
		/// </summary>
		private ClubManager                 clubManager;
		private DesktopClub                 club;

		// Tabs
		private System.Windows.Forms.GroupBox Group1;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;

		// Group 1
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;

		// Group 2
		private System.Windows.Forms.GroupBox Group2;

		// Group 3
		private System.Windows.Forms.GroupBox Group3;

		// Group 4
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;

		// Lower items
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
        /// <summary>
        /// Set once in PreLaunch from the dissolution prompt. It moves LoadK1Members' date window
        /// one year later and is handed to the report at Finish.
        /// </summary>
        private bool calculateShortYearReturn = false;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton c1_3;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.RadioButton c1_4;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox interest_wi;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox interest_us;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.RadioButton c1_5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox txtContactFax;
		private System.Windows.Forms.TextBox txtContactPhone;
		private System.Windows.Forms.TextBox txtContactName;
		#endregion
		/// <summary>
		/// Backing field for CurrentStep; write it only through the property so the visible group
		/// and the buttons stay in step with it.
		/// </summary>
		private int currentStep = 1;


		#region State Specific

		/// <summary>
		/// Member IDs in the same order as the entries of lstMember; an index into the list box is
		/// an index into this list.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// Both tables start empty and are replaced wholesale by the resident dialog's tables in
		/// PreLaunch; they are passed to CalculateReportWI as they stand.
		/// </summary>
		private Hashtable partner_status = new Hashtable();
		private Hashtable partner_state = new Hashtable();

		#endregion


		/// <summary>
		/// The member list is still empty after construction; it is filled only when PreLaunch
		/// calls LoadK1Members.
		/// </summary>
		public StateWI()
		{
			components = new System.ComponentModel.Container();
			InitializeComponent();

			// window
			this.Width = Group1.Width + Group1.Left * 2;
			// Leaves the group's top margin above and below it, the button row with equal gaps,
			// and 30 extra. With the designer sizes: 319 + 7*2 + 28 + (333 - 326)*2 + 30 = 405;
			// width 446 + 7*2 = 460.
			this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

			// The designer places the four groups in a grid; here they are stacked on Group1's
			// spot so only the current step's group shows.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Goes through the setter, so only Group1 is visible and Back is disabled before the
			// form is first shown.
			CurrentStep = 1;

			SetVersion();
		}


		/// <summary>
		/// Clamps the step to 1 to 4, shows only that step's group and sets Back, Next and Finish
		/// for it.
		/// </summary>
		private int CurrentStep
		{
			get { return this.currentStep; }
			set 
			{
				// Out-of-range values are pulled back rather than rejected: stepping Back from 1
				// gives 0, which becomes 1, and 5 becomes 4.
				currentStep = value;
				if( currentStep<1 ) {
					currentStep = 1;
				} else if( currentStep>4 ) {
					currentStep = 4;
				}
				// Everything is reset first and then switched on for the chosen step, so a step
				// left earlier never keeps its group or button states.
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;
				switch(currentStep) {
					case 1: Group1.Visible = true; BackButton.Enabled = false; break;
					case 2: Group2.Visible = true; break;
					case 3: Group3.Visible = true; break;
					case 4: Group4.Visible = true; NextButton.Enabled = false; FinishButton.Enabled = true; break;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose, not from a finalizer; the base
			// call runs in both cases.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// The locations set here place the groups in a grid; the constructor then moves Groups 2
		/// to 4 onto Group1's position and resizes the window.
		/// </summary>
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.c1_5 = new System.Windows.Forms.RadioButton();
			this.c1_3 = new System.Windows.Forms.RadioButton();
			this.c1_2 = new System.Windows.Forms.RadioButton();
			this.c1_4 = new System.Windows.Forms.RadioButton();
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
			this.txtContactFax = new System.Windows.Forms.TextBox();
			this.txtContactPhone = new System.Windows.Forms.TextBox();
			this.txtContactName = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.interest_us = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.interest_wi = new System.Windows.Forms.TextBox();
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
			this.Group1.Controls.Add(this.c1_5);
			this.Group1.Controls.Add(this.c1_3);
			this.Group1.Controls.Add(this.c1_2);
			this.Group1.Controls.Add(this.c1_4);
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
			this.Group1.Location = new System.Drawing.Point(7, 7);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(446, 319);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// c1_5
			// 
			this.c1_5.Location = new System.Drawing.Point(47, 291);
			this.c1_5.Name = "c1_5";
			this.c1_5.Size = new System.Drawing.Size(220, 17);
			this.c1_5.TabIndex = 9;
			this.c1_5.Text = "Other";
			// 
			// c1_3
			// 
			this.c1_3.Location = new System.Drawing.Point(47, 248);
			this.c1_3.Name = "c1_3";
			this.c1_3.Size = new System.Drawing.Size(220, 16);
			this.c1_3.TabIndex = 7;
			this.c1_3.Text = "Limited Liability Company";
			// 
			// c1_2
			// 
			this.c1_2.Location = new System.Drawing.Point(47, 226);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(220, 17);
			this.c1_2.TabIndex = 6;
			this.c1_2.Text = "Limited Partnership";
			// 
			// c1_4
			// 
			this.c1_4.Location = new System.Drawing.Point(47, 270);
			this.c1_4.Name = "c1_4";
			this.c1_4.Size = new System.Drawing.Size(220, 16);
			this.c1_4.TabIndex = 8;
			this.c1_4.Text = "Limited Liability Partnership";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(47, 205);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(193, 16);
			this.c1_1.TabIndex = 5;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(20, 184);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(247, 18);
			this.label6.TabIndex = 27;
			this.label6.Text = "Type of partnership:";
			// 
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(240, 154);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(113, 20);
			this.startDate.TabIndex = 4;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(227, 140);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(140, 13);
			this.label5.TabIndex = 23;
			this.label5.Text = "Date business started:";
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
			this.street.Location = new System.Drawing.Point(33, 57);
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
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(20, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(127, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "Club Information:";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(13, 34);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(294, 21);
			this.chbFinal.TabIndex = 0;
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
			this.Group2.Controls.Add(this.txtContactFax);
			this.Group2.Controls.Add(this.txtContactPhone);
			this.Group2.Controls.Add(this.txtContactName);
			this.Group2.Controls.Add(this.label18);
			this.Group2.Controls.Add(this.label10);
			this.Group2.Controls.Add(this.label9);
			this.Group2.Controls.Add(this.label4);
			this.Group2.Controls.Add(this.chbAmended);
			this.Group2.Controls.Add(this.chbFinal);
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// txtContactFax
			// 
			this.txtContactFax.Location = new System.Drawing.Point(132, 223);
			this.txtContactFax.Name = "txtContactFax";
			this.txtContactFax.Size = new System.Drawing.Size(215, 20);
			this.txtContactFax.TabIndex = 5;
			// 
			// txtContactPhone
			// 
			this.txtContactPhone.Location = new System.Drawing.Point(132, 189);
			this.txtContactPhone.Name = "txtContactPhone";
			this.txtContactPhone.Size = new System.Drawing.Size(215, 20);
			this.txtContactPhone.TabIndex = 4;
			// 
			// txtContactName
			// 
			this.txtContactName.Location = new System.Drawing.Point(133, 159);
			this.txtContactName.Name = "txtContactName";
			this.txtContactName.Size = new System.Drawing.Size(215, 20);
			this.txtContactName.TabIndex = 3;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(63, 223);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(27, 13);
			this.label18.TabIndex = 8;
			this.label18.Text = "Fax:";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(63, 192);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(41, 13);
			this.label10.TabIndex = 7;
			this.label10.Text = "Phone:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(63, 161);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(38, 13);
			this.label9.TabIndex = 6;
			this.label9.Text = "Name:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(20, 131);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(199, 13);
			this.label4.TabIndex = 2;
			this.label4.Text = "Person to contact concerning this return:";
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(13, 80);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(294, 21);
			this.chbAmended.TabIndex = 1;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.label7);
			this.Group3.Controls.Add(this.interest_us);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.interest_wi);
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(20, 49);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(393, 20);
			this.label7.TabIndex = 6;
			this.label7.Text = "Municipal bond interest/dividends from sources outside WI:";
			// 
			// interest_us
			// 
			this.interest_us.Location = new System.Drawing.Point(22, 127);
			this.interest_us.Name = "interest_us";
			this.interest_us.Size = new System.Drawing.Size(140, 20);
			this.interest_us.TabIndex = 1;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(20, 105);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(393, 20);
			this.label8.TabIndex = 8;
			this.label8.Text = "US Government interest/dividends:";
			// 
			// interest_wi
			// 
			this.interest_wi.Location = new System.Drawing.Point(22, 72);
			this.interest_wi.Name = "interest_wi";
			this.interest_wi.Size = new System.Drawing.Size(140, 20);
			this.interest_wi.TabIndex = 0;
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
			this.SelectAllButton.Location = new System.Drawing.Point(227, 269);
			this.SelectAllButton.Name = "SelectAllButton";
			this.SelectAllButton.Size = new System.Drawing.Size(80, 21);
			this.SelectAllButton.TabIndex = 8;
			this.SelectAllButton.Text = "Select All";
			this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
			// 
			// ClearAllButton
			// 
			this.ClearAllButton.Location = new System.Drawing.Point(133, 269);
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
			this.lstMember.Location = new System.Drawing.Point(88, 139);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(260, 124);
			this.lstMember.TabIndex = 1;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(140, 116);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(207, 20);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule 3K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(140, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(234, 21);
			this.chbSchK.TabIndex = 0;
			this.chbSchK.Text = "Form 3 (club return overview)";
			this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label15
			// 
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label15.Location = new System.Drawing.Point(200, 49);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(107, 24);
			this.label15.TabIndex = 2;
			this.label15.Text = "return selected";
			// 
			// blinker
			// 
			this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.blinker.Location = new System.Drawing.Point(140, 49);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(60, 24);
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
			// StateWI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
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
			this.Name = "StateWI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wisconsin Tax Printer 2008";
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

        #region PreLaunch

        /// <summary>
        /// Performs tasks that must be completed before the main form can be shown.  Returns
        /// false if no additional tax forms should be calculated.
        /// </summary>
        public bool PreLaunch(ClubManager _clubManager)
        {
            // Added to components so Dispose also disposes the club manager.
            components.Add(this.clubManager = _clubManager);
            // ConvertNoncommnIncomeToDividends is called with the literal year 2008, not
            // Config.TaxYear.
            club = clubManager.CurrentClub;
            club.ConvertNoncommnIncomeToDividends(2008);

            // A failed activation returns before any prompt, distribution or list loading takes
            // place.
            if (!ActivateProduct(club))
                return false;

            #region Draft Warning

            // With no stored value the warning shows by default.
            bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "wi_ShowDraftWarning", true);
            if (!PDFGenerator.IsDraftWI)
                showDraftWarning = false;
            if (showDraftWarning)
                using (DraftWarning warningForm = new DraftWarning())
                {
                    warningForm.ShowDialog(this);
                    // The user's choice in the dialog decides whether the warning appears on later
                    // runs.
                    showDraftWarning = warningForm.ShowDraftWarning;
                }
            // Written back on every run; when IsDraftWI is false, false is stored.
            club.SetNode(Config.RegistryKey, "wi_ShowDraftWarning", showDraftWarning);

            #endregion

            #region Closing Reminder

            // Shown on every launch that gets past activation, whatever the club's state.
            MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

            #endregion

            // With TaxYear 2008 the prompt offers a 2009 final return on 2008 forms; only a Yes
            // answer sets the flag, and otherwise it stays false.
            if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
                calculateShortYearReturn = System.Windows.Forms.MessageBox.Show("Your club has been dissolved in "
                    + (Config.TaxYear + 1).ToString()
                    + ".  Would you like to use this software to calculate a "
                    + (Config.TaxYear + 1).ToString()
                    + " final return using " + Config.TaxYear.ToString()
                    + " tax forms?  \n\r\n\r"
                    + "Click 'No' if you need to calculate a " + Config.TaxYear.ToString() + " return.",
                    "Short-year final return",
                    MessageBoxButtons.YesNo) == DialogResult.Yes;

            // Earnings are not distributed for a short-year return. If distribution fails,
            // PreLaunch returns false and no forms are built.
            if (!calculateShortYearReturn)
                using (DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear))
                {
                    if (!de.Distribute())
                        return false;
                }

            #region State Specific

            // calculateShortYearReturn must already be settled above, because LoadK1Members picks
            // its date window from it.
            LoadSchBSettings();
            LoadK1Members();

            // The resident dialog is given only members who also appear in the K-1 list built just
            // above.
            ArrayList members = club.loadAllMembers();
            // Walks backwards so removing an entry doesn't skip the one after it. Only members
            // with a distribution in the window stay in the list.
            for (int i = members.Count - 1; i >= 0; i--)
            {
                Member mem = (Member)members[i];
                if (!memberID.Contains(mem.ID))
                    members.Remove(mem);
            }

            // If the dialog is not confirmed, partner_status and partner_state stay the empty
            // tables they started as.
            using (SelectResidentsWI form = new SelectResidentsWI(members))
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The dialog's tables are taken as they are, without copying or merging with
                    // the existing ones.
                    partner_status = form.partner_status;
                    partner_state = form.partner_state;
                }

            #endregion

            // True tells the caller that the wizard may be shown.
            return true;
        }

        #endregion

		#region UI handling
		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			// Quit closes the form without saving any settings or building output.
			this.Close();
		}
		private void NextButton_Click(object sender, System.EventArgs e)
		{
			// Next is disabled on step 4, and the setter would hold the step at 4 anyway.
			CurrentStep++;
		}
		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Settings are saved before any report work, so they persist even if the steps after
			// this fail.
			SaveSchBSettings();

			// create reports
			ReportTaxPrinter2008 rep = new ReportTaxPrinter2008(club, calculateShortYearReturn);
			// This instance is overwritten through the out argument of CalculateReportWI.
			ReportTaxPrinter2008.C1065WI pg1 = new ReportTaxPrinter2008.C1065WI();

			#region subform data prep
			// Passed to CalculateReportWI empty.
			Hashtable K1WI = new Hashtable();
			#endregion

			ArrayList ch_1065 = new ArrayList();
			// The partnership type is sent as the first checked option among c1_1 to c1_4 as 1 to
			// 4, else 5; checking "Limited Liability Company" (c1_3) sends 3. This matches the
			// wi_c1 encoding used in the settings.
			rep.CalculateReportWI(
				club.Name,
				club.EIN,
				street.Text,
				city.Text,
				state.Text,
				zip.Text,
				startDate.Value,
				c1_1.Checked?1:	(c1_2.Checked?2:(c1_3.Checked?3:(c1_4.Checked?4:5))),
				chbAmended.Checked,
				chbFinal.Checked,
				interest_us.Text,
                interest_wi.Text,
				txtContactName.Text,
				txtContactPhone.Text,
				txtContactFax.Text,
				K1WI,
				partner_status,
				partner_state,
				out pg1,
				out ch_1065);

			PDFGenerator pdfFile = new PDFGenerator(club);

			// GenerateWI writes the PDF bytes into this stream, which is then copied to disk.
			ByteArrayOutputStream baos = new ByteArrayOutputStream();

			// collect the members selected for Schedule 3K-1
			ArrayList k1Members = new ArrayList();
			// The selected indices map to member IDs through memberID.
			foreach (int i in lstMember.SelectedIndices)
				k1Members.Add((int)memberID[i]);

			// Schedules of unselected members are kept in ch_1065 and only marked not to print.
			for (int i = ch_1065.Count - 1; i >= 0; i--)
			{
				// The cast requires every entry in ch_1065 to be a CK1_WI schedule.
				ReportTaxPrinter2008.CK1_WI kitem = (ReportTaxPrinter2008.CK1_WI)ch_1065[i];
				bool keepK1print = false;
				foreach (int id in k1Members)
				{
					if (kitem.memId == id)
					{
						keepK1print = true;
						break;
					}
				}
				// Here the flag is only ever cleared, never set; selected members keep whatever
				// print value the report gave them.
				if (keepK1print == false)
					kitem.print = false;
			}

            // A null first page leaves Form 3 out and prints only the selected schedules.
            pdfFile.GenerateWI(chbSchK.Checked ? pg1 : null, ch_1065, ref baos);

			// A relative name, so the file lands in the current working directory and is
			// overwritten on each run.
			string fileName = "final_wi.pdf";

			// The PDF bytes are written in a single call before the stream is flushed and closed.
			FileOutputStream fos = new FileOutputStream(fileName);
			fos.write(baos.toByteArray());
			fos.flush();
			fos.close();

			// Start may return null when no new process is created; then there is nothing to wait
			// on. Otherwise the form waits until the viewer closes.
			System.Diagnostics.Process p = System.Diagnostics.Process.Start(fileName);
			if (p != null)
				p.WaitForExit();
		}
		#endregion

		#region saving/retrieving settings

		/// <summary>
		/// Each key written here is read back by LoadSchBSettings. The start date is stored as a
		/// short date string and the partnership type as the text "1" to "5".
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "wi_street", street.Text);
			club.SetNode(Config.RegistryKey, "wi_city", city.Text);
			club.SetNode(Config.RegistryKey, "wi_state", state.Text);
			club.SetNode(Config.RegistryKey, "wi_zip", zip.Text);
			club.SetNode(Config.RegistryKey, "wi_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "wi_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "wi_final", chbFinal.Checked);
			club.SetNode(Config.RegistryKey, "wi_c1", c1_1.Checked?"1":(c1_2.Checked?"2":(c1_3.Checked?"3":(c1_4.Checked?"4":"5"))));
			club.SetNode(Config.RegistryKey, "wi_interest_us", interest_us.Text);
			club.SetNode(Config.RegistryKey, "wi_interest_wi", interest_wi.Text);
			club.SetNode(Config.RegistryKey, "wi_contact_fax", txtContactFax.Text);
			club.SetNode(Config.RegistryKey, "wi_contact_name", txtContactName.Text);
			club.SetNode(Config.RegistryKey, "wi_contact_phone", txtContactPhone.Text);
		}

		/// <summary>
		/// Each read passes the control's current value as the fallback, so a missing key leaves
		/// the designer default in place.
		/// </summary>
		private void LoadSchBSettings()
		{
			street.Text = club.GetNodeString(Config.RegistryKey, "wi_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "wi_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "wi_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "wi_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "wi_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "wi_amended", chbAmended.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "wi_final", chbFinal.Checked);
			interest_us.Text = club.GetNodeString(Config.RegistryKey, "wi_interest_us", interest_us.Text);
			interest_wi.Text = club.GetNodeString(Config.RegistryKey, "wi_interest_wi", interest_wi.Text);
			txtContactName.Text = club.GetNodeString(Config.RegistryKey, "wi_contact_name", txtContactName.Text);
			txtContactFax.Text = club.GetNodeString(Config.RegistryKey, "wi_contact_fax", txtContactFax.Text);
			txtContactPhone.Text = club.GetNodeString(Config.RegistryKey, "wi_contact_phone", txtContactPhone.Text);
			
			// Any stored value outside 1 to 4 selects "Other".
			int c = club.GetNodeInt(Config.RegistryKey, "wi_c1", 1);
			// With no stored value the default of 1 selects "General Partnership".
			if (c == 1) c1_1.Checked = true;
			else if (c == 2) c1_2.Checked = true;
			else if (c == 3) c1_3.Checked = true;
			else if (c == 4) c1_4.Checked = true;
			else c1_5.Checked = true;

			// A first transaction date, when one is found, replaces the start date just loaded.
			DateTime firstDate = DateTime.Now;
			// FirstTransactionDate returns whether it found a date and writes that date through
			// the ref argument; DateTime.Now is only the initial value.
			if (AccountingBusinessLogic.FirstTransactionDate(club, ref firstDate))
				startDate.Value = firstDate;
		}

		/// <summary>
		/// Lists the members who received a distribution from this club in the return's date
		/// window, sorted by last then first name. It fills memberID and lstMember together and
		/// finishes with every entry selected. DISTINCT over the four selected columns keeps a
		/// member with several distributions to one row.
		/// </summary>
		private void LoadK1Members()
		{
			IDbCommand cmd = club.DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, " +
				"                 dmp_tax_id     as SSN, " +
				"                 dmp_first_name as FirstName, " +
				"                 dmp_last_name  as LastName " +
				"FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D " +
				"INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON " +
				"(D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " +
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name");

			// Values are bound as parameters, while the table prefix is joined into the SQL text.
			club.DB.Param(cmd, "@club", club.ID); 
			// The window runs from 1 January of the tax year, exclusive, to 1 January of the next
			// year, inclusive; a short-year return shifts both ends one year on. With TaxYear 2008
			// that is after 2008-01-01 up to 2009-01-01, or after 2009-01-01 up to 2010-01-01 for
			// a short year.
			club.DB.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1)); 
			club.DB.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1)); 
			memberID.Clear();
			IDataReader dr = cmd.ExecuteReader();
			try
			{
				while (dr.Read())
				{
					string tempssn = dr["SSN"].ToString();
					// The placeholder text is only shown in the list; memberID is not affected.
					if (tempssn == "")
						tempssn = "No Tax ID Entered";
					// memberID and lstMember are filled in step, so list index i names member
					// memberID[i]; FinishButton_Click and the member filter in PreLaunch rely on
					// this.
					memberID.Add((int)dr["MemberID"]);
					// Each entry reads as first name, last name, a bar and the tax ID, in the
					// fixed-width font set on the list box.
					lstMember.Items.Add(dr["FirstName"].ToString() + " " + dr["LastName"].ToString() + " | " + tempssn);
				}
			}
			finally
			{
				dr.Dispose();
			}
			// All members start selected.
			for (int i = 0; i < lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		#endregion

		#region buttons
		
		private void ClearAllButton_Click(object sender, EventArgs e)
		{
			// Clearing the selection raises SelectedIndexChanged, which updates the status label
			// and, on step 4, the Finish button.
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, EventArgs e)
		{
			// Selects every list entry, the same as the initial selection made by LoadK1Members.
			for (int i = 0; i < lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		/// <summary>
		/// Shows whether Form 3 and the member schedules are all, partly or not at all selected,
		/// and on the last step allows Finish only when something will be generated.
		/// </summary>
		private void setBlinker()
		{
			// Form 3 scores 1, all members 2, some members 1; only 3 is "Complete". Form 3 plus 2
			// of 5 members scores 2, "Partial".
			int kItem = 0;
			if (chbSchK.Checked)
				kItem++;
			// With an empty member list both counts are 0, so the list scores 2 and Form 3 alone
			// gives "Complete".
			if (lstMember.SelectedIndices.Count == lstMember.Items.Count)
				kItem += 2;
			else if (lstMember.SelectedIndices.Count > 0)
				kItem++;
			// Any score of 1 or 2 is "Partial", and only a score of 0 (Form 3 unchecked and no
			// member selected) is "Empty".
			if (kItem == 3)
				blinker.Text = "Complete";
			else if (kItem > 0)
				blinker.Text = "Partial";
			else
				blinker.Text = "Empty";
			// The CurrentStep setter turns Finish off on every step change. Here it is turned on
			// only on step 4 and only when something is selected.
			if (CurrentStep == 4)
				FinishButton.Enabled = kItem>0;
		}

		/// <summary>
		/// Shared by the Form 3 checkbox and the member list, so a change to either one
		/// recalculates the status label.
		/// </summary>
		private void CheckedChanged(object sender, EventArgs e)
		{
			setBlinker();
		}
		#endregion

		private void HlpButton_Click(object sender, EventArgs e)
		{
			// The help address for the 2008 Wisconsin forms is fixed in the code.
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("http://www.clubtaxhelp.example/taxes/2008_wi.html");

			// The returned process is not kept or waited on, so the wizard stays usable while help
			// is open.
			System.Diagnostics.Process.Start(info);
		}

	}
}
