/*
 * A four-step Windows Forms wizard that collects Maryland return details for a club and prints
 * them into a PDF. PreLaunch must run before the form is shown: it binds the club, activates the
 * product, decides on a short-year return, distributes earnings and fills the controls from saved
 * settings. It also collects the IDs of members with distributions and lets the user mark
 * residents. The four groups are stacked, and the CurrentStep setter shows one at a time as Back
 * and Next move through them. Finish saves the settings, computes the report, writes it to a PDF
 * file and opens that file.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using JalmeTro.Util;
using JalmeTro.Data;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2012State;
using JalmeTro.ClubAccounting.TaxPrinter2012StatePDF;


using java.io;


namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
	/// <summary>
	/// ActivateProduct and SetVersion are called here without being defined in this class, so they
	/// come from StateBase or its ancestors.
	/// </summary>
	public class StateMD : StateBase
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Null until PreLaunch runs. After that it is also held in components, so disposing the
		/// form disposes it.
		/// </summary>
		private ClubManager clubManager;
		/// <summary>
		/// Taken from the manager's CurrentClub once, in PreLaunch. LoadK1Members, the settings
		/// methods and Finish all assume it is set.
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
		/// Becomes true only when the club is dissolved in the following year and the user answers
		/// Yes. It shifts the distribution query window one year and goes to ReportTaxPrinter2012.
		/// </summary>
		private bool calculateShortYearReturn = false;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtYears;
		private System.Windows.Forms.TextBox txtPhone;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.CheckBox chbPassThrough;
		private System.Windows.Forms.TextBox gov_interest;
		private System.Windows.Forms.TextBox tf_interest;
		private System.Windows.Forms.CheckBox chbNewAddress;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button HlpButton;


		/// <summary>
		/// Backing field only. Change the step through CurrentStep so the visibility and button
		/// states follow.
		/// </summary>
		private int currentStep = 1;
		/// <summary>
		/// Boxed int member IDs that LoadK1Members fills from the distribution query. PreLaunch
		/// uses them to filter the member list offered for resident selection.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// Table returned by SelectResidents. It is passed unchanged to CalculateReportMD on
		/// Finish.
		/// </summary>
		private Hashtable residents = new Hashtable();

		public StateMD()
		{			
			// Required designer variable.
			components = new System.ComponentModel.Container();

			InitializeComponent();

			// Sizes the form to one group plus the button row. With the designer values, Width =
			// 446 + 7*4 = 474 and Height = 319 + 14 + 28 + (333-326)*2 + 30 = 405.
			Width = Group1.Width + Group1.Left*4;
			Height = Group1.Height + Group1.Top*2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2+30;

			// The designer lays the four groups out on a grid. Stacking them on Group1's spot lets
			// CurrentStep show exactly one at a time.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Set after stacking, so the setter hides Groups 2 to 4 and disables Back.
			CurrentStep = 1;

			SetVersion();
		}

		/// <summary>
		/// Clamps the step to 1..4 and rebuilds visibility and button states on every set. Back is
		/// off on step 1, and Next is off and Finish on only at step 4.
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
				if ( currentStep<1 )
				{
					currentStep = 1;
				}
				else if ( currentStep>4 )
				{
					currentStep = 4;
				}

				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				// Reset before the switch, so steps 2 and 3 keep Back and Next enabled and Finish
				// disabled.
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

	    #region Clean up any resources being used.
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
	    #endregion
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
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
			this.txtYears = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.txtPhone = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.chbFinal = new System.Windows.Forms.CheckBox();
			this.chbPassThrough = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.gov_interest = new System.Windows.Forms.TextBox();
			this.tf_interest = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.Group4 = new System.Windows.Forms.GroupBox();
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
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(this.label5);
			this.Group1.Controls.Add(this.c1_2);
			this.Group1.Controls.Add(this.c1_1);
			this.Group1.Controls.Add(this.label6);
			this.Group1.Controls.Add(this.chbNewAddress);
			this.Group1.Controls.Add(this.state);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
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
			this.c1_2.Location = new System.Drawing.Point(53, 270);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(220, 21);
			this.c1_2.TabIndex = 7;
			this.c1_2.Text = "Limited Liability Company";
			// 
			// c1_1
			// 
			this.c1_1.Location = new System.Drawing.Point(53, 250);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(194, 13);
			this.c1_1.TabIndex = 6;
			this.c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(27, 222);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(246, 14);
			this.label6.TabIndex = 29;
			this.label6.Text = "1. Type of entity:";
			// 
			// chbNewAddress
			// 
			this.chbNewAddress.Location = new System.Drawing.Point(27, 180);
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
			this.state.Text = "";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(33, 139);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 3;
			this.zip.Text = "";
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
			this.city.Text = "";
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
			this.street.Text = "";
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
			this.Group2.Controls.Add(this.txtYears);
			this.Group2.Controls.Add(this.label10);
			this.Group2.Controls.Add(this.txtPhone);
			this.Group2.Controls.Add(this.label9);
			this.Group2.Controls.Add(this.chbFinal);
			this.Group2.Controls.Add(this.chbPassThrough);
			this.Group2.Controls.Add(this.chbAmended);
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// txtYears
			// 
			this.txtYears.Location = new System.Drawing.Point(33, 229);
			this.txtYears.Name = "txtYears";
			this.txtYears.Size = new System.Drawing.Size(140, 20);
			this.txtYears.TabIndex = 3;
			this.txtYears.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(27, 166);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(393, 56);
			this.label10.TabIndex = 15;
			this.label10.Text = "Has the Internal Revenue Service made adjustments (for a tax year in which a Maryl" +
				"and return was required) that were not previously reported to the Maryland Reven" +
				"ue Administration Division?  If \'yes\', indicate tax year(s) here:";
			// 
			// txtPhone
			// 
			this.txtPhone.Location = new System.Drawing.Point(33, 132);
			this.txtPhone.Name = "txtPhone";
			this.txtPhone.Size = new System.Drawing.Size(140, 20);
			this.txtPhone.TabIndex = 2;
			this.txtPhone.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(27, 111);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(393, 28);
			this.label9.TabIndex = 13;
			this.label9.Text = "Telephone number of pass-through entity tax department:";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(27, 62);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(413, 28);
			this.chbFinal.TabIndex = 1;
			this.chbFinal.Text = "Check this box if you are filing a final return.";
			// 
			// chbPassThrough
			// 
			this.chbPassThrough.Location = new System.Drawing.Point(27, 263);
			this.chbPassThrough.Name = "chbPassThrough";
			this.chbPassThrough.Size = new System.Drawing.Size(400, 28);
			this.chbPassThrough.TabIndex = 4;
			this.chbPassThrough.Text = "Did the club  file withholding tax reports/forms with Maryland Revenue Administra" +
				"tion Division for the last calendar year?";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.gov_interest);
			this.Group3.Controls.Add(this.tf_interest);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.label7);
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
			this.gov_interest.TabIndex = 1;
			this.gov_interest.Text = "";
			// 
			// tf_interest
			// 
			this.tf_interest.Location = new System.Drawing.Point(33, 97);
			this.tf_interest.Name = "tf_interest";
			this.tf_interest.TabIndex = 0;
			this.tf_interest.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(27, 146);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(306, 27);
			this.label8.TabIndex = 2;
			this.label8.Text = "Interest income from US Treasury and other exempt federal obligations:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(27, 62);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(366, 28);
			this.label7.TabIndex = 0;
			this.label7.Text = "State and municipal bond interest other than Maryland or political subdivision th" +
				"ereof:";
			// 
			// Group4
			// 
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
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(140, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(193, 21);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 510 (club return overview)";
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
			this.HlpButton.TabIndex = 10;
			this.HlpButton.Text = "Help";
			this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
			// 
			// StateMD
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
			this.Name = "StateMD";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Maryland Tax Printer 2012";
			this.Group1.ResumeLayout(false);
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns false when activation or earnings distribution fails. The form should then not
		/// be shown.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			// Adding the manager to components ties its disposal to this form's Dispose.
			components.Add( clubManager = _clubManager );
			// Later changes to the manager's CurrentClub do not reach this form.
			club = clubManager.CurrentClub;
			// convert non-common income to dividend income
			club.ConvertNoncommnIncomeToDividends(2012);

			// The income conversion above has already run when activation fails and false is
			// returned.
			if (!ActivateProduct(club))
			{
				return false;
			}

			// Defaults to true when no value has been stored for this club.
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "md_ShowDraftWarning", true);

			// When the draft flag is off, false is stored below, so the warning stays off on later
			// runs even if the flag turns on again.
			if (!PDFGenerator.IsDraftMD)
			{
				showDraftWarning = false;
			}

			if (showDraftWarning)
			{
				using (DraftWarning dw = new DraftWarning())
				{
					dw.ShowDialog(this);
					showDraftWarning = dw.ShowDraftWarning;		// Save any changes to the checkbox
				}
			}
			// Written back on every launch, whether or not the dialog was shown.
			club.SetNode(Config.RegistryKey, "md_ShowDraftWarning", showDraftWarning);

			// Show reminder to close books
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and "+
                            "use the Year End Tasks wizard to properly close your books for the year.");

            // Only when this returns true does the user get asked about a short-year return.
            // Otherwise the flag stays false.
            if(ReportTaxPrinter2012.ClubDissolvedNextYear(club))
			 {
				 calculateShortYearReturn = MessageBox.Show(
					 "Your club has been dissolved in "+(Config.TaxYear+1)+".  Would you like to use this software to calculate a "+(Config.TaxYear+1)+" final return using "+Config.TaxYear+" tax forms?  " +
					 "\n\r\n\rClick 'No' if you need to calculate a "+Config.TaxYear+" return.",
					 "Short-year final return", 
					 MessageBoxButtons.YesNo) ==DialogResult.Yes;
			 }

			// A short-year return skips earnings distribution entirely.
			if ( !calculateShortYearReturn )
			{
				// The distributor is built for Config.TaxYear even though a short-year return
				// would need the next year. That is why the short-year case skips it.
				using ( DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear) )
				{
					if ( !de.Distribute() )
					{
						return false;
					}
				}
			}

			// If FirstTransactionDate returns false, the picker keeps its own current value and
			// tryDateTime is ignored.
			DateTime tryDateTime = DateTime.Now;

			if ( AccountingBusinessLogic.FirstTransactionDate(club, ref tryDateTime) )
			{
				startDate.Value = tryDateTime;
			}

			// Runs after the first-transaction date is set, so a saved start date replaces it and
			// the first-transaction date only serves as the default.
			LoadSchBSettings();
			// Must run after calculateShortYearReturn is decided, because the query's date window
			// depends on it.
			LoadK1Members();

			// Load the members that received distributions and let the user pick the residents
			ArrayList m =  club.loadAllMembers();
			// Walks backwards so that removing an entry never shifts an index the loop has yet to
			// visit. Members without a distribution in the window are dropped before residents are
			// picked.
			for (int k=m.Count-1; k>=0 ;k--) 
			{
				// The cast requires every entry from loadAllMembers to be a Member.
				Member mi = (Member)m[k];
				if(!memberID.Contains(mi.ID))
				{
					m.Remove(mi);
				}
			}
			
			// residents is replaced only when the dialog returns OK. On cancel it keeps its
			// previous contents, which start as an empty table.
			using(SelectResidents sr = new SelectResidents(m,"MD"))
			{
				// Shown without an owner window.
				if(sr.ShowDialog() == DialogResult.OK)
				{
					residents = sr.residents;
				}
			}

			return true;
		}

		private void LoadK1Members()
		{
			DataSource ds = club.DB;
			// Joins each distribution to the member's profile, so a distribution without a
			// matching profile row yields no ID. DISTINCT gives one row per member, and only
			// MemberID is read below.
			IDbCommand cmd = ds.Cmd(" "
				+" SELECT DISTINCT cdm_member     as MemberID, "
				+"                 dmp_tax_id     as SSN, "
				+"                 dmp_first_name as FirstName, " 
				+"                 dmp_last_name  as LastName"
				+" FROM "
				+club.DB.Prefix+"ICA_DISTRIBUTION_TO_MEMBER AS D"
				+" INNER JOIN "
				+club.DB.Prefix+"DCA_MEMBER_PROFILE AS MP "
				+"    ON (D.cdm_club = MP.dmp_club) AND"
				+"       (D.cdm_member = MP.dmp_member)"
				+" WHERE cdm_club=@club AND "
				+"       cdm_date>@start_date AND "
				+"       cdm_date<=@end_date "
				+" ORDER BY dmp_last_name, dmp_first_name");
			// The club parameter limits both the distributions and the joined profiles, through
			// the join condition, to this club.
			ds.Param(cmd,"@club",club.ID);

			// The window excludes its start and includes its end. With TaxYear 2012 it covers
			// distributions dated after 1 Jan 2012 up to and including 1 Jan 2013. A short-year
			// return moves both bounds one year later.
			ds.Param(cmd,"@start_date",new DateTime(Config.TaxYear+(calculateShortYearReturn?1:0),1,1));
			ds.Param(cmd,"@end_date",new DateTime(Config.TaxYear+1+(calculateShortYearReturn?1:0),1,1));

			// Cleared first, so a repeated call replaces the IDs instead of adding duplicates.
			memberID.Clear();

			using ( IDataReader dr = cmd.ExecuteReader() )
			{
				while ( dr.Read() )
				{
					// The cast assumes the database returns the member column as an int. Any other
					// type throws here.
					memberID.Add((int)dr["MemberID"]);
				}
			}
		}

		/// <summary>
		/// ControlBox is off in the designer, so this button and Finish are the form's own ways to
		/// end the wizard.
		/// </summary>
		private void QuitButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void NextButton_Click(object sender, EventArgs e)
		{
			// Goes through the setter, which clamps at 4, though Next is disabled on step 4
			// anyway.
			CurrentStep++;
		}

		/// <summary>
		/// Clamped at 1 by the setter, matching the disabled Back on step 1.
		/// </summary>
		private void BackButton_Click(object sender, EventArgs e)
		{
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, EventArgs e)
		{
			// Runs first, so the entered values persist even if the report or PDF steps throw.
			SaveSchBSettings();
			// With the form box unchecked, Finish saves the settings and produces nothing.
			if(chbSchK.Checked)
			{
				// The short-year flag chosen in PreLaunch decides which year the calculation
				// targets.
				ReportTaxPrinter2012 tp = new ReportTaxPrinter2012(club, calculateShortYearReturn);
		        JalmeTro.ClubAccounting.ReportTaxPrinter2012.C510MD rm =
						   new JalmeTro.ClubAccounting.ReportTaxPrinter2012.C510MD();
				// Passed to GenerateMD as an empty list.
				ArrayList members = new ArrayList();
				// The entity type is passed as 2 for the LLC option and 1 otherwise. The same
				// coding is saved and loaded as md_c1.
				tp.CalculateReportMD(club.Name,club.EIN,street.Text,city.Text,state.Text,zip.Text,startDate.Value,
									chbNewAddress.Checked, c1_2.Checked?2:1,chbAmended.Checked,chbFinal.Checked,
									txtPhone.Text,txtYears.Text,chbPassThrough.Checked,tf_interest.Text,
									gov_interest.Text,new Hashtable(), residents, out rm);
						// The whole PDF is built in memory and then written to disk in a single
						// write.
						PDFGenerator p = new PDFGenerator(club);
						ByteArrayOutputStream byteout = new ByteArrayOutputStream();

						p.GenerateMD(true,true,members,rm,ref byteout);
						// A relative name, so the file lands in the current directory and
						// overwrites the previous output.
						string fn = "final_md.pdf";
						// Uses the java.io streams imported above. The stream is not closed if
						// write or flush throws.
						FileOutputStream fileout = new FileOutputStream(fn);

						fileout.write(byteout.toByteArray());
						fileout.flush();
						fileout.close();

						// Process.Start can return null when an already running viewer takes the
						// file. WaitForExit blocks this form until the viewer closes.
						System.Diagnostics.Process myProcess = System.Diagnostics.Process.Start(fn);
						if (myProcess != null)
						{
							myProcess.WaitForExit();
						}
			}
		}

		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "md_street", street.Text);
			club.SetNode(Config.RegistryKey, "md_city", city.Text);
			club.SetNode(Config.RegistryKey, "md_state", state.Text);
			club.SetNode(Config.RegistryKey, "md_zip", zip.Text);
			// Stored as current-culture short date text, then parsed back by GetNodeDateTime in
			// LoadSchBSettings.
			club.SetNode(Config.RegistryKey, "md_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "md_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "md_newAddress", chbNewAddress.Checked);
			club.SetNode(Config.RegistryKey, "md_final", chbFinal.Checked);
			club.SetNode(Config.RegistryKey, "md_c1", c1_2.Checked ? 2 : 1);
			club.SetNode(Config.RegistryKey, "md_PassThrough", chbPassThrough.Checked);
			club.SetNode(Config.RegistryKey, "md_phone", txtPhone.Text);
			club.SetNode(Config.RegistryKey, "md_years", txtYears.Text);
			club.SetNode(Config.RegistryKey, "md_tf_interest", tf_interest.Text);
			club.SetNode(Config.RegistryKey, "md_gov_interest", gov_interest.Text);
		}

		/// <summary>
		/// Reads back every key written by SaveSchBSettings under the same md_ names.
		/// </summary>
		private void LoadSchBSettings()
		{
			// Each read falls back to the control's current value, so designer defaults survive
			// when nothing has been saved yet.
			street.Text = club.GetNodeString(Config.RegistryKey, "md_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "md_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "md_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "md_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "md_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "md_amended", chbAmended.Checked);
			chbNewAddress.Checked = club.GetNodeBool(Config.RegistryKey, "md_newAddress", chbNewAddress.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "md_final", chbFinal.Checked);
			// Any stored value other than 2 selects General Partnership.
			int c1 = club.GetNodeInt(Config.RegistryKey, "md_c1", c1_2.Checked ? 2 : 1);
			if(c1==2)
				c1_2.Checked=true;
			else
				c1_1.Checked=true;
			chbPassThrough.Checked = club.GetNodeBool(Config.RegistryKey, "md_PassThrough", chbPassThrough.Checked);
			txtPhone.Text = club.GetNodeString(Config.RegistryKey, "md_phone", txtPhone.Text);
			txtYears.Text = club.GetNodeString(Config.RegistryKey, "md_years", txtYears.Text);
			tf_interest.Text = club.GetNodeString(Config.RegistryKey, "md_tf_interest", tf_interest.Text);
			gov_interest.Text = club.GetNodeString(Config.RegistryKey, "md_gov_interest", gov_interest.Text);
	}
	/// <summary>
	/// Counts the checked form boxes. With only chbSchK, the count is 0 or 1, and 1 gives
	/// "Complete" while 0 gives "Empty".
	/// </summary>
	private void setBlinker()
	 {
	  
	  int formCount=0;
	  if(chbSchK.Checked)
	   formCount++;
	 
	  // With one form, formCount 1 means every form is selected.
	  if(formCount==1)
	   blinker.Text = "Complete";
	  else
	   blinker.Text = "Empty";
	  // Finish is touched only on the last step. On other steps the CurrentStep setter keeps it
	  // disabled.
	  if(CurrentStep==4)
	   FinishButton.Enabled=formCount>0;
	 }

		/// <summary>
		/// Wired only to chbSchK's CheckedChanged in InitializeComponent.
		/// </summary>
		private void CheckedChanged(object sender, EventArgs e)
		{
			setBlinker();
		}

		/// <summary>
		/// Hands a help web page to the shell's default handler and returns without waiting.
		/// </summary>
		private void HlpButton_Click(object sender, EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo ps = 
				new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2012_md.html");
			System.Diagnostics.Process.Start(ps);
		}
	}
}
