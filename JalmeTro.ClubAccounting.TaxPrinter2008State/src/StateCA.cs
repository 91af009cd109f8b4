/*
 * Gathers a club's answers for the California partnership return over four steps, then builds Form
 * 565, Schedule D and K-1s and writes them to a PDF that it opens. The constructor stacks the step
 * groups and shows step 1. PreLaunch then activates the product, settles the short-year choice,
 * loads saved answers and the K-1 member list, and picks residents. Next and Back move between
 * steps through CurrentStep. Finish saves the answers per club and computes the report with the
 * same short-year flag, keeping only the K-1s of selected members. The lstMember items and
 * memberID are filled together and must stay index-aligned.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using java.io;
using JalmeTro;
using JalmeTro.Data;
using JalmeTro.Util;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2008State;
using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	/// <summary>
	/// Four-step wizard whose steps are Group1 to Group4, shown one at a time. PreLaunch must run
	/// and return true before the form is shown, since it loads the club and fills every step.
	/// </summary>
	public class StateCA : StateBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Set only by PreLaunch and null before it runs.
		/// </summary>
		private ClubManager clubManager;
		/// <summary>
		/// Taken from the manager's CurrentClub in PreLaunch. Every load, save and report call
		/// below uses it, so none of them may run before PreLaunch.
		/// </summary>
		private DesktopClub club;
		private System.Windows.Forms.GroupBox Group1;
		private System.Windows.Forms.GroupBox Group2;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;
		/// <summary>
		/// Backing field for CurrentStep, which clamps it to 1..4. Set it through the property so
		/// the groups and buttons follow.
		/// </summary>
		private int currentStep = 1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.RadioButton c1_4;
		private System.Windows.Forms.RadioButton c1_6;
		private System.Windows.Forms.TextBox c1_other;
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tf_interest;
		private System.Windows.Forms.TextBox gov_interest;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox gov_dividend;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox tf_dividend;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.CheckBox c2;
		private System.Windows.Forms.CheckBox c3;
		private System.Windows.Forms.CheckBox c4;
		private System.Windows.Forms.CheckBox c5;
		private System.Windows.Forms.CheckBox c6;
		private System.Windows.Forms.CheckBox c7;
		private System.Windows.Forms.CheckBox c8;
		private System.Windows.Forms.CheckBox c9;
		private System.Windows.Forms.CheckBox c10;
		private System.Windows.Forms.CheckBox c11;
		private System.Windows.Forms.CheckBox c12;
		private System.Windows.Forms.CheckBox c13;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.CheckBox chbSchD;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		private System.Windows.Forms.Label label16;
		/// <summary>
		/// Replaced by the SelectResidents table only when that dialog returns OK. It is passed to
		/// CalculateReportCA on Finish.
		/// </summary>
		private Hashtable residents = new Hashtable();
		private System.Windows.Forms.Button HlpButton;
		/// <summary>
		/// Member IDs, cast to int, in the same order as lstMember.Items. PreLaunch uses it to
		/// narrow the resident choices, and Finish maps selected list indices through it.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// False unless PreLaunch finds the club dissolved next year and the user answers Yes. When
		/// true, the K-1 query, the distribution count and the report all use the tax year plus
		/// one.
		/// </summary>
		private bool calculateShortYearReturn;
		
		public StateCA()
		{
			// Created here because InitializeComponent never assigns it. PreLaunch adds
			// clubManager to it, and Dispose releases it.
			components = new System.ComponentModel.Container();
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// The window is sized to fit one group plus the button row. With the designer sizes,
			// Width = 446 + 7*2 = 460 and Height = 319 + 14 + 28 + (333 - 326)*2 + 30 = 405.
			this.Width = Group1.Width + Group1.Left * 2;
			this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;
			
			// The designer lays the groups out side by side. Stacking them on Group1's spot lets
			// CurrentStep show exactly one.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;
			
			// Running the setter hides Groups 2 to 4 and disables Back and Finish before the form
			// is shown.
			CurrentStep = 1;
			
			// Must follow InitializeComponent, which sets the title that SetVersion appends to.
			SetVersion();
		}
		
		/// <summary>
		/// Setting this is the only code that changes which group is visible and which navigation
		/// buttons are enabled.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return currentStep;
			}
			set
			{
				// Values outside 1..4 are clamped, so extra Next or Back clicks stay on the first
				// or last step.
				currentStep = value;
				if (currentStep < 1)
					currentStep = 1;
				else if (currentStep > 4)
					currentStep = 4;
			
				// All groups are hidden and the buttons reset first, so the switch below only has
				// to show one group and adjust the buttons for the end steps.
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				
				BackButton.Enabled = NextButton.Enabled = true;
				// Entering step 4 enables Finish without checking the selection. setBlinker
				// narrows it only when a schedule box or the member selection changes while step 4
				// is shown.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.c1_other = new System.Windows.Forms.TextBox();
			this.c1_6 = new System.Windows.Forms.RadioButton();
			this.c1_4 = new System.Windows.Forms.RadioButton();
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
			this.c4 = new System.Windows.Forms.CheckBox();
			this.c3 = new System.Windows.Forms.CheckBox();
			this.c2 = new System.Windows.Forms.CheckBox();
			this.c6 = new System.Windows.Forms.CheckBox();
			this.c5 = new System.Windows.Forms.CheckBox();
			this.c7 = new System.Windows.Forms.CheckBox();
			this.c8 = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.gov_dividend = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.tf_dividend = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.gov_interest = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.tf_interest = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.c13 = new System.Windows.Forms.CheckBox();
			this.c12 = new System.Windows.Forms.CheckBox();
			this.c11 = new System.Windows.Forms.CheckBox();
			this.c10 = new System.Windows.Forms.CheckBox();
			this.c9 = new System.Windows.Forms.CheckBox();
			this.Group4 = new System.Windows.Forms.GroupBox();
			this.SelectAllButton = new System.Windows.Forms.Button();
			this.ClearAllButton = new System.Windows.Forms.Button();
			this.lstMember = new System.Windows.Forms.ListBox();
			this.label16 = new System.Windows.Forms.Label();
			this.chbSchD = new System.Windows.Forms.CheckBox();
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
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(this.c1_other);
			this.Group1.Controls.Add(this.c1_6);
			this.Group1.Controls.Add(this.c1_4);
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
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(33, 139);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 2;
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
			// c1_other
			// 
			this.c1_other.Location = new System.Drawing.Point(107, 284);
			this.c1_other.Name = "c1_other";
			this.c1_other.Size = new System.Drawing.Size(206, 20);
			this.c1_other.TabIndex = 7;
			// 
			// c1_6
			// 
			this.c1_6.Location = new System.Drawing.Point(47, 283);
			this.c1_6.Name = "c1_6";
			this.c1_6.TabIndex = 15;
			this.c1_6.Text = "Other";
			this.c1_6.Size = new System.Drawing.Size(60, 20);
			// 
			// c1_4
			// 
			this.c1_4.Location = new System.Drawing.Point(47, 253);
			this.c1_4.Name = "c1_4";
			this.c1_4.Size = new System.Drawing.Size(220, 25);
			this.c1_4.TabIndex = 6;
			this.c1_4.Text = "Limited Liability Partnership";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(47, 232);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(193, 25);
			this.c1_1.TabIndex = 5;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(20, 215);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(247, 14);
			this.label6.TabIndex = 9;
			this.label6.Text = "1. Type of partnership:";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label5.Location = new System.Drawing.Point(20, 194);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(127, 14);
			this.label5.TabIndex = 8;
			this.label5.Text = "Schedule B data:";
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(20, 166);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(293, 21);
			this.chbAmended.TabIndex = 4;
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
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(20, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(227, 14);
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
			this.Group2.Controls.Add(this.c4);
			this.Group2.Controls.Add(this.c3);
			this.Group2.Controls.Add(this.c2);
			this.Group2.Controls.Add(this.c6);
			this.Group2.Controls.Add(this.c5);
			this.Group2.Controls.Add(this.c7);
			this.Group2.Controls.Add(this.c8);
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// c4
			// 
			this.c4.Location = new System.Drawing.Point(20, 111);
			this.c4.Name = "c4";
			this.c4.Size = new System.Drawing.Size(413, 21);
			this.c4.TabIndex = 2;
			this.c4.Text = "4. Are any partners in this partnership also partnerships or LLCs?";
			// 
			// c3
			// 
			this.c3.Location = new System.Drawing.Point(20, 62);
			this.c3.Name = "c3";
			this.c3.Size = new System.Drawing.Size(413, 28);
			this.c3.TabIndex = 1;
			this.c3.Text = "3. Is any partner of the partnership a trust for the benefit of any person relat" +
				"ed by blood or marriage to any other partner?";
			// 
			// c2
			// 
			this.c2.Location = new System.Drawing.Point(20, 21);
			this.c2.Name = "c2";
			this.c2.Size = new System.Drawing.Size(413, 28);
			this.c2.TabIndex = 0;
			this.c2.Text = "2. Is any partner of the partnership related by blood or marriage to any other " +
				"partner?";
			// 
			// c6
			// 
			this.c6.Location = new System.Drawing.Point(20, 194);
			this.c6.Name = "c6";
			this.c6.Size = new System.Drawing.Size(420, 28);
			this.c6.TabIndex = 4;
			this.c6.Text = "6. Was there any distribution of property or transfer of a partnership interest" +
				" during the taxable year?";
			// 
			// c5
			// 
			this.c5.Location = new System.Drawing.Point(20, 153);
			this.c5.Name = "c5";
			this.c5.Size = new System.Drawing.Size(413, 20);
			this.c5.TabIndex = 3;
			this.c5.Text = "5. Is this partnership a partner in another partnership or LLC?";
			// 
			// c7
			// 
			this.c7.Location = new System.Drawing.Point(20, 243);
			this.c7.Name = "c7";
			this.c7.Size = new System.Drawing.Size(420, 27);
			this.c7.TabIndex = 5;
			this.c7.Text = "7. Is this partnership a publicity traded partnership as defined in IRC Section" +
				" 469(k)(2)?";
			// 
			// c8
			// 
			this.c8.Location = new System.Drawing.Point(20, 276);
			this.c8.Name = "c8";
			this.c8.Size = new System.Drawing.Size(420, 37);
			this.c8.TabIndex = 6;
			this.c8.Text = "8. Is this partnership under audit by the IRS or has it been audited in a prior" +
				" year?";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.gov_dividend);
			this.Group3.Controls.Add(this.label9);
			this.Group3.Controls.Add(this.tf_dividend);
			this.Group3.Controls.Add(this.label10);
			this.Group3.Controls.Add(this.gov_interest);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.tf_interest);
			this.Group3.Controls.Add(this.label7);
			this.Group3.Controls.Add(this.c13);
			this.Group3.Controls.Add(this.c12);
			this.Group3.Controls.Add(this.c11);
			this.Group3.Controls.Add(this.c10);
			this.Group3.Controls.Add(this.c9);
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// gov_dividend
			// 
			this.gov_dividend.Location = new System.Drawing.Point(333, 263);
			this.gov_dividend.Name = "gov_dividend";
			this.gov_dividend.Size = new System.Drawing.Size(84, 20);
			this.gov_dividend.TabIndex = 10;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(240, 257);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(87, 27);
			this.label9.TabIndex = 15;
			this.label9.Text = "US Government dividend:";
			// 
			// tf_dividend
			// 
			this.tf_dividend.Location = new System.Drawing.Point(127, 263);
			this.tf_dividend.Name = "tf_dividend";
			this.tf_dividend.Size = new System.Drawing.Size(83, 20);
			this.tf_dividend.TabIndex = 9;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(13, 250);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(107, 41);
			this.label10.TabIndex = 13;
			this.label10.Text = "Municipal bond (tax free) dividend from non- CA sources:";
			// 
			// gov_interest
			// 
			this.gov_interest.Location = new System.Drawing.Point(333, 215);
			this.gov_interest.Name = "gov_interest";
			this.gov_interest.Size = new System.Drawing.Size(84, 20);
			this.gov_interest.TabIndex = 8;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(240, 208);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(87, 28);
			this.label8.TabIndex = 11;
			this.label8.Text = "US Government interest:";
			// 
			// tf_interest
			// 
			this.tf_interest.Location = new System.Drawing.Point(127, 215);
			this.tf_interest.Name = "tf_interest";
			this.tf_interest.Size = new System.Drawing.Size(83, 20);
			this.tf_interest.TabIndex = 7;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(13, 201);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(107, 42);
			this.label7.TabIndex = 9;
			this.label7.Text = "Municipal bond (tax-free) interest from non- CA sources:";
			// 
			// c13
			// 
			this.c13.Location = new System.Drawing.Point(13, 173);
			this.c13.Name = "c13";
			this.c13.Size = new System.Drawing.Size(420, 21);
			this.c13.TabIndex = 6;
			this.c13.Text = "11. Is the partnership required to complete federal Form 8271?";
			// 
			// c12
			// 
			this.c12.Location = new System.Drawing.Point(13, 139);
			this.c12.Name = "c12";
			this.c12.Size = new System.Drawing.Size(420, 20);
			this.c12.TabIndex = 5;
			this.c12.Text = "10.3. Were Form 592, Forms 592-A, and Form 592-B filed for these partners";
			// 
			// c11
			// 
			this.c11.Location = new System.Drawing.Point(13, 104);
			this.c11.Name = "c11";
			this.c11.Size = new System.Drawing.Size(420, 21);
			this.c11.TabIndex = 4;
			this.c11.Text = "10.2. Does this partnership have any nonresident partners?";
			// 
			// c10
			// 
			this.c10.Location = new System.Drawing.Point(13, 69);
			this.c10.Name = "c10";
			this.c10.Size = new System.Drawing.Size(420, 21);
			this.c10.TabIndex = 3;
			this.c10.Text = "10.1. Does this partnership have any foreign nonresident partners?";
			// 
			// c9
			// 
			this.c9.Location = new System.Drawing.Point(13, 21);
			this.c9.Name = "c9";
			this.c9.Size = new System.Drawing.Size(420, 42);
			this.c9.TabIndex = 2;
			this.c9.Text = "9. If this partnership or its subsidiary(ies) owned or leased real property in" +
				" California, was there a change in control or majority ownership of any one of" +
				" them this year?";
			// 
			// Group4
			// 
			this.Group4.Controls.Add(this.SelectAllButton);
			this.Group4.Controls.Add(this.ClearAllButton);
			this.Group4.Controls.Add(this.lstMember);
			this.Group4.Controls.Add(this.label16);
			this.Group4.Controls.Add(this.chbSchD);
			this.Group4.Controls.Add(this.chbSchK);
			this.Group4.Controls.Add(this.label15);
			this.Group4.Controls.Add(this.blinker);
			this.Group4.Controls.Add(this.label13);
			this.Group4.Location = new System.Drawing.Point(467, 333);
			this.Group4.Name = "Group4";
			this.Group4.Size = new System.Drawing.Size(446, 319);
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
			this.chbSchK.Text = "Form 565 (club return overview)";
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
			this.HlpButton.TabIndex = 9;
			this.HlpButton.Text = "Help";
			this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
			// 
			// StateCA
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(919, 657);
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
			this.Name = "StateCA";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "California Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group1.PerformLayout();
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group3.PerformLayout();
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Returns false when activation fails or earnings distribution is not completed. The
		/// caller should then not show the form. clubManager goes into components so it is disposed
		/// with the form.
		/// </summary>
		public bool 
		PreLaunch(ClubManager _clubManager)
		{
			// The club is read once here. A later change to CurrentClub is not seen by this form.
			components.Add( clubManager = _clubManager );
			club = clubManager.CurrentClub;
			
			// convert non-comm. income to dividends
			club.ConvertNoncommnIncomeToDividends(2008);
			
			// The dividend conversion above has already run by this point, so it happens even when
			// activation fails.
			if (!ActivateProduct(club))
				return false;
			
			// show CA draft warning?
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "ca_ShowDraftWarning", true);
			
			// The draft warning only applies to draft CA output. The preference is saved on every
			// launch, and it is saved as false when the output is not a draft.
			if (!PDFGenerator.IsDraftCA)
				showDraftWarning = false;
			
			if (showDraftWarning)
			{
				using (DraftWarning draftWarning = new DraftWarning())
				{
					draftWarning.ShowDialog(this);
					// The user's answer in the dialog replaces the stored preference.
					showDraftWarning = draftWarning.ShowDraftWarning;
				}
			}
			
			club.SetNode(Config.RegistryKey, "ca_ShowDraftWarning", showDraftWarning);
			
			// Shown on every launch, whatever the earlier steps chose.
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
			
			if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
			{
				// A yes answer shifts every date range used below forward by one year. The return
				// is then computed for the dissolution year on this year's forms.
				calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear + 1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear + 1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
			}
			
			// Only a normal-year return distributes earnings. The DistributeEarnings object is
			// disposed on both the failure and the success path.
			if (!calculateShortYearReturn)
			{
				DistributeEarnings distributeEarnings = new DistributeEarnings(club, Config.TaxYear);
				if (!distributeEarnings.Distribute())
				{
					distributeEarnings.Dispose();
					return false;
				}
				distributeEarnings.Dispose();
			}
			else
			{
				// Replace changes only captions that contain the tax year.
				this.Text = this.Text.Replace(Config.TaxYear.ToString(), (Config.TaxYear + 1).ToString());
				label7.Text = label7.Text.Replace(Config.TaxYear.ToString(), (Config.TaxYear + 1).ToString());
				c8.Text = c8.Text.Replace(Config.TaxYear.ToString(), (Config.TaxYear + 1).ToString());
			}
			
			// Both loads must follow the short-year choice. LoadK1Members uses it to pick the
			// year.
			LoadSchBSettings();
			LoadK1Members();
			
			// Question 6 is pre-checked when the club made any distribution between Jan 1 and Dec
			// 31 of the return year.
			if (Distributions.Distribution_Count(club, new DateTime(Config.TaxYear + (calculateShortYearReturn?1:0), 1, 1), new DateTime(Config.TaxYear + (calculateShortYearReturn?1:0), 12, 31)) > 0)
				c6.Checked = true;
			
			ArrayList members = club.loadAllMembers();
			
			// Iterates backward so Remove does not skip entries. Only members listed for K-1s are
			// offered for the resident choice.
			for (int i = members.Count - 1; i >= 0; i--)
			{
				Member member = (Member)members[i];
				
				if (!memberID.Contains(member.ID))
					members.Remove(member);
			}
			
			SelectResidents selectResidentsDialog = new SelectResidents(members, "CA");
			
			// If the dialog is cancelled, residents stays an empty table.
			if (selectResidentsDialog.ShowDialog() == DialogResult.OK)
				residents = selectResidentsDialog.residents;
			
			selectResidentsDialog.Dispose();
			
			return true;
		}
		

		/// <summary>
		/// Closes without saving. Answers are stored only by SaveSchBSettings, which runs from
		/// Finish.
		/// </summary>
		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		private void NextButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep--;
		}
		
		private double GovInterest
		{
			get
			{
				double gov_interest_amount = 0;
				// TryParse sets the value to 0 on failure, so blank or invalid text counts as
				// zero. NumberStyles.Number with the current culture accepts a sign and group
				// separators. For example, "1,250.50" gives 1250.5 under a culture that uses ","
				// for groups.
				double.TryParse(gov_interest.Text, System.Globalization.NumberStyles.Number, null, out gov_interest_amount);
				return gov_interest_amount;
			}
		}
		
		/// <summary>
		/// Parsed the same way as GovInterest, fresh on each read. Blank or invalid text gives 0.
		/// </summary>
		private double TFInterest
		{
			get
			{
				double tf_interest_amount = 0;
				double.TryParse(tf_interest.Text, System.Globalization.NumberStyles.Number, null, out tf_interest_amount);
				return tf_interest_amount;
			}
		}
		
		private double GovDividend
		{
			get
			{
				double gov_dividend_amount = 0;
				double.TryParse(gov_dividend.Text, System.Globalization.NumberStyles.Number, null, out gov_dividend_amount);
				return gov_dividend_amount;
			}
		}
		
		private double TFDividend
		{
			get
			{
				double tf_dividend_amount = 0;
				double.TryParse(tf_dividend.Text, System.Globalization.NumberStyles.Number, null, out tf_dividend_amount);
				return tf_dividend_amount;
			}
		}
		
		/// <summary>
		/// Saves the answers before anything else, so they persist even when the method returns
		/// early below.
		/// </summary>
		private void FinishButton_Click(object sender, EventArgs e)
		{
			SaveSchBSettings();
			
			ReportTaxPrinter2008 r = new ReportTaxPrinter2008(club, calculateShortYearReturn);
			
			// These instances are overwritten, because CalculateReportCA assigns all three out
			// arguments.
			ReportTaxPrinter2008.C565 The565 = new ReportTaxPrinter2008.C565();
			ReportTaxPrinter2008.CSchedD The565D = new ReportTaxPrinter2008.CSchedD();
			ArrayList The565K1s = new ArrayList();
			
			// The partnership type is coded 1, 4 or 6, and 1 is used when no button is checked.
			r.CalculateReportCA(club.Name, club.EIN, street.Text, city.Text, "", zip.Text, startDate.Value, (c1_1.Checked?1:(c1_4.Checked?4:(c1_6.Checked?6:1))), c1_other.Text, c2.Checked, c3.Checked, c4.Checked, c5.Checked, c6.Checked, c7.Checked, c8.Checked, c9.Checked, c10.Checked, c11.Checked, c12.Checked, c13.Checked, chbAmended.Checked, GovInterest, GovDividend, TFInterest, TFDividend, new Hashtable(), residents, out The565, out The565D, out The565K1s);
			
			// Without gains or losses no Schedule D is made. If Form 565 is also off and there are
			// no K-1s, nothing remains to print.
			if (The565D.ltcgRecords.Count == 0 && The565D.stcgRecords.Count == 0)
			{
				// The year in this message is fixed text and does not follow Config.TaxYear or the
				// short-year choice.
				MessageBox.Show(this, "Since your club has generated no gains or losses for 2008, \na Schedule D is unnecessary and was not generated.");
				// A null Schedule D makes chbSchD irrelevant, since GenerateCA then receives null
				// for it either way.
				The565D = null;
				
				// The K-1 count here is taken before the filter by selected members below. An
				// empty member selection therefore does not stop the method at this point.
				if (!chbSchK.Checked && The565K1s.Count == 0)
					return;
			}

			PDFGenerator pdfGenerator = new PDFGenerator(club);

			ByteArrayOutputStream pdfByteArrayOutputStream = new ByteArrayOutputStream();
			
			// build a list of chosen members
			ArrayList selectedMembers = new ArrayList();
			// Each selected list index is also a memberID index, because LoadK1Members fills both
			// in the same loop.
			foreach (int index in lstMember.SelectedIndices)
				selectedMembers.Add(memberID[index]);
			
			// delete unchosen members from K1 
			for (int i = The565K1s.Count - 1; i >= 0; i--)
			{
				// The loop walks backward so that Remove does not shift unvisited entries. For
				// example, with 5 K-1s and 3 members selected, the other 2 are removed and 3 reach
				// GenerateCA.
				ReportTaxPrinter2008.C565K1 K1 = (ReportTaxPrinter2008.C565K1) The565K1s[i];
				
				bool selected = false;
				
				foreach (int selectedMember in selectedMembers)
				{
					if (K1.memId == selectedMember)
					{
						selected = true;
						break;
					}
				}
				
				if (!selected)
					The565K1s.Remove(K1);
			}
			
			// A null form is left out of the PDF.
			pdfGenerator.GenerateCA(chbSchK.Checked?The565:null, chbSchD.Checked?The565D:null, The565K1s, ref pdfByteArrayOutputStream);

			// This is a relative path, so the file lands in the current directory and replaces any
			// earlier one.
			string path = "final_ca.pdf";
			java.io.FileOutputStream fos = new java.io.FileOutputStream(path);
			// The whole buffer is written in one call and the stream is closed before
			// Process.Start opens the file.
			fos.write(pdfByteArrayOutputStream.toByteArray());
			fos.flush();
			fos.close();
			
			// Process.Start opens the file with its associated program. It may return null when an
			// already running program takes the file. Otherwise WaitForExit blocks this window
			// until the viewer closes.
			System.Diagnostics.Process proc = System.Diagnostics.Process.Start( path );
			if (proc != null)
				proc.WaitForExit();
		}
		
		/// <summary>
		/// The keys must match those read in LoadSchBSettings. Amounts are stored as typed text,
		/// not as parsed numbers.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "ca_street", street.Text);
			club.SetNode(Config.RegistryKey, "ca_city", city.Text);
			club.SetNode(Config.RegistryKey, "ca_zip", zip.Text);
			
			// The date is stored as text in the current culture's short date format.
			club.SetNode(Config.RegistryKey, "ca_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "ca_amended", chbAmended.Checked);
			
			// Uses the same 1, 4 or 6 coding as the call in FinishButton_Click and the switch in
			// LoadSchBSettings.
			club.SetNode(Config.RegistryKey, "ca_c1", (c1_1.Checked?1:(c1_4.Checked?4:(c1_6.Checked?6:1))));
			club.SetNode(Config.RegistryKey, "ca_c1_other", c1_other.Text);
			
			club.SetNode(Config.RegistryKey, "ca_c2", c2.Checked);
			club.SetNode(Config.RegistryKey, "ca_c3", c3.Checked);
			club.SetNode(Config.RegistryKey, "ca_c4", c4.Checked);
			club.SetNode(Config.RegistryKey, "ca_c5", c5.Checked);
			club.SetNode(Config.RegistryKey, "ca_c6", c6.Checked);
			club.SetNode(Config.RegistryKey, "ca_c7", c7.Checked);
			club.SetNode(Config.RegistryKey, "ca_c8", c8.Checked);
			club.SetNode(Config.RegistryKey, "ca_c9", c9.Checked);
			club.SetNode(Config.RegistryKey, "ca_c10", c10.Checked);
			club.SetNode(Config.RegistryKey, "ca_c11", c11.Checked);
			club.SetNode(Config.RegistryKey, "ca_c12", c12.Checked);
			club.SetNode(Config.RegistryKey, "ca_c13", c13.Checked);
			club.SetNode(Config.RegistryKey, "ca_gov_interest", gov_interest.Text);
			club.SetNode(Config.RegistryKey, "ca_tf_interest", tf_interest.Text);
			club.SetNode(Config.RegistryKey, "ca_gov_dividend", gov_dividend.Text);
			club.SetNode(Config.RegistryKey, "ca_tf_dividend", tf_dividend.Text);
		}
		
		private void LoadSchBSettings()
		{
			// Default start date is the first transaction date, or Jan 1 of the current year if
			// there is none. A saved value then overrides it. Every read below falls back to the
			// control's current value.
			DateTime earliestTransaction = DateTime.Now;

			if (AccountingBusinessLogic.FirstTransactionDate(club, 0, 0, true, ref earliestTransaction))
				startDate.Value = earliestTransaction;
			else
				startDate.Value = new DateTime(DateTime.Now.Year, 1, 1);

			street.Text = club.GetNodeString(Config.RegistryKey, "ca_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "ca_city", city.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "ca_zip", zip.Text);
			
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "ca_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "ca_amended", chbAmended.Checked);
			
			// Any stored code other than 4 or 6 selects General Partnership.
			int c1_value = club.GetNodeInt(Config.RegistryKey, "ca_c1", (c1_1.Checked?1:(c1_4.Checked?4:(c1_6.Checked?6:1))));
			// For a club with nothing saved, the fallback comes from the controls. No radio button
			// is checked at design time, so the fallback is 1, and the default branch then checks
			// General Partnership.
			switch (c1_value)
			{
				default:
					c1_1.Checked = true;
					break;
				case 4:
					c1_4.Checked = true;
					break;
                // Checking one radio button in the group unchecks the others, so exactly one of
                // c1_1, c1_4 and c1_6 ends up checked.
                case 6:
					c1_6.Checked = true;
					break;
			}
			
			c1_other.Text = club.GetNodeString(Config.RegistryKey, "ca_c1_other", c1_other.Text);
			
			c2.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c2", c2.Checked);
			c3.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c3", c3.Checked);
			c4.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c4", c4.Checked);
			c5.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c5", c5.Checked);
			c6.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c6", c6.Checked);
			c7.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c7", c7.Checked);
			c8.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c8", c8.Checked);
			c9.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c9", c9.Checked);
			c10.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c10", c10.Checked);
			c11.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c11", c11.Checked);
			c12.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c12", c12.Checked);
			c13.Checked = club.GetNodeBool(Config.RegistryKey, "ca_c13", c13.Checked);
			// Amounts come back as the text typed before, and are parsed only later, through the
			// GovInterest family of properties.
			gov_dividend.Text = club.GetNodeString(Config.RegistryKey, "ca_gov_dividend", gov_dividend.Text);
			gov_interest.Text = club.GetNodeString(Config.RegistryKey, "ca_gov_interest", gov_interest.Text);
			tf_dividend.Text = club.GetNodeString(Config.RegistryKey, "ca_tf_dividend", tf_dividend.Text);
			tf_interest.Text = club.GetNodeString(Config.RegistryKey, "ca_tf_interest", tf_interest.Text);
		}

		private void LoadK1Members()
		{
			OleDbDataSource ds = club.DB;
			// Lists each member once if they had a distribution after Jan 1 of year Y and up to
			// Jan 1 of Y+1 inclusive. Y is the tax year, or the next year for a short-year return.
			IDbCommand cmd = ds.Cmd( @" SELECT DISTINCT cdm_member     as MemberID,
                 dmp_tax_id     as SSN,
                 dmp_first_name as FirstName,
                 dmp_last_name  as LastName
            FROM " + club.DB.Prefix + @"ICA_DISTRIBUTION_TO_MEMBER AS D
      INNER JOIN " + club.DB.Prefix + @"DCA_MEMBER_PROFILE AS MP 
              ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member)
           WHERE cdm_club=@club AND
           cdm_date>@start_date AND
           cdm_date<=@end_date
           ORDER BY dmp_last_name, dmp_first_name"
			);
			ds.Param(cmd, "@club", club.ID);
			ds.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn?1:0), 1, 1));
			// With TaxYear 2008, a normal return covers after 2008-01-01 through 2009-01-01. A
			// short-year return covers after 2009-01-01 through 2010-01-01.
			ds.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn?1:0), 1, 1));
			
			// Only memberID is cleared here. lstMember.Items is not, so the two stay aligned only
			// while this runs once per form, as PreLaunch does.
			memberID.Clear();
			
			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					string SSN = r["SSN"].ToString();
					// An empty tax ID is shown as a placeholder so the row stays readable.
					if (SSN == "")
						SSN = "No Tax ID Entered";

					// memberID and lstMember.Items are filled in the same loop, so a list index is
					// also a memberID index. FinishButton_Click relies on this.
					memberID.Add((int) r["MemberID"]);
					// Rows read "First Last | tax ID". The list uses Courier New, a fixed-width
					// font.
					lstMember.Items.Add(r["FirstName"].ToString() + " " +
					                    r["LastName"].ToString() + " | " + SSN);
				}
			}
			
			// Every member starts selected. Each SetSelected raises SelectedIndexChanged, which
			// refreshes the blinker.
			for (int t = 0; t < lstMember.Items.Count; t++)
				lstMember.SetSelected(t, true);
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			lstMember.ClearSelected();
		}

		/// <summary>
		/// Uses the same loop as the end of LoadK1Members. The blinker updates through lstMember's
		/// SelectedIndexChanged handler.
		/// </summary>
		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			for (int t = 0; t < lstMember.Items.Count; t++)
				lstMember.SetSelected(t, true);
		}

		/// <summary>
		/// Scores the selection out of 4: one point per checked schedule, two if every member is
		/// selected, one if only some are. Example: Form 565 on, Schedule D off, 3 of 5 members
		/// selected gives 2, shown as "Partial". An empty member list counts as all selected,
		/// because 0 == 0.
		/// </summary>
		private  void setBlinker()
		{
			int total = 0;
			if (chbSchD.Checked) total++;
			if (chbSchK.Checked) total++;
			if (lstMember.SelectedIndices.Count == lstMember.Items.Count) total += 2;
			else if (lstMember.SelectedIndices.Count > 0) total++;
			// With both schedules on and every member selected, total is 1 + 1 + 2 = 4, which
			// shows "Complete".
			if (total == 4) blinker.Text = "Complete";
			else if (total > 0) blinker.Text = "Partial";
			else blinker.Text = "Empty";
			// Finish stays disabled while nothing is chosen, but only on the last step.
			if (CurrentStep == 4)
				FinishButton.Enabled = total > 0;
		}

		/// <summary>
		/// Shared handler for chbSchD, chbSchK and lstMember's selection changes, so any of them
		/// re-scores the blinker.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}
		
		private void HlpButton_Click(object sender, EventArgs e)
		{
			// The help page address is passed straight to Process.Start, which lets the shell open
			// it with its default handler.
			System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo("http://www.vendor-help.example/taxes/2008_ca.html");
			// Unlike Finish, this does not wait for the started process.
			System.Diagnostics.Process.Start(p);
		}
	}
}
