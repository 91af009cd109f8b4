/*
 * Runs a four-step wizard that collects data for the Wisconsin club return, then builds the forms
 * as a PDF and opens it. PreLaunch must run before the form is shown. It binds the club, loads
 * stored answers and the list of members who received distributions, and asks which members are
 * residents. The CurrentStep setter switches the visible group and the navigation buttons. On
 * Finish, the answers are saved back to the club, the report is calculated, members the user
 * deselected are marked not to print, and the PDF is written to disk. The memberID list and the
 * short-year flag are shared across these steps.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{
	/// <summary>
	/// Four-step wizard for the Wisconsin club return. All four step groups share one position, and
	/// only the group for the current step is visible.
	/// </summary>
	public class StateWI : JalmeTro.ClubAccounting.TaxPrinter2007State.StateBase
	{
		/// <summary>
		/// Created in the constructor. PreLaunch adds the club manager to this container, and
		/// Dispose disposes it together with its contents.
		/// </summary>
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
		private System.Windows.Forms.Label label13;
		/// <summary>
		/// Backing field for CurrentStep. It is only changed through the setter, so visibility and
		/// button state stay in step with it.
		/// </summary>
		private int currentStep = 1;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Button ClearAllButton;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Button SelectAllButton;
		/// <summary>
		/// Parallel to lstMember.Items. Entry i holds the member ID for list row i, so nothing else
		/// may add, remove or sort list rows.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.TextBox zip;
		/// <summary>
		/// Set only in PreLaunch, and only when the club is dissolved the next year and the user
		/// answers Yes. It shifts the date window in LoadK1Members by a year and is passed to the
		/// report in FinishButton_Click.
		/// </summary>
		private bool calculateShortYearReturn;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.Button HlpButton;
		/// <summary>
		/// Replaced by the table from SelectResidentsWI when that dialog returns OK, and passed
		/// unchanged to CalculateReportWI.
		/// </summary>
		private Hashtable partner_status = new Hashtable();
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label14;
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
		/// <summary>
		/// Filled the same way as partner_status and passed to CalculateReportWI beside it.
		/// </summary>
		private Hashtable partner_state = new Hashtable();

		public StateWI()
		{
			//
			// Required for Windows Form Designer support
			//
			this.components = new System.ComponentModel.Container();
			// Must run before the sizing below, which reads Group1 and BackButton bounds set by
			// the designer code.
			InitializeComponent();

			// The designer spreads the groups in a 2x2 grid, so the form is sized to a single
			// group. Example: width 536 + 8*2 = 552; height 368 + 16 + 33 + (384-376)*2 + 30 =
			// 463.
			Width = Group1.Width + Group1.Left * 2;
			Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;
			// Stacks groups 2 to 4 on Group1's spot, so changing steps only has to toggle
			// visibility.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;
			// Goes through the setter, which hides groups 2 to 4 and disables Back and Finish; the
			// field's initial value alone would leave all four groups visible.
			CurrentStep = 1;
		}

		/// <summary>
		/// Out-of-range values are clamped to 1..4. Back is disabled on step 1; on step 4 Next is
		/// disabled and Finish is enabled.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return currentStep;
			}
			set
			{
				currentStep = value;
				if (currentStep < 1)
					currentStep = 1;
				else if (currentStep > 4)
					currentStep = 4;
				// Every group and button is reset first, and the switch then turns on only what
				// the new step needs. As a result, the outcome never depends on which step came
				// before.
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
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base class is disposed after this form's own components.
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
			this.Group1.Location = new System.Drawing.Point(8, 8);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(536, 368);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// c1_5
			// 
			this.c1_5.Location = new System.Drawing.Point(56, 336);
			this.c1_5.Name = "c1_5";
			this.c1_5.Size = new System.Drawing.Size(264, 19);
			this.c1_5.TabIndex = 9;
			this.c1_5.Text = "Other";
			// 
			// c1_3
			// 
			this.c1_3.Location = new System.Drawing.Point(56, 286);
			this.c1_3.Name = "c1_3";
			this.c1_3.Size = new System.Drawing.Size(264, 19);
			this.c1_3.TabIndex = 7;
			this.c1_3.Text = "Limited Liability Company";
			// 
			// c1_2
			// 
			this.c1_2.Location = new System.Drawing.Point(56, 261);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(264, 19);
			this.c1_2.TabIndex = 6;
			this.c1_2.Text = "Limited Partnership";
			// 
			// c1_4
			// 
			this.c1_4.Location = new System.Drawing.Point(56, 311);
			this.c1_4.Name = "c1_4";
			this.c1_4.Size = new System.Drawing.Size(264, 19);
			this.c1_4.TabIndex = 8;
			this.c1_4.Text = "Limited Liability Partnership";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(56, 236);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(232, 19);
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
			this.label5.Location = new System.Drawing.Point(272, 161);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(168, 16);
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
			this.chbFinal.Location = new System.Drawing.Point(16, 39);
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
			this.BackButton.Click += new System.EventHandler(BackButton_Click);
			// 
			// NextButton
			// 
			this.NextButton.Location = new System.Drawing.Point(256, 384);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new System.Drawing.Size(88, 33);
			this.NextButton.TabIndex = 2;
			this.NextButton.Text = "Next >";
			this.NextButton.Click += new System.EventHandler(NextButton_Click);
			// 
			// FinishButton
			// 
			this.FinishButton.Location = new System.Drawing.Point(352, 384);
			this.FinishButton.Name = "FinishButton";
			this.FinishButton.Size = new System.Drawing.Size(88, 33);
			this.FinishButton.TabIndex = 3;
			this.FinishButton.Text = "Finish";
			this.FinishButton.Click += new System.EventHandler(FinishButton_Click);
			// 
			// QuitButton
			// 
			this.QuitButton.Location = new System.Drawing.Point(448, 384);
			this.QuitButton.Name = "QuitButton";
			this.QuitButton.Size = new System.Drawing.Size(88, 33);
			this.QuitButton.TabIndex = 4;
			this.QuitButton.Text = "Quit";
			this.QuitButton.Click += new System.EventHandler(QuitButton_Click);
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
			this.Group2.Location = new System.Drawing.Point(552, 8);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(536, 368);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// txtContactFax
			// 
			this.txtContactFax.Location = new System.Drawing.Point(159, 257);
			this.txtContactFax.Name = "txtContactFax";
			this.txtContactFax.Size = new System.Drawing.Size(258, 22);
			this.txtContactFax.TabIndex = 5;
			// 
			// txtContactPhone
			// 
			this.txtContactPhone.Location = new System.Drawing.Point(159, 218);
			this.txtContactPhone.Name = "txtContactPhone";
			this.txtContactPhone.Size = new System.Drawing.Size(258, 22);
			this.txtContactPhone.TabIndex = 4;
			// 
			// txtContactName
			// 
			this.txtContactName.Location = new System.Drawing.Point(160, 183);
			this.txtContactName.Name = "txtContactName";
			this.txtContactName.Size = new System.Drawing.Size(258, 22);
			this.txtContactName.TabIndex = 3;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(76, 257);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(33, 16);
			this.label18.TabIndex = 8;
			this.label18.Text = "Fax:";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(76, 221);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(50, 16);
			this.label10.TabIndex = 7;
			this.label10.Text = "Phone:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(76, 186);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(48, 16);
			this.label9.TabIndex = 6;
			this.label9.Text = "Name:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(24, 151);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(242, 16);
			this.label4.TabIndex = 2;
			this.label4.Text = "Person to contact concerning this return:";
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(16, 92);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(352, 24);
			this.chbAmended.TabIndex = 1;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.label7);
			this.Group3.Controls.Add(this.interest_us);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.interest_wi);
			this.Group3.Location = new System.Drawing.Point(8, 384);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(536, 368);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(24, 57);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(472, 23);
			this.label7.TabIndex = 6;
			this.label7.Text = "Municipal bond interest/dividends from sources outside WI:";
			// 
			// interest_us
			// 
			this.interest_us.Location = new System.Drawing.Point(27, 147);
			this.interest_us.Name = "interest_us";
			this.interest_us.Size = new System.Drawing.Size(168, 22);
			this.interest_us.TabIndex = 1;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(24, 121);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(472, 23);
			this.label8.TabIndex = 8;
			this.label8.Text = "US Government interest/dividends:";
			// 
			// interest_wi
			// 
			this.interest_wi.Location = new System.Drawing.Point(27, 83);
			this.interest_wi.Name = "interest_wi";
			this.interest_wi.Size = new System.Drawing.Size(168, 22);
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
			this.lstMember.Location = new System.Drawing.Point(137, 177);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(312, 72);
			this.lstMember.TabIndex = 1;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(168, 151);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(248, 23);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule 3K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(168, 88);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(281, 24);
			this.chbSchK.TabIndex = 0;
			this.chbSchK.Text = "Form 3 (club return overview)";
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
			// StateWI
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
			this.Name = "StateWI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wisconsin Tax Printer 2007";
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
		/// Returns false if activation fails or earnings distribution is declined; the wizard
		/// should then not be shown.
		/// </summary>
		public bool PreLaunch(JalmeTro.ClubAccounting.Desktop.ClubManager _clubManager)
		{
			// Adding the manager to components means it is disposed along with the form.
			components.Add(clubManager = _clubManager);
			// Every later handler (settings load and save, member query, Finish) reads this field,
			// so none of them works before PreLaunch.
			club = clubManager.CurrentClub;

			// Convert non-commercial income to dividends
			club.ConvertNoncommnIncomeToDividends(2007);

			// A failed activation returns here, after the income conversion but before any
			// earnings distribution or list loading.
			if (!ActivateProduct(club))
				return false;
			// Show Draft Warning
			bool showDraftWarning = club.GetNodeBool(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_ShowDraftWarning", true);
			showDraftWarning = false;	// remove draft warning
			DraftWarning dlg;
			if (showDraftWarning)
			{
				using (dlg = new DraftWarning())
				{
					dlg.ShowDialog(this);
					showDraftWarning = dlg.ShowDraftWarning;
				}
			}
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_ShowDraftWarning", showDraftWarning);

			// Shown on every launch that gets past activation.
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
			// dissolved next year
			if (ReportTaxPrinter2007.ClubDissolvedNextYear(club))
			{
				// With TaxYear 2007, this asks whether to compute a 2008 final return on 2007
				// forms.
				calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear + 1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear + 1) + " final return using " +
					Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.",
					"Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
			}

			// Earnings are distributed only for a normal-year return. calculateShortYearReturn
			// must be set before LoadK1Members, because that query's date window depends on it.
			if (!calculateShortYearReturn)
			{
				// If the distribution is refused, PreLaunch stops and returns false; the using
				// block disposes the helper either way.
				using (DistributeEarnings distrib = new DistributeEarnings(club, Config.TaxYear))
				{
					if (!distrib.Distribute())
						return false;
				}
			}

			// Restores stored answers into the controls, then lets a found first transaction date
			// replace the start date.
			LoadSchBSettings();
			LoadK1Members();
			// Narrowed to the IDs from LoadK1Members, so that query must run first. Example: of 5
			// club members, 3 with distributions in the window reach the residents dialog.
			ArrayList members = club.loadAllMembers();
			// Walks backward because members are removed during the loop. Only members who
			// received a distribution in the period are kept.
			for (int i = members.Count - 1; i >= 0; i--)
			{
				Member member = (Member)members[i];
				if (!memberID.Contains(member.ID))
					members.Remove(member);
			}
			// If the dialog is cancelled, partner_status and partner_state remain empty tables.
			using (SelectResidentsWI sel = new SelectResidentsWI(members))
			{
				// Shown without an owner. Any result other than OK leaves the previous tables in
				// place.
				if (sel.ShowDialog() == DialogResult.OK)
				{
					partner_status = sel.partner_status;
					partner_state = sel.partner_state;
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
			// Clamping in the setter keeps the value at 4 if this ever runs on the last step.
			CurrentStep += 1;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			// Clamping in the setter keeps the value at 1 if this ever runs on the first step.
			CurrentStep -= 1;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Saving comes before the calculation, so the answers are kept even if report
			// generation fails later.
			SaveSchBSettings();
			ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club, calculateShortYearReturn);

			// Both this value and the empty list below are replaced through the out parameters of
			// CalculateReportWI.
			ReportTaxPrinter2007.C1065WI report1065 = new ReportTaxPrinter2007.C1065WI();
			ArrayList membersK = new ArrayList();

			// The entity type is coded 1-4 for the first four radio buttons and 5 for Other or
			// none checked. SaveSchBSettings and LoadSchBSettings use the same codes.
			report.CalculateReportWI(
				club.Name, club.EIN,
				street.Text, city.Text, state.Text, zip.Text, startDate.Value,
				c1_1.Checked ? 1 : c1_2.Checked ? 2 : c1_3.Checked ? 3 : c1_4.Checked ? 4 : 5,
				chbAmended.Checked, chbFinal.Checked,
				interest_us.Text, interest_wi.Text,
				txtContactName.Text, txtContactPhone.Text, txtContactFax.Text,
				new Hashtable(), partner_status, partner_state,
				out report1065, out membersK);

			// Built for the same club the report was calculated for.
			JalmeTro.ClubAccounting.TaxPrinter2007StatePDF.PDFGenerator pdf = new JalmeTro.ClubAccounting.TaxPrinter2007StatePDF.PDFGenerator(club);

			// Passed by ref to GenerateWI, which fills it; its bytes are then written to the
			// output file.
			java.io.ByteArrayOutputStream buffer = new java.io.ByteArrayOutputStream();
			ArrayList selectedMemberID = new ArrayList();
			// Converts list row indexes into member IDs through the parallel memberID list.
			foreach (int selIndex in lstMember.SelectedIndices)
			{
				// This relies on selected list index i matching memberID[i].
				selectedMemberID.Add(memberID[selIndex]);
			}
			// Unselected members stay in membersK with print set to false. GenerateWI still
			// receives the full list.
			for (int i = membersK.Count - 1; i >= 0; i--)
			{
				// Each schedule is matched to the selection by memberId with a linear scan.
				// Example: schedules for IDs 4, 7 and 9 with 4 and 9 selected leave only 7 with
				// print set to false.
				ReportTaxPrinter2007.CK1_WI k1 = (ReportTaxPrinter2007.CK1_WI)membersK[i];
				bool found = false;
				foreach (int mID in selectedMemberID)
				{
					if (k1.memId == mID)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					k1.print = false;
				}
			}
			// Unchecking Form 3 passes null, so only member schedules are generated.
			pdf.GenerateWI(chbSchK.Checked ? report1065 : null, membersK, ref buffer);
			{
				// The file goes to the working directory under a fixed name and is overwritten
				// each run. WaitForExit blocks the wizard until the viewer closes.
				string outputFile = "final_wi.pdf";
				java.io.FileOutputStream file = new java.io.FileOutputStream(outputFile);
				file.write(buffer.toByteArray());
				file.flush();
				file.close();
				// Opens the file with whatever program the shell associates with it. Start can
				// return null when no new process is started, so the wait is skipped in that case.
				System.Diagnostics.Process proc = System.Diagnostics.Process.Start(outputFile);
				if (proc != null)
					proc.WaitForExit();
			}
		}

		private void SaveSchBSettings()
		{
			// Every value is stored under the same registry key with a wi_ prefix, and
			// LoadSchBSettings reads back these same names. Renaming a key on one side loses the
			// stored value.
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_street", street.Text);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_city", city.Text);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_state", state.Text);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_zip", zip.Text);
			// Stored as a short date string and read back by GetNodeDateTime in LoadSchBSettings.
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_startDate", startDate.Value.ToShortDateString());
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_amended", chbAmended.Checked);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_final", chbFinal.Checked);
			// Stored as a string and read back as a number by GetNodeInt.
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_c1", c1_1.Checked ? "1" : c1_2.Checked ? "2" : c1_3.Checked ? "3" : c1_4.Checked ? "4" : "5");
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_interest_us", interest_us.Text);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_interest_wi", interest_wi.Text);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_contact_fax", txtContactFax.Text);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_contact_name", txtContactName.Text);
			club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_contact_phone", txtContactPhone.Text);
		}

		private void LoadSchBSettings()
		{
			// Each read passes the control's current value as the default, so a missing key leaves
			// the designer value in place.
			street.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_street", street.Text);
			city.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_city", city.Text);
			state.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_state", state.Text);
			zip.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_zip", zip.Text);
			// May be overwritten at the end of this method by the first transaction date.
			startDate.Value = club.GetNodeDateTime(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_startDate", startDate.Value);

			chbAmended.Checked = club.GetNodeBool(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_amended", chbAmended.Checked);
			chbFinal.Checked = club.GetNodeBool(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_final", chbFinal.Checked);

			interest_us.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_interest_us", interest_us.Text);
			interest_wi.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_interest_wi", interest_wi.Text);

			txtContactName.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_contact_name", txtContactName.Text);
			txtContactFax.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_contact_fax", txtContactFax.Text);
			txtContactPhone.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_contact_phone", txtContactPhone.Text);

			// Defaults to 1 when the key is missing. Any stored value outside 1-4 selects Other.
			int c1 = club.GetNodeInt(JalmeTro.ClubAccounting.Config.RegistryKey, "wi_c1", 1);
			if (c1 == 1)
				c1_1.Checked = true;
			else if (c1 == 2)
				c1_2.Checked = true;
			else if (c1 == 3)
				c1_3.Checked = true;
			else if (c1 == 4)
				c1_4.Checked = true;
			else
				c1_5.Checked = true;

			// A first transaction date, when one is found, overrides the stored start date.
			DateTime date = DateTime.Now;
			// When no first transaction date is found, the stored or default start date stays and
			// the DateTime.Now seed is not used.
			if (AccountingBusinessLogic.FirstTransactionDate(club, ref date))
				startDate.Value = date;
		}

		private void LoadK1Members()
		{
			// The query returns one row per member who received a distribution in the period, with
			// tax ID and name.
			JalmeTro.Data.OleDbDataSource objSource = club.DB;
			// DISTINCT over ID, tax ID and names lists a member with several distributions only
			// once. The ORDER BY sets both the list order and the memberID order.
			System.Data.IDbCommand objCmd =
				objSource.Cmd(	" SELECT DISTINCT cdm_member     as MemberID," +
								"                 dmp_tax_id     as SSN," +
								"                 dmp_first_name as FirstName," +
								"                 dmp_last_name  as LastName" +
								" FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D " +
								"INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON " +
								"(D.cdm_club = MP.dmp_club) AND " +
								"(D.cdm_member = MP.dmp_member) " +
								" WHERE cdm_club=@club AND" +
								"       cdm_date>@start_date AND" +
								"       cdm_date<=@end_date" +
								" ORDER BY dmp_last_name, dmp_first_name");
			objSource.Param(objCmd, "@club", club.ID);
			// The window excludes its start and includes its end. With TaxYear 2007 it is after
			// 2007-01-01 up to 2008-01-01; for a short year it is after 2008-01-01 up to
			// 2009-01-01.
			objSource.Param(objCmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
			// End of the window, one year after the start. It is included, while the start date
			// itself is not.
			objSource.Param(objCmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));
			// Cleared so IDs stay aligned with the rows added below.
			memberID.Clear();
			using (System.Data.IDataReader rs = objCmd.ExecuteReader())
			{
				while (rs.Read())
				{
					string SSN = rs["SSN"].ToString();
					// The placeholder is used only in the list text; it is not stored.
					if (SSN == "")
						SSN = "No Tax ID Entered";
					// The cast unboxes the column value, so it throws InvalidCastException unless
					// the column comes back as a 32-bit integer.
					memberID.Add((int)rs["MemberID"]);
					// Each row reads as first and last name, a bar, then the tax ID or the
					// placeholder. It is added in the same step as its ID so indexes stay paired.
					lstMember.Items.Add(rs["FirstName"].ToString() + " " + rs["LastName"].ToString() + " | " + SSN);
				}
			}

			// Every member starts out selected.
			for (int i = 0; i < lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			// Each selection change raises SelectedIndexChanged, which reaches CheckedChanged and
			// refreshes the status label and Finish.
			lstMember.ClearSelected();
		}
		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			// Selects rows one by one, the same way as the initial selection in LoadK1Members.
			for (int i = 0; i < lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		/// <summary>
		/// Scores the selection. Form 3 adds 1; all members selected adds 2, and some selected adds
		/// 1. A score of 3 is Complete, 1-2 is Partial, and 0 is Empty. Example: Form 3 checked
		/// with 2 of 5 members selected gives 2, which is Partial. An empty member list counts as
		/// fully selected, since 0 equals 0.
		/// </summary>
		private void setBlinker()
		{
			int selectCount = 0;

			if (chbSchK.Checked) selectCount = selectCount + 1;

			if (lstMember.SelectedIndices.Count == lstMember.Items.Count)
				selectCount = selectCount + 2;
			else if (lstMember.SelectedIndices.Count > 0)
				selectCount = selectCount + 1;

			if (selectCount == 3)
			{
				blinker.Text = "Complete";
			}
			else if (selectCount > 0)
			{
				blinker.Text = "Partial";
			}
			else
			{
				blinker.Text = "Empty";
			}

			// Finish is changed here only on step 4; on the other steps the CurrentStep setter
			// owns it.
			if (CurrentStep == 4)
			{
				// With a score of 0 there is nothing to generate, so Finish is disabled.
				FinishButton.Enabled = selectCount > 0;
			}
		}

		/// <summary>
		/// Shared by the Form 3 checkbox and the member list, so either change rescores the
		/// selection.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}

		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// The fixed help address is handed to the shell, which opens it with the default
			// handler.
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2007_wi.html");

			// Unlike the PDF viewer in FinishButton_Click, this does not wait for the started
			// process.
			System.Diagnostics.Process.Start(psi);
		}
	}
}
