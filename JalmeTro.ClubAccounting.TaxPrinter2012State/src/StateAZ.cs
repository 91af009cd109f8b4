/*
 * A four-step wizard that collects a club's Arizona partnership return answers and prints them to
 * a PDF. PreLaunch must run before the form is shown. It takes the current club, runs activation
 * and the warnings, distributes earnings, restores saved answers into the controls, lists the
 * members with distributions in the period and asks which of them are residents. Back and Next
 * move through the steps via CurrentStep, which shows one group box at a time. Finish saves the
 * answers, calculates the report, marks which K-1 entries print, writes the PDF and opens it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
	/// <summary>
	/// ActivateProduct and SetVersion are not declared in this class, so they come from StateBase.
	/// </summary>
	public class StateAZ : StateBase
	{

		/// <summary>
		/// Created in the constructor, not by InitializeComponent, so PreLaunch has a container to
		/// add the club manager to.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Both fields are set only in PreLaunch. Every handler and loader that reads club depends
		/// on PreLaunch having run first.
		/// </summary>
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
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox Group2;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		/// <summary>
		/// Each numbered cN control and its cN_text field is saved and restored under an az_ key
		/// with the same suffix, and passed by position to CalculateReportAZ.
		/// </summary>
		private System.Windows.Forms.CheckBox c1;
		private System.Windows.Forms.CheckBox c4;
		private System.Windows.Forms.TextBox c2_text;
		private System.Windows.Forms.TextBox c3_text;
		private System.Windows.Forms.TextBox c5_text;
		private System.Windows.Forms.TextBox c6_text;
		private System.Windows.Forms.TextBox c8_text;
		private System.Windows.Forms.TextBox c9_text;
		private System.Windows.Forms.CheckBox c6;

		/// <summary>
		/// Set only by the dissolved-club question in PreLaunch. It moves the K-1 query dates,
		/// skips earnings distribution and is passed on to ReportTaxPrinter2012.
		/// </summary>
		private bool calculateShortYearReturn = false;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TextBox c7_zip;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox c7_state;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox c7_city;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox c7_street;

		/// <summary>
		/// Written only through CurrentStep, so the visible group and the button states always
		/// match it.
		/// </summary>
		private int currentStep = 1;
		/// <summary>
		/// Holds member IDs in the same order as the lines in lstMember; Finish maps selected list
		/// indices back through it.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// Replaced by the SelectResidents result and passed to CalculateReportAZ.
		/// </summary>
		private Hashtable residents = new Hashtable();

		public StateAZ()
		{
			components = new System.ComponentModel.Container();
			
			InitializeComponent();
	
			// Window size comes from Group1 plus its margins, so all four steps must keep Group1's
			// size. Width = 714 + 11*2 = 736; height = 466 + 10*2 + 41 + (487 - 476)*2 + 30 = 579.
			this.Width = Group1.Width + Group1.Left *2;
			this.Height = Group1.Height + Group1.Top *2 + BackButton.Height + (BackButton.Top - Group1.Bottom) *2 + 30;
			
			// The designer lays the four groups out in a grid; here they are stacked on Group1's
			// spot so only the visible one shows.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;
			
			// Set through the property, not the field, so Groups 2–4 start hidden and Back starts
			// disabled.
			CurrentStep = 1;
			SetVersion();
		}

		
		/// <summary>
		/// Clamps the step to 1..4 and shows only that step's group. Finish is enabled only on step
		/// 4, where Next is disabled.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return currentStep;
			}
			set
			{
				// Clamping lets the Next and Back handlers just add or subtract one. For example,
				// 4 + 1 = 5 is stored as 4, and the groups are redrawn for step 4.
				currentStep = value;

				if( currentStep < 1 )
				{
					currentStep = 1;
				}
				else if( currentStep > 4 )
				{
					currentStep = 4;
				}

				// Hiding all four groups first means exactly one is visible after the switch.
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;

				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;
				
				switch( currentStep )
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
		/// components also holds the club manager added in PreLaunch, so disposing this form
		/// disposes that manager too.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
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
			#region control initialization and setup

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
			this.c7_street = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.c7_city = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.c7_state = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.c7_zip = new System.Windows.Forms.TextBox();
			this.Group1.SuspendLayout();
			this.Group2.SuspendLayout();
			this.Group3.SuspendLayout();
			this.Group4.SuspendLayout();
			this.SuspendLayout();
			// 
			// Group1
			// 
			this.Group1.Controls.AddRange(new System.Windows.Forms.Control[] {
			    this.c6,
			    this.zip,
			    this.label14,
			    this.startDate,
			    this.chbAmended,
			    this.label4,
			    this.city,
			    this.label3,
			    this.street,
			    this.label2,
			    this.label1});
			this.Group1.Location = new System.Drawing.Point(11, 10);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(714, 466);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// c6
			// 
			this.c6.Location = new System.Drawing.Point(32, 273);
			this.c6.Name = "c6";
			this.c6.Size = new System.Drawing.Size(469, 31);
			this.c6.TabIndex = 4;
			this.c6.Text = "Is this a new address?";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(53, 203);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(134, 26);
			this.zip.TabIndex = 2;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(32, 183);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(277, 20);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(363, 203);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(202, 26);
			this.startDate.TabIndex = 3;
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(32, 335);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(469, 30);
			this.chbAmended.TabIndex = 5;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(341, 183);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(363, 20);
			this.label4.TabIndex = 5;
			this.label4.Text = "Date business started:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(53, 142);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(512, 26);
			this.city.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(32, 121);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(363, 21);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter city or town AND state:";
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
			this.label2.Location = new System.Drawing.Point(32, 61);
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
			this.Group2.Controls.AddRange(new System.Windows.Forms.Control[] {
			    this.c5_text,
			    this.label11,
			    this.c3_text,
			    this.label6,
			    this.c2_text,
			    this.label5,
			    this.c1,
			    this.c4});
			this.Group2.Location = new System.Drawing.Point(736, 10);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(715, 466);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// c5_text
			// 
			this.c5_text.Location = new System.Drawing.Point(53, 415);
			this.c5_text.Name = "c5_text";
			this.c5_text.Size = new System.Drawing.Size(608, 26);
			this.c5_text.TabIndex = 4;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(53, 345);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(640, 60);
			this.label11.TabIndex = 17;
			this.label11.Text = "5. If the Internal  Revenue Service has made any adjustments to any federal partne" +
			    "rship return  (Form 1065) which has not been reported to the Arizona DOR, list t" +
			    "he years:";
			// 
			// c3_text
			// 
			this.c3_text.Location = new System.Drawing.Point(53, 224);
			this.c3_text.Name = "c3_text";
			this.c3_text.Size = new System.Drawing.Size(608, 26);
			this.c3_text.TabIndex = 2;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(53, 172);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(640, 41);
			this.label6.TabIndex = 15;
			this.label6.Text = "3. Have you filed amended federal partnership return for prior years?  If yes, li" +
			    "st years:";
			// 
			// c2_text
			// 
			this.c2_text.Location = new System.Drawing.Point(53, 132);
			this.c2_text.Name = "c2_text";
			this.c2_text.Size = new System.Drawing.Size(608, 26);
			this.c2_text.TabIndex = 1;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(53, 80);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(651, 41);
			this.label5.TabIndex = 13;
			this.label5.Text = "2. If you did NOT file 2010 or 2011 Arizona Partnership Returns (Form 165), state" +
			    " reason:";
			// 
			// c1
			// 
			this.c1.Location = new System.Drawing.Point(32, 31);
			this.c1.Name = "c1";
			this.c1.Size = new System.Drawing.Size(661, 41);
			this.c1.TabIndex = 0;
			this.c1.Text = "1. Is this the partnership\'s final return?";
			// 
			// c4
			// 
			this.c4.Location = new System.Drawing.Point(32, 284);
			this.c4.Name = "c4";
			this.c4.Size = new System.Drawing.Size(661, 40);
			this.c4.TabIndex = 3;
			this.c4.Text = "4. Have you attached a copy of your Federal Form 1065 and supporting schedules to" +
			    " this return, including Schedule(s) K-1?";
			// 
			// Group3
			// 
			this.Group3.Controls.AddRange(new System.Windows.Forms.Control[] {
			    this.label19,
			    this.c7_zip,
			    this.label18,
			    this.c7_state,
			    this.label17,
			    this.c7_city,
			    this.label12,
			    this.c7_street,
			    this.c9_text,
			    this.label10,
			    this.c8_text,
			    this.label9,
			    this.label8,
			    this.c6_text,
			    this.label7});
			this.Group3.Location = new System.Drawing.Point(11, 497);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(714, 466);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// c9_text
			// 
			this.c9_text.Location = new System.Drawing.Point(43, 405);
			this.c9_text.Name = "c9_text";
			this.c9_text.Size = new System.Drawing.Size(224, 26);
			this.c9_text.TabIndex = 6;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(43, 365);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(629, 19);
			this.label10.TabIndex = 6;
			this.label10.Text = "Interest on obligations of United States:";
			// 
			// c8_text
			// 
			this.c8_text.Location = new System.Drawing.Point(43, 324);
			this.c8_text.Name = "c8_text";
			this.c8_text.Size = new System.Drawing.Size(224, 26);
			this.c8_text.TabIndex = 5;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(43, 273);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(629, 41);
			this.label9.TabIndex = 4;
			this.label9.Text = "State and municipal bond interest other than Arizona or political subdivision th" +
			    "ereof:";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(43, 134);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(490, 29);
			this.label8.TabIndex = 2;
			this.label8.Text = "located at:";
			// 
			// c6_text
			// 
			this.c6_text.Location = new System.Drawing.Point(43, 72);
			this.c6_text.Multiline = true;
			this.c6_text.Name = "c6_text";
			this.c6_text.Size = new System.Drawing.Size(629, 31);
			this.c6_text.TabIndex = 0;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(43, 41);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(586, 29);
			this.label7.TabIndex = 0;
			this.label7.Text = "The partnership books are in care of:";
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
			this.lstMember.Size = new System.Drawing.Size(416, 130);
			this.lstMember.TabIndex = 6;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(245, 193);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(267, 29);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(224, 111);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(309, 31);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 165 (club return overview)";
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
			this.HlpButton.TabIndex = 8;
			this.HlpButton.Text = "Help";
			this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
			// 
			// c7_street
			// 
			this.c7_street.Location = new System.Drawing.Point(308, 166);
			this.c7_street.Name = "c7_street";
			this.c7_street.Size = new System.Drawing.Size(364, 26);
			this.c7_street.TabIndex = 1;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(39, 172);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(236, 20);
			this.label12.TabIndex = 8;
			this.label12.Text = "Number and street or PO Box:";
			// 
			// c7_city
			// 
			this.c7_city.Location = new System.Drawing.Point(88, 208);
			this.c7_city.Name = "c7_city";
			this.c7_city.Size = new System.Drawing.Size(209, 26);
			this.c7_city.TabIndex = 2;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(39, 214);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(43, 20);
			this.label17.TabIndex = 10;
			this.label17.Text = "City:";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(325, 215);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(53, 20);
			this.label18.TabIndex = 12;
			this.label18.Text = "State:";
			// 
			// c7_state
			// 
			this.c7_state.Location = new System.Drawing.Point(389, 209);
			this.c7_state.Name = "c7_state";
			this.c7_state.Size = new System.Drawing.Size(50, 26);
			this.c7_state.TabIndex = 3;
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(484, 214);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(80, 20);
			this.label19.TabIndex = 14;
			this.label19.Text = "Zip Code:";
			// 
			// c7_zip
			// 
			this.c7_zip.Location = new System.Drawing.Point(567, 208);
			this.c7_zip.Name = "c7_zip";
			this.c7_zip.Size = new System.Drawing.Size(105, 26);
			this.c7_zip.TabIndex = 4;
			// 
			// StateAZ
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.ClientSize = new System.Drawing.Size(1444, 783);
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
			this.Name = "StateAZ";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Arizona Tax Printer 2012";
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
		#endregion

		/// <summary>
		/// Returns false, and the wizard should not be shown, when activation fails or earnings
		/// distribution does not complete. The short-year flag must be set before LoadK1Members,
		/// because it shifts that query's date range.
		/// </summary>
		public bool PreLaunch( JalmeTro.ClubAccounting.Desktop.ClubManager _clubManager )
		{
			// Adding the manager to components ties its lifetime to this form.
			components.Add( clubManager = _clubManager );
            // Whichever club is current on the manager is used. The launcher's club picker runs
            // before this.
            club = clubManager.CurrentClub;
			
			// This runs before the activation check, so the conversion still happens when
			// PreLaunch returns false.
			club.ConvertNoncommnIncomeToDividends(2012);
			
			// A false result here means the launcher skips Application.Run, so the form is never
			// shown.
			if( !ActivateProduct( club ) )
			{
				return false;
			}

			// The user's choice from the dialog is stored, so the warning can stay off on later
			// runs. It is never shown when the PDF generator is not a draft.
			bool showDraftWarning = club.GetNodeBool( Config.RegistryKey, "az_ShowDraftWarning", true );

			if (!JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator.IsDraftAZ)
			{
				showDraftWarning = false;
			}

			if( showDraftWarning )
			{
				using( DraftWarning warning = new DraftWarning() )
				{
					warning.ShowDialog( this );
					// The dialog's own setting replaces the stored flag, so the user can turn the
					// warning off.
					showDraftWarning = warning.ShowDraftWarning;
				}
			}

			// Written on every run. When the generator is not a draft, the forced false value is
			// what gets saved.
			club.SetNode( Config.RegistryKey, "az_ShowDraftWarning", showDraftWarning );

			// warn the user that they should do year end tasks manually before running their taxes to close the books for the year
			System.Windows.Forms.MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
 
			// With TaxYear 2012 the question offers a 2013 final return on 2012 forms; answering
			// Yes sets the short-year flag.
			if( ReportTaxPrinter2012.ClubDissolvedNextYear( club ) )
			{
				calculateShortYearReturn = System.Windows.Forms.MessageBox.Show( "Your club has been dissolved in " + (Config.TaxYear + 1).ToString( "d" ) +
					".  Would you like to use this software to calculate a " + (Config.TaxYear + 1).ToString( "d" ) +
					" final return using " + Config.TaxYear.ToString( "d" ) + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " +
					Config.TaxYear.ToString( "d" ) + " return.", "Short-year final return", System.Windows.Forms.MessageBoxButtons.YesNo ) == DialogResult.Yes;
			}

			// Earnings are distributed only for a regular-year return; a short-year return skips
			// this step.
			if( !calculateShortYearReturn )
			{
				// If distribution does not complete, PreLaunch returns false and no form opens.
				using( Desktop.DistributeEarnings distributeEarnings = new Desktop.DistributeEarnings( club, Config.TaxYear ) )
				{
					if( !distributeEarnings.Distribute() )
					{
						return false;
					}
				}
			}

			// Fills the controls with saved answers before the form is first shown.
			LoadSchBSettings();
			
			// Must follow the short-year question, because the flag is read inside the query
			// parameters.
			LoadK1Members();

			// The full member list is reduced to those whose ID was loaded into memberID, so the
			// residents dialog offers only K-1 members.
			ArrayList members = club.loadAllMembers();

			// Iterates backwards so Remove does not shift unvisited items. This keeps only members
			// with a distribution in the period.
			for (int i=members.Count-1; i>=0;i-- )
			{
				Member m = (Member)members[i];
				if (!memberID.Contains( m.ID ))
					members.Remove(m);
			}

			// select residents
			using( SelectResidents dialog = new SelectResidents( members, "AZ" ) )
			{
				// If the dialog is cancelled, residents stays as the empty table created at
				// construction.
				if( dialog.ShowDialog() == DialogResult.OK )
				{
					// The resident table from the dialog is kept for the report calculation at
					// Finish.
					residents = dialog.residents;
				}
			}

			// True makes the launcher run this form.
			return true;
		}


		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			// Closing ends Application.Run in the launcher without saving any answers.
			Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			// Clicks past step 4 cannot occur, because Next is disabled there and the setter
			// clamps anyway.
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Answers are saved before the calculation, so they persist even if a later step
			// fails.
			SaveSchBSettings();

			// The short-year flag also goes to the report calculation, matching the dates used for
			// the member list.
			ReportTaxPrinter2012			c_165		= new ReportTaxPrinter2012( club, calculateShortYearReturn );
			ReportTaxPrinter2012.C165AZ		c_165_AZ	= new ReportTaxPrinter2012.C165AZ();
			// Replaced by the out argument of CalculateReportAZ; the initial list is not used.
			ArrayList						c_165_k1_AZ	= new ArrayList();

			// calculate report
			c_165.CalculateReportAZ(
				club.Name, club.EIN, street.Text, city.Text, "", zip.Text,
				startDate.Value, c1.Checked, c2_text.Text, c3_text.Text, c4.Checked,
				c5_text.Text, c6.Checked, c6_text.Text, c7_street.Text, c7_city.Text,
				c7_state.Text, c7_zip.Text, c8_text.Text, c9_text.Text, chbAmended.Checked,
				new Hashtable(), residents, out c_165_AZ, out c_165_k1_AZ );

			// generate PDF files
			JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator generator =
				new JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator(club);

			// The whole PDF is built in memory, then written to disk in one call.
			java.io.ByteArrayOutputStream outputStream = new java.io.ByteArrayOutputStream();

			ArrayList selectedMembers = new ArrayList();

			// memberID and lstMember are filled in the same loop, so a list index is also an index
			// into memberID.
			foreach( int i in lstMember.SelectedIndices )
			{
				// Indices come from lstMember and are converted to member IDs, because the K-1
				// entries carry IDs.
				selectedMembers.Add( (int)memberID[i] );
			}

			// pick out only selected k1 members
			for( int i = c_165_k1_AZ.Count - 1; i >= 0; i-- )
			{
				// Entries are never removed, only flagged. For example, with selected IDs {5, 9},
				// an entry with memId 7 gets print = false.
				ReportTaxPrinter2012.C165K1_AZ k1 = (ReportTaxPrinter2012.C165K1_AZ)c_165_k1_AZ[i];

				bool found = false;

				foreach( int id in selectedMembers )
				{
					if( k1.memId == id )
					{
						found = true;
						break;
					}
				}

				k1.print = found;
			}

			// Passing null leaves the Form 165 overview out of the PDF.
			generator.GenerateAZ( chbSchK.Checked ? c_165_AZ : null, c_165_k1_AZ, ref outputStream );

			// A relative name writes into the current working directory and overwrites any earlier
			// output.
			const string fileName = "final_az.pdf";
			// A relative name writes into the current working directory and replaces any earlier
			// file of that name.
			java.io.FileOutputStream fileOutputStream = new java.io.FileOutputStream( fileName );
			fileOutputStream.write( outputStream.toByteArray() );
			fileOutputStream.flush();
			fileOutputStream.close();

			// Opens the PDF with its associated program and blocks this window until that program
			// exits.
			Process process = System.Diagnostics.Process.Start( fileName );
			// Process.Start returns null when it starts no new process, for example when an
			// already running program handles the file; then there is nothing to wait for.
			if( process != null )
			{
				process.WaitForExit();
			}
		}

		// save and load settings

		private void SaveSchBSettings()
		{
			// Keys here must match those in LoadSchBSettings. A new field needs a SetNode here and
			// a GetNode there.
			club.SetNode( Config.RegistryKey, "az_street", street.Text );
			club.SetNode( Config.RegistryKey, "az_city", city.Text );
			club.SetNode( Config.RegistryKey, "az_zip", zip.Text );
			// Only the date part is saved; the time of day is dropped.
			club.SetNode( Config.RegistryKey, "az_startDate", startDate.Value.ToShortDateString() );
			club.SetNode( Config.RegistryKey, "az_amended", chbAmended.Checked );
			club.SetNode( Config.RegistryKey, "az_c1", c1.Checked );
			club.SetNode( Config.RegistryKey, "az_c2_text", c2_text.Text );
			club.SetNode( Config.RegistryKey, "az_c3_text", c3_text.Text );
			club.SetNode( Config.RegistryKey, "az_c4", c4.Checked );
			club.SetNode( Config.RegistryKey, "az_c5_text", c5_text.Text );
			club.SetNode( Config.RegistryKey, "az_c6", c6.Checked );
			club.SetNode( Config.RegistryKey, "az_c6_text", c6_text.Text );
			club.SetNode( Config.RegistryKey, "az_c7_street", c7_street.Text );
			club.SetNode( Config.RegistryKey, "az_c7_city", c7_city.Text );
			club.SetNode( Config.RegistryKey, "az_c7_state", c7_state.Text );
			club.SetNode( Config.RegistryKey, "az_c7_zip", c7_zip.Text );
			club.SetNode( Config.RegistryKey, "az_c8_text", c8_text.Text );
			club.SetNode( Config.RegistryKey, "az_c9_text", c9_text.Text );
		}

		/// <summary>
		/// Each GetNode call falls back to the control's current value, so a missing key keeps the
		/// computed default.
		/// </summary>
		private void LoadSchBSettings()
		{
			// The default start date is the club's first transaction date, or January 1 of the
			// current year if that lookup fails. A saved value replaces either default.
			DateTime start = DateTime.Now;

			// FirstTransactionDate fills start by reference and reports success through its return
			// value.
			if( AccountingBusinessLogic.FirstTransactionDate( club, 0, 0, true, ref start ) )
			{
				startDate.Value = start;
			}
			else
			{
				startDate.Value = new DateTime( DateTime.Now.Year, 1, 1 );
			}

            street.Text = club.GetNodeString( Config.RegistryKey, "az_street", street.Text );
            city.Text   = club.GetNodeString( Config.RegistryKey, "az_city", city.Text );
            zip.Text    = club.GetNodeString( Config.RegistryKey, "az_zip", zip.Text );
            // A saved start date takes priority over the first-transaction date set just above.
            startDate.Value = club.GetNodeDateTime( Config.RegistryKey, "az_startDate", startDate.Value );
            chbAmended.Checked  = club.GetNodeBool( Config.RegistryKey, "az_amended", chbAmended.Checked );
            c2_text.Text        = club.GetNodeString( Config.RegistryKey, "az_c2_text", c2_text.Text );
            c3_text.Text        = club.GetNodeString( Config.RegistryKey, "az_c3_text", c3_text.Text );
            c1.Checked          = club.GetNodeBool( Config.RegistryKey, "az_c1", c1.Checked );
            c4.Checked          = club.GetNodeBool( Config.RegistryKey, "az_c4", c4.Checked );
            c5_text.Text        = club.GetNodeString( Config.RegistryKey, "az_c5_text", c5_text.Text );
            c6.Checked          = club.GetNodeBool( Config.RegistryKey, "az_c6", c6.Checked );
            c6_text.Text        = club.GetNodeString( Config.RegistryKey, "az_c6_text", c6_text.Text );
            c7_street.Text      = club.GetNodeString( Config.RegistryKey, "az_c7_street", c7_street.Text );
            c7_city.Text        = club.GetNodeString( Config.RegistryKey, "az_c7_city", c7_city.Text );
            c7_state.Text       = club.GetNodeString( Config.RegistryKey, "az_c7_state", c7_state.Text );
            c7_zip.Text         = club.GetNodeString( Config.RegistryKey, "az_c7_zip", c7_zip.Text );
            c8_text.Text        = club.GetNodeString( Config.RegistryKey, "az_c8_text", c8_text.Text );
            c9_text.Text        = club.GetNodeString( Config.RegistryKey, "az_c9_text", c9_text.Text );
		}

		private void LoadK1Members()
		{
			// Joins distributions to member profiles. DISTINCT collapses repeated distributions
			// for a member into one row, and the order by last then first name becomes the list
			// order.
			System.Data.IDbCommand cmd = club.DB.Cmd( " SELECT DISTINCT cdm_member     as MemberID," +
				"                  dmp_tax_id     as SSN," +
				"                  dmp_first_name as FirstName," +
				"                  dmp_last_name  as LastName" +
				" FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " +
				club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club)" +
				" AND (D.cdm_member = MP.dmp_member)" +
				"  WHERE cdm_club=@club AND" +
				"        cdm_date>@start_date AND" +
				"        cdm_date<=@end_date" +
				"  ORDER BY dmp_last_name, dmp_first_name" );
			club.DB.Param( cmd, "@club", club.ID );
			// The start date is exclusive and the end date inclusive. With TaxYear 2012 this takes
			// dates after 2012-01-01 up to and including 2013-01-01; a short-year return moves
			// both bounds one year later.
			club.DB.Param( cmd, "@start_date", new DateTime( Config.TaxYear + ( calculateShortYearReturn ? 1 : 0 ), 1, 1 ) );
			club.DB.Param( cmd, "@end_date",   new DateTime( Config.TaxYear + 1 + ( calculateShortYearReturn ? 1 : 0 ), 1, 1 ) );

			// Only memberID is cleared. lstMember items are appended, so the two stay aligned only
			// while the list starts empty, as it does on the call from PreLaunch.
			memberID.Clear();
			using( System.Data.IDataReader r = cmd.ExecuteReader() )
			{
				while( r.Read() )
				{
					string ssn = r["SSN"].ToString();

					// An empty tax ID is shown as a placeholder text in the list only.
					if( ssn == "" ) ssn = "No Tax ID Entered";
					
					// The ID is added in the same iteration as its list line, which keeps the two
					// collections index-aligned.
					memberID.Add( (int)r["MemberID"] );

					// Each line reads "First Last | tax ID". The fixed-width Courier New font set
					// in the designer keeps the lines even.
					lstMember.Items.Add( r["FirstName"].ToString() + " " + r["LastName"].ToString() + " | " + ssn );
				}
			}

			// Every member starts selected.
			for( int i = 0; i < lstMember.Items.Count; i++ )
			{
				// Each SetSelected call raises SelectedIndexChanged and so runs setBlinker. During
				// PreLaunch the step is 1, so Finish is not touched.
				lstMember.SetSelected( i, true );
			}
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			// Clearing raises SelectedIndexChanged. On step 4 with the overview unchecked, this
			// makes the score 0 and disables Finish.
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			for( int i = 0; i < lstMember.Items.Count; i++ )
			{
				lstMember.SetSelected( i, true );
			}
		}

		/// <summary>
		/// Score: the overview counts 1, all members selected counts 2, and some members selected
		/// counts 1. A score of 3 is Complete. For example, the overview plus some members gives 2,
		/// which is Partial. With an empty member list the "all selected" test is true (0 == 0), so
		/// the overview alone gives Complete.
		/// </summary>
		private void setBlinker()
		{
			int value = 0;
			if ( this.chbSchK.Checked ) value++;
			// For example, with 3 members, all 3 selected and the overview unchecked, the score is
			// 2, which shows Partial.
			if ( this.lstMember.SelectedIndices.Count == this.lstMember.Items.Count ) value += 2;
			else if ( this.lstMember.SelectedIndices.Count > 0 ) value++;
			if ( value == 3 ) this.blinker.Text = "Complete";
			else if ( value > 0 ) this.blinker.Text = "Partial";
			else this.blinker.Text = "Empty";
			// Only the handlers on the step 4 controls call this. Entering step 4 through
			// CurrentStep enables Finish without checking the selection.
			if (this.CurrentStep == 4) FinishButton.Enabled = value > 0;
		}

		/// <summary>
		/// Shared by the overview checkbox and the member list, so either change recomputes the
		/// status and Finish.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			this.setBlinker();
		}

		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// The help page is opened by the system's default handler for the address.
			ProcessStartInfo s = new ProcessStartInfo( "http://www.taxhelp.example/taxes/2012_az.html" );
			Process.Start( s );
		}
	}
}
