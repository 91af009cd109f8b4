/*
 * A Windows Forms wizard that collects a club's Schedule B answers and produces its 2008
 * partnership return as a PDF. Main runs Start under an error service. Start allows a single
 * instance, builds the form and calls PreLaunch, which checks for updates, picks and activates a
 * club, distributes earnings, and loads saved answers and members. The message loop starts only
 * after all of that. The user moves through five stacked groups with CurrentStep. Finish saves the
 * answers, calculates the report, keeps only the K-1s of selected members, writes final.pdf and
 * opens it. The club, calculateShortYearReturn and the memberID/lstMember pairing are state shared
 * by PreLaunch, the load methods and Finish.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using JalmeTro.ClubAccounting.Desktop;

using JalmeTro.Data;
using JalmeTro.Util;
using JalmeTro.ClubAccounting.TaxPrinter2009;

using JalmeTro.AppServices;
using Microsoft.Win32;
using System.Windows.Forms.VisualStyles;

namespace JalmeTro.ClubAccounting.TaxPrinter2008
{
	/// <summary>
	/// Five-step wizard form. Answers are kept per club under RegistryKey through the club's node
	/// store, so each club reopens with its own last answers.
	/// </summary>
	public class TaxPrinterMain : System.Windows.Forms.Form
	{

		/// <summary>
		/// This one path serves four roles: the node-store key for each club's saved answers and
		/// draft-warning flag, the ClubManager's registry key, the activation registry path, and
		/// the parent of the Clubs subkey that holds serial numbers.
		/// </summary>
		private const string RegistryKey = @"SOFTWARE\JalmeTro\Club Accounting\TP2008";

		/// <summary>
		/// PreLaunch adds the ClubManager to this container, so Dispose releases the manager
		/// together with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ClubManager clubManager;
		/// <summary>
		/// Set only in PreLaunch. Every load, save and report call below reads it, so none of them
		/// may run before PreLaunch has chosen the club.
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
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox Group2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.GroupBox Group5;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.RadioButton c1_6;
		private System.Windows.Forms.RadioButton c1_5;
		private System.Windows.Forms.RadioButton c1_4;
		private System.Windows.Forms.RadioButton c1_3;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;

		/// <summary>
		/// Read and write this through CurrentStep only. Assigning the field directly skips the
		/// clamping and leaves group visibility and button states out of date.
		/// </summary>
		private int currentStep = 1;


		private System.Windows.Forms.TextBox TMPAddress;
		private System.Windows.Forms.TextBox TMPId;
		private System.Windows.Forms.TextBox TMPName;
		private System.Windows.Forms.CheckBox c4;
		private System.Windows.Forms.CheckBox c3;
		private System.Windows.Forms.CheckBox c2;
		private System.Windows.Forms.ComboBox IRSCenter;
		private System.Windows.Forms.Label c8;
		private System.Windows.Forms.CheckBox c7;
		private System.Windows.Forms.CheckBox c6;
		private System.Windows.Forms.CheckBox c9;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.CheckBox chbSchD;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.CheckBox c5;

		/// <summary>
		/// Filled only by LoadK1Members, which clears it first. FinishButton_Click reads it by
		/// list-box index to turn selections into member IDs.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		private System.Windows.Forms.TextBox TMPAddress2;
		private System.Windows.Forms.TextBox c1_other;
		private System.Windows.Forms.TextBox c9_country;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		/// <summary>
		/// setBlinker sets this status label to Complete, Partial or Empty.
		/// </summary>
		private System.Windows.Forms.Label blinker;
		/// <summary>
		/// Stays false unless the club was dissolved in the next year and the user answers Yes in
		/// PreLaunch. The report, both member queries and the captions read it afterwards.
		/// </summary>
		private bool calculateShortYearReturn;
		private Button btnHelp;
		private GroupBox Group4;
		private Label label11;
		private TextBox c8_number;
		private TextBox c10_number;
		private CheckBox c10;
		private TextBox c11_number;
		private Label c11;

		private Button ButtonQ2;
		/// <summary>
		/// Set once in PreLaunch and passed unchanged to CalculateReport.
		/// </summary>
		private double hurricane_donations = 0;
		
		#region Constructor


		public TaxPrinterMain()
		{
			// The container must exist before PreLaunch adds the ClubManager to it.
			components = new System.ComponentModel.Container();
			InitializeComponent();

			// The window is sized to one group plus margins. All groups are stacked at Group1's
			// position, so the designer layout that spreads them out is not what the user sees.
			this.Width = Group1.Width + Group1.Left * 2;
			// With the designer sizes, the width is 446 + 2×7 = 460 and the height is 319 + 2×7 +
			// 28 + 2×(333 − 326) + 30 = 405, where Group1.Bottom is 7 + 319 = 326.
			this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

			Group2.Top = Group3.Top = Group4.Top  = Group5.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group5.Left = Group1.Left;

			// Going through the property hides every group except Group1 and disables Back.
			// Without this call, all the stacked groups would stay visible at once.
			CurrentStep = 1;
		}



		/// <summary>
		/// Setting the step clamps it to 1–5 and then shows only that step's group. Back is
		/// disabled on step 1, and Next is disabled and Finish enabled on step 5.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return currentStep;
			}
			set
			{
				// The value is stored before it is clamped. On step 5, ++ stores 6 and then resets
				// it to 5, so Next and Back at the ends leave the step unchanged.
				currentStep = value;

				if (currentStep<1)
				{
					currentStep=1;
				}
				else if (currentStep>5)
				{
					currentStep=5;
				}

				// Everything is reset first, and the switch then turns on only what the current
				// step needs. Steps 2–4 keep these defaults, with Back and Next on and Finish off.
				Group1.Visible=Group2.Visible=Group3.Visible=Group4.Visible=Group5.Visible=false;
				BackButton.Enabled=NextButton.Enabled= true;
				FinishButton.Enabled=false;

				switch (currentStep)
				{
					//Club Information
					case 1:
						Group1.Visible=true;
						BackButton.Enabled=false;
						break;

					//Schedue B Data
					case 2:
						Group2.Visible=true;
						break;

					//Schedule K 8865 8805
					case 3:
						Group3.Visible=true;
						break;

					//IRS and International
					case 4:
						Group4.Visible=true;
						break;

					//K-1 Forms
					case 5:
						Group5.Visible=true;
						NextButton.Enabled=false;
						// Entering step 5 always enables Finish, whatever is selected. Only a
						// later checkbox or list change, through setBlinker, can turn it off.
						FinishButton.Enabled=true;
						break;
				}

			}
		}




		#endregion

		#region Dispose

		/// <summary>
		/// Disposing components also disposes the ClubManager that PreLaunch added.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{                
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// The designer spreads the five groups over a large client area. The constructor then
		/// stacks them at Group1 and shrinks the window. Both form checkboxes and the member list
		/// share the CheckedChanged handler.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaxPrinterMain));
            this.Group1 = new System.Windows.Forms.GroupBox();
            this.startDate = new System.Windows.Forms.DateTimePicker();
            this.c1_other = new System.Windows.Forms.TextBox();
            this.c1_6 = new System.Windows.Forms.RadioButton();
            this.c1_5 = new System.Windows.Forms.RadioButton();
            this.c1_4 = new System.Windows.Forms.RadioButton();
            this.c1_3 = new System.Windows.Forms.RadioButton();
            this.c1_2 = new System.Windows.Forms.RadioButton();
            this.c1_1 = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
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
            this.ButtonQ2 = new System.Windows.Forms.Button();
            this.TMPAddress2 = new System.Windows.Forms.TextBox();
            this.TMPAddress = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.TMPId = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.TMPName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.c3 = new System.Windows.Forms.CheckBox();
            this.c2 = new System.Windows.Forms.CheckBox();
            this.c4 = new System.Windows.Forms.CheckBox();
            this.Group3 = new System.Windows.Forms.GroupBox();
            this.c8_number = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.c5 = new System.Windows.Forms.CheckBox();
            this.c7 = new System.Windows.Forms.CheckBox();
            this.c8 = new System.Windows.Forms.Label();
            this.c6 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.IRSCenter = new System.Windows.Forms.ComboBox();
            this.c9_country = new System.Windows.Forms.TextBox();
            this.c9 = new System.Windows.Forms.CheckBox();
            this.Group5 = new System.Windows.Forms.GroupBox();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.ClearAllButton = new System.Windows.Forms.Button();
            this.lstMember = new System.Windows.Forms.ListBox();
            this.label16 = new System.Windows.Forms.Label();
            this.chbSchD = new System.Windows.Forms.CheckBox();
            this.chbSchK = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.blinker = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.Group4 = new System.Windows.Forms.GroupBox();
            this.c11_number = new System.Windows.Forms.TextBox();
            this.c11 = new System.Windows.Forms.Label();
            this.c10_number = new System.Windows.Forms.TextBox();
            this.c10 = new System.Windows.Forms.CheckBox();
            this.Group1.SuspendLayout();
            this.Group2.SuspendLayout();
            this.Group3.SuspendLayout();
            this.Group5.SuspendLayout();
            this.Group4.SuspendLayout();
            this.SuspendLayout();
            // 
            // Group1
            // 
            this.Group1.Controls.Add(this.startDate);
            this.Group1.Controls.Add(this.c1_other);
            this.Group1.Controls.Add(this.c1_6);
            this.Group1.Controls.Add(this.c1_5);
            this.Group1.Controls.Add(this.c1_4);
            this.Group1.Controls.Add(this.c1_3);
            this.Group1.Controls.Add(this.c1_2);
            this.Group1.Controls.Add(this.c1_1);
            this.Group1.Controls.Add(this.label6);
            this.Group1.Controls.Add(this.label5);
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
            // startDate
            // 
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(33, 125);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(167, 20);
            this.startDate.TabIndex = 17;
            this.startDate.Value = new System.DateTime(2008, 7, 29, 0, 0, 0, 0);
            // 
            // c1_other
            // 
            this.c1_other.Location = new System.Drawing.Point(107, 293);
            this.c1_other.Name = "c1_other";
            this.c1_other.Size = new System.Drawing.Size(206, 20);
            this.c1_other.TabIndex = 16;
            // 
            // c1_6
            // 
            this.c1_6.Location = new System.Drawing.Point(47, 294);
            this.c1_6.Name = "c1_6";
            this.c1_6.Size = new System.Drawing.Size(60, 15);
            this.c1_6.TabIndex = 15;
            this.c1_6.Text = "Other";
            // 
            // c1_5
            // 
            this.c1_5.Location = new System.Drawing.Point(47, 277);
            this.c1_5.Name = "c1_5";
            this.c1_5.Size = new System.Drawing.Size(173, 15);
            this.c1_5.TabIndex = 14;
            this.c1_5.Text = "Foreign Partnership";
            // 
            // c1_4
            // 
            this.c1_4.Location = new System.Drawing.Point(47, 263);
            this.c1_4.Name = "c1_4";
            this.c1_4.Size = new System.Drawing.Size(220, 14);
            this.c1_4.TabIndex = 13;
            this.c1_4.Text = "Domestic Limited Liability Partnership";
            // 
            // c1_3
            // 
            this.c1_3.Location = new System.Drawing.Point(47, 248);
            this.c1_3.Name = "c1_3";
            this.c1_3.Size = new System.Drawing.Size(206, 15);
            this.c1_3.TabIndex = 12;
            this.c1_3.Text = "Domestic Limited Liability Company";
            // 
            // c1_2
            // 
            this.c1_2.Location = new System.Drawing.Point(47, 233);
            this.c1_2.Name = "c1_2";
            this.c1_2.Size = new System.Drawing.Size(206, 15);
            this.c1_2.TabIndex = 11;
            this.c1_2.Text = "Domestic Limited Partnership";
            // 
            // c1_1
            // 
            this.c1_1.Location = new System.Drawing.Point(47, 218);
            this.c1_1.Name = "c1_1";
            this.c1_1.Size = new System.Drawing.Size(193, 15);
            this.c1_1.TabIndex = 10;
            this.c1_1.Text = "Domestic General Partnership";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(20, 201);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(247, 15);
            this.label6.TabIndex = 9;
            this.label6.Text = "1. Type of partnership:";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label5.Location = new System.Drawing.Point(20, 180);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(127, 14);
            this.label5.TabIndex = 8;
            this.label5.Text = "Schedule B data:";
            // 
            // chbAmended
            // 
            this.chbAmended.Location = new System.Drawing.Point(20, 153);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(293, 20);
            this.chbAmended.TabIndex = 7;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(20, 111);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(227, 14);
            this.label4.TabIndex = 5;
            this.label4.Text = "Date business started:";
            // 
            // city
            // 
            this.city.Location = new System.Drawing.Point(33, 90);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(320, 20);
            this.city.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(20, 76);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(227, 14);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town, state and ZIP code:";
            // 
            // street
            // 
            this.street.Location = new System.Drawing.Point(33, 55);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(320, 20);
            this.street.TabIndex = 2;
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
            this.Group2.Controls.Add(this.ButtonQ2);
            this.Group2.Controls.Add(this.TMPAddress2);
            this.Group2.Controls.Add(this.TMPAddress);
            this.Group2.Controls.Add(this.label10);
            this.Group2.Controls.Add(this.TMPId);
            this.Group2.Controls.Add(this.label9);
            this.Group2.Controls.Add(this.TMPName);
            this.Group2.Controls.Add(this.label8);
            this.Group2.Controls.Add(this.label7);
            this.Group2.Controls.Add(this.c3);
            this.Group2.Controls.Add(this.c2);
            this.Group2.Location = new System.Drawing.Point(467, 7);
            this.Group2.Name = "Group2";
            this.Group2.Size = new System.Drawing.Size(446, 319);
            this.Group2.TabIndex = 5;
            this.Group2.TabStop = false;
            // 
            // ButtonQ2
            // 
            this.ButtonQ2.Location = new System.Drawing.Point(264, 49);
            this.ButtonQ2.Name = "ButtonQ2";
            this.ButtonQ2.Size = new System.Drawing.Size(96, 25);
            this.ButtonQ2.TabIndex = 11;
            this.ButtonQ2.Text = "Tell me more";
            this.ButtonQ2.UseVisualStyleBackColor = true;
            this.ButtonQ2.Click += new System.EventHandler(this.ButtonQ2_Click);
            // 
            // TMPAddress2
            // 
            this.TMPAddress2.Location = new System.Drawing.Point(215, 291);
            this.TMPAddress2.Name = "TMPAddress2";
            this.TMPAddress2.Size = new System.Drawing.Size(187, 20);
            this.TMPAddress2.TabIndex = 10;
            // 
            // TMPAddress
            // 
            this.TMPAddress.Location = new System.Drawing.Point(215, 270);
            this.TMPAddress.Name = "TMPAddress";
            this.TMPAddress.Size = new System.Drawing.Size(187, 20);
            this.TMPAddress.TabIndex = 9;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(42, 270);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(166, 14);
            this.label10.TabIndex = 8;
            this.label10.Text = "Address of designated TMP:";
            // 
            // TMPId
            // 
            this.TMPId.Location = new System.Drawing.Point(215, 250);
            this.TMPId.Name = "TMPId";
            this.TMPId.Size = new System.Drawing.Size(187, 20);
            this.TMPId.TabIndex = 7;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(42, 250);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(166, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Identifying number of TMP:";
            // 
            // TMPName
            // 
            this.TMPName.Location = new System.Drawing.Point(215, 229);
            this.TMPName.Name = "TMPName";
            this.TMPName.Size = new System.Drawing.Size(187, 20);
            this.TMPName.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(42, 229);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(166, 14);
            this.label8.TabIndex = 4;
            this.label8.Text = "Name of designated TMP:";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(42, 133);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(400, 86);
            this.label7.TabIndex = 3;
            this.label7.Text = resources.GetString("label7.Text");
            // 
            // c3
            // 
            this.c3.Location = new System.Drawing.Point(20, 76);
            this.c3.Name = "c3";
            this.c3.Size = new System.Drawing.Size(413, 55);
            this.c3.TabIndex = 1;
            this.c3.Text = resources.GetString("c3.Text");
            // 
            // c2
            // 
            this.c2.Location = new System.Drawing.Point(20, 14);
            this.c2.Name = "c2";
            this.c2.Size = new System.Drawing.Size(413, 41);
            this.c2.TabIndex = 0;
            this.c2.Text = "2. Did any individual or estate own, directly or indirectly, an interest of 50% or" +
                " more in the profit, loss, or capital of the partnership?";
            // 
            // c4
            // 
            this.c4.Location = new System.Drawing.Point(20, 9);
            this.c4.Name = "c4";
            this.c4.Size = new System.Drawing.Size(413, 26);
            this.c4.TabIndex = 2;
            this.c4.Text = "4. Is this partnership a publicly traded partnership as defined in section 469?";
            // 
            // Group3
            // 
            this.Group3.Controls.Add(this.c8_number);
            this.Group3.Controls.Add(this.label11);
            this.Group3.Controls.Add(this.c5);
            this.Group3.Controls.Add(this.c7);
            this.Group3.Controls.Add(this.c8);
            this.Group3.Controls.Add(this.c6);
            this.Group3.Controls.Add(this.c4);
            this.Group3.Location = new System.Drawing.Point(7, 366);
            this.Group3.Name = "Group3";
            this.Group3.Size = new System.Drawing.Size(446, 319);
            this.Group3.TabIndex = 6;
            this.Group3.TabStop = false;
            // 
            // c8_number
            // 
            this.c8_number.Location = new System.Drawing.Point(33, 289);
            this.c8_number.Name = "c8_number";
            this.c8_number.Size = new System.Drawing.Size(98, 20);
            this.c8_number.TabIndex = 14;
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(31, 60);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(400, 92);
            this.label11.TabIndex = 13;
            this.label11.Text = resources.GetString("label11.Text");
            // 
            // c5
            // 
            this.c5.Location = new System.Drawing.Point(20, 36);
            this.c5.Name = "c5";
            this.c5.Size = new System.Drawing.Size(413, 21);
            this.c5.TabIndex = 12;
            this.c5.Text = "5. Does the partnership satisfy all four of the following conditions?";
            // 
            // c7
            // 
            this.c7.Location = new System.Drawing.Point(20, 208);
            this.c7.Name = "c7";
            this.c7.Size = new System.Drawing.Size(420, 34);
            this.c7.TabIndex = 1;
            this.c7.Text = "7. At any time during the tax year, did the partnership distribute to any partner" +
                " a tenancy-in-common or other undivided interest in partnership property?";
            // 
            // c8
            // 
            this.c8.Location = new System.Drawing.Point(35, 244);
            this.c8.Name = "c8";
            this.c8.Size = new System.Drawing.Size(407, 49);
            this.c8.TabIndex = 4;
            this.c8.Text = "8. If the partnership is required to file Form 8858, Information Return of U.S. P" +
                "ersons With Respect To Foreign Disregarded Entities, enter the number of Forms 8" +
                "858 attached:";
            // 
            // c6
            // 
            this.c6.Location = new System.Drawing.Point(20, 154);
            this.c6.Name = "c6";
            this.c6.Size = new System.Drawing.Size(420, 49);
            this.c6.TabIndex = 0;
            this.c6.Text = "6. During the tax year, did the partnership have any debt that was cancelled, was" +
                " forgiven, or had the terms modified so as to reduce the principal amount of the" +
                " debt?";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(279, 252);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(107, 20);
            this.button1.TabIndex = 8;
            this.button1.Text = "Where do I file?";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(35, 252);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(109, 20);
            this.label12.TabIndex = 7;
            this.label12.Text = "12. IRS Center";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IRSCenter
            // 
            this.IRSCenter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IRSCenter.Items.AddRange(new object[] {
            "Cincinnati, OH",
            "Ogden, UT",
            "Philadelphia, PA"});
            this.IRSCenter.Location = new System.Drawing.Point(145, 253);
            this.IRSCenter.Name = "IRSCenter";
            this.IRSCenter.Size = new System.Drawing.Size(119, 21);
            this.IRSCenter.TabIndex = 6;
            // 
            // c9_country
            // 
            this.c9_country.Location = new System.Drawing.Point(33, 74);
            this.c9_country.Name = "c9_country";
            this.c9_country.Size = new System.Drawing.Size(194, 20);
            this.c9_country.TabIndex = 3;
            // 
            // c9
            // 
            this.c9.Location = new System.Drawing.Point(17, 11);
            this.c9.Name = "c9";
            this.c9.Size = new System.Drawing.Size(420, 60);
            this.c9.TabIndex = 2;
            this.c9.Text = resources.GetString("c9.Text");
            // 
            // Group5
            // 
            this.Group5.Controls.Add(this.SelectAllButton);
            this.Group5.Controls.Add(this.ClearAllButton);
            this.Group5.Controls.Add(this.lstMember);
            this.Group5.Controls.Add(this.label16);
            this.Group5.Controls.Add(this.chbSchD);
            this.Group5.Controls.Add(this.chbSchK);
            this.Group5.Controls.Add(this.label15);
            this.Group5.Controls.Add(this.blinker);
            this.Group5.Controls.Add(this.label13);
            this.Group5.Location = new System.Drawing.Point(467, 333);
            this.Group5.Name = "Group5";
            this.Group5.Size = new System.Drawing.Size(446, 319);
            this.Group5.TabIndex = 7;
            this.Group5.TabStop = false;
            this.Group5.Enter += new System.EventHandler(this.Group5_Enter);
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
            this.lstMember.Size = new System.Drawing.Size(260, 76);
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
            // chbSchD
            // 
            this.chbSchD.Checked = true;
            this.chbSchD.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchD.Location = new System.Drawing.Point(140, 104);
            this.chbSchD.Name = "chbSchD";
            this.chbSchD.Size = new System.Drawing.Size(180, 21);
            this.chbSchD.TabIndex = 4;
            this.chbSchD.Text = "Schedule D (club gains/losses)";
            this.chbSchD.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Location = new System.Drawing.Point(140, 76);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(193, 21);
            this.chbSchK.TabIndex = 3;
            this.chbSchK.Text = "Form 1065 (club return overview)";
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
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(8, 333);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(74, 28);
            this.btnHelp.TabIndex = 8;
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // Group4
            // 
            this.Group4.Controls.Add(this.c11_number);
            this.Group4.Controls.Add(this.c11);
            this.Group4.Controls.Add(this.c10_number);
            this.Group4.Controls.Add(this.c10);
            this.Group4.Controls.Add(this.c9);
            this.Group4.Controls.Add(this.c9_country);
            this.Group4.Controls.Add(this.button1);
            this.Group4.Controls.Add(this.label12);
            this.Group4.Controls.Add(this.IRSCenter);
            this.Group4.Location = new System.Drawing.Point(931, 10);
            this.Group4.Name = "Group4";
            this.Group4.Size = new System.Drawing.Size(451, 316);
            this.Group4.TabIndex = 9;
            this.Group4.TabStop = false;
            // 
            // c11_number
            // 
            this.c11_number.Location = new System.Drawing.Point(33, 215);
            this.c11_number.Name = "c11_number";
            this.c11_number.Size = new System.Drawing.Size(98, 20);
            this.c11_number.TabIndex = 18;
            // 
            // c11
            // 
            this.c11.Location = new System.Drawing.Point(34, 179);
            this.c11.Name = "c11";
            this.c11.Size = new System.Drawing.Size(409, 39);
            this.c11.TabIndex = 17;
            this.c11.Text = "11.  Enter the number of Forms 8865, Return of U.S. Persons With Respect to Certai" +
    "n Foreign Partnerships, attached to this return:";
            // 
            // c10_number
            // 
            this.c10_number.Location = new System.Drawing.Point(33, 152);
            this.c10_number.Name = "c10_number";
            this.c10_number.Size = new System.Drawing.Size(98, 20);
            this.c10_number.TabIndex = 16;
            // 
            // c10
            // 
            this.c10.Location = new System.Drawing.Point(17, 98);
            this.c10.Name = "c10";
            this.c10.Size = new System.Drawing.Size(420, 48);
            this.c10.TabIndex = 15;
            this.c10.Text = "10.  Does the partnership have any foreign partners? If “Yes,” enter the number of" +
    " Forms 8805, Foreign Partner’s Information Statement of Section 1446 Withholdin" +
    "g Tax, filed for this partnership:";
            // 
            // TaxPrinterMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1655, 804);
            this.ControlBox = false;
            this.Controls.Add(this.Group4);
            this.Controls.Add(this.Group5);
            this.Controls.Add(this.Group2);
            this.Controls.Add(this.QuitButton);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.FinishButton);
            this.Controls.Add(this.NextButton);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(this.Group1);
            this.Controls.Add(this.Group3);
            this.Name = "TaxPrinterMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tax Printer 2008";
            this.Group1.ResumeLayout(false);
            this.Group1.PerformLayout();
            this.Group2.ResumeLayout(false);
            this.Group2.PerformLayout();
            this.Group3.ResumeLayout(false);
            this.Group3.PerformLayout();
            this.Group5.ResumeLayout(false);
            this.Group4.ResumeLayout(false);
            this.Group4.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#region Pre-launch

		/// <summary>
		/// Returns true only when the update result is Downloaded, and in that case first shows a
		/// dialog saying the patches are ready.
		/// </summary>
		private bool DownloadUpdates()
		{
			TP2008Update update = new TP2008Update();
			// Downloads go to a patches folder inside a folder named after the application title,
			// under the user's local application data folder.
			update.DownloadFolder = Path.Combine( 
				Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), JalmeTro.Util.AppInfo.Title ),
				"patches" );
			update.ClearDownloadFolder();

			using( UpdateCheckDialog dialog = new UpdateCheckDialog( update, true, true ) )
			{
				dialog.ShowDialog( this );
				// ShowDialog is modal, so DialogResult is already set once it returns. The loop
				// only waits if it was still None.
				while( dialog != null && dialog.DialogResult == DialogResult.None )
				{
					System.Threading.Thread.Sleep( 500 );
				}
			}

			if ( update.Result == UpdateResult.Downloaded )
			{
				string msg = "Updates were downloaded successfully and are ready to be installed.";
				using( UpdateDownloadDialog dialog = new UpdateDownloadDialog( update, true, msg ) )
				{
					dialog.ShowDialog( this );
				}
			}
	
			return update.Result == UpdateResult.Downloaded;
		}

		/// <summary>
		/// Runs once before the form is shown, and any false return stops startup. The order
		/// matters: the club is chosen before activation, distribution and loading, because each of
		/// those steps uses it.
		/// </summary>
		private bool PreLaunch()
		{
			// Startup stops when updates were downloaded, so the patches can be installed before
			// any return is built.
			if ( DownloadUpdates() ) return false;

			// Adding the manager to components ties its lifetime to the form.
			components.Add( clubManager = new ClubManager());
			clubManager.RegistryKey = RegistryKey;

			// Both manager settings are made before Clubs is first read below.
			clubManager.UseSnapshotDatabase = true;

			// With no clubs there is nothing to report on. With more than one, the user must pick
			// a club, and Cancel ends startup.
			if ( clubManager.Clubs.Count == 0 )
			{
				MessageBox.Show("No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3 installed and there \n\ris at least one club created in it.","Unable to read data.");
				return false;
			}

			if ( clubManager.Clubs.Count > 1 )
			{
				using( SelectClubDialog dialog = new SelectClubDialog(clubManager) )
				{
					if ( dialog.ShowDialog() == DialogResult.Cancel ) return false;
				}
			}

            

			// CurrentClub is read after the selection dialog, so it reflects the user's choice.
			club = clubManager.CurrentClub; 
			

			//*** non common income as dividends
			club.ConvertNoncommnIncomeToDividends(2008);

			// Activation is kept per club, so it can run only after the club is known.
			if (!ActivateProduct(club))
			{
				return false;
			}

			bool ShowDraftWarning = club.GetNodeBool(RegistryKey, "ShowDraftWarning", true);
            // The stored preference is read, then overridden. The draft warning is therefore never
            // shown, and false is written back further down.
            ShowDraftWarning = false;

			if ( ShowDraftWarning )
			{
				using( DraftWarning dialog = new DraftWarning() )
				{
					dialog.ShowDialog( this );

					ShowDraftWarning = dialog.ShowDraftWarning;
				}
			}

			// This reminder appears on every startup, whatever the draft-warning setting.
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
            
			club.SetNode(RegistryKey, "ShowDraftWarning", ShowDraftWarning);

			// A club dissolved in the following year may file a final return for that year on
			// these forms. Answering Yes switches the report, the member query years and the
			// window captions to the next year.
			if ( ReportTaxPrinter2008.ClubDissolvedNextYear( club ) )
			{
				// Only the Yes button sets the flag. No keeps a regular 2008 return.
				calculateShortYearReturn = (MessageBox.Show(
					"Your club has been dissolved in " + (2008 + 1) + ".  " + 
					"Would you like to use this software to calculate a " + (2008 + 1) + " final return using 2008 tax forms?  " + 
					"\n\r" + 
					"\n\rClick 'No' if you need to calculate a 2008 return.", 
					"Short-year final return", 
					MessageBoxButtons.YesNo ) == DialogResult.Yes);
			}

			// Earnings are distributed only for a regular-year return. If distribution fails or is
			// abandoned, startup stops.
			if ( !calculateShortYearReturn )
			{
				using( DistributeEarnings dist = new DistributeEarnings(club, 2008) )
				{
					if ( !dist.Distribute() )
					{
						return false;
					}
				}
			}
			else
			{
				// For a short-year return, every "2008" in the captions that mention the year is
				// replaced by the next year.
				Text = Text.Replace("2008", (2008 + 1).ToString() );
				label7.Text = label7.Text.Replace("2008", (2008 + 1).ToString() );
				c9.Text = c9.Text.Replace("2008", (2008 + 1).ToString() );
			}

            // The donation range is fixed here and does not move with the short-year choice.
            hurricane_donations = AccountingBusinessLogic.GetCashDonations(club, new DateTime(2008, 8, 28), new DateTime(2008, 12, 31));

			// These loads must run after calculateShortYearReturn is settled, because the member
			// query years depend on it.
			LoadSchBSettings();
			LoadK1Members();
			

			return true;
		}

		/// <summary>
		/// The serial number is stored per club, keyed by the club ID in invariant culture, under
		/// the Clubs subkey. It is written back only when activation succeeds.
		/// </summary>
		private bool ActivateProduct(DesktopClub club)
		{
			// CreateSubKey opens the key, or creates it if it is missing, so the read below works
			// even on a first run.
			RegistryKey clubs = Microsoft.Win32.Registry.CurrentUser.CreateSubKey( RegistryKey + @"\Clubs" );
			string clubKey = club.ID.ToString( System.Globalization.CultureInfo.InvariantCulture );

			using( ProductActivation activation = new ProductActivation() )
			{
				activation.UsesGroupName = true;
				activation.RegistryPath = RegistryKey;
				// A missing value returns the empty-string default. The as cast gives null if the
				// stored value is not a string.
				activation.SerialNumber = clubs.GetValue( clubKey, "" ) as string;
				activation.GroupName = club.Name;
				// The handler is attached before IsActivated is first checked below.
				activation.ValidatingSerialNumber += new System.ComponentModel.CancelEventHandler(ValidateSerialNumber);

				// The registration dialog opens only when the club is not yet activated.
				// IsActivated is then checked again, so closing the dialog without success returns
				// false.
				if ( !activation.IsActivated ) 
				{
					using( TaxPrinterRegistrationDialog dialog = new TaxPrinterRegistrationDialog(activation) )
					{
						dialog.ShowDialog();
					}
				}

				if( activation.IsActivated ) 
				{
					clubs.SetValue( clubKey, activation.SerialNumber );
				}

				return activation.IsActivated;
			}
		}

		/// <summary>
		/// The sender is the ProductActivation that ActivateProduct attached this handler to, so
		/// the cast holds.
		/// </summary>
		private void ValidateSerialNumber( object sender, System.ComponentModel.CancelEventArgs e )
		{
			ProductActivation activation = (ProductActivation)sender;
			// Any serial number without this prefix, compared case-insensitively, is rejected
			// during validation.
			if ( !activation.SerialNumber.ToUpper().StartsWith("CTW 09") ) 
				e.Cancel = true;
		}

		#endregion

		#region main

		/// <summary>
		/// Windows Forms needs the UI thread to run in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			using (ErrorService errorService = new ErrorService())
			{
				// The error report is an HTML file under the user's roaming application data
				// folder.
				errorService.ReportFile = Path.Combine( 
					Path.Combine( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "JalmeTro"), "2008 Tax Printer"),
					"Errors.html");

				// Start, including the whole message loop, runs through Manage instead of being
				// called directly.
				errorService.Manage( new MethodInvoker( Start ) );
			}
		}

		private static void Start()
		{
			// The named mutex holds the app to a single running instance.
			SingleInstance instance = new SingleInstance();
			instance.MutexName = "JalmeTro.ClubAccounting.TaxPrinter2008";
			instance.Lock();

			// The using block disposes the form after Application.Run returns, or at once when
			// PreLaunch fails.
			using(TaxPrinterMain A = new TaxPrinterMain() )
			{
				// The form is shown only if every pre-launch check passed. Otherwise it is
				// disposed without ever appearing.
				if ( A.PreLaunch() )
				{
					Application.Run(A);
				}
			}
		}
		#endregion

		#region 'Main' window events (great fer debuggin')
		/// <summary>
		/// Closing the main form ends Application.Run, which returns control to Start.
		/// </summary>
		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Next and Back rely on the CurrentStep setter to clamp at 1 and 5 and to redraw the step.
		/// </summary>
		private void NextButton_Click(object sender, System.EventArgs e)
		{
			++CurrentStep;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			--CurrentStep;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Answers are saved before the report is built, so they persist even if generation
			// fails.
			SaveSchBSettings();

			// The short-year flag is passed through, so the report covers the year the user chose
			// at startup.
			ReportTaxPrinter2008 rep = new ReportTaxPrinter2008(club, calculateShortYearReturn);
			// CalculateReport replaces these three instances through its out parameters. Only the
			// objects it returns reach the generator.
			ReportTaxPrinter2008.C1065 sk = new ReportTaxPrinter2008.C1065(); 
			ReportTaxPrinter2008.CSchedD sd = new ReportTaxPrinter2008.CSchedD();
			ArrayList k1 = new ArrayList();

			// The partnership type is coded 1–6 in radio-button order. If no button is checked it
			// defaults to 1, the same mapping used when saving.
			rep.CalculateReport( club.Name, club.EIN, street.Text, city.Text, "",  "", startDate.Value, 
				c1_1.Checked?1: c1_2.Checked?2: c1_3.Checked?3: c1_4.Checked?4: c1_5.Checked?5: c1_6.Checked?6: 1 , c1_other.Text, c2.Checked, c3.Checked, c4.Checked, TMPName.Text, TMPId.Text, TMPAddress.Text, "", TMPAddress2.Text, "", 
				c5.Checked, c6.Checked, c7.Checked, c8_number.Text, c9.Checked, c9_country.Text, c10.Checked, c10_number.Text, c11_number.Text, IRSCenter.Text, chbAmended.Checked, hurricane_donations, new Hashtable(), 
				out sk, out sd, out k1 );

			// This is the 2008 generator, whose four-argument Generate passes null as its fourth
			// argument.
			JalmeTro.ClubAccounting.TaxPrinter2008PDF.PDFGenerator gen = new JalmeTro.ClubAccounting.TaxPrinter2008PDF.PDFGenerator(club);

			// The whole PDF is built in memory first and written to disk only after generation
			// completes.
			java.io.ByteArrayOutputStream ms= new java.io.ByteArrayOutputStream();

			//*** skip members that are not selected
			ArrayList idList = new ArrayList();
			foreach( int i in lstMember.SelectedIndices )
			{
				// SelectedIndices are positions in lstMember, and memberID was filled in the same
				// order as the list items. That is why the two must only ever be appended to
				// together.
				idList.Add( (int) memberID[i] );
			}
			// Walks backwards because entries are removed from k1 while iterating. Going forward
			// would skip the element that slides into a removed slot.
			for ( int i = k1.Count - 1; i >= 0;  i-- )
			{
				ReportTaxPrinter2008.C1065K1 k = (ReportTaxPrinter2008.C1065K1) k1[i];
				bool found = false;
				// This is a linear search per K-1. For example, with 3 of 5 members selected,
				// every K-1 whose memId is not one of those 3 IDs is removed, and the rest keep
				// their order.
				foreach (int i1 in idList ) { if ( k.memId == i1 ) { found = true; break; } }
				if ( !found ) { k1.Remove( k ); }
			}

			// An unchecked form is passed as null, so the generator leaves it out of the PDF.
			gen.Generate( chbSchK.Checked?sk:null, chbSchD.Checked?sd:null, k1, ref ms );

			// This is a relative path, so the file is written to the current working directory and
			// overwrites any earlier output.
			string path = "final.pdf";
			// The file is opened only after the PDF exists in memory. If generation throws, an
			// earlier final.pdf is left as it was.
			java.io.FileOutputStream f	= new java.io.FileOutputStream( path );
			f.write( ms.toByteArray() );
			f.flush();
			f.close();

			// Process.Start on a file path opens it with the program associated with its type. It
			// can return null when no new process is started, hence the check.
			System.Diagnostics.Process PDF_File_Open7=System.Diagnostics.Process.Start(path);
			// Blocks the UI until the program that opened the PDF exits.
			if ( PDF_File_Open7 != null ) PDF_File_Open7.WaitForExit();
		}

		#endregion

		#region schedule B
		/// <summary>
		/// Writes every step's answers to the club's node store under RegistryKey. Each key name
		/// here must match the one read in LoadSchBSettings, or the value will not come back.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(RegistryKey, "schB_street", street.Text );
			club.SetNode(RegistryKey, "schB_city", city.Text );
			// ToShortDateString formats the date in the current culture, and LoadSchBSettings
			// parses it back with GetNodeDateTime.
			club.SetNode(RegistryKey, "schB_startDate", startDate.Value.ToShortDateString() );

			club.SetNode(RegistryKey, "schB_amended", chbAmended.Checked );
			// This uses the same 1–6 coding as FinishButton_Click and LoadSchBSettings, so a
			// reloaded value checks the same button.
			club.SetNode(RegistryKey, "schB_c1" , c1_1.Checked?1: c1_2.Checked?2: c1_3.Checked?3: c1_4.Checked?4: c1_5.Checked?5: c1_6.Checked?6: 1 );
			club.SetNode(RegistryKey, "schB_c1_other", c1_other.Text );

			club.SetNode(RegistryKey, "schB_c2" , c2.Checked );
			club.SetNode(RegistryKey, "schB_c3" , c3.Checked );
			club.SetNode(RegistryKey, "schB_c4", c4.Checked );

			club.SetNode(RegistryKey, "schB_c5", c5.Checked );
			club.SetNode(RegistryKey, "schB_c6", c6.Checked );
			club.SetNode(RegistryKey, "schB_c7", c7.Checked );
			club.SetNode(RegistryKey, "schB_c8number", c8_number.Text );

			club.SetNode(RegistryKey, "schB_c9" , c9.Checked );
			club.SetNode(RegistryKey, "schB_c9_country", c9_country.Text );

			club.SetNode(RegistryKey, "schB_c10", c10.Checked );
			club.SetNode(RegistryKey, "schB_c10number", c10_number.Text );
			club.SetNode(RegistryKey, "schB_c11number", c11_number.Text );

			club.SetNode(RegistryKey, "schB_TMPName", TMPName.Text );
			club.SetNode(RegistryKey, "schB_TMPId", TMPId.Text );
			club.SetNode(RegistryKey, "schB_TMPAddress", TMPAddress.Text );
			club.SetNode(RegistryKey, "schB_TMPAddress2", TMPAddress2.Text );

			club.SetNode(RegistryKey, "schB_IRSCenter", IRSCenter.Text );
		}

		/// <summary>
		/// Each getter receives the control's current value as its default. A key that was never
		/// saved therefore leaves the control as the designer or the lines above set it.
		/// </summary>
		private void LoadSchBSettings()
		{
			// The default start date is the club's first transaction date, or Jan 1 of the current
			// year if there is none. A saved value overrides either default.
			DateTime firstTransDate = DateTime.Now;
			// FirstTransactionDate fills firstTransDate through ref and returns whether it found a
			// date.
			if ( AccountingBusinessLogic.FirstTransactionDate( club, 0, 0, true, ref firstTransDate ) )
			{
				startDate.Value = firstTransDate;
			}
			else
			{
				startDate.Value = new DateTime( DateTime.Now.Year, 1, 1 );
			}
	
			street.Text = club.GetNodeString(RegistryKey, "schB_street", street.Text );
			city.Text =club.GetNodeString(RegistryKey, "schB_city", city.Text );
			startDate.Value = club.GetNodeDateTime(RegistryKey, "schB_startDate", startDate.Value );

			chbAmended.Checked = club.GetNodeBool(RegistryKey, "schB_amended", chbAmended.Checked );
			// The current selection is passed as the fallback value. Any stored value outside 2–6
			// selects type 1.
			int choice = club.GetNodeInt(RegistryKey, "schB_c1" , c1_1.Checked?1: c1_2.Checked?2: c1_3.Checked?3: c1_4.Checked?4: c1_5.Checked?5: c1_6.Checked?6: 1 );

			switch (choice)
			{
				case 2: c1_2.Checked = true; break;
				case 3: c1_3.Checked = true; break;
				case 4: c1_4.Checked = true; break;
				case 5: c1_5.Checked = true; break;
				case 6: c1_6.Checked = true; break;
				default: c1_1.Checked = true; break;
			}
			
			c1_other.Text = club.GetNodeString(RegistryKey, "schB_c1_other", c1_other.Text );

			c2.Checked = club.GetNodeBool(RegistryKey, "schB_c2" , c2.Checked );
			c3.Checked = club.GetNodeBool(RegistryKey, "schB_c3" , c3.Checked );
			c4.Checked = club.GetNodeBool(RegistryKey, "schB_c4", c4.Checked );

			c5.Checked = club.GetNodeBool(RegistryKey, "schB_c5", c5.Checked );
			c6.Checked = club.GetNodeBool(RegistryKey, "schB_c6", c6.Checked );
			c7.Checked = club.GetNodeBool(RegistryKey, "schB_c7", c7.Checked );
			c8_number.Text = club.GetNodeString(RegistryKey, "schB_c8number", c8_number.Text ); 

			c9.Checked = club.GetNodeBool(RegistryKey, "schB_c9" , c9.Checked );
			c9_country.Text = club.GetNodeString(RegistryKey, "schB_c9_country" , c9_country.Text ); 

			c10.Checked = club.GetNodeBool(RegistryKey, "schB_c10", c10.Checked );
			c10_number.Text = club.GetNodeString(RegistryKey, "schB_c10number", c10_number.Text );
			c11_number.Text = club.GetNodeString(RegistryKey, "schB_c11number", c11_number.Text );

			TMPName.Text = club.GetNodeString(RegistryKey, "schB_TMPName", TMPName.Text );
			TMPId.Text =  club.GetNodeString(RegistryKey, "schB_TMPId", TMPId.Text );
			TMPAddress.Text = club.GetNodeString(RegistryKey, "schB_TMPAddress", TMPAddress.Text );
			TMPAddress2.Text = club.GetNodeString(RegistryKey, "schB_TMPAddress2", TMPAddress2.Text );

			IRSCenter.Text = club.GetNodeString(RegistryKey, "schB_IRSCenter", IRSCenter.Text );
		}



		/// <summary>
		/// Builds the selectable member list from two queries. The first finds members who received
		/// a distribution in the tax year, and the second adds members with liability-ledger
		/// entries in it who are not yet listed. Each query sorts by last then first name, so the
		/// list is two sorted runs rather than one.
		/// </summary>
		private void LoadK1Members()
		{
			//Columns: CDM_CLUB, CDM_MEMBER, CDM_DATE
			// dmp_club, dmp_member, dmp_tax_ssn, dmp_tax_id, dmp_last_name, dmp_first_name
			IDbCommand command1 = club.DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, " + 
				"                 dmp_tax_id     as SSN, " + 
				"                 dmp_first_name as FirstName, " + 
				"                 dmp_last_name  as LastName" + 
				" FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D" +
				" INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP" +
				" ON (D.cdm_club = MP.dmp_club) AND" +
				" (D.cdm_member = MP.dmp_member)" +
				" WHERE cdm_club=@club AND" +
				"       cdm_date>@start_date AND" +
				"       cdm_date<=@end_date" +
				" ORDER BY dmp_last_name, dmp_first_name");
			
			// Both queries take the club ID and the same date window, so the two member sets cover
			// the same year.
			club.DB.Param( command1, "@club", club.ID );
			// The window is (Jan 1 of the year, Jan 1 of the next year], because the query uses >
			// start and <= end. For a 2008 return that is after 2008-01-01 through 2009-01-01
			// inclusive. A short-year return shifts both ends by one year, to 2009.
			club.DB.Param( command1, "@start_date", new DateTime(2008+(calculateShortYearReturn?1:0),1,1)  );
			club.DB.Param( command1, "@end_date", new DateTime(2008+(calculateShortYearReturn?2:1),1,1) );
			

			//populate the memberID array with the ID's of those who received any distribution, add the person to the list
			memberID.Clear();
			using(IDataReader read = command1.ExecuteReader())
			{
				while( read.Read() )
				{
					// The cast expects MemberID to come back as a 32-bit integer.
					int k = (int) read["MemberID"];
					// ToString turns a database null into an empty string, so a null tax ID and a
					// blank one both get the placeholder.
					string SSN = read["SSN"].ToString();

					// Members without a tax ID show a placeholder in the list.
					if (SSN=="") SSN = "No Tax ID Entered";

					memberID.Add( k );
                    // Each entry reads as the first name, a space, the last name, " | " and then
                    // the tax ID or the placeholder.
                    lstMember.Items.Add(read["FirstName"].ToString()+ " " + read["LastName"].ToString() +  " | " + SSN);
				}
			}

			//same as above, although this time for any members who were allocated equity (even if they did not receive anything yet)
			IDbCommand command2 = club.DB.Cmd(
				" Select distinct cll_member     as MemberID, " + 
                "                 dmp_tax_id     as SSN, " +
				"                 dmp_first_name as FirstName, " + 
				"                 dmp_last_name  as LastName " +
				" FROM " + club.DB.Prefix + "ICA_LIABILITY_LEDGER AS LL" + 
				" INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP2" +
				" ON (LL.cll_club = MP2.dmp_club) AND" +
				" (LL.cll_member = MP2.dmp_member)" +
				" WHERE cll_club=@club AND" +
				"       cll_date>@start_date AND" +
				"       cll_date<=@end_date" +
				" ORDER BY dmp_last_name, dmp_first_name");
			
			// These parameters repeat the first query's values exactly, so the two windows cannot
			// drift apart.
			club.DB.Param( command2, "@club", club.ID );
			club.DB.Param( command2, "@start_date", new DateTime(2008+(calculateShortYearReturn?1:0),1,1)  );
			club.DB.Param( command2, "@end_date", new DateTime(2008+(calculateShortYearReturn?2:1),1,1) );

			using(IDataReader read = command2.ExecuteReader())
			{
				while( read.Read() )
				{
					int k = (int) read["MemberID"];
					// A member found by both queries keeps only the first entry, so the list shows
					// each member once and memberID stays aligned with the list.
					if ( !memberID.Contains( k ) ) 
					{
                        string SSN = read["SSN"].ToString(); 
						if (SSN=="") SSN = "No Tax ID Entered";

						// The ID is appended just before its list entry, which keeps memberID[i]
						// matched to list item i.
						memberID.Add( (int) read["MemberID"] );
                        lstMember.Items.Add(read["FirstName"].ToString() + " " + read["LastName"].ToString() + " | " + SSN);
					}
				}
			}

			// Every member starts selected, so by default all share statements are produced.
			for (int j = 0; j < lstMember.Items.Count; j++) lstMember.SetSelected(j, true);
		}

		/// <summary>
		/// With nothing selected, FinishButton_Click builds an empty ID list and drops every K-1.
		/// </summary>
		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			lstMember.ClearSelected();
		}

		/// <summary>
		/// Selecting everything makes FinishButton_Click keep every K-1 whose member appears in the
		/// list.
		/// </summary>
		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			for (int j = 0; j < lstMember.Items.Count; j++) lstMember.SetSelected(j, true);
		}

		#endregion

		private void setBlinker()
		{
			// Each checked form adds 1, so after the member term the score ranges from 0 to 4.
			int s = 0;
			if (chbSchD.Checked) s++;
			if (chbSchK.Checked) s++;

			// A full member selection counts 2 and a partial one counts 1. With both forms checked
			// as well, the total is 4, which shows "Complete". For example, both forms checked
			// plus 3 of 5 members gives 3, which shows "Partial".
			if (lstMember.SelectedIndices.Count == lstMember.Items.Count) s=s+2;
			else if (lstMember.SelectedIndices.Count > 0) s++;

			// An empty member list counts as fully selected (0 of 0), so two checked forms alone
			// reach 4 and show Complete.
			if (s == 4) blinker.Text = "Complete";
			else if (s > 0) blinker.Text = "Partial";
			else blinker.Text = "Empty";

			// Finish stays enabled on the last step only while something is selected to generate.
			if (CurrentStep == 5) FinishButton.Enabled = (s > 0);
		}

		/// <summary>
		/// Shared by both form checkboxes and the member list's SelectedIndexChanged, so any change
		/// to what will be generated refreshes the status and Finish.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}

		/// <summary>
		/// Opens the filing-location help page in the default browser. The returned process is not
		/// used.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("http://www.clubsoftware.example/support/general_tax_principles.asp#where");
			System.Diagnostics.Process process = System.Diagnostics.Process.Start(info);
		}

		/// <summary>
		/// Opens the 2008 federal help page in the default browser.
		/// </summary>
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("http://www.clubsoftware.example/taxes/2008_federal.html");
			System.Diagnostics.Process process = System.Diagnostics.Process.Start(info);
		}

		private void Group5_Enter(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Shows guidance for question 2 on the second step and changes no state.
		/// </summary>
		private void ButtonQ2_Click(object sender, EventArgs e)
		{
			MessageBox.Show(this, "Before leaving this unchecked, be aware of partnership constructive ownership rules. An individual is considered to own an interest owned directly or indirectly by or for his or her family. The family of an individual includes only that individual's spouse, brothers, sisters, ancestors, and lineal descendants. If you check this item, fill out, manually, the information requested in Item 3b of Schedule B on page 2 of the return.", "Tax Printer 2008");
		}
	}

}
