/*
 * A four-step wizard collects a club's Arizona partnership return answers and the members whose
 * K-1 schedules should print. PreLaunch must run before the form is shown. It binds the club,
 * checks activation, may switch to a short-year return, distributes earnings, restores saved
 * answers and fills the member list. The CurrentStep property shows one group at a time and sets
 * the navigation buttons. Finish saves the answers, calculates the return, flags which K-1 entries
 * print from the list selection, writes the PDF to a file and opens it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2007StatePDF;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{
	/// <summary>
	/// Arizona tax class.
	/// </summary> 
	public class StateAZ : StateBase
	{  
		#region Variables Declaration
    
		/// <summary>
		/// Private variables
		/// </summary>
		private int currentStep = 1;
		/// <summary>
		/// PreLaunch adds the ClubManager to this container, so disposing the form also disposes
		/// that manager.
		/// </summary>
		private System.ComponentModel.IContainer components;

		// Private variables copied from Club
		private ClubManager clubManager;
		private DesktopClub club;
		/// <summary>
		/// Set only in PreLaunch, and only when the club is dissolved next year and the user
		/// answers Yes. When true, earnings distribution is skipped and the member query window
		/// moves one year later.
		/// </summary>
		private bool calculateShortYearReturn;
		/// <summary>
		/// Runs parallel to lstMember.Items: entry i holds the member ID of list item i.
		/// FinishButton_Click maps selected indices through it, and PreLaunch uses it to filter the
		/// members offered for resident selection.
		/// </summary>
		private ArrayList memberID = new ArrayList();

		// Form controls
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
		private System.Windows.Forms.CheckBox c1;
		private System.Windows.Forms.CheckBox c4;
		private System.Windows.Forms.TextBox c2_text;
		private System.Windows.Forms.TextBox c3_text;
		private System.Windows.Forms.TextBox c5_text;
		private System.Windows.Forms.TextBox c6_text;
		private System.Windows.Forms.TextBox c7_text;
		private System.Windows.Forms.TextBox c8_text;
		private System.Windows.Forms.TextBox c9_text;
		private System.Windows.Forms.CheckBox c6;

		// collection of residents to form a filter
		private Hashtable residents = new Hashtable();		
		#endregion

		#region Constructor
        private System.Windows.Forms.Button HlpButton;
		public StateAZ()
		{
			components = new System.ComponentModel.Container();
			
			InitializeComponent();

			// The designer lays the four groups out in a 2x2 grid, but only one shows at a time,
			// so the form is shrunk to one group plus margins. With Group1 at (7,7), size 446x319
			// and buttons at top 333: width = 446 + 14 = 460, height = 319 + 14 + 28 + (333 -
			// 326)*2 + 30 = 405.
			this.Width = Group1.Width + Group1.Left*2;
			this.Height = Group1.Height + Group1.Top*2 + BackButton.Height + (BackButton.Top - Group1.Bottom)*2 + 30;
			
			// Stacks every group on Group1's spot so each step replaces the previous one in place.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Assigning through the property rather than the field applies step 1's visibility and
			// button state.
			CurrentStep = 1;
		}
		#endregion

		#region Set steps
		/// <summary>
		/// The setter clamps to 1..4, hides all groups, enables Back and Next, disables Finish,
		/// then shows the group for the step. Step 1 disables Back; step 4 disables Next and
		/// enables Finish. For example, a value of 0 becomes step 1.
		/// </summary>
		private int CurrentStep
		{
			get { return currentStep; }
			set
			{
				currentStep = value;
				if(currentStep < 1)	currentStep = 1;
                else if(currentStep > 4)	currentStep = 4;

				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;

				switch(currentStep)
				{
					case 1:
						// Settings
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
						// Select membber
						Group4.Visible = true;
						NextButton.Enabled = false;
						FinishButton.Enabled = true;
						break;
                }
			}
		}        
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null) 
				components.Dispose();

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
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, (System.Drawing.FontStyle.Bold), System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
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
			this.label11.Text = "5. If the Internal  Revenue Service has made any adjustments to any federal partnership return  (Form 1065) which has not been reported to the Arizona DOR, list the years:";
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
			this.label6.Text = "3. Have you filed amended federal partnership return for prior years?  If yes, list years:";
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
			this.label5.Text = "2. If you did NOT file 2005 or 2006 Arizona Partnership Returns (Form 165), state reason:";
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
			this.label9.Text = "State and municipal bond interest other than Arizona or political subdivision the" +
				"reof:";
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
			this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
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
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, (System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label15.Location = new System.Drawing.Point(200, 49);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(107, 13);
			this.label15.TabIndex = 2;
			this.label15.Text = "return selected";
			// 
			// blinker
			// 
			this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, (System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.blinker.Location = new System.Drawing.Point(147, 49);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(53, 13);
			this.blinker.TabIndex = 1;
			this.blinker.Text = "Complete";
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, (System.Drawing.FontStyle.Bold), System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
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
			this.Text = "Arizona Tax Printer 2007";
			this.Group1.ResumeLayout(false);
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region PreLaunch() - check subscription integrity and sets up form

		/// <summary>
		/// Confirm subscripion validity and liaise to set up form and variable values.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			// Set up class variables
			components.Add(clubManager = _clubManager);
			// Every later step works on this one club instance.
			club = clubManager.CurrentClub;
            // This runs before the activation check, so it happens even when PreLaunch returns
            // false.
            club.ConvertNoncommnIncomeToDividends(2007);
            
            // Check if user has a valid subscription to access TaxPrinter.
			if(!ActivateProduct(club)) return false;

			// Display warning or not
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "az_ShowDraftWarning", true);
			showDraftWarning = false;
			if(showDraftWarning)
			{
				DraftWarning pf = new DraftWarning();
				try
				{  
				    pf.ShowDialog(this);
					showDraftWarning = pf.ShowDraftWarning;
				}
				finally
				{
					if (pf != null) ((IDisposable)pf).Dispose();
				}
			}
			club.SetNode(Config.RegistryKey, "az_ShowDraftWarning", showDraftWarning);
			
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the " +
				"Year End Tasks wizard to properly close your books for the year.");
			
			// Confirm whether this is a full-year return or a short-year (final) return
			if (ReportTaxPrinter2007.ClubDissolvedNextYear(club))
				calculateShortYearReturn = (DialogResult.Yes == MessageBox.Show(
					"Your club has been dissolved in " + (Config.TaxYear+1) + ".  Would you like to use " +
					"this software to calculate a " +
					(Config.TaxYear+1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\r" +
					"Click 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return", 
					MessageBoxButtons.YesNo) );

			// Distribute earnings
			if (false == calculateShortYearReturn)
			{
				// Reached only for a full-year return; a false result from Distribute aborts the
				// launch, and the finally block still disposes the object.
				DistributeEarnings Dist = new DistributeEarnings(club, Config.TaxYear);
				try
				{
					if (Dist.Distribute() == false) return false;
				}
				finally
				{
					if (Dist != null) ((IDisposable)Dist).Dispose();
				}
			}
			
			// Load forms from database and display
			LoadSchBSettings();
			// Must run after calculateShortYearReturn is settled, since it picks the query's date
			// window. It must also run before the filtering loop below, which reads memberID.
			LoadK1Members();

			// Load members and show the selection form
			ArrayList members = club.loadAllMembers();
			// Walks backwards so that Remove does not shift entries not yet visited. Only members
			// who received a distribution in the window remain.
			for(int i = members.Count - 1; i >= 0; i--)
			{
				Member m = (Member)members[i];
				if (!memberID.Contains(m.ID)) members.Remove(m);
			}
			// If the dialog is cancelled, residents keeps its previous (empty) table.
			SelectResidents sr = new SelectResidents(members, "AZ");
			try
			{
				if(sr.ShowDialog() == DialogResult.OK)
				{
					residents = sr.residents;
				}
			}
			finally
			{
				if (sr != null) ((IDisposable)sr).Dispose();
			}
			return true;
		}
		#endregion

		#region User interface events

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			// Goes through the property, so stepping past 4 clamps back to 4.
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			// Clamps at step 1 through the property.
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Save settings to memory
			SaveSchBSettings();
			
			// calculate report as normal
			ReportTaxPrinter2007 Report = new ReportTaxPrinter2007(club, calculateShortYearReturn);
			// This instance is overwritten by the out argument below.
			ReportTaxPrinter2007.C165AZ C165 = new ReportTaxPrinter2007.C165AZ();
			// Both C165 and C165K1 are filled by CalculateReportAZ through their out parameters.
			ArrayList C165K1 = new ArrayList();
            // The question answers are passed in question order: c1 through c9, with c6 as both a
            // checkbox and text.
            Report.CalculateReportAZ(
				club.Name, 
				club.EIN, 
				street.Text, 
				city.Text, 
				"", 
				zip.Text,
				startDate.Value,
				c1.Checked, c2_text.Text, c3_text.Text, c4.Checked, c5_text.Text, c6.Checked, c6_text.Text, c7_text.Text, c8_text.Text, c9_text.Text,
				chbAmended.Checked,
				new Hashtable(),
				residents, 
				out C165,
				out C165K1);

            // Fill out the PDF form and print
			PDFGenerator Gen = new PDFGenerator(club);
			java.io.ByteArrayOutputStream out_stream = new java.io.ByteArrayOutputStream();

			// set certain members to be printed, and all others, not
			ArrayList id_list = new ArrayList();
			// SelectedIndices index into memberID, which LoadK1Members filled in step with the
			// list items.
			foreach(int index in lstMember.SelectedIndices)
				id_list.Add( (int)memberID[index]);
			// Each K-1 entry gets print = true only if its memId is among the selected IDs.
			// Example: memberID [17, 42, 58] with items 0 and 2 selected gives id_list [17, 58],
			// so the entry for 42 gets print = false.
			for(int i = C165K1.Count - 1; i >= 0; i--)
			{
				ReportTaxPrinter2007.C165K1_AZ k1 = (ReportTaxPrinter2007.C165K1_AZ)C165K1[i];
				bool print = false;
				foreach(int saved_mem_id in id_list)
					if (k1.memId == saved_mem_id)
					{   
						print = true;
						break;
					}
				k1.print = print;
				
			}

			// When the Form 165 box is unchecked, null is passed in place of the club return.
			Gen.GenerateAZ(
				chbSchK.Checked ? C165 : null,
				C165K1,
				ref out_stream);
			// A relative name, so the file lands in the current working directory.
			// java.io.FileOutputStream replaces any earlier file of that name.
			string fname = "final_az.pdf";
			java.io.FileOutputStream outfile = new java.io.FileOutputStream(fname);
			outfile.write(out_stream.toByteArray());
			outfile.flush();
			outfile.close();
            // Opens the PDF with its associated application. WaitForExit then blocks this form
            // until that process ends; no process is returned when a running viewer takes the file.
            Process job = Process.Start(fname);
			if (job != null) job.WaitForExit();
		}
		#endregion

		#region Subroutines in use _SchB

		/// <summary>
		/// Save schedule B member settings
		/// </summary>
		private void SaveSchBSettings()
		{	
			// Keys mirror LoadSchBSettings one for one. The start date is stored as a short date
			// string, so its time part is dropped.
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

		/// <summary>
		/// Load schedule B member settings
		/// </summary>
		private void LoadSchBSettings()
		{

			// The default start date is the club's first transaction date, or January 1 of the
			// current year when none is found. Below, each control's current value serves as the
			// fallback for its saved key, so a saved value always wins.
			DateTime firstDate = DateTime.Now;
			if(AccountingBusinessLogic.FirstTransactionDate(club, 0, 0, true, ref firstDate))
			{
				startDate.Value = firstDate;
			}
			else
			{
				startDate.Value = new DateTime(DateTime.Now.Year, 1, 1);
			}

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
		#endregion

		#region LoadK1Members - Load member from database

		/// <summary>
		/// Load members from database
		/// </summary>
		private void LoadK1Members()
		{ 
			JalmeTro.Data.DataSource DB = club.DB;

			// Print a list of everyone who recieved a distribution last year, so that you don't print
			// 'activity' for people who didn't recieve a distribution yet still had activity in the club.
			System.Data.IDbCommand Cmd = club.DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID," +
				"                 dmp_tax_id     as SSN," +
				"                 dmp_first_name as FirstName," +
				"                 dmp_last_name  as LastName" +
				" FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D" +
				" INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP" +
				" ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " + 
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " + 
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name");
			DB.Param(Cmd, "@club", club.ID);
			// Start is exclusive and end is inclusive. For TaxYear 2007 on a full-year return:
			// cdm_date > 2007-01-01 and <= 2008-01-01. A short-year return moves both bounds to
			// 2008 and 2009.
			DB.Param(Cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
			DB.Param(Cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));
			// Cleared so it is rebuilt entry for entry with the list items added below.
			memberID.Clear();
			using (System.Data.IDataReader rs = Cmd.ExecuteReader())
			{
				string tax = "";
				while (rs.Read())
				{
					tax = rs["SSN"].ToString();
					// The placeholder text affects only the list display.
					if(tax == "") tax = "No" + " Tax ID Entered";
					// The direct cast needs the MemberID column to come back as a 32-bit integer.
					memberID.Add((int)rs["MemberID"]);
					lstMember.Items.Add(
						rs["FirstName"].ToString() + " " +
						rs["LastName"].ToString() + " | " +
						tax);
				}
			}

			// Preselects every member, so by default every K-1 is marked to print.
			for(int i = 0; i < lstMember.Items.Count; i++)
			{
				lstMember.SetSelected(i, true);
			}
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			for(int i = 0; i < lstMember.Items.Count; i++)
			{
				lstMember.SetSelected(i, true);
			}
		}

		#endregion

		#region setBlinker - Show selection status

		/// <summary>
		/// Shows whether all, some or none of the forms are selected
		/// </summary>
		private void setBlinker()
		{
			// Scores the selection: the Form 165 box adds 1, and the member list adds 2 when fully
			// selected or 1 when partly selected. 3 shows Complete, 1–2 Partial, 0 Empty. Example:
			// box unchecked with all members selected gives 2, Partial. An empty list counts as
			// fully selected (0 == 0).
			int cnt = 0;
			if(chbSchK.Checked) { cnt++; }
			if(lstMember.SelectedIndices.Count == lstMember.Items.Count) { cnt += 2; }
			else if(lstMember.SelectedIndices.Count > 0) { cnt++; }

			if(cnt == 3) { blinker.Text = "Complete"; }
			else if(cnt > 0) { blinker.Text = "Partial"; }
			else { blinker.Text = "Empty"; }

			// Only on the last step does the score decide Finish; elsewhere the CurrentStep setter
			// controls it.
			if(CurrentStep == 4)
			{
				FinishButton.Enabled = (cnt > 0);
			}
		}

		/// <summary>
		/// Shared by the Form 165 checkbox and the member list's selection change.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}
		#endregion

		// Open the help page
		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// Opens the help page through the shell's default handler for the address.
			System.Diagnostics.ProcessStartInfo psi = 
				new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2007_az.html");
			System.Diagnostics.Process.Start(psi);
		}
	}
}
