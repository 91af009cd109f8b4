/*
 * Runs a four-step wizard that collects answers for a Pennsylvania partnership return, keeps them
 * in the club's stored settings, and turns them into a PDF of the main form and the members' K-1
 * schedules. PreLaunch must be called before the form is used, because it binds the club, runs the
 * start-up prompts, restores saved answers and fills the member list. The CurrentStep setter is
 * the one place that switches which step group is visible and which buttons are enabled. The
 * main-form checkbox and the member list drive the status label and the Finish button. Finish
 * saves the answers, calculates the return, turns off printing for unselected members, writes the
 * PDF and opens it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2012StatePDF;
using JalmeTro.Data;
using JalmeTro.Util;

using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
    /// <summary>
    /// The form's state builds up in order: the constructor lays out controls, PreLaunch loads club
    /// data and member rows, the step buttons move the user through the groups, and Finish consumes
    /// everything gathered.
    /// </summary>
    public class StatePA : StateBase
    {
        /// <summary>
        /// Backing field for CurrentStep. Write through the property so that the clamping and the
        /// visibility updates always run.
        /// </summary>
        private int currentStep = 1;

        /// <summary>
        /// Set only in PreLaunch. Until PreLaunch has run, club is null and every settings or
        /// report call in this class would fail.
        /// </summary>
        private ClubManager clubManager;
        private DesktopClub club;
        private IContainer components;

        /// <summary>
        /// Member IDs kept index for index with lstMember.Items. Finish maps selected list indices
        /// back to IDs through this list.
        /// </summary>
        ArrayList memberID = new ArrayList();
        /// <summary>
        /// Starts empty and is replaced only when the residency dialog returns OK. Finish passes it
        /// unchanged to the PA calculation.
        /// </summary>
        Hashtable residents = new Hashtable();

        /// <summary>
        /// The designer places the four step groups at different positions on a large client area.
        /// This constructor shrinks the form and stacks the groups so they share one slot.
        /// </summary>
        public StatePA() : base()
        {
            components = new Container();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Base StatePA
            this.Width = Group1.Width + Group1.Left * 2;
            // All four step groups are stacked at Group1's position, so the form is sized to fit
            // one group plus the button row. With the designer values, width is 600 + 8*2 = 616
            // and height is 400 + 16 + 33 + (414 - 408)*2 + 30 = 491.
            this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30; ;

            // The designer leaves Groups 2 to 4 at other coordinates. Moving them onto Group1
            // means visibility alone decides which step the user sees.
            Group2.Top = Group3.Top = Group4.Top = Group1.Top;
            Group2.Left = Group3.Left = Group4.Left = Group1.Left;

            // Current Step
            CurrentStep = 1;

            this.SetVersion();
        }

        /// <summary>
        /// NextButton and BackButton only increment or decrement this property. All step-dependent
        /// UI state is derived here from the new value.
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

                // The step is clamped to 1..4, so Back on step 1 and Next on step 4 redraw the
                // same step.
                if (currentStep < 1)
                {
                    // Step cannot be less than 1
                    currentStep = 1;
                }
                else if (currentStep > 4)
                {
                    // Step cannot be greater than 4
                    currentStep = 4;
                }

                // Every group is hidden and every button reset first, so exactly one group is
                // visible after each step change.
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
                        // Entering step 4 enables Finish without checking the selection.
                        // setBlinker changes it only when the list selection or the main-form
                        // checkbox changes afterwards.
                        NextButton.Enabled = false;
                        FinishButton.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The container created in the constructor also holds the club manager added in PreLaunch,
        /// so disposing the form disposes both.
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Group1 = new System.Windows.Forms.GroupBox();
            this.AccountPA = new System.Windows.Forms.TextBox();
            this.c1_2 = new System.Windows.Forms.RadioButton();
            this.chbAddressChange = new System.Windows.Forms.CheckBox();
            this.c1_1 = new System.Windows.Forms.RadioButton();
            this.startDate = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            this.chbAmended = new System.Windows.Forms.CheckBox();
            this.chbInitial = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chbFinal = new System.Windows.Forms.CheckBox();
            this.state = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.zip = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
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
            this.c11 = new System.Windows.Forms.CheckBox();
            this.c10 = new System.Windows.Forms.CheckBox();
            this.c9 = new System.Windows.Forms.CheckBox();
            this.c7 = new System.Windows.Forms.CheckBox();
            this.c8 = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.c6 = new System.Windows.Forms.CheckBox();
            this.c5 = new System.Windows.Forms.CheckBox();
            this.c4 = new System.Windows.Forms.CheckBox();
            this.c2 = new System.Windows.Forms.CheckBox();
            this.c3 = new System.Windows.Forms.CheckBox();
            this.Group3 = new System.Windows.Forms.GroupBox();
            this.gains = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.dividend_us = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.interest_pa = new System.Windows.Forms.TextBox();
            this.interest_us = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.dividend_pa = new System.Windows.Forms.TextBox();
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
            this.ssn = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.Group1.SuspendLayout();
            this.Group2.SuspendLayout();
            this.Group3.SuspendLayout();
            this.Group4.SuspendLayout();
            this.SuspendLayout();
            // 
            // Group1
            // 
            this.Group1.Controls.Add(this.AccountPA);
            this.Group1.Controls.Add(this.c1_2);
            this.Group1.Controls.Add(this.chbAddressChange);
            this.Group1.Controls.Add(this.c1_1);
            this.Group1.Controls.Add(this.startDate);
            this.Group1.Controls.Add(this.label6);
            this.Group1.Controls.Add(this.chbAmended);
            this.Group1.Controls.Add(this.chbInitial);
            this.Group1.Controls.Add(this.label5);
            this.Group1.Controls.Add(this.chbFinal);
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
            this.Group1.Size = new System.Drawing.Size(600, 400);
            this.Group1.TabIndex = 0;
            this.Group1.TabStop = false;
            // 
            // AccountPA
            // 
            this.AccountPA.Location = new System.Drawing.Point(380, 344);
            this.AccountPA.Name = "AccountPA";
            this.AccountPA.Size = new System.Drawing.Size(119, 22);
            this.AccountPA.TabIndex = 11;
            // 
            // c1_2
            // 
            this.c1_2.Location = new System.Drawing.Point(56, 346);
            this.c1_2.Name = "c1_2";
            this.c1_2.Size = new System.Drawing.Size(318, 19);
            this.c1_2.TabIndex = 10;
            this.c1_2.Text = "Limited Liability Company - enter PA account #:";
            // 
            // chbAddressChange
            // 
            this.chbAddressChange.Location = new System.Drawing.Point(26, 261);
            this.chbAddressChange.Name = "chbAddressChange";
            this.chbAddressChange.Size = new System.Drawing.Size(470, 24);
            this.chbAddressChange.TabIndex = 8;
            this.chbAddressChange.Text = "Check this box if there is a tax ID/name/address change";
            // 
            // c1_1
            // 
            this.c1_1.Checked = true;
            this.c1_1.Location = new System.Drawing.Point(56, 321);
            this.c1_1.Name = "c1_1";
            this.c1_1.Size = new System.Drawing.Size(280, 19);
            this.c1_1.TabIndex = 9;
            this.c1_1.TabStop = true;
            this.c1_1.Text = "General Partnership";
            // 
            // startDate
            // 
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(288, 144);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(136, 22);
            this.startDate.TabIndex = 4;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(24, 297);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(312, 21);
            this.label6.TabIndex = 33;
            this.label6.Text = "Type of partnership:";
            // 
            // chbAmended
            // 
            this.chbAmended.Location = new System.Drawing.Point(26, 231);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(470, 24);
            this.chbAmended.TabIndex = 7;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // chbInitial
            // 
            this.chbInitial.Location = new System.Drawing.Point(26, 172);
            this.chbInitial.Name = "chbInitial";
            this.chbInitial.Size = new System.Drawing.Size(470, 23);
            this.chbInitial.TabIndex = 5;
            this.chbInitial.Text = "Check this box if you are filing an initial return.";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(272, 127);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(168, 16);
            this.label5.TabIndex = 23;
            this.label5.Text = "Date business started:";
            // 
            // chbFinal
            // 
            this.chbFinal.Location = new System.Drawing.Point(26, 201);
            this.chbFinal.Name = "chbFinal";
            this.chbFinal.Size = new System.Drawing.Size(470, 24);
            this.chbFinal.TabIndex = 6;
            this.chbFinal.Text = "Check this box if you are filing a final return.";
            // 
            // state
            // 
            this.state.Location = new System.Drawing.Point(288, 102);
            this.state.Name = "state";
            this.state.Size = new System.Drawing.Size(136, 22);
            this.state.TabIndex = 2;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(272, 85);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(152, 17);
            this.label12.TabIndex = 21;
            this.label12.Text = "Enter state:";
            // 
            // zip
            // 
            this.zip.Location = new System.Drawing.Point(40, 143);
            this.zip.Name = "zip";
            this.zip.Size = new System.Drawing.Size(100, 22);
            this.zip.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(24, 126);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(208, 17);
            this.label14.TabIndex = 18;
            this.label14.Text = "Enter zip code:";
            // 
            // city
            // 
            this.city.Location = new System.Drawing.Point(40, 102);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(176, 22);
            this.city.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 85);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(152, 17);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town:";
            // 
            // street
            // 
            this.street.Location = new System.Drawing.Point(40, 60);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(384, 22);
            this.street.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(272, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Enter number, street, and room or suite no.";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(24, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Club Information:";
            // 
            // BackButton
            // 
            this.BackButton.Location = new System.Drawing.Point(164, 414);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(89, 33);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "< Back";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Location = new System.Drawing.Point(260, 414);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(89, 33);
            this.NextButton.TabIndex = 2;
            this.NextButton.Text = "Next >";
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // FinishButton
            // 
            this.FinishButton.Location = new System.Drawing.Point(356, 414);
            this.FinishButton.Name = "FinishButton";
            this.FinishButton.Size = new System.Drawing.Size(89, 33);
            this.FinishButton.TabIndex = 3;
            this.FinishButton.Text = "Finish";
            this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
            // 
            // QuitButton
            // 
            this.QuitButton.Location = new System.Drawing.Point(452, 414);
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.Size = new System.Drawing.Size(89, 33);
            this.QuitButton.TabIndex = 4;
            this.QuitButton.Text = "Quit";
            this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
            // 
            // Group2
            // 
            this.Group2.Controls.Add(this.c11);
            this.Group2.Controls.Add(this.c10);
            this.Group2.Controls.Add(this.c9);
            this.Group2.Controls.Add(this.c7);
            this.Group2.Controls.Add(this.c8);
            this.Group2.Controls.Add(this.label4);
            this.Group2.Controls.Add(this.c6);
            this.Group2.Controls.Add(this.c5);
            this.Group2.Controls.Add(this.c4);
            this.Group2.Controls.Add(this.c2);
            this.Group2.Controls.Add(this.c3);
            this.Group2.Location = new System.Drawing.Point(614, 17);
            this.Group2.Name = "Group2";
            this.Group2.Size = new System.Drawing.Size(600, 400);
            this.Group2.TabIndex = 5;
            this.Group2.TabStop = false;
            // 
            // c11
            // 
            this.c11.Location = new System.Drawing.Point(18, 322);
            this.c11.Name = "c11";
            this.c11.Size = new System.Drawing.Size(548, 25);
            this.c11.TabIndex = 9;
            this.c11.Text = "Has the club changed its method of accounting for Federal tax purposes?";
            // 
            // c10
            // 
            this.c10.Location = new System.Drawing.Point(18, 288);
            this.c10.Name = "c10";
            this.c10.Size = new System.Drawing.Size(469, 28);
            this.c10.TabIndex = 8;
            this.c10.Text = "Has the club sold any tax credits?";
            // 
            // c9
            // 
            this.c9.Location = new System.Drawing.Point(18, 265);
            this.c9.Name = "c9";
            this.c9.Size = new System.Drawing.Size(469, 23);
            this.c9.TabIndex = 7;
            this.c9.Text = "Does the club have any corporate partners?";
            // 
            // c7
            // 
            this.c7.Location = new System.Drawing.Point(18, 183);
            this.c7.Name = "c7";
            this.c7.Size = new System.Drawing.Size(548, 24);
            this.c7.TabIndex = 5;
            this.c7.Text = "Does the club have any foreign operations or own a foreign bank account?";
            // 
            // c8
            // 
            this.c8.Location = new System.Drawing.Point(18, 209);
            this.c8.Name = "c8";
            this.c8.Size = new System.Drawing.Size(576, 49);
            this.c8.TabIndex = 6;
            this.c8.Text = "Is this club involved in a Reportable Transaction, Listed Transaction, or Registe" +
                "red Tax Shelter?";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(37, 353);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(543, 38);
            this.label4.TabIndex = 34;
            this.label4.Text = "If you answer YES to any of the above questions, see the instructions for additio" +
                "nal information you need to provide.";
            // 
            // c6
            // 
            this.c6.Location = new System.Drawing.Point(18, 144);
            this.c6.Name = "c6";
            this.c6.Size = new System.Drawing.Size(562, 42);
            this.c6.TabIndex = 4;
            this.c6.Text = "Has the IRS changed the taxable income of the club for any prior year for which a" +
                " PA amended return has not been filed?";
            // 
            // c5
            // 
            this.c5.Location = new System.Drawing.Point(18, 106);
            this.c5.Name = "c5";
            this.c5.Size = new System.Drawing.Size(562, 37);
            this.c5.TabIndex = 3;
            this.c5.Text = "Was there any distribution of property or transfer of a partnership interest duri" +
                "ng the taxable year?";
            // 
            // c4
            // 
            this.c4.Location = new System.Drawing.Point(18, 80);
            this.c4.Name = "c4";
            this.c4.Size = new System.Drawing.Size(469, 24);
            this.c4.TabIndex = 2;
            this.c4.Text = "Does the club have any foreign members?";
            // 
            // c2
            // 
            this.c2.Location = new System.Drawing.Point(18, 21);
            this.c2.Name = "c2";
            this.c2.Size = new System.Drawing.Size(469, 23);
            this.c2.TabIndex = 0;
            this.c2.Text = "During the tax year did this club own an interest in another partnership?";
            // 
            // c3
            // 
            this.c3.Location = new System.Drawing.Point(18, 50);
            this.c3.Name = "c3";
            this.c3.Size = new System.Drawing.Size(469, 24);
            this.c3.TabIndex = 1;
            this.c3.Text = "Does this club have any tax-exempt members?";
            // 
            // Group3
            // 
            this.Group3.Controls.Add(this.ssn);
            this.Group3.Controls.Add(this.label10);
            this.Group3.Controls.Add(this.gains);
            this.Group3.Controls.Add(this.label9);
            this.Group3.Controls.Add(this.dividend_us);
            this.Group3.Controls.Add(this.label7);
            this.Group3.Controls.Add(this.label17);
            this.Group3.Controls.Add(this.interest_pa);
            this.Group3.Controls.Add(this.interest_us);
            this.Group3.Controls.Add(this.label8);
            this.Group3.Controls.Add(this.label11);
            this.Group3.Controls.Add(this.dividend_pa);
            this.Group3.Location = new System.Drawing.Point(8, 447);
            this.Group3.Name = "Group3";
            this.Group3.Size = new System.Drawing.Size(600, 400);
            this.Group3.TabIndex = 6;
            this.Group3.TabStop = false;
            // 
            // gains
            // 
            this.gains.Location = new System.Drawing.Point(27, 259);
            this.gains.Name = "gains";
            this.gains.Size = new System.Drawing.Size(168, 22);
            this.gains.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(25, 214);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(509, 42);
            this.label9.TabIndex = 14;
            this.label9.Text = "Capital gains/(losses) from disposition of US Government or PA-tax exempt securit" +
                "ies issued before February 1, 1994:";
            // 
            // dividend_us
            // 
            this.dividend_us.Location = new System.Drawing.Point(323, 173);
            this.dividend_us.Name = "dividend_us";
            this.dividend_us.Size = new System.Drawing.Size(168, 22);
            this.dividend_us.TabIndex = 3;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(24, 36);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(472, 23);
            this.label7.TabIndex = 6;
            this.label7.Text = "Municipal bond interest from sources outside PA:";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(320, 147);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(274, 21);
            this.label17.TabIndex = 12;
            this.label17.Text = "US Government dividends:";
            // 
            // interest_pa
            // 
            this.interest_pa.Location = new System.Drawing.Point(26, 62);
            this.interest_pa.Name = "interest_pa";
            this.interest_pa.Size = new System.Drawing.Size(168, 22);
            this.interest_pa.TabIndex = 0;
            // 
            // interest_us
            // 
            this.interest_us.Location = new System.Drawing.Point(26, 173);
            this.interest_us.Name = "interest_us";
            this.interest_us.Size = new System.Drawing.Size(168, 22);
            this.interest_us.TabIndex = 2;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(24, 87);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(472, 23);
            this.label8.TabIndex = 8;
            this.label8.Text = "Municipal bond dividends from sources outside PA:";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(24, 147);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(272, 23);
            this.label11.TabIndex = 10;
            this.label11.Text = "US Government interest:";
            // 
            // dividend_pa
            // 
            this.dividend_pa.Location = new System.Drawing.Point(26, 113);
            this.dividend_pa.Name = "dividend_pa";
            this.dividend_pa.Size = new System.Drawing.Size(168, 22);
            this.dividend_pa.TabIndex = 1;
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
            this.Group4.Location = new System.Drawing.Point(614, 420);
            this.Group4.Name = "Group4";
            this.Group4.Size = new System.Drawing.Size(600, 400);
            this.Group4.TabIndex = 7;
            this.Group4.TabStop = false;
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Location = new System.Drawing.Point(294, 344);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(96, 24);
            this.SelectAllButton.TabIndex = 8;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ClearAllButton
            // 
            this.ClearAllButton.Location = new System.Drawing.Point(179, 344);
            this.ClearAllButton.Name = "ClearAllButton";
            this.ClearAllButton.Size = new System.Drawing.Size(96, 24);
            this.ClearAllButton.TabIndex = 7;
            this.ClearAllButton.Text = "Clear All";
            this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // lstMember
            // 
            this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lstMember.ItemHeight = 17;
            this.lstMember.Location = new System.Drawing.Point(137, 177);
            this.lstMember.Name = "lstMember";
            this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMember.Size = new System.Drawing.Size(312, 140);
            this.lstMember.TabIndex = 1;
            this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(168, 151);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(248, 23);
            this.label16.TabIndex = 5;
            this.label16.Text = "Schedule K-1 (Members return)";
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Location = new System.Drawing.Point(168, 88);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(281, 24);
            this.chbSchK.TabIndex = 0;
            this.chbSchK.Text = "Form PA-20S/PA-65 + schedules";
            this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label15.Location = new System.Drawing.Point(240, 57);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(128, 27);
            this.label15.TabIndex = 2;
            this.label15.Text = "return selected";
            // 
            // blinker
            // 
            this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.blinker.Location = new System.Drawing.Point(168, 57);
            this.blinker.Name = "blinker";
            this.blinker.Size = new System.Drawing.Size(72, 27);
            this.blinker.TabIndex = 1;
            this.blinker.Text = "Complete";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label13.Location = new System.Drawing.Point(152, 24);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(216, 24);
            this.label13.TabIndex = 0;
            this.label13.Text = "Select forms to generate";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HlpButton
            // 
            this.HlpButton.Location = new System.Drawing.Point(20, 414);
            this.HlpButton.Name = "HlpButton";
            this.HlpButton.Size = new System.Drawing.Size(89, 33);
            this.HlpButton.TabIndex = 10;
            this.HlpButton.Text = "Help";
            this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
            // 
            // ssn
            // 
            this.ssn.Location = new System.Drawing.Point(25, 332);
            this.ssn.Name = "ssn";
            this.ssn.Size = new System.Drawing.Size(168, 22);
            this.ssn.TabIndex = 15;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(23, 306);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(272, 23);
            this.label10.TabIndex = 16;
            this.label10.Text = "Preparer\'s SSN:";
            // 
            // StatePA
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1259, 859);
            this.ControlBox = false;
            this.Controls.Add(this.HlpButton);
            this.Controls.Add(this.Group4);
            this.Controls.Add(this.Group2);
            this.Controls.Add(this.Group1);
            this.Controls.Add(this.Group3);
            this.Controls.Add(this.QuitButton);
            this.Controls.Add(this.FinishButton);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(this.NextButton);
            this.Name = "StatePA";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pennsylvania Tax Printer 2012";
            this.Group1.ResumeLayout(false);
            this.Group1.PerformLayout();
            this.Group2.ResumeLayout(false);
            this.Group3.ResumeLayout(false);
            this.Group3.PerformLayout();
            this.Group4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private GroupBox Group1;
        private TextBox AccountPA;
        /// <summary>
        /// This radio button is paired with c1_1, which is checked by default. Only c1_1's state is
        /// saved, and Finish maps it to partnership type 1 or 2.
        /// </summary>
        private RadioButton c1_2;
        private CheckBox chbAddressChange;
        private RadioButton c1_1;
        private DateTimePicker startDate;
        private Label label6;
        private CheckBox chbAmended;
        private CheckBox chbInitial;
        private Label label5;
        private CheckBox chbFinal;
        private TextBox state;
        private Label label12;
        private TextBox zip;
        private Label label14;
        private TextBox city;
        private Label label3;
        private TextBox street;
        private Label label2;
        private Label label1;
        private Button BackButton;
        private Button NextButton;
        private Button FinishButton;
        private Button QuitButton;
        private GroupBox Group2;
        private CheckBox c11;
        private CheckBox c10;
        private CheckBox c9;
        private CheckBox c7;
        private CheckBox c8;
        private Label label4;
        private CheckBox c6;
        private CheckBox c5;
        private CheckBox c4;
        private CheckBox c2;
        private CheckBox c3;
        private GroupBox Group3;
        private TextBox gains;
        private Label label9;
        private TextBox dividend_us;
        private Label label7;
        private Label label17;
        private TextBox interest_pa;
        private TextBox interest_us;
        private Label label8;
        private Label label11;
        private TextBox dividend_pa;
        private GroupBox Group4;
        /// <summary>
        /// Multi-select list whose items line up with memberID. Its SelectedIndexChanged event goes
        /// to the same handler as chbSchK.CheckedChanged.
        /// </summary>
        private ListBox lstMember;
        private Label label16;
        private CheckBox chbSchK;
        private Label label15;
        /// <summary>
        /// Status text rewritten by setBlinker to Complete, Partial or Empty. It starts as Complete
        /// from the designer.
        /// </summary>
        private Label blinker;
        private Label label13;
        private Button SelectAllButton;
        private Button ClearAllButton;
        private Button HlpButton;
        private TextBox ssn;
        private Label label10;
        /// <summary>
        /// False unless PreLaunch finds the club dissolved in the next year and the user answers
        /// Yes. When true, it skips earnings distribution, shifts the K-1 member date window
        /// forward by one year, and is handed to the report calculation.
        /// </summary>
        private bool calculateShortYearReturn;

        /// <summary>
        /// Returns false when product activation fails or the earnings distribution is not
        /// completed; both cases leave the wizard unprepared. Steps run in a fixed order:
        /// activation, warnings, short-year choice, distribution, restoring saved answers, loading
        /// K-1 members, and residency selection.
        /// </summary>
        public bool PreLaunch(ClubManager _clubManager)
        {

            // Adding clubManager to components makes Dispose release it together with the form.
            components.Add(clubManager = _clubManager);
            club = clubManager.CurrentClub;

            // This call runs before the activation check, so it happens even when PreLaunch then
            // returns false.
            club.ConvertNoncommnIncomeToDividends(2012);

            // If activation fails, PreLaunch returns before any dialog is shown or any data
            // changes.
            if (base.ActivateProduct(club) == false)
            {
                return false;
            }


            // Print the Draft Warning to prevent forms that are not electronically 
            // filable from being printed and mailed.
            // Also added a button to turn off this message box
            bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "pa_ShowDraftWarning", true);
            // The warning is offered only for draft forms. Outside draft mode the stored flag is
            // rewritten as false below.
            if (!PDFGenerator.IsDraftPA)
                showDraftWarning = false;

            if (showDraftWarning)
            {
                using (DraftWarning f = new DraftWarning())
                {
                    f.ShowDialog(this);
                    // The dialog's own checkbox decides whether the warning is shown again next
                    // time.
                    showDraftWarning = f.ShowDraftWarning;
                }
            }

            club.SetNode(Config.RegistryKey, "pa_ShowDraftWarning", showDraftWarning);

            // Shown on every launch, with no stored setting to turn it off.
            MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
            //
            // Ask if the club was dissolved in the next year.
            // If so, offer to calculate a short-year final return using this tax year's forms.
            //
            if (ReportTaxPrinter2012.ClubDissolvedNextYear(club))
                calculateShortYearReturn = (MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear + 1) + ".  Would you like to use this software to calculate a " +
                                (Config.TaxYear + 1) + " final return using " + Config.TaxYear +
                                " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.",
                                "Short-year final return",
                                MessageBoxButtons.YesNo) == DialogResult.Yes);

            //
            // Distribute earnings to capital accounts
            //
            if (calculateShortYearReturn == false)
            {
                // Runs only for a normal-year return. Its failure aborts PreLaunch before any
                // saved answers or members are loaded.
                using (DistributeEarnings f = new DistributeEarnings(club, Config.TaxYear))
                {
                    if (!f.Distribute()) return false;
                }
            }
            // Restores the answers saved by an earlier Finish. It also overwrites the start date
            // with the club's first transaction date when one exists.
            LoadSchBSettings();

            // This must run after calculateShortYearReturn is set, because that flag picks the
            // distribution date window and so decides which members are listed.
            LoadK1Members();
            // A fresh list of all club members is filtered down to those with distributions in the
            // chosen window, so the residency dialog shows the same people as the K-1 list.
            ArrayList members = club.loadAllMembers();
            // The loop walks backwards so that removing an item does not skip the next one. Only
            // members found by LoadK1Members are offered for residency selection.
            for (int i = members.Count - 1; i >= 0; i--)
            {
                Member member = (Member)members[i];
                if (!memberID.Contains(member.ID))
                    members.Remove(member);
            }
            // If the dialog is cancelled, residents keeps its earlier value, which is an empty
            // table on the first run.
            using (SelectResidents f = new SelectResidents(members, "PA"))
                if (f.ShowDialog() == DialogResult.OK)
                    residents = f.residents;

            return true;
        }

        /// <summary>
        /// ControlBox is false, so this button is the form's own way for the user to close the
        /// wizard.
        /// </summary>
        private void QuitButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            CurrentStep++;
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            CurrentStep--;
        }

        /// <summary>
        /// The sequence is: save answers, calculate the return, map the list selection to member
        /// IDs, mark unselected K-1 entries as not printed, generate the PDF, then write and open
        /// it.
        /// </summary>
        private void FinishButton_Click(object sender, EventArgs e)
        {

            // save Schedule B parameters
            SaveSchBSettings();

            // The short-year flag is passed on so the calculation uses the same year choice that
            // picked the member window.
            ReportTaxPrinter2012 reportPA = new ReportTaxPrinter2012(club, calculateShortYearReturn);
            ReportTaxPrinter2012.C1065PA fInfo = new ReportTaxPrinter2012.C1065PA();
            ArrayList allMembersList = new ArrayList();
        
            // The partnership type is passed as 1 for General Partnership and 2 for LLC.
            reportPA.CalculateReportPA(club.Name, club.EIN, street.Text, city.Text, state.Text, zip.Text, startDate.Value,
                c1_1.Checked ? 1 : 2, AccountPA.Text,
                chbAmended.Checked, chbFinal.Checked, chbInitial.Checked, chbAddressChange.Checked, interest_us.Text, interest_pa.Text,
                dividend_us.Text, dividend_pa.Text, gains.Text,
                c2.Checked, c3.Checked, c4.Checked, c5.Checked, c6.Checked, c7.Checked, c8.Checked, c9.Checked, c10.Checked, c11.Checked,
                ssn.Text, new Hashtable(), residents, out fInfo, out allMembersList);

            // GeneratePA writes into a java.io output stream passed by ref. The stream's bytes are
            // then copied to a .NET file below.
            PDFGenerator pdf = new PDFGenerator(club);
            java.io.ByteArrayOutputStream stream = new ByteArrayOutputStream();

            // For example, if memberID is [17, 4, 9] and list indices 0 and 2 are selected,
            // selMembers becomes [17, 9].
            System.Collections.ArrayList selMembers = new System.Collections.ArrayList();
            // memberID and lstMember items are filled in the same order, so a list index is also
            // an index into memberID.
            foreach (int de in lstMember.SelectedIndices)
                selMembers.Add((int)memberID[de]);


            // Unselected members stay in allMembersList so the club totals still include them.
            // Clearing print only drops their K-1 from the PDF.
            for (int i = allMembersList.Count - 1; i >= 0; i--)
            {
                // Each entry is a per-member K-1 record from the calculation, matched to the
                // selection by memId.
                ReportTaxPrinter2012.CK1_PA ck = (ReportTaxPrinter2012.CK1_PA)allMembersList[i];
                bool isSel = false;
                foreach (int id in selMembers)
                    if (ck.memId == id)
                    {
                        isSel = true;
                        break;
                    }
                // The loop only clears print; it never sets it to true. With no members selected,
                // every K-1 is left out.
                if (!isSel)
                    ck.print = false;
            }


            // Passing null for the club info leaves the main form out and prints only the selected
            // members' schedules.
            pdf.GeneratePA(chbSchK.Checked ? fInfo : null, allMembersList, ref stream);

            // This relative path writes into the current working directory and replaces the
            // previous file each run.
            var filePath = "final_pa.pdf";
            using (var outStream = new System.IO.FileStream(filePath, FileMode.Create))
            {
                // The cast through Array lets the returned array be written as byte[]. The second
                // toByteArray call only supplies the length, which matches because nothing writes
                // to the stream in between.
                outStream.Write((byte[])(Array)stream.toByteArray(), 0, stream.toByteArray().Length);
                outStream.Flush();
                outStream.Close();
            }

            // The form waits here until the PDF viewer process exits. Start can return null, in
            // which case nothing waits.
            using (var process = System.Diagnostics.Process.Start(filePath))
                if (process != null)
                    process.WaitForExit();
        }

        /// <summary>
        /// Runs before the return is calculated, so the answers are kept even if PDF generation
        /// fails.
        /// </summary>
        private void SaveSchBSettings()
        {
            club.SetNode(Config.RegistryKey, "pa_street", street.Text);
            club.SetNode(Config.RegistryKey, "pa_city", city.Text);
            club.SetNode(Config.RegistryKey, "pa_state", state.Text);
            club.SetNode(Config.RegistryKey, "pa_zip", zip.Text);
            club.SetNode(Config.RegistryKey, "pa_startDate", startDate.Value.ToShortDateString());
            club.SetNode(Config.RegistryKey, "pa_amended", chbAmended.Checked);
            club.SetNode(Config.RegistryKey, "pa_addresschange", chbAddressChange.Checked);
            club.SetNode(Config.RegistryKey, "pa_final", chbFinal.Checked);
            club.SetNode(Config.RegistryKey, "pa_initial", chbInitial.Checked);
            club.SetNode(Config.RegistryKey, "pa_c1", c1_1.Checked);
            club.SetNode(Config.RegistryKey, "pa_c2", c2.Checked);
            club.SetNode(Config.RegistryKey, "pa_c3", c3.Checked);
            club.SetNode(Config.RegistryKey, "pa_c4", c4.Checked);
            club.SetNode(Config.RegistryKey, "pa_c5", c5.Checked);
            club.SetNode(Config.RegistryKey, "pa_c6", c6.Checked);
            club.SetNode(Config.RegistryKey, "pa_c7", c7.Checked);
            club.SetNode(Config.RegistryKey, "pa_c8", c8.Checked);
            club.SetNode(Config.RegistryKey, "pa_c9", c9.Checked);
            club.SetNode(Config.RegistryKey, "pa_c10", c10.Checked);
            club.SetNode(Config.RegistryKey, "pa_c11", c11.Checked);
            club.SetNode(Config.RegistryKey, "pa_account", AccountPA.Text);
            club.SetNode(Config.RegistryKey, "pa_interest_us", interest_us.Text);
            club.SetNode(Config.RegistryKey, "pa_interest_pa", interest_pa.Text);
            club.SetNode(Config.RegistryKey, "pa_dividend_us", dividend_us.Text);
            club.SetNode(Config.RegistryKey, "pa_dividend_pa", dividend_pa.Text);
            club.SetNode(Config.RegistryKey, "pa_gain", gains.Text);
            club.SetNode(Config.RegistryKey, "pa_ssn", ssn.Text);
        }

        /// <summary>
        /// Reads with the current control values as defaults, so the designer values stand for any
        /// key not yet saved. pa_startDate is saved as a short date string and read back as a
        /// DateTime.
        /// </summary>
        private void LoadSchBSettings()
        {
            // Keys match those written by SaveSchBSettings. The current control values are the
            // defaults when a key is absent.
            ssn.Text = club.GetNodeString(Config.RegistryKey, "pa_ssn", ssn.Text);
            street.Text = club.GetNodeString(Config.RegistryKey, "pa_street", street.Text);
            city.Text = club.GetNodeString(Config.RegistryKey, "pa_city", city.Text);
            state.Text = club.GetNodeString(Config.RegistryKey, "pa_state", state.Text);
            zip.Text = club.GetNodeString(Config.RegistryKey, "pa_zip", zip.Text);
            startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "pa_startDate", startDate.Value);
            chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "pa_amended", chbAmended.Checked);
            chbAddressChange.Checked = club.GetNodeBool(Config.RegistryKey, "pa_addresschange", chbAddressChange.Checked);
            chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "pa_final", chbFinal.Checked);
            chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "pa_initial", chbInitial.Checked);
            interest_pa.Text = club.GetNodeString(Config.RegistryKey, "pa_interest_pa", interest_pa.Text);
            dividend_pa.Text = club.GetNodeString(Config.RegistryKey, "pa_dividend_pa", dividend_pa.Text);
            interest_us.Text = club.GetNodeString(Config.RegistryKey, "pa_interest_us", interest_us.Text);
            dividend_us.Text = club.GetNodeString(Config.RegistryKey, "pa_dividend_us", dividend_us.Text);
            gains.Text = club.GetNodeString(Config.RegistryKey, "pa_gain", gains.Text);
            AccountPA.Text = club.GetNodeString(Config.RegistryKey, "pa_account", AccountPA.Text);
            c1_1.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c1", c1_1.Checked);
            // Only pa_c1 is stored, so the LLC choice is restored as its complement.
            c1_2.Checked = !c1_1.Checked;
            c2.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c2", c2.Checked);
            c3.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c3", c3.Checked);
            c4.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c4", c4.Checked);
            c5.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c5", c5.Checked);
            c6.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c6", c6.Checked);
            c7.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c7", c7.Checked);
            c8.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c8", c8.Checked);
            c9.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c9", c9.Checked);
            c10.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c10", c10.Checked);
            c11.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c11", c11.Checked);

            // dt starts as the current time and is used only when FirstTransactionDate returns
            // true.
            DateTime dt = DateTime.Now;
            // When the club has a first transaction, that date replaces any stored start date.
            if (AccountingBusinessLogic.FirstTransactionDate(club, ref dt))
            {
                startDate.Value = dt;
            }
        }

        /// <summary>
        /// Builds the K-1 member list from distribution rows for the club within the tax-year
        /// window. Each member is added once, in last-name then first-name order.
        /// </summary>
        private void LoadK1Members()
        {
            OleDbDataSource db = club.DB;
            // DISTINCT lists a member once however many distributions they received. Rows are
            // sorted by last name, then first name.
            IDbCommand command = db.Cmd(" SELECT DISTINCT cdm_member     as MemberID," +
                 " dmp_tax_id     as SSN," +
                 " dmp_first_name as FirstName," +
                 " dmp_last_name  as LastName" +
                 " FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D" +
                 " INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP" +
                 " ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
                 " WHERE cdm_club=@club AND" +
                 "       cdm_date>@start_date AND" +
                 "       cdm_date<=@end_date " +
                 " ORDER BY dmp_last_name, dmp_first_name");
            // The club ID and both dates are bound as parameters. Only the table prefix is joined
            // into the SQL text.
            db.Param(command, "@club", club.ID);
            // Both date bounds move one year later for a short-year return. With TaxYear 2012 a
            // normal run takes distributions after 2012-01-01 and up to and including 2013-01-01.
            // A short-year run takes those after 2013-01-01 and up to and including 2014-01-01.
            db.Param(command, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
            db.Param(command, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));
            // memberID is refilled from scratch, and its positions must keep matching
            // lstMember.Items.
            memberID.Clear();
            // Each row adds to memberID and lstMember.Items together, which keeps their indexes
            // aligned.
            using (IDataReader dr = command.ExecuteReader())
            {
                while (dr.Read())
                {
                    // Tax ID
                    string ssn = dr["SSN"].ToString();
                    // The placeholder appears only in the list text. memberID still holds the real
                    // ID.
                    if (ssn == "")
                        ssn = "No Tax ID Entered";

                    // The cast requires the member column to come back as an int; any other type
                    // throws here.
                    memberID.Add((int)dr["MemberID"]);
                    // An item reads as first name, last name, a bar, then the tax ID or the
                    // placeholder, for example "Ann Lee | No Tax ID Entered".
                    lstMember.Items.Add(dr["FirstName"].ToString() + " " + dr["LastName"].ToString() + " | " + ssn);
                }
            }


            // Every member starts out selected.
            for (int i = 0; i < lstMember.Items.Count; i++)
                lstMember.SetSelected(i, true);

        }

        /// <summary>
        /// Only the member selection is cleared. The main-form checkbox keeps its state.
        /// </summary>
        private void ClearAllButton_Click(object sender, EventArgs e)
        {
            lstMember.ClearSelected();
        }
        
        /// <summary>
        /// Selects items one index at a time, as LoadK1Members does after loading.
        /// </summary>
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lstMember.Items.Count; i++)
                lstMember.SetSelected(i, true);
        }

        /// <summary>
        /// The score is 1 for the main form, 2 when every member is selected, and 1 when only some
        /// are. Only 3 reads Complete. For example, the form checked with 2 of 5 members selected
        /// scores 2 and reads Partial. An empty member list counts as all selected, because 0
        /// equals 0.
        /// </summary>
        private void setBlinker()
        {
            int cnt = 0;
            if (chbSchK.Checked)
                cnt++;
            if (lstMember.SelectedIndices.Count == lstMember.Items.Count)
                cnt += 2;
            else if (lstMember.SelectedIndices.Count > 0)
                cnt++;

            if (cnt == 3)
                this.blinker.Text = "Complete";
            else if (cnt > 0)
                this.blinker.Text = "Partial";
            else
                this.blinker.Text = "Empty";

            // On step 4, Finish stays enabled only while something is selected to print.
            if (CurrentStep == 4)
                this.FinishButton.Enabled = cnt > 0;

        }

        /// <summary>
        /// Shared by chbSchK.CheckedChanged and lstMember.SelectedIndexChanged, so either change
        /// recomputes the status label and the Finish state.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e)
        {
            setBlinker();
        }

        /// <summary>
        /// The help page is opened through the shell's default handler. Unlike the PDF viewer, this
        /// call does not wait for the process.
        /// </summary>
        private void HlpButton_Click(object sender, EventArgs e)
        {
            ProcessStartInfo sInfo = new ProcessStartInfo("http://www.taxhelp.example/taxes/2012_pa.html");
            System.Diagnostics.Process.Start(sInfo);
        }
    }
}
