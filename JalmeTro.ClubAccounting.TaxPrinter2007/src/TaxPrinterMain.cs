/*
 * A four-step wizard collects a club's Schedule B answers and the forms and members to print, then
 * computes the return and writes it as a PDF. Main runs Start under an ErrorService. Start takes a
 * single-instance lock, builds the form, and shows it only if PreLaunch succeeds. PreLaunch checks
 * for updates, picks and activates the club, decides short-year mode, distributes earnings, and
 * loads the saved answers and the K-1 member list. FinishButton_Click saves the answers,
 * recomputes the return from the controls, keeps only the K-1s of selected members, and opens the
 * generated file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using Microsoft.Win32;
using JalmeTro.Data;
using JalmeTro.Util;
using JalmeTro.AppServices;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2009;


namespace JalmeTro.ClubAccounting.TaxPrinter2007
{
	public class TaxPrinterMain : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private ClubManager clubManager;
        private DesktopClub club;

        /// <summary>
        /// One path serves four roles: the ClubManager's registry key, ProductActivation's registry
        /// path, the parent of the per-club serial-number key, and the node under which SetNode and
        /// GetNode keep the saved answers.
        /// </summary>
        private const string RegistryKey = @"SOFTWARE\JalmeTro\Club Accounting\TP2007";
        /// <summary>
        /// Held between 1 and 4 by the CurrentStep setter; read and write it through that setter so
        /// the group and button states stay in sync.
        /// </summary>
        private int currentStep = 1;
        /// <summary>
        /// Parallel to lstMember.Items: the item at index i shows the member whose ID is
        /// memberID[i]. FinishButton_Click maps selected indices through this list, so both lists
        /// must be filled in the same order.
        /// </summary>
        private ArrayList memberID=new ArrayList();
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
        private System.Windows.Forms.GroupBox Group4;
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
        private System.Windows.Forms.TextBox TMPAddress;
        private System.Windows.Forms.TextBox TMPId;
        private System.Windows.Forms.TextBox TMPName;
        private System.Windows.Forms.CheckBox c4;
        private System.Windows.Forms.CheckBox c3;
        private System.Windows.Forms.CheckBox c2;
        private System.Windows.Forms.ComboBox IRSCenter;
        private System.Windows.Forms.CheckBox c10;
        private System.Windows.Forms.CheckBox c9;
        private System.Windows.Forms.CheckBox c8;
        private System.Windows.Forms.CheckBox c7;
        private System.Windows.Forms.CheckBox c6;
        private System.Windows.Forms.ListBox lstMember;
        private System.Windows.Forms.CheckBox chbSchD;
        private System.Windows.Forms.CheckBox chbSchK;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox c5;
        private System.Windows.Forms.TextBox TMPAddress2;
        private System.Windows.Forms.TextBox c1_other;
        private System.Windows.Forms.TextBox c8_country;
        private System.Windows.Forms.DateTimePicker startDate;
        private System.Windows.Forms.Button SelectAllButton;
        private System.Windows.Forms.Button ClearAllButton;
        /// <summary>
        /// Shows Complete, Partial or Empty, as worked out by setBlinker from the chosen forms and
        /// members.
        /// </summary>
        private System.Windows.Forms.Label blinker;
        /// <summary>
        /// Set once in PreLaunch. When true, LoadK1Members queries the next year and
        /// ReportTaxPrinter2007 is built in short-year mode.
        /// </summary>
        private bool calculateShortYearReturn;
        private System.Windows.Forms.Button btnHelp;
        /// <summary>
        /// Cash donations for a fixed window, read once in PreLaunch and passed unchanged to
        /// CalculateReport on Finish.
        /// </summary>
        private double hurricane_donations;

        /// <summary>
        /// The designer places the four groups in a grid. With its values the form becomes 536 +
        /// 8*2 = 552 wide and 368 + 8*2 + 32 + (384 - 376)*2 + 30 = 462 high, so one group and the
        /// button row fit.
        /// </summary>
        public TaxPrinterMain()
		{
            components = new System.ComponentModel.Container();
            InitializeComponent();
            
            this.Width = Group1.Width+Group1.Left*2;
            this.Height = Group1.Height+Group1.Top*2+BackButton.Height+(BackButton.Top-Group1.Bottom)*2+30;

            // All four groups now sit on top of one another, so visibility alone decides which
            // step is shown.
            Group2.Top = Group3.Top = Group4.Top = Group1.Top;
            Group2.Left = Group3.Left = Group4.Left = Group1.Left ;
            CurrentStep = 1;
        }

        /// <summary>
        /// Clamps the value to 1..4 first, so Next on step 4 or Back on step 1 cannot leave the
        /// range. It hides every group, resets the buttons, then shows the group for the step. Step
        /// 1 disables Back. Step 4 disables Next and always enables Finish; later selection changes
        /// can disable Finish again through setBlinker.
        /// </summary>
        private int CurrentStep
        {
            set
            {
                currentStep = value;
                if (currentStep < 1)
                    currentStep = 1;
                else if (currentStep>4)
                    currentStep = 4;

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
            get { return currentStep; }
        }

        /// <summary>
        /// The components container also holds the ClubManager added in PreLaunch, so disposing the
        /// form releases it too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            
            base.Dispose(disposing);
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
            this.TMPAddress2 = new System.Windows.Forms.TextBox();
            this.TMPAddress = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.TMPId = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.TMPName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.c4 = new System.Windows.Forms.CheckBox();
            this.c3 = new System.Windows.Forms.CheckBox();
            this.c2 = new System.Windows.Forms.CheckBox();
            this.Group3 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.c5 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.IRSCenter = new System.Windows.Forms.ComboBox();
            this.c10 = new System.Windows.Forms.CheckBox();
            this.c9 = new System.Windows.Forms.CheckBox();
            this.c8_country = new System.Windows.Forms.TextBox();
            this.c8 = new System.Windows.Forms.CheckBox();
            this.c7 = new System.Windows.Forms.CheckBox();
            this.c6 = new System.Windows.Forms.CheckBox();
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
            this.btnHelp = new System.Windows.Forms.Button();
            this.Group1.SuspendLayout();
            this.Group2.SuspendLayout();
            this.Group3.SuspendLayout();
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
            this.Group1.Location = new System.Drawing.Point(8, 8);
            this.Group1.Name = "Group1";
            this.Group1.Size = new System.Drawing.Size(536, 368);
            this.Group1.TabIndex = 0;
            this.Group1.TabStop = false;
            // 
            // startDate
            // 
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(40, 144);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(200, 22);
            this.startDate.TabIndex = 17;
            this.startDate.Value = new System.DateTime(2007, 7, 29, 0, 0, 0, 0);
            // 
            // c1_other
            // 
            this.c1_other.Location = new System.Drawing.Point(128, 336);
            this.c1_other.Name = "c1_other";
            this.c1_other.Size = new System.Drawing.Size(248, 22);
            this.c1_other.TabIndex = 16;
            // 
            // c1_6
            // 
            this.c1_6.Location = new System.Drawing.Point(56, 336);
            this.c1_6.Name = "c1_6";
            this.c1_6.Size = new System.Drawing.Size(72, 16);
            this.c1_6.TabIndex = 15;
            this.c1_6.Text = "Other";
            // 
            // c1_5
            // 
            this.c1_5.Location = new System.Drawing.Point(56, 320);
            this.c1_5.Name = "c1_5";
            this.c1_5.Size = new System.Drawing.Size(208, 16);
            this.c1_5.TabIndex = 14;
            this.c1_5.Text = "Foreign Partnership";
            // 
            // c1_4
            // 
            this.c1_4.Location = new System.Drawing.Point(56, 304);
            this.c1_4.Name = "c1_4";
            this.c1_4.Size = new System.Drawing.Size(264, 16);
            this.c1_4.TabIndex = 13;
            this.c1_4.Text = "Domestic Limited Liability Partnership";
            // 
            // c1_3
            // 
            this.c1_3.Location = new System.Drawing.Point(56, 288);
            this.c1_3.Name = "c1_3";
            this.c1_3.Size = new System.Drawing.Size(248, 16);
            this.c1_3.TabIndex = 12;
            this.c1_3.Text = "Domestic Limited Liability Company";
            // 
            // c1_2
            // 
            this.c1_2.Location = new System.Drawing.Point(56, 272);
            this.c1_2.Name = "c1_2";
            this.c1_2.Size = new System.Drawing.Size(248, 16);
            this.c1_2.TabIndex = 11;
            this.c1_2.Text = "Domestic Limited Partnership";
            // 
            // c1_1
            // 
            this.c1_1.Location = new System.Drawing.Point(56, 256);
            this.c1_1.Name = "c1_1";
            this.c1_1.Size = new System.Drawing.Size(232, 16);
            this.c1_1.TabIndex = 10;
            this.c1_1.Text = "Domestic General Partnership";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(24, 232);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(296, 16);
            this.label6.TabIndex = 9;
            this.label6.Text = "1. Type of partnership:";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label5.Location = new System.Drawing.Point(24, 208);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(152, 16);
            this.label5.TabIndex = 8;
            this.label5.Text = "Schedule B data:";
            // 
            // chbAmended
            // 
            this.chbAmended.Location = new System.Drawing.Point(24, 176);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(352, 24);
            this.chbAmended.TabIndex = 7;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(24, 128);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(272, 16);
            this.label4.TabIndex = 5;
            this.label4.Text = "Date business started:";
            // 
            // city
            // 
            this.city.Location = new System.Drawing.Point(40, 104);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(384, 22);
            this.city.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(272, 16);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town, state and ZIP code:";
            // 
            // street
            // 
            this.street.Location = new System.Drawing.Point(40, 64);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(384, 22);
            this.street.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(272, 16);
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
            // BackButton
            // 
            this.BackButton.Location = new System.Drawing.Point(160, 384);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(88, 32);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "< Back";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Location = new System.Drawing.Point(256, 384);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(88, 32);
            this.NextButton.TabIndex = 2;
            this.NextButton.Text = "Next >";
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // FinishButton
            // 
            this.FinishButton.Location = new System.Drawing.Point(352, 384);
            this.FinishButton.Name = "FinishButton";
            this.FinishButton.Size = new System.Drawing.Size(88, 32);
            this.FinishButton.TabIndex = 3;
            this.FinishButton.Text = "Finish";
            this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
            // 
            // QuitButton
            // 
            this.QuitButton.Location = new System.Drawing.Point(448, 384);
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.Size = new System.Drawing.Size(88, 32);
            this.QuitButton.TabIndex = 4;
            this.QuitButton.Text = "Quit";
            this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
            // 
            // Group2
            // 
            this.Group2.Controls.Add(this.TMPAddress2);
            this.Group2.Controls.Add(this.TMPAddress);
            this.Group2.Controls.Add(this.label10);
            this.Group2.Controls.Add(this.TMPId);
            this.Group2.Controls.Add(this.label9);
            this.Group2.Controls.Add(this.TMPName);
            this.Group2.Controls.Add(this.label8);
            this.Group2.Controls.Add(this.label7);
            this.Group2.Controls.Add(this.c4);
            this.Group2.Controls.Add(this.c3);
            this.Group2.Controls.Add(this.c2);
            this.Group2.Location = new System.Drawing.Point(560, 8);
            this.Group2.Name = "Group2";
            this.Group2.Size = new System.Drawing.Size(536, 368);
            this.Group2.TabIndex = 5;
            this.Group2.TabStop = false;
            // 
            // TMPAddress2
            // 
            this.TMPAddress2.Location = new System.Drawing.Point(256, 336);
            this.TMPAddress2.Name = "TMPAddress2";
            this.TMPAddress2.Size = new System.Drawing.Size(224, 22);
            this.TMPAddress2.TabIndex = 10;
            // 
            // TMPAddress
            // 
            this.TMPAddress.Location = new System.Drawing.Point(256, 312);
            this.TMPAddress.Name = "TMPAddress";
            this.TMPAddress.Size = new System.Drawing.Size(224, 22);
            this.TMPAddress.TabIndex = 9;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(48, 312);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(200, 16);
            this.label10.TabIndex = 8;
            this.label10.Text = "Address of designated TMP:";
            // 
            // TMPId
            // 
            this.TMPId.Location = new System.Drawing.Point(256, 288);
            this.TMPId.Name = "TMPId";
            this.TMPId.Size = new System.Drawing.Size(224, 22);
            this.TMPId.TabIndex = 7;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(48, 288);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(200, 16);
            this.label9.TabIndex = 6;
            this.label9.Text = "Identifying number of TMP:";
            // 
            // TMPName
            // 
            this.TMPName.Location = new System.Drawing.Point(256, 264);
            this.TMPName.Name = "TMPName";
            this.TMPName.Size = new System.Drawing.Size(224, 22);
            this.TMPName.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(48, 264);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(200, 16);
            this.label8.TabIndex = 4;
            this.label8.Text = "Name of designated TMP:";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label7.Location = new System.Drawing.Point(48, 112);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(480, 144);
            this.label7.TabIndex = 3;
            this.label7.Text = resources.GetString("label7.Text");
            // 
            // c4
            // 
            this.c4.Location = new System.Drawing.Point(24, 64);
            this.c4.Name = "c4";
            this.c4.Size = new System.Drawing.Size(496, 48);
            this.c4.TabIndex = 2;
            this.c4.Text = resources.GetString("c4.Text");
            // 
            // c3
            // 
            this.c3.Location = new System.Drawing.Point(24, 40);
            this.c3.Name = "c3";
            this.c3.Size = new System.Drawing.Size(496, 24);
            this.c3.TabIndex = 1;
            this.c3.Text = "3. Is this partnership a partner in another partnership?";
            // 
            // c2
            // 
            this.c2.Location = new System.Drawing.Point(24, 16);
            this.c2.Name = "c2";
            this.c2.Size = new System.Drawing.Size(496, 24);
            this.c2.TabIndex = 0;
            this.c2.Text = "2. Are any partners in this partnership also partnerships?";
            // 
            // Group3
            // 
            this.Group3.Controls.Add(this.label11);
            this.Group3.Controls.Add(this.c5);
            this.Group3.Controls.Add(this.button1);
            this.Group3.Controls.Add(this.label12);
            this.Group3.Controls.Add(this.IRSCenter);
            this.Group3.Controls.Add(this.c10);
            this.Group3.Controls.Add(this.c9);
            this.Group3.Controls.Add(this.c8_country);
            this.Group3.Controls.Add(this.c8);
            this.Group3.Controls.Add(this.c7);
            this.Group3.Controls.Add(this.c6);
            this.Group3.Location = new System.Drawing.Point(8, 384);
            this.Group3.Name = "Group3";
            this.Group3.Size = new System.Drawing.Size(536, 368);
            this.Group3.TabIndex = 6;
            this.Group3.TabStop = false;
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label11.Location = new System.Drawing.Point(40, 40);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(472, 32);
            this.label11.TabIndex = 13;
            this.label11.Text = "If \"Yes,\" the partnership may  have to file Forms 8804,8805 and 8813. See page 20" +
                " of the instructions.";
            // 
            // c5
            // 
            this.c5.Location = new System.Drawing.Point(24, 16);
            this.c5.Name = "c5";
            this.c5.Size = new System.Drawing.Size(496, 24);
            this.c5.TabIndex = 12;
            this.c5.Text = "5. Does this partnership have any foreign partners?";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(335, 336);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(128, 23);
            this.button1.TabIndex = 8;
            this.button1.Text = "Where do I file?";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(40, 336);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(131, 23);
            this.label12.TabIndex = 7;
            this.label12.Text = "10. IRS Center";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IRSCenter
            // 
            this.IRSCenter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IRSCenter.Items.AddRange(new object[] {
            "Cincinnati, OH",
            "Ogden, UT",
            "Philadelphia, PA"});
            this.IRSCenter.Location = new System.Drawing.Point(177, 336);
            this.IRSCenter.Name = "IRSCenter";
            this.IRSCenter.Size = new System.Drawing.Size(143, 24);
            this.IRSCenter.TabIndex = 6;
            // 
            // c10
            // 
            this.c10.Location = new System.Drawing.Point(24, 304);
            this.c10.Name = "c10";
            this.c10.Size = new System.Drawing.Size(504, 24);
            this.c10.TabIndex = 5;
            this.c10.Text = "10. Was there a distribution of property or a transfer of interest during tax ye" +
                "ar?";
            this.c10.Visible = false;
            // 
            // c9
            // 
            this.c9.Location = new System.Drawing.Point(24, 248);
            this.c9.Name = "c9";
            this.c9.Size = new System.Drawing.Size(504, 56);
            this.c9.TabIndex = 4;
            this.c9.Text = resources.GetString("c9.Text");
            // 
            // c8_country
            // 
            this.c8_country.Location = new System.Drawing.Point(48, 224);
            this.c8_country.Name = "c8_country";
            this.c8_country.Size = new System.Drawing.Size(232, 22);
            this.c8_country.TabIndex = 3;
            // 
            // c8
            // 
            this.c8.Location = new System.Drawing.Point(24, 144);
            this.c8.Name = "c8";
            this.c8.Size = new System.Drawing.Size(504, 80);
            this.c8.TabIndex = 2;
            this.c8.Text = resources.GetString("c8.Text");
            // 
            // c7
            // 
            this.c7.Location = new System.Drawing.Point(24, 104);
            this.c7.Name = "c7";
            this.c7.Size = new System.Drawing.Size(504, 32);
            this.c7.TabIndex = 1;
            this.c7.Text = "7. Has this partnership filed, or is it required to file, Form 8264, Application" +
                " for Registration of a Tax Shelter? ";
            // 
            // c6
            // 
            this.c6.Location = new System.Drawing.Point(24, 72);
            this.c6.Name = "c6";
            this.c6.Size = new System.Drawing.Size(504, 24);
            this.c6.TabIndex = 0;
            this.c6.Text = "6. Is this partnership a publicly traded partnership as defined in section 469?";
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
            this.Group4.Location = new System.Drawing.Point(560, 384);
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
            this.lstMember.Location = new System.Drawing.Point(120, 176);
            this.lstMember.Name = "lstMember";
            this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMember.Size = new System.Drawing.Size(312, 123);
            this.lstMember.TabIndex = 6;
            this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(184, 152);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(200, 23);
            this.label16.TabIndex = 5;
            this.label16.Text = "Schedule K-1 (Members return)";
            // 
            // chbSchD
            // 
            this.chbSchD.Checked = true;
            this.chbSchD.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchD.Location = new System.Drawing.Point(168, 120);
            this.chbSchD.Name = "chbSchD";
            this.chbSchD.Size = new System.Drawing.Size(216, 24);
            this.chbSchD.TabIndex = 4;
            this.chbSchD.Text = "Schedule D (club gains/losses)";
            this.chbSchD.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Location = new System.Drawing.Point(168, 88);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(232, 24);
            this.chbSchK.TabIndex = 3;
            this.chbSchK.Text = "Form 1065 (club return overview)";
            this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label15.Location = new System.Drawing.Point(240, 56);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(128, 16);
            this.label15.TabIndex = 2;
            this.label15.Text = "return selected";
            // 
            // blinker
            // 
            this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.blinker.Location = new System.Drawing.Point(176, 56);
            this.blinker.Name = "blinker";
            this.blinker.Size = new System.Drawing.Size(64, 16);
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
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(10, 384);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 32);
            this.btnHelp.TabIndex = 8;
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // TaxPrinterMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1146, 792);
            this.ControlBox = false;
            this.Controls.Add(this.Group4);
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
            this.Text = "Tax Printer 2007";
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
        /// Returns true only when the check reports UpdateResult.Updated. PreLaunch then stops the
        /// launch, so the program never runs alongside patches that are waiting to be installed.
        /// The patches folder is cleared before every check.
        /// </summary>
        private bool DownloadUpdates()
        {
            TP2007Update patch = new TP2007Update();
            patch.DownloadFolder =  Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppInfo.Title), "patches");
            patch.ClearDownloadFolder();

            using (UpdateCheckDialog dlg = new UpdateCheckDialog(patch, true, true))
            {
                dlg.ShowDialog(this);
                
                while (dlg != null && dlg.DialogResult == DialogResult.None)
                    System.Threading.Thread.Sleep(500);
            }
            // The download dialog is shown only after a successful update; for any other result
            // the method returns false and launch goes on.
            if (patch.Result == UpdateResult.Updated)
            {
                string notice = "Updates were downloaded successfully and are ready to be installed.";
                using (UpdateDownloadDialog dlg = new UpdateDownloadDialog(patch,true, notice))
                {
                    dlg.ShowDialog(this);
                }
            }
            return (patch.Result == UpdateResult.Updated);
        }

        /// <summary>
        /// Returns false to end the program without showing the form. The order is required: club
        /// must be set before activation and earnings distribution, and calculateShortYearReturn
        /// must be decided before LoadK1Members and the ReportTaxPrinter2007 below, which both read
        /// it.
        /// </summary>
        private bool PreLaunch()
        {
            if (DownloadUpdates())
                return false;

            // Added to components so the form's Dispose also disposes the manager.
            components.Add(clubManager = new ClubManager());
            clubManager.RegistryKey = RegistryKey;
            clubManager.UseSnapshotDatabase = true;

            // With no clubs the program stops. With several, the user picks one, and Cancel stops.
            // With exactly one, no dialog is shown and CurrentClub is used as is.
            if (clubManager.Clubs.Count == 0)
            {
                MessageBox.Show("No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3 installed and there \n\ris at least one club created in it.", "Unable to read data.");
                return false;
            }
            else if (clubManager.Clubs.Count > 1)
            {
                using (SelectClubDialog dlg = new SelectClubDialog(clubManager))
                {
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                        return false;
                }
            }
            club = clubManager.CurrentClub;
            club.ConvertNoncommnIncomeToDividends(2007);
            // A club that is still not activated after registration ends the launch here, before
            // any earnings are distributed.
            if (!ActivateProduct(club))
                return false;

            bool showDraftWarning = club.GetNodeBool(RegistryKey, "ShowDraftWarning", true);
            showDraftWarning = false; 
            if (showDraftWarning)
            {
                using (DraftWarning dlg = new DraftWarning())
                {
                    dlg.ShowDialog(this);
                    showDraftWarning = dlg.ShowDraftWarning;
                }
            }

            MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
            
            club.SetNode(RegistryKey, "ShowDraftWarning", showDraftWarning);

            // Short-year mode is offered only when the club is dissolved the next year. Otherwise
            // the field keeps its default of false.
            if (ReportTaxPrinter2007.ClubDissolvedNextYear(club))
                calculateShortYearReturn = (MessageBox.Show("Your club has been dissolved in " + 2008 + ".  Would you like to use this software to calculate a " + 2008 + " final return using 2007 tax forms?  \n\r\n\rClick 'No' if you need to calculate a 2007 return.", "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes);

            // A normal return needs the earnings distributed first, and a false result from
            // Distribute ends the launch. In short-year mode distribution is skipped, and the year
            // in the window title, label7 and c8 is moved one year forward.
            if (!calculateShortYearReturn)
            {
                using (DistributeEarnings dlg = new DistributeEarnings(club, 2007))
                {
                    if (dlg.Distribute() == false)
                        return false;
                }
            }
            else
            {
                this.Text = this.Text.Replace("2007", (2008).ToString());
                label7.Text = label7.Text.Replace("2007", (2008).ToString());
                c8.Text = c8.Text.Replace("2007", (2008).ToString());

            }

            hurricane_donations = AccountingBusinessLogic.GetCashDonations(club, new DateTime(2007,8,28), new DateTime(2007,12, 31));

            // Saved answers are loaded before the member list. Both must follow the short-year
            // decision above.
            LoadSchBSettings();
            LoadK1Members();

            // This report object is used only to ask about withdrawals. Because it runs after
            // LoadSchBSettings, a withdrawal checks c10 even when the saved answer was false. c10
            // is hidden, but its value is still saved and sent to CalculateReport.
            ReportTaxPrinter2007 tax = new ReportTaxPrinter2007(club,calculateShortYearReturn);
            if (tax.IsThereAWithdrawalThisYear()) c10.Checked = true;

            return true;
        }

        /// <summary>
        /// Each club has its own serial number, stored under RegistryKey\Clubs with the club ID in
        /// invariant culture as the value name. A missing value gives an empty string. The
        /// registration dialog appears only when the stored number does not activate, and a number
        /// that activates is written back. The return value is the final activation state.
        /// </summary>
        private bool ActivateProduct(DesktopClub club)
        {
            RegistryKey rkSerialNumbers = Registry.CurrentUser.CreateSubKey(RegistryKey + @"\Clubs");
            string clubID = club.ID.ToString(CultureInfo.InvariantCulture);
            using (ProductActivation activation = new ProductActivation())
            {
                activation.UsesGroupName = true;
                activation.RegistryPath = RegistryKey;
                activation.SerialNumber = rkSerialNumbers.GetValue(clubID, "") as string;
                activation.GroupName = club.Name;
                // Hooked before IsActivated is read, so any number checked during activation or
                // registration passes through ValidateSerialNumber.
                activation.ValidatingSerialNumber += new System.ComponentModel.CancelEventHandler(ValidateSerialNumber);
                if (!activation.IsActivated)
                {
                    using (TaxPrinterRegistrationDialog registration = new TaxPrinterRegistrationDialog(activation))
                        registration.ShowDialog();
                }
                if (activation.IsActivated)
                    rkSerialNumbers.SetValue(clubID, activation.SerialNumber);
                return activation.IsActivated;
            }
        }

        /// <summary>
        /// Sets Cancel when the serial number, upper-cased, does not begin with the fixed prefix.
        /// The prefix match therefore ignores case.
        /// </summary>
        private void ValidateSerialNumber(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ProductActivation activation = (ProductActivation)sender;
            if (!activation.SerialNumber.ToUpper().StartsWith("CTW 08"))
                e.Cancel = true; 
        }


        /// <summary>
        /// Windows Forms dialogs need a single-threaded apartment. ErrorService runs Start through
        /// Manage and is given an Errors.html path under the roaming application data folder.
        /// </summary>
        [STAThread]
        static void Main()
        {
            using (ErrorService errorService = new ErrorService())
            {
                errorService.ReportFile  =  Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JalmeTro"), "2007 Tax Printer"), "Errors.html");
                errorService.Manage(new MethodInvoker(Start));
            }
        }

        /// <summary>
        /// The mutex lock is taken before any form or dialog is created. The form is disposed
        /// whether PreLaunch fails or Application.Run returns.
        /// </summary>
        static void Start()
        {
            SingleInstance singleInstance = new SingleInstance();
            singleInstance.MutexName = "JalmeTro.ClubAccounting.TaxPrinter2007";
            singleInstance.Lock();

            using (TaxPrinterMain main = new TaxPrinterMain())
            {
                if (main.PreLaunch())
                    Application.Run(main);
            }
        }

        private void QuitButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The setter's clamp keeps the step within 1..4.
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
        /// The answers are saved first, so they persist even if computing or writing the return
        /// fails later.
        /// </summary>
        private void FinishButton_Click(object sender, System.EventArgs e)
        {
            SaveSchBSettings();


            ReportTaxPrinter2007 tax = new ReportTaxPrinter2007(club,calculateShortYearReturn);

            ReportTaxPrinter2007.C1065 schK;
            ReportTaxPrinter2007.CSchedD schD;
            System.Collections.ArrayList schK1;
            // Entity type is encoded 1 to 6 from the first checked radio button, with 1 when none
            // is checked; the same rule is used in SaveSchBSettings. Empty strings fill the
            // parameters that have no control. The club's name and EIN come from the club record,
            // not from the form.
            tax.CalculateReport(club.Name,
                club.EIN,
                street.Text,
                city.Text,
                "",
                "",
                startDate.Value,
                c1_1.Checked ? 1 : c1_2.Checked ? 2 : c1_3.Checked ? 3 : c1_4.Checked ? 4 : c1_5.Checked ? 5 : c1_6.Checked ? 6 : 1,
                c1_other.Text,
                c2.Checked, c3.Checked, c4.Checked, 
                TMPName.Text,
                TMPId.Text, 
                TMPAddress.Text, "",
                TMPAddress2.Text, "",
                c5.Checked, c6.Checked, c7.Checked,
                c8.Checked, c8_country.Text,
                c9.Checked, c10.Checked, 
                IRSCenter.Text,
                chbAmended.Checked, hurricane_donations, new Hashtable(),
                out schK,
                out schD,
                out schK1);
           
            JalmeTro.ClubAccounting.TaxPrinter2007PDF.PDFGenerator generatorPDF = new JalmeTro.ClubAccounting.TaxPrinter2007PDF.PDFGenerator(club);

            java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();

            // Turns selected list positions into member IDs through the parallel memberID list.
            ArrayList members = new ArrayList();
            foreach (int item in lstMember.SelectedIndices)
                members.Add(memberID[item]);
            
            // Walks backward so that Remove does not shift items still to be visited. Example:
            // K-1s for members 3, 5 and 8 with only member 5 selected leave a single K-1. With no
            // member selected, every K-1 is removed.
            for (int i = schK1.Count - 1; i >= 0; i--)
            {
                ReportTaxPrinter2007.C1065K1 s = (ReportTaxPrinter2007.C1065K1)schK1[i];
                bool deleteThis = true;
                foreach (int m in members)
                {
                    if (s.memId == m)
                    {
                        deleteThis = false;
                        break;
                    }
                }
                if (deleteThis)
                {
                    schK1.Remove(s); 
                }
            }
            
            // An unchecked form box passes null in place of that form, and Generate receives it
            // that way.
            generatorPDF.Generate(chbSchK.Checked?schK:null,chbSchD.Checked?schD:null,schK1,ref baos);
                       
            // A relative path, so the file is written to the process's current directory.
            string path = @"final.pdf";

            java.io.FileOutputStream fos = new java.io.FileOutputStream(path);
            fos.write(baos.toByteArray());
            fos.flush();
            fos.close();
            
            // Opens the PDF with the shell's associated program. Process.Start may return null
            // when no new process is started, in which case nothing is waited for; otherwise the
            // form blocks until that program exits.
            Process proc = Process.Start(path);
            if (proc != null)
                proc.WaitForExit();
        }

        /// <summary>
        /// Each key here must match its key in LoadSchBSettings. The start date is stored as short
        /// date text in the current culture, and the entity type uses the 1 to 6 code.
        /// </summary>
        private void SaveSchBSettings()
        {
            club.SetNode(RegistryKey, "schB_street", street.Text);
            club.SetNode(RegistryKey, "schB_city", city.Text);
            club.SetNode(RegistryKey, "schB_startDate", startDate.Value.ToShortDateString());
            club.SetNode(RegistryKey, "schB_amended", chbAmended.Checked);
            club.SetNode(RegistryKey, "schB_c1", c1_1.Checked?1:
                                         c1_2.Checked?2:
                                         c1_3.Checked?3:
                                         c1_4.Checked?4:
                                         c1_5.Checked?5:
                                         c1_6.Checked?6:1);
            club.SetNode(RegistryKey, "schB_c1_other", c1_other.Text);
            club.SetNode(RegistryKey, "schB_c2", c2.Checked);
            club.SetNode(RegistryKey, "schB_c3", c3.Checked);
            club.SetNode(RegistryKey, "schB_c4", c4.Checked);
            club.SetNode(RegistryKey, "schB_c5", c5.Checked);
            club.SetNode(RegistryKey, "schB_c6", c6.Checked);
            club.SetNode(RegistryKey, "schB_c7", c7.Checked);
            club.SetNode(RegistryKey, "schB_c8", c8.Checked);
            club.SetNode(RegistryKey, "schB_c9", c9.Checked);
            club.SetNode(RegistryKey, "schB_c10", c10.Checked);
            club.SetNode(RegistryKey, "schB_c8_country", c8_country.Text);
            club.SetNode(RegistryKey, "schB_TMPName", TMPName.Text);
            club.SetNode(RegistryKey, "schB_TMPId", TMPId.Text);
            club.SetNode(RegistryKey, "schB_TMPAddress", TMPAddress.Text);
            club.SetNode(RegistryKey, "schB_TMPAddress2", TMPAddress2.Text);
            club.SetNode(RegistryKey, "schB_IRSCenter", IRSCenter.Text);
        }

        /// <summary>
        /// Defaults come first: the start date becomes the date of the first cash transaction, or 1
        /// January of the current year when there is none. Each saved value then replaces its
        /// control's value, with the control's current value as the fallback, so a first run keeps
        /// the defaults.
        /// </summary>
        private void LoadSchBSettings()
        {
            DateTime firstCashDate = DateTime.Now;
            if (AccountingBusinessLogic.FirstTransactionDate(club, 0, 0, true, ref firstCashDate))
                startDate.Value = firstCashDate;
            else
                startDate.Value = new DateTime(DateTime.Now.Year, 1, 1);

            street.Text = club.GetNodeString(RegistryKey, "schB_street", street.Text);
            city.Text = club.GetNodeString(RegistryKey, "schB_city", city.Text);
            startDate.Value = club.GetNodeDateTime(RegistryKey, "schB_startDate",startDate.Value);
            chbAmended.Checked = club.GetNodeBool(RegistryKey, "schB_amended",chbAmended.Checked);
            // The fallback is the current radio choice. The switch turns the stored code back into
            // a checked button, and any code outside 1 to 6 selects the first.
            int k = club.GetNodeInt(RegistryKey, "schB_c1", c1_1.Checked?1:
                                         c1_2.Checked?2:
                                         c1_3.Checked?3:
                                         c1_4.Checked?4:
                                         c1_5.Checked?5:
                                         c1_6.Checked?6:1);
            switch (k)
            {
                case 1:
                    c1_1.Checked = true; break;
                case 2:
                    c1_2.Checked = true; break;
                case 3:
                    c1_3.Checked = true; break;
                case 4:
                    c1_4.Checked = true; break;
                case 5:
                    c1_5.Checked = true; break;
                case 6:
                    c1_6.Checked = true; break;
                default:
                    c1_1.Checked = true; break;
            }

            c1_other.Text = club.GetNodeString(RegistryKey, "schB_c1_other", c1_other.Text);
            c2.Checked = club.GetNodeBool(RegistryKey, "schB_c2",c2.Checked);
            c3.Checked = club.GetNodeBool(RegistryKey, "schB_c3",c3.Checked);
            c4.Checked = club.GetNodeBool(RegistryKey, "schB_c4",c4.Checked);
            c5.Checked = club.GetNodeBool(RegistryKey, "schB_c5",c5.Checked);
            c6.Checked = club.GetNodeBool(RegistryKey, "schB_c6",c6.Checked);
            c7.Checked = club.GetNodeBool(RegistryKey, "schB_c7",c7.Checked);
            c8.Checked = club.GetNodeBool(RegistryKey, "schB_c8",c8.Checked);
            c9.Checked = club.GetNodeBool(RegistryKey, "schB_c9",c9.Checked);
            c10.Checked = club.GetNodeBool(RegistryKey, "schB_c10",c10.Checked);
            c8_country.Text = club.GetNodeString(RegistryKey, "schB_c8_country",c8_country.Text);
            TMPName.Text = club.GetNodeString(RegistryKey, "schB_TMPName",TMPName.Text);
            TMPId.Text = club.GetNodeString(RegistryKey, "schB_TMPId",TMPId.Text);
            TMPAddress.Text = club.GetNodeString(RegistryKey, "schB_TMPAddress",TMPAddress.Text);
            TMPAddress2.Text = club.GetNodeString(RegistryKey, "schB_TMPAddress2",TMPAddress2.Text);
            IRSCenter.Text = club.GetNodeString(RegistryKey, "schB_IRSCenter",IRSCenter.Text);
        }

        /// <summary>
        /// Lists every member with a distribution or a liability-ledger entry in the year. The
        /// range excludes the start and includes the end, so an entry dated 1 January of the year
        /// is left out and one dated 1 January of the next year is included. Short-year mode moves
        /// both bounds one year forward. Each item reads "First Last | tax ID", with a placeholder
        /// text when the tax ID is empty.
        /// </summary>
        private void LoadK1Members()
        {
            IDbCommand cmd = club.DB.Cmd(
                " SELECT DISTINCT cdm_member     as MemberID,                  dmp_tax_id     as SSN,                  dmp_first_name as FirstName,                  dmp_last_name  as LastName FROM " +
                club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " +
                club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member)  WHERE cdm_club=@club AND        cdm_date>@start_date AND        cdm_date<=@end_date  ORDER BY dmp_last_name, dmp_first_name");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", new DateTime(2007+(calculateShortYearReturn?1:0), 1, 1));
            club.DB.Param(cmd, "@end_date", new DateTime(2008+(calculateShortYearReturn?1:0), 1, 1));

            // Only memberID is cleared, not lstMember.Items. This holds up because the method runs
            // once, from PreLaunch, while both lists are still empty.
            memberID.Clear();
            using (IDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    int memId = (int)reader["MemberID"];
                    string SSN = reader["SSN"].ToString();
                    if (SSN == "") SSN = "No Tax ID Entered";
                    memberID.Add(memId);
                    lstMember.Items.Add(reader["FirstName"].ToString()+" "+reader["LastName"].ToString()+" | "+SSN);
                }

            // The second query adds only members not already listed. They are appended after the
            // first query's rows, each group sorted by name on its own.
            cmd = club.DB.Cmd(
                " Select distinct cll_member     as MemberID,                  dmp_tax_id     as SSN,                  dmp_first_name as FirstName,                  dmp_last_name  as LastName FROM " +
                club.DB.Prefix + "ICA_LIABILITY_LEDGER AS LL INNER JOIN " +
                club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP2 ON (LL.cll_club = MP2.dmp_club) AND (LL.cll_member = MP2.dmp_member)  WHERE cll_club=@club AND        cll_date>@start_date AND        cll_date<=@end_date  ORDER BY dmp_last_name, dmp_first_name");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", new DateTime(2007 + (calculateShortYearReturn ? 1 : 0), 1, 1));
            club.DB.Param(cmd, "@end_date", new DateTime(2008 + (calculateShortYearReturn ? 1 : 0), 1, 1));

            using (IDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    int memId = (int)reader["MemberID"];

                    if (!memberID.Contains(memId))
                    {
                      string SSN = reader["SSN"].ToString();
                      if (SSN == "") SSN = "No Tax ID Entered";
                      memberID.Add((int)reader["MemberID"]);
                      lstMember.Items.Add(reader["FirstName"].ToString() + " " + reader["LastName"].ToString() + " | " + SSN);
                    }
                }
            
            // Every member starts selected. Each SetSelected raises SelectedIndexChanged, which
            // runs setBlinker.
            for (int i = 0; i < lstMember.Items.Count; i++) lstMember.SetSelected(i, true);
        }

        private void ClearAllButton_Click(object sender, EventArgs e)
        {
            lstMember.ClearSelected();
        }

        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lstMember.Items.Count; i++) lstMember.SetSelected(i, true);
        }

        /// <summary>
        /// Scores the choice: one point for each checked form, two when every member is selected,
        /// one when only some are. Example: both forms and 3 of 5 members give 3, so Partial. An
        /// empty member list counts as all selected, so both forms give Complete. Finish is touched
        /// only on step 4, where it is enabled when the score is above 0.
        /// </summary>
        private void setBlinker()
        {
            int value = 0;
            if (chbSchD.Checked) value++;
            if (chbSchK.Checked) value++;
            if (lstMember.SelectedIndices.Count == lstMember.Items.Count) value += 2;
            else if (lstMember.SelectedIndices.Count > 0) value++;

            if (value == 4) blinker.Text = "Complete";
            else if (value > 0) blinker.Text = "Partial";
            else blinker.Text = "Empty";

            if (CurrentStep == 4) FinishButton.Enabled = value > 0;
        }

        /// <summary>
        /// Shared by both form check boxes and the member list, so every change to the selection
        /// refreshes the status label.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e)
        {
            setBlinker();
        }

        /// <summary>
        /// Opens the help page on where to file in the default browser.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
           System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/support/general_tax_principles.asp#where");
           System.Diagnostics.Process.Start(psi);
        }

        /// <summary>
        /// Opens the general help page for this return in the default browser.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2007_federal.html");
            System.Diagnostics.Process.Start(psi);
        }
	}
}
