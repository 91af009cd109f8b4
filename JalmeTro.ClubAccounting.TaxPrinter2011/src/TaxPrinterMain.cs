/*
 * Runs a five-step wizard that gathers the 2011 Schedule B answers and prints the federal return
 * as a PDF. Start takes the single-instance lock and builds the form. PreLaunch then checks for
 * updates, picks and activates a club, and loads the saved answers and the K-1 member list; only a
 * true result opens the window. The steps are group boxes stacked in one spot and switched by
 * CurrentStep. Finish saves the answers, computes the return with ReportTaxPrinter2011, keeps only
 * the selected members' K-1s, and writes and opens final.pdf.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2011PDF;
using JalmeTro.ClubAccounting.TaxPrinter2009;
using System.Diagnostics;
using java.io;
using System.IO;
using System.Collections;
using JalmeTro.ClubAccounting;
using JalmeTro.Data;
using System.Data;
using JalmeTro.AppServices;
using JalmeTro.Util;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using System.Globalization;

namespace JalmeTro.ClubAccounting.TaxPrinter2011
{
	/// <summary>
	/// The club, the short-year flag, memberID and the donation total are set during PreLaunch and
	/// read again when Finish is clicked, so PreLaunch must succeed before the window is shown.
	/// </summary>
	public class TaxPrinterMain : System.Windows.Forms.Form {
		/// <summary>
		/// Disposed in Dispose, which also disposes the club manager that PreLaunch adds to it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// This one path serves three uses: the club manager's registry key, the activation's
		/// registry path and the key under which each club stores its wizard answers.
		/// </summary>
		const string RegistryKey = @"SOFTWARE\JalmeTro\Club Accounting\TP2011";

		ClubManager clubManager;
		/// <summary>
		/// Assigned from clubManager.CurrentClub in PreLaunch; every settings read and write, the
		/// member queries and the report use this instance.
		/// </summary>
		JalmeTro.ClubAccounting.Desktop.DesktopClub club;

		/// <summary>
		/// Backing field for CurrentStep. Writes go through the property so that the clamp and the
		/// group and button updates are applied.
		/// </summary>
		private int currentStep = 1;
		
		/// <summary>
		/// Boxed int member IDs kept in the same order as lstMember.Items, so a list index maps
		/// straight to a member ID.
		/// </summary>
		private ArrayList memberID = new ArrayList();
        private System.Windows.Forms.GroupBox Group1;
        private System.Windows.Forms.Button BackButton;
        private System.Windows.Forms.Button NextButton;
        private System.Windows.Forms.Button FinishButton;
        private System.Windows.Forms.Button QuitButton;
        private System.Windows.Forms.GroupBox Group2;
        private System.Windows.Forms.CheckBox c4;
        private System.Windows.Forms.CheckBox c3;
        private System.Windows.Forms.CheckBox c2;
        private System.Windows.Forms.GroupBox Group3;
        private System.Windows.Forms.GroupBox Group5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox city;
        private System.Windows.Forms.TextBox street;
        private System.Windows.Forms.TextBox TMPAddress;
        private System.Windows.Forms.TextBox TMPId;
        private System.Windows.Forms.TextBox TMPName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox c9;
        private System.Windows.Forms.CheckBox c6;
        private System.Windows.Forms.CheckBox c7;
        private System.Windows.Forms.CheckBox c5;
        private System.Windows.Forms.Label c8;
        private System.Windows.Forms.ComboBox IRSCenter;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox chbAmended;
        private System.Windows.Forms.RadioButton c1_6;
        private System.Windows.Forms.RadioButton c1_5;
        private System.Windows.Forms.RadioButton c1_4;
        private System.Windows.Forms.RadioButton c1_3;
        private System.Windows.Forms.RadioButton c1_2;
        private System.Windows.Forms.RadioButton c1_1;
        private System.Windows.Forms.TextBox c9_country;
        private System.Windows.Forms.ListBox lstMember;
        private System.Windows.Forms.CheckBox chbSchD;
        private System.Windows.Forms.CheckBox chbSchK;
        private System.Windows.Forms.Label blinker;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox TMPAddress2;
		private System.Windows.Forms.TextBox c1_other;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		/// <summary>
		/// Set only in PreLaunch, from the dissolved-club prompt. It moves the K-1 member date
		/// window and is passed to ReportTaxPrinter2011.
		/// </summary>
		private bool calculateShortYearReturn;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.GroupBox Group4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox c8_number;
        private System.Windows.Forms.TextBox c10_number;
        private System.Windows.Forms.CheckBox c10;
        private System.Windows.Forms.TextBox c11_number;
        private System.Windows.Forms.Label c11;
        private System.Windows.Forms.Button ButtonQ2;
        /// <summary>
        /// Cash donations from 28 August to 31 December 2011, read once in PreLaunch and passed to
        /// CalculateReport.
        /// </summary>
        private double hurricane_donations;

		public TaxPrinterMain() {
			//
			// Required for Windows Form Designer support
			//
			components = new System.ComponentModel.Container();
			// Must run before the sizing below, which reads Group1 and BackButton bounds that the
			// designer code sets.
			InitializeComponent();

		    // Sizes the window around one step's group box. Group1's left and top margins are
		    // repeated on the far side, and the button row with its gap is counted twice, plus 30.
		    // Example: width 446 + 7×2 = 460, height 319 + 14 + 28 + (333 − 326)×2 + 30 = 405.
		    Width = Group1.Width + Group1.Left * 2;
		    Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

		    // The designer spreads the groups apart. Placing them all on Group1's spot lets each
		    // step appear in the same place.
		    Group2.Top = Group3.Top = Group4.Top = Group5.Top = Group1.Top;
		    Group2.Left = Group3.Left = Group4.Left = Group5.Left = Group1.Left;

		    // Set through the property rather than the field, so only Group1 shows and Back is
		    // disabled from the start.
		    CurrentStep = 1;
            SetVersion();
        }

	    /// <summary>
	    /// Clamps the step to 1..5. Each set hides every group, enables Back and Next, and disables
	    /// Finish, then applies the step's own settings. Back on step 1 or Next on step 5 just
	    /// reapplies the same step.
	    /// </summary>
	    private int CurrentStep {
			get {
				return currentStep;
			}
			set {
				// The raw value is stored first and then clamped. Example: Back at step 1 stores
				// 0, which the clamp turns back into 1.
				currentStep = value;

				if (currentStep < 1)
					currentStep = 1;
				else if (currentStep > 5)
					currentStep = 5;

				// Hiding every group before the switch leaves exactly one visible group for the
				// clamped step.
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = Group5.Visible = false;
				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;

				// After the clamp only cases 1 to 5 are reached.
				switch (currentStep) {
				    default:
					    return;
				    case 1:	Group1.Visible = true; BackButton.Enabled = false;return;
				    case 2:	Group2.Visible = true;return;
				    case 3:	Group3.Visible = true;return;
				    case 4: Group4.Visible = true; return;
				    case 5:	Group5.Visible = true; NextButton.Enabled = false; FinishButton.Enabled = true;return;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// components holds the ClubManager added in PreLaunch, so disposing the form also
			// disposes the manager.
			if( disposing ) {
				if(components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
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
            this.Group1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Group1.Location = new System.Drawing.Point(7, 7);
            this.Group1.Name = "Group1";
            this.Group1.Size = new System.Drawing.Size(446, 319);
            this.Group1.TabIndex = 0;
            this.Group1.TabStop = false;
            // 
            // startDate
            // 
            this.startDate.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(25, 119);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(167, 20);
            this.startDate.TabIndex = 17;
            this.startDate.Value = new System.DateTime(2011, 7, 29, 0, 0, 0, 0);
            // 
            // c1_other
            // 
            this.c1_other.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1_other.Location = new System.Drawing.Point(99, 293);
            this.c1_other.Name = "c1_other";
            this.c1_other.Size = new System.Drawing.Size(206, 20);
            this.c1_other.TabIndex = 16;
            // 
            // c1_6
            // 
            this.c1_6.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1_6.Location = new System.Drawing.Point(39, 290);
            this.c1_6.Name = "c1_6";
            this.c1_6.Size = new System.Drawing.Size(60, 15);
            this.c1_6.TabIndex = 15;
            this.c1_6.Text = "Other";
            // 
            // c1_5
            // 
            this.c1_5.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1_5.Location = new System.Drawing.Point(39, 272);
            this.c1_5.Name = "c1_5";
            this.c1_5.Size = new System.Drawing.Size(173, 15);
            this.c1_5.TabIndex = 14;
            this.c1_5.Text = "Foreign Partnership";
            // 
            // c1_4
            // 
            this.c1_4.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1_4.Location = new System.Drawing.Point(39, 255);
            this.c1_4.Name = "c1_4";
            this.c1_4.Size = new System.Drawing.Size(220, 16);
            this.c1_4.TabIndex = 13;
            this.c1_4.Text = "Domestic Limited Liability Partnership";
            // 
            // c1_3
            // 
            this.c1_3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1_3.Location = new System.Drawing.Point(39, 238);
            this.c1_3.Name = "c1_3";
            this.c1_3.Size = new System.Drawing.Size(206, 15);
            this.c1_3.TabIndex = 12;
            this.c1_3.Text = "Domestic Limited Liability Company";
            // 
            // c1_2
            // 
            this.c1_2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1_2.Location = new System.Drawing.Point(39, 223);
            this.c1_2.Name = "c1_2";
            this.c1_2.Size = new System.Drawing.Size(206, 15);
            this.c1_2.TabIndex = 11;
            this.c1_2.Text = "Domestic Limited Partnership";
            // 
            // c1_1
            // 
            this.c1_1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1_1.Location = new System.Drawing.Point(39, 208);
            this.c1_1.Name = "c1_1";
            this.c1_1.Size = new System.Drawing.Size(193, 15);
            this.c1_1.TabIndex = 10;
            this.c1_1.Text = "Domestic General Partnership";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(12, 191);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(247, 15);
            this.label6.TabIndex = 9;
            this.label6.Text = "1. Type of partnership:";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(12, 170);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(127, 14);
            this.label5.TabIndex = 8;
            this.label5.Text = "Schedule B data:";
            // 
            // chbAmended
            // 
            this.chbAmended.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chbAmended.Location = new System.Drawing.Point(12, 147);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(293, 20);
            this.chbAmended.TabIndex = 7;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(227, 14);
            this.label4.TabIndex = 5;
            this.label4.Text = "Date business started:";
            // 
            // city
            // 
            this.city.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.city.Location = new System.Drawing.Point(25, 84);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(320, 20);
            this.city.TabIndex = 4;
            this.city.Text = "";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 70);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(227, 14);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town, state and ZIP code:";
            // 
            // street
            // 
            this.street.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.street.Location = new System.Drawing.Point(25, 49);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(320, 20);
            this.street.TabIndex = 2;
            this.street.Text = "";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(227, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Enter number, street, and room or suite no.";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Club Information:";
            // 
            // BackButton
            // 
            this.BackButton.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BackButton.Location = new System.Drawing.Point(133, 333);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(74, 28);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "< Back";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NextButton.Location = new System.Drawing.Point(213, 333);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(74, 28);
            this.NextButton.TabIndex = 2;
            this.NextButton.Text = "Next >";
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // FinishButton
            // 
            this.FinishButton.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FinishButton.Location = new System.Drawing.Point(293, 333);
            this.FinishButton.Name = "FinishButton";
            this.FinishButton.Size = new System.Drawing.Size(74, 28);
            this.FinishButton.TabIndex = 3;
            this.FinishButton.Text = "Finish";
            this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
            // 
            // QuitButton
            // 
            this.QuitButton.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.Group2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Group2.Location = new System.Drawing.Point(467, 7);
            this.Group2.Name = "Group2";
            this.Group2.Size = new System.Drawing.Size(446, 319);
            this.Group2.TabIndex = 5;
            this.Group2.TabStop = false;
            // 
            // ButtonQ2
            // 
            this.ButtonQ2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonQ2.Location = new System.Drawing.Point(251, 51);
            this.ButtonQ2.Name = "ButtonQ2";
            this.ButtonQ2.Size = new System.Drawing.Size(96, 25);
            this.ButtonQ2.TabIndex = 11;
            this.ButtonQ2.Text = "Tell me more";
            this.ButtonQ2.UseVisualStyleBackColor = true;
            this.ButtonQ2.Click += new System.EventHandler(this.ButtonQ2_Click);
            // 
            // TMPAddress2
            // 
            this.TMPAddress2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TMPAddress2.Location = new System.Drawing.Point(202, 293);
            this.TMPAddress2.Name = "TMPAddress2";
            this.TMPAddress2.Size = new System.Drawing.Size(187, 20);
            this.TMPAddress2.TabIndex = 10;
            this.TMPAddress2.Text = "";
            // 
            // TMPAddress
            // 
            this.TMPAddress.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TMPAddress.Location = new System.Drawing.Point(202, 272);
            this.TMPAddress.Name = "TMPAddress";
            this.TMPAddress.Size = new System.Drawing.Size(187, 20);
            this.TMPAddress.TabIndex = 9;
            this.TMPAddress.Text = "";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(34, 272);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(166, 14);
            this.label10.TabIndex = 8;
            this.label10.Text = "Address of designated TMP:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TMPId
            // 
            this.TMPId.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TMPId.Location = new System.Drawing.Point(202, 252);
            this.TMPId.Name = "TMPId";
            this.TMPId.Size = new System.Drawing.Size(187, 20);
            this.TMPId.TabIndex = 7;
            this.TMPId.Text = "";
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(34, 252);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(166, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Identifying number of TMP:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TMPName
            // 
            this.TMPName.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TMPName.Location = new System.Drawing.Point(202, 231);
            this.TMPName.Name = "TMPName";
            this.TMPName.Size = new System.Drawing.Size(187, 20);
            this.TMPName.TabIndex = 5;
            this.TMPName.Text = "";
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(34, 232);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(166, 14);
            this.label8.TabIndex = 4;
            this.label8.Text = "Name of designated TMP:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(29, 135);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(400, 86);
            this.label7.TabIndex = 3;
            this.label7.Text = ((string)(resources.GetObject("label7.Text")));
            // 
            // c3
            // 
            this.c3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c3.Location = new System.Drawing.Point(7, 78);
            this.c3.Name = "c3";
            this.c3.Size = new System.Drawing.Size(413, 55);
            this.c3.TabIndex = 1;
            this.c3.Text = ((string)(resources.GetObject("c3.Text")));
            // 
            // c2
            // 
            this.c2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c2.Location = new System.Drawing.Point(7, 16);
            this.c2.Name = "c2";
            this.c2.Size = new System.Drawing.Size(413, 41);
            this.c2.TabIndex = 0;
            this.c2.Text = "2. Did any individual or estate own, directly or indirectly, an interest of 50% o" +
                "r more in the profit, loss, or capital of the partnership?";
            // 
            // c4
            // 
            this.c4.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c4.Location = new System.Drawing.Point(12, 9);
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
            this.Group3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Group3.Location = new System.Drawing.Point(7, 366);
            this.Group3.Name = "Group3";
            this.Group3.Size = new System.Drawing.Size(446, 319);
            this.Group3.TabIndex = 6;
            this.Group3.TabStop = false;
            // 
            // c8_number
            // 
            this.c8_number.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c8_number.Location = new System.Drawing.Point(30, 299);
            this.c8_number.Name = "c8_number";
            this.c8_number.Size = new System.Drawing.Size(98, 20);
            this.c8_number.TabIndex = 14;
            this.c8_number.Text = "";
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(36, 52);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(422, 99);
            this.label11.TabIndex = 13;
            this.label11.Text = ((string)(resources.GetObject("label11.Text")));
            // 
            // c5
            // 
            this.c5.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c5.Location = new System.Drawing.Point(12, 36);
            this.c5.Name = "c5";
            this.c5.Size = new System.Drawing.Size(413, 21);
            this.c5.TabIndex = 12;
            this.c5.Text = "5. Does the partnership satisfy all four of the following conditions?";
            // 
            // c7
            // 
            this.c7.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c7.Location = new System.Drawing.Point(12, 201);
            this.c7.Name = "c7";
            this.c7.Size = new System.Drawing.Size(434, 40);
            this.c7.TabIndex = 1;
            this.c7.Text = "7. At any time during the tax year, did the partnership distribute to any partner" +
                " a tenancy-in-common or other undivided interest in partnership property?";
            // 
            // c8
            // 
            this.c8.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c8.Location = new System.Drawing.Point(27, 247);
            this.c8.Name = "c8";
            this.c8.Size = new System.Drawing.Size(407, 49);
            this.c8.TabIndex = 4;
            this.c8.Text = "8. If the partnership is required to file Form 8858, Information Return of U.S." +
                " Persons With Respect To Foreign Disregarded Entities, enter the number of Forms" +
                " 8858 attached:";
            // 
            // c6
            // 
            this.c6.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c6.Location = new System.Drawing.Point(12, 153);
            this.c6.Name = "c6";
            this.c6.Size = new System.Drawing.Size(420, 49);
            this.c6.TabIndex = 0;
            this.c6.Text = "6. During the tax year, did the partnership have any debt that was cancelled, was" +
                " forgiven, or had the terms modified so as to reduce the principal amount of the" +
                " debt?";
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(264, 257);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(108, 25);
            this.button1.TabIndex = 8;
            this.button1.Text = "Where do I file?";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label12
            // 
            this.label12.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(24, 253);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(109, 30);
            this.label12.TabIndex = 7;
            this.label12.Text = "12. IRS Center";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IRSCenter
            // 
            this.IRSCenter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IRSCenter.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IRSCenter.Items.AddRange(new object[] {
            "Cincinnati, OH",
            "Ogden, UT"});
            this.IRSCenter.Location = new System.Drawing.Point(139, 257);
            this.IRSCenter.Name = "IRSCenter";
            this.IRSCenter.Size = new System.Drawing.Size(119, 24);
            this.IRSCenter.TabIndex = 6;
            // 
            // c9_country
            // 
            this.c9_country.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c9_country.Location = new System.Drawing.Point(22, 81);
            this.c9_country.Name = "c9_country";
            this.c9_country.Size = new System.Drawing.Size(194, 20);
            this.c9_country.TabIndex = 3;
            this.c9_country.Text = "";
            // 
            // c9
            // 
            this.c9.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c9.Location = new System.Drawing.Point(6, 19);
            this.c9.Name = "c9";
            this.c9.Size = new System.Drawing.Size(420, 60);
            this.c9.TabIndex = 2;
            this.c9.Text = ((string)(resources.GetObject("c9.Text")));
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
            this.Group5.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Group5.Location = new System.Drawing.Point(467, 333);
            this.Group5.Name = "Group5";
            this.Group5.Size = new System.Drawing.Size(446, 319);
            this.Group5.TabIndex = 7;
            this.Group5.TabStop = false;
            this.Group5.Enter += new System.EventHandler(this.Group5_Enter);
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectAllButton.Location = new System.Drawing.Point(227, 277);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(80, 21);
            this.SelectAllButton.TabIndex = 8;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ClearAllButton
            // 
            this.ClearAllButton.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClearAllButton.Location = new System.Drawing.Point(133, 277);
            this.ClearAllButton.Name = "ClearAllButton";
            this.ClearAllButton.Size = new System.Drawing.Size(80, 21);
            this.ClearAllButton.TabIndex = 7;
            this.ClearAllButton.Text = "Clear All";
            this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // lstMember
            // 
            this.lstMember.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstMember.ItemHeight = 16;
            this.lstMember.Location = new System.Drawing.Point(100, 153);
            this.lstMember.Name = "lstMember";
            this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMember.Size = new System.Drawing.Size(260, 116);
            this.lstMember.TabIndex = 6;
            this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label16
            // 
            this.label16.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.chbSchD.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chbSchD.Location = new System.Drawing.Point(140, 94);
            this.chbSchD.Name = "chbSchD";
            this.chbSchD.Size = new System.Drawing.Size(207, 25);
            this.chbSchD.TabIndex = 4;
            this.chbSchD.Text = "Schedule D (club gains/losses)";
            this.chbSchD.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chbSchK.Location = new System.Drawing.Point(140, 69);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(207, 32);
            this.chbSchK.TabIndex = 3;
            this.chbSchK.Text = "Form 1065 (club return overview)";
            this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(199, 49);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(107, 13);
            this.label15.TabIndex = 2;
            this.label15.Text = "return selected";
            // 
            // blinker
            // 
            this.blinker.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.blinker.Location = new System.Drawing.Point(140, 49);
            this.blinker.Name = "blinker";
            this.blinker.Size = new System.Drawing.Size(60, 13);
            this.blinker.TabIndex = 1;
            this.blinker.Text = "Complete";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(127, 21);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(180, 21);
            this.label13.TabIndex = 0;
            this.label13.Text = "Select forms to generate";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnHelp
            // 
            this.btnHelp.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.Group4.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Group4.Location = new System.Drawing.Point(931, 10);
            this.Group4.Name = "Group4";
            this.Group4.Size = new System.Drawing.Size(451, 316);
            this.Group4.TabIndex = 9;
            this.Group4.TabStop = false;
            // 
            // c11_number
            // 
            this.c11_number.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c11_number.Location = new System.Drawing.Point(22, 223);
            this.c11_number.Name = "c11_number";
            this.c11_number.Size = new System.Drawing.Size(98, 20);
            this.c11_number.TabIndex = 18;
            this.c11_number.Text = "";
            // 
            // c11
            // 
            this.c11.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c11.Location = new System.Drawing.Point(19, 188);
            this.c11.Name = "c11";
            this.c11.Size = new System.Drawing.Size(409, 39);
            this.c11.TabIndex = 17;
            this.c11.Text = "11.  Enter the number of Forms 8865, Return of U.S. Persons With Respect to Cert" +
                "ain Foreign Partnerships, attached to this return:";
            // 
            // c10_number
            // 
            this.c10_number.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c10_number.Location = new System.Drawing.Point(22, 161);
            this.c10_number.Name = "c10_number";
            this.c10_number.Size = new System.Drawing.Size(98, 20);
            this.c10_number.TabIndex = 16;
            this.c10_number.Text = "";
            // 
            // c10
            // 
            this.c10.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c10.Location = new System.Drawing.Point(6, 116);
            this.c10.Name = "c10";
            this.c10.Size = new System.Drawing.Size(420, 48);
            this.c10.TabIndex = 15;
            this.c10.Text = "10.  Does the partnership have any foreign partners? If “Yes,” enter the number" +
                " of Forms 8805, Foreign Partner’s Information Statement of Section 1446 Withhold" +
                "ing Tax, filed for this partnership:";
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
            this.Text = "Tax Printer 2011";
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

        /// <summary>
        /// True only when updates were downloaded. PreLaunch then returns false so the form never
        /// opens.
        /// </summary>
        private bool DownloadUpdates()
        {
            // The constructor chooses the update service address and fills in the product name and
            // the version string.
            TP2011Update update = new TP2011Update();

            // Use a folder that every user has write access to
            update.DownloadFolder = Path.Combine(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), 
                    AppInfo.Title), 
                "patches");
            update.ClearDownloadFolder(); // Remove preexisting contents

            // update.Result is read only after this dialog has closed.
            using (UpdateCheckDialog dlg = new UpdateCheckDialog(update, true, true))
            {
                dlg.ShowDialog(this);

                while ((dlg != null) && (dlg.DialogResult == DialogResult.None))
                {
                    Thread.Sleep(500);
                }
            }

            // Only a Downloaded result shows the second dialog. Any other result skips it and lets
            // the launch go on.
            if (update.Result == UpdateResult.Downloaded)
            {
                string message = "Updates were downloaded successfully and are ready to be installed.";

                using (UpdateDownloadDialog dlg = new UpdateDownloadDialog(update, true, message))
                {
                    dlg.ShowDialog(this);
                }
            }

            // True makes PreLaunch return false, so the window never opens after a download.
            return update.Result == UpdateResult.Downloaded;
        }

        /// <summary>
        /// Each false return stops Start from running the form. Updates are checked first, so a
        /// downloaded update ends the run before any club data is read.
        /// </summary>
        private bool PreLaunch() {
            if (DownloadUpdates())
                return false;

            // Set up manager
			components.Add(clubManager = new JalmeTro.ClubAccounting.Desktop.ClubManager());
			// The manager reads and writes under this key before Clubs is read below.
			clubManager.RegistryKey = RegistryKey;

            // Let's use the snapshot database and not touch the database underneath
            clubManager.UseSnapshotDatabase = true;

            // With no clubs there is nothing to report on, so the launch stops after the message.
            if (clubManager.Clubs.Count == 0) {
				MessageBox.Show("No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3 installed and there \n\ris at least one club created in it.","Unable to read data.");
				return false;
			}

			// If there are more than one Club, ask the user to select one
			if (clubManager.Clubs.Count > 1) {	
				// With exactly one club no dialog is shown, and CurrentClub is used as it stands.
				using (SelectClubDialog dlg = new SelectClubDialog(clubManager)) {
					// Cancel ends the launch. Any other result leaves the chosen club as
					// CurrentClub.
					if (dlg.ShowDialog() == DialogResult.Cancel)
						return false;
				}
			}

			// Set this Club
			this.club = clubManager.CurrentClub;

            // Runs before activation, so it has already run even if activation is then refused.
            club.ConvertNoncommnIncomeToDividends(2011);

            // Configure appservices
            if (!ActivateProduct(club))
				return false;

			bool showDraftWarning = club.GetNodeBool(RegistryKey, "ShowDraftWarning", true);
            showDraftWarning = false;

			// Shown on every launch that reaches this point, whatever the stored setting holds.
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			club.SetNode(RegistryKey, "ShowDraftWarning", showDraftWarning);

            // Determine if Club dissolved and main form loading:
            if(ReportTaxPrinter2011.ClubDissolvedNextYear(club))
            {
                // The prompt names the year after the tax year. Yes shifts the member date range
                // one year forward, and the flag is also passed to ReportTaxPrinter2011.
                calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " + 2012 +".  Would you like to use this software to calculate a " + 2012 +" final return using 2011 tax forms?  \n\r\n\rClick 'No' if you need to calculate a 2011 return.", "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
            }

            // Must come after calculateShortYearReturn is set, because LoadK1Members reads it for
            // its date range.
            if(!calculateShortYearReturn) {
                // Ask about any miscellaneous income distributions
                using (DistributeEarnings d = new DistributeEarnings(club, 2011)) {
                    // Runs only for a normal-year return. A false result from Distribute ends the
                    // launch.
                    if (!d.Distribute())
                        return false;
                }
            } else {
                // Replace rewrites every "2011" in these texts, not only the year in the title.
                this.Text = this.Text.Replace("2011", 2012.ToString());
                label7.Text = label7.Text.Replace("2011", 2012.ToString());
                c9.Text = c9.Text.Replace("2011", 2012.ToString());
            }

            // The dates are fixed to 2011, so the short-year flag does not change this window.
            hurricane_donations = AccountingBusinessLogic.GetCashDonations(club, new DateTime(2011, 8, 28), new DateTime(2011, 12, 31));
            // Both calls need this.club. LoadK1Members also needs calculateShortYearReturn, which
            // is set above.
            LoadSchBSettings();
            LoadK1Members();

            // Reaching here means a club is chosen and activated and the wizard controls are
            // filled.
            return true;
        }

		/// <summary>
		/// Activates the application
		/// </summary>
		/// <param name="club"></param>
		/// <returns>True if the application was successfully activated</returns>
		private bool ActivateProduct(DesktopClub club) {
		    // Serial numbers are kept per club under a Clubs subkey. The value name is the club ID
		    // formatted with the invariant culture, so it does not vary with locale. CreateSubKey
		    // opens the key if it already exists.
		    RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKey + @"\Clubs");
		    string name = club.ID.ToString(CultureInfo.InvariantCulture);

			// The using block disposes the activation object once the result has been read.
			using (ProductActivation p = new ProductActivation()) {
                p.UsesGroupName = true;
                // Activation works under the same registry path as the club manager.
                p.RegistryPath = RegistryKey;

				// See if we have a serial number on file
				p.SerialNumber = key.GetValue(name, "") as String;
				// Shares the club name as the group name, since UsesGroupName is set.
				p.GroupName = club.Name;

				// If we didn't find a serial number try logging in
				p.ValidatingSerialNumber += new CancelEventHandler(ValidateSerialNumber);
				// The handler is attached before IsActivated is read and before the dialog opens,
				// so it is in place for any serial check they raise.
				if (!p.IsActivated) {
					// The dialog works on p directly. Its own result is ignored, and p.IsActivated
					// decides what happens next.
					using (TaxPrinterRegistrationDialog dlg = new TaxPrinterRegistrationDialog(p)) {
						dlg.ShowDialog();
					}
				}

				// The serial is written back only after a successful activation.
				if (p.IsActivated) {
					key.SetValue(name, p.SerialNumber);
                }

            	// Read after the serial is saved, and returned before the using block disposes p.
            	return p.IsActivated;
			}
		}

		/// <summary>
		/// Rejects any serial whose upper-cased text does not begin with "CTW " plus the last two
		/// digits of the year, which gives "CTW 11". Setting Cancel marks the number as not valid.
		/// </summary>
		private void ValidateSerialNumber(object sender, CancelEventArgs e) {
			// The cast holds because this handler is only attached to a ProductActivation's
			// ValidatingSerialNumber event.
			ProductActivation p = (ProductActivation)sender;

			// This checks to make sure the serial number they entered is for the tax printer and not some other product
			if (!p.SerialNumber.ToUpper().StartsWith("CTW " + "2011".Substring(2))) {
				e.Cancel = true; // Wasn't the right serial number
			}
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			// The using block disposes the error service after Start returns or throws.
			using (ErrorService errors = new ErrorService()) {
	            // Unhandled errors from Start are reported to a file under the roaming application
	            // data folder.
	            errors.ReportFile = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JalmeTro"), "2011 Tax Printer"), "Errors.html");
				// Start runs under the error service, so an exception it raises is written to the
				// report file set above.
				errors.Manage(new MethodInvoker(Start));
			    }
			}

		/// <summary>
		/// The form is disposed when Application.Run returns, or at once when PreLaunch returns
		/// false.
		/// </summary>
		static void Start() {
			// Make sure we don't have any other instance running
			JalmeTro.AppServices.SingleInstance singleInstance = new JalmeTro.AppServices.SingleInstance();
			// The name must stay the same across builds for the instance lock to match.
			singleInstance.MutexName = @"JalmeTro.ClubAccounting.TaxPrinter2011";
			// Taken before the form is built, so it is held for the whole run of Start.
			singleInstance.Lock();

			// Set up the UI
			using (TaxPrinterMain appMain = new TaxPrinterMain()) {
				// Start up the app
				if (appMain.PreLaunch())
					Application.Run(appMain);
			}
		}

		private void QuitButton_Click(object sender, System.EventArgs e) {
			// The form is closed with nothing saved. Answers are only stored by Finish.
			Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e) {
			// Next is disabled at step 5, and the setter's clamp keeps the step from going past 5.
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e) {
			// Back is disabled at step 1, and the setter's clamp keeps the step from going below
			// 1.
			CurrentStep--;
		}

		/// <summary>
		/// Answers are saved before the return is computed, so they persist even if computing or
		/// writing the PDF fails.
		/// </summary>
		private void FinishButton_Click(object sender, System.EventArgs e) {
			SaveSchBSettings();

            // The 2011 PDFGenerator attaches the blank B-1 only when the 1065 is printed and its
            // c2_16 flag is true, so the message also requires the 1065 box to be checked.
            if(c2.Checked && chbSchK.Checked)
                MessageBox.Show("Since you answered 'Yes' to question #2 we'll be attaching a blank Schedule B1 form to your return.  You will need to "
                    + "print it and fill out Part II manually.");

			// Get report analysis data
			ReportTaxPrinter2011 taxes = new ReportTaxPrinter2011(this.club, calculateShortYearReturn);
			// These initial objects are replaced by the out arguments of CalculateReport below.
			ReportTaxPrinter2011.C1065 report = new ReportTaxPrinter2011.C1065();
			ReportTaxPrinter2011.CSchedD reportSchedD = new ReportTaxPrinter2011.CSchedD();
			ArrayList k1Reports = new ArrayList();

            // Arguments are positional and must match CalculateReport's parameter order. Question
            // 1 is sent as 1 to 6, from the first checked radio button, or 1 when none is checked.
            // The Hashtable passed is empty.
            taxes.CalculateReport(
                club.Name, 
                club.EIN,
                street.Text,
                city.Text,
                "",
                "",
                startDate.Value,
                c1_1.Checked ? 1 : c1_2.Checked ? 2 : c1_3.Checked ? 3 : c1_4.Checked ? 4 : c1_5.Checked ? 5 : c1_6.Checked ? 6 : 1,
                c1_other.Text,
                c2.Checked,
                c3.Checked,
                c4.Checked,
                TMPName.Text,
                TMPId.Text,
                TMPAddress.Text,
                "",
                TMPAddress2.Text,
                "",
                c5.Checked,
                c6.Checked,
                c7.Checked,
                c8_number.Text,
                c9.Checked,
                c9_country.Text,
                c10.Checked,
                c10_number.Text,
                c11_number.Text,
                IRSCenter.Text,
                chbAmended.Checked,
                hurricane_donations,
                new Hashtable(),
                out report,
                out reportSchedD,
                out k1Reports);

            // club is only stored by the constructor; the output depends on the arguments passed
            // to Generate.
            PDFGenerator gen = new PDFGenerator(club);
            // The PDF is built in memory and written to disk only after Generate returns.
            ByteArrayOutputStream bos = new ByteArrayOutputStream();
            // Holds the member IDs of the selected list rows, looked up through memberID.
            ArrayList indxs = new ArrayList();
            // SelectedIndices line up with memberID because LoadK1Members adds to memberID and
            // lstMember.Items in the same order, one entry each.
            foreach(int i in lstMember.SelectedIndices)
                indxs.Add(memberID[i]);

            // Walks backwards so that Remove does not shift an unvisited item into the slot just
            // checked. Only K-1s whose memId matches a selected member survive. With no member
            // selected the list ends up empty.
            for(int i = k1Reports.Count-1; i>=0; i--)
            {
                // Each entry of k1Reports is expected to be a C1065K1; any other type makes this
                // cast throw.
                ReportTaxPrinter2011.C1065K1 temp = (ReportTaxPrinter2011.C1065K1)k1Reports[i];
                bool b = false;

                foreach (int k in indxs)
                {
                    if (temp.memId == k)
                    {
                        b = true;
                        break;
                    }
                }

                if (b)
                    continue;

                k1Reports.Remove(temp);
            }
            // An unchecked form is passed as null, so it is left out of the PDF.
            gen.Generate(chbSchK.Checked ? report : null, chbSchD.Checked ? reportSchedD : null, k1Reports, ref bos);

            // A relative name, so the file lands in the current working directory.
            string fileName = "final.pdf";
            
            // The relative name resolves against the current working directory, and an existing
            // file of that name is overwritten.
            FileOutputStream fos = new FileOutputStream(fileName);
            // The whole PDF is written in one call from the in-memory buffer.
            fos.write(bos.toByteArray());

            fos.flush();
            // Closed before Process.Start so the viewer opens a complete file.
            fos.close();
            
            // Process.Start opens the file with its associated program. It can return null when no
            // new process is started, so waiting happens only when one was started.
            Process p = Process.Start(fileName);
            if (p != null)
                p.WaitForExit();
        }

        /// <summary>
        /// Every key written here must match a key read in LoadSchBSettings, or the answer is lost
        /// on the next run.
        /// </summary>
        private void SaveSchBSettings() {
			// Each value is stored per club under RegistryKey, so every club keeps its own
			// answers.
			club.SetNode(RegistryKey, "schB_street", street.Text);
			club.SetNode(RegistryKey, "schB_city", city.Text);
			// Stored as text in the current culture's short date format.
			club.SetNode(RegistryKey, "schB_startDate", startDate.Value.ToShortDateString());
			// Saved as a bool and read back with GetNodeBool.
			club.SetNode(RegistryKey, "schB_amended", chbAmended.Checked);

			// Question 1
			club.SetNode(RegistryKey, "schB_c1", c1_1.Checked ? 1 : c1_2.Checked ? 2 : c1_3.Checked ? 3 : c1_4.Checked ? 4 : c1_5.Checked ? 5 : c1_6.Checked ? 6 : 1);
			club.SetNode(RegistryKey, "schB_c1_other", c1_other.Text);

			// Question 2
			club.SetNode(RegistryKey, "schB_c2", c2.Checked);

			// Question 3
			club.SetNode(RegistryKey, "schB_c3", c3.Checked);

			// Question 4
			club.SetNode(RegistryKey, "schB_c4", c4.Checked);

			// Question 5
			club.SetNode(RegistryKey, "schB_c5", c5.Checked);

			// Question 6
			club.SetNode(RegistryKey, "schB_c6", c6.Checked);

			// Question 7
			club.SetNode(RegistryKey, "schB_c7", c7.Checked);

			// Question 8
			club.SetNode(RegistryKey, "schB_c8number", c8_number.Text);

			// Question 9
			club.SetNode(RegistryKey, "schB_c9", c9.Checked);
			// The country text is saved whether or not question 9 is checked.
			club.SetNode(RegistryKey, "schB_c9_country", c9_country.Text);

            // Question 10
            club.SetNode(RegistryKey, "schB_c10", c10.Checked);
            // Stored as text exactly as typed. Nothing checks it as a number.
            club.SetNode(RegistryKey, "schB_c10number", c10_number.Text);
            //Question 11
            club.SetNode(RegistryKey, "schB_c11number", c11_number.Text);

			// The four TMP values are saved as typed, and empty text is stored as well.
			club.SetNode(RegistryKey, "schB_TMPName", TMPName.Text);
			club.SetNode(RegistryKey, "schB_TMPId", TMPId.Text);
			club.SetNode(RegistryKey, "schB_TMPAddress", TMPAddress.Text);
			club.SetNode(RegistryKey, "schB_TMPAddress2", TMPAddress2.Text);
            
            // Question 12
			club.SetNode(RegistryKey, "schB_IRSCenter", IRSCenter.Text);
		}

		/// <summary>
		/// Each read falls back to the control's current value. On a club's first run the designer
		/// defaults are kept, and the start date comes from the computed default.
		/// </summary>
		private void LoadSchBSettings() {
			// Passed by ref, so it only matters when FirstTransactionDate returns true and has
			// replaced it.
			DateTime defaultValue = DateTime.Now;
			// The default start date is the club's first transaction date, or 1 January of the
			// current year when that call returns false. A stored date then overrides either one.
			if (AccountingBusinessLogic.FirstTransactionDate(club, 0, 0, true, ref defaultValue)) {
				// This is also the fallback for the stored start date read below.
				startDate.Value = defaultValue;
			} else {
				startDate.Value = new DateTime(DateTime.Now.Year, 1, 1);
			}

			// On a first run the fallback is the designer's empty text.
			street.Text = club.GetNodeString(RegistryKey, "schB_street", street.Text);

			city.Text = club.GetNodeString(RegistryKey, "schB_city", city.Text);

			// The stored text comes from ToShortDateString in SaveSchBSettings.
			startDate.Value = club.GetNodeDateTime(RegistryKey, "schB_startDate", startDate.Value);

			chbAmended.Checked = club.GetNodeBool(RegistryKey, "schB_amended", chbAmended.Checked);

			// Question 1
			switch(club.GetNodeInt(RegistryKey, "schB_c1", c1_1.Checked ? 1 : c1_2.Checked ? 2 : c1_3.Checked ? 3 : c1_4.Checked ? 4 : c1_5.Checked ? 5 : c1_6.Checked ? 6 : 1)) {
				case 2: c1_2.Checked = true; break;
				case 3: c1_3.Checked = true; break;
				case 4: c1_4.Checked = true; break;
				case 5: c1_5.Checked = true; break;
				case 6: c1_6.Checked = true; break;
				// Any stored value outside 2 to 6 selects option 1.
				default: c1_1.Checked = true; break;
			}
			// Kept as typed even when "Other" is not the selected option.
			c1_other.Text = club.GetNodeString(RegistryKey, "schB_c1_other", c1_other.Text);

			// Question 2
			c2.Checked = club.GetNodeBool(RegistryKey, "schB_c2", c2.Checked);

			// Question 3
			c3.Checked = club.GetNodeBool(RegistryKey, "schB_c3", c3.Checked);

			// Question 4
			c4.Checked = club.GetNodeBool(RegistryKey, "schB_c4", c4.Checked);

			// Question 5
			c5.Checked = club.GetNodeBool(RegistryKey, "schB_c5", c5.Checked);

			// Question 6
			c6.Checked = club.GetNodeBool(RegistryKey, "schB_c6", c6.Checked);

			// Question 7
			c7.Checked = club.GetNodeBool(RegistryKey, "schB_c7", c7.Checked);

			// Question 8
			c8_number.Text = club.GetNodeString(RegistryKey, "schB_c8number", c8_number.Text);

			// Question 9
			c9.Checked = club.GetNodeBool(RegistryKey, "schB_c9", c9.Checked);
			// Loaded whether or not question 9 is checked, matching how it is saved.
			c9_country.Text = club.GetNodeString(RegistryKey, "schB_c9_country", c9_country.Text);

            // Question 10
            c10.Checked = club.GetNodeBool(RegistryKey, "schB_c10", c10.Checked);
            c10_number.Text = club.GetNodeString(RegistryKey, "schB_c10number", c10_number.Text);
            //Question 11
            c11_number.Text = club.GetNodeString(RegistryKey, "schB_c11number", c11_number.Text);

			// The four TMP fields are restored independently, so a missing key leaves only that
			// field unchanged.
			TMPName.Text = club.GetNodeString(RegistryKey, "schB_TMPName", TMPName.Text);
			TMPId.Text = club.GetNodeString(RegistryKey, "schB_TMPId", TMPId.Text);
			TMPAddress.Text = club.GetNodeString(RegistryKey, "schB_TMPAddress", TMPAddress.Text);
			TMPAddress2.Text = club.GetNodeString(RegistryKey, "schB_TMPAddress2", TMPAddress2.Text);
            
            // Question 12
			IRSCenter.Text = club.GetNodeString(RegistryKey, "schB_IRSCenter", IRSCenter.Text);
        }
		/// <summary>
		/// Fills the K-1 list with members who have distributions or liability ledger entries in
		/// the return year. Each window is strictly after 1 January and up to and including 1
		/// January of the next year. For a 2011 return that is after 2011-01-01 through 2012-01-01.
		/// A short-year return shifts both ends one year later.
		/// </summary>
		private void LoadK1Members()
		{
			// Members with a distribution in the window, joined to their profile for the tax ID
			// and name, ordered by last name then first name. club.DB.Prefix is prepended to each
			// table name.
			IDbCommand cmd = club.DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, " +
				"                 dmp_tax_id     as SSN, " +
				"                 dmp_first_name as FirstName, " +
				"                 dmp_last_name  as LastName " +
				"FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " +
				club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " +
				"       cdm_date<=@end_date " +
                " ORDER BY dmp_last_name, dmp_first_name");
			// The club ID is bound as a parameter, so each query sees only this club's rows.
			club.DB.Param(cmd, "@club", club.ID);
            // Normal year: after 2011-01-01; short-year: after 2012-01-01.
            club.DB.Param(cmd, "@start_date", new DateTime(2011 + (calculateShortYearReturn?1:0), 1, 1));
            club.DB.Param(cmd, "@end_date", new DateTime(2012 + (calculateShortYearReturn ? 1 : 0), 1, 1));

            // Cleared before either query so that the index mapping starts from zero.
            memberID.Clear();

			using (IDataReader dr = cmd.ExecuteReader()) {
				while (dr.Read()) {
					// The cast assumes the MemberID column comes back as an int.
					int id = (int)dr["MemberID"];
					string ssn = dr["SSN"].ToString();
					// An empty tax ID is shown as text so the row is never blank after the
					// separator.
					if (ssn == "") 
						ssn = "No Tax ID Entered";
					memberID.Add(id);	
					// A row reads as first name, last name, " | ", then the tax ID or the
					// placeholder text.
					lstMember.Items.Add(dr["FirstName"].ToString() + " " + dr["LastName"].ToString() + " | " + ssn);
				} 
			}


			// Same shape as the first query, but over liability ledger entries.
			cmd = club.DB.Cmd(
				" Select distinct cll_member     as MemberID, " +
				"                 dmp_tax_id     as SSN, " +
				"                 dmp_first_name as FirstName, " +
				"                 dmp_last_name  as LastName " +
				"FROM " + club.DB.Prefix + "ICA_LIABILITY_LEDGER AS LL INNER JOIN " +
				club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP2 ON (LL.cll_club = MP2.dmp_club) AND (LL.cll_member = MP2.dmp_member) " +
				" WHERE cll_club=@club AND " +
				"       cll_date>@start_date AND " +
				"       cll_date<=@end_date " +
                " ORDER BY dmp_last_name, dmp_first_name");
			club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", new DateTime(2011 + (calculateShortYearReturn ? 1 : 0), 1, 1));
            club.DB.Param(cmd, "@end_date", new DateTime(2012 + (calculateShortYearReturn ? 1 : 0), 1, 1));
            
			using (IDataReader dr = cmd.ExecuteReader()) {
				while (dr.Read()) {
					int id = (int)dr["MemberID"];
					// A member found by both queries is listed once, at its position from the
					// first query. Second-query members are appended after, so the whole list is
					// not in one name order.
					if (!memberID.Contains(id)) {
						string ssn = dr["SSN"].ToString();
						if (ssn == "") 
							ssn = "No Tax ID Entered";
						// Added in step with lstMember.Items below, so indexes stay aligned.
						memberID.Add((int)dr["MemberID"]);	
						lstMember.Items.Add(dr["FirstName"].ToString() + " " + dr["LastName"].ToString() + " | " + ssn);
					}
				} 
			}

            // Every member starts selected.
            for (int x = 0; x < lstMember.Items.Count; x++)
            {
                // Each SetSelected raises the list's SelectedIndexChanged, which runs setBlinker.
                // CurrentStep is still 1 at this point, so Finish is not touched.
                lstMember.SetSelected(x, true);
            }
        }

		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			// The list's selection change runs CheckedChanged, which updates the status label and,
			// at step 5, Finish.
			this.lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			// Selecting every row drives the status to the all-members score through the same
			// handler.
			for(int i=0;i<lstMember.Items.Count;i++)
				lstMember.SetSelected(i,true); 
		}
		/// <summary>
		/// Scores the selection. Each checked form adds 1, all members adds 2, and some members
		/// adds 1. Only 4 reads Complete. Example: both forms plus 2 of 5 members gives 3, which
		/// reads Partial.
		/// </summary>
		private void setBlinker()
		{
			// Ranges from 0 to 4: one point for each of the two form boxes and up to two for the
			// members.
			int counter=0;
			if(chbSchD.Checked)
				counter++;
			if(chbSchK.Checked)
				counter++;
			// With no members at all, 0 selected equals 0 items, so the empty list still counts as
			// all members (+2).
			if(lstMember.SelectedIndices.Count == lstMember.Items.Count)
				counter+=2;
			else if(lstMember.SelectedIndices.Count >0)
				counter++;

			// Example: one form box checked and all members selected gives 3, which reads Partial.
			if(counter == 4)
				blinker.Text = "Complete";
			else if(counter>0)
				blinker.Text = "Partial";
			else
				blinker.Text = "Empty";
            // Finish is only enabled or disabled here while step 5 shows. At step 5, Finish needs
            // at least one form or member selected.
            if (CurrentStep == 5)
            {
                FinishButton.Enabled = counter > 0;
            }
		}
		/// <summary>
		/// Shared by both form checkboxes and the member list, so any change of those rescores the
		/// selection.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			this.setBlinker();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// Opens a filing-location help page with the system's default handler for web
			// addresses.
			System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://www.clubtaxhelp.example/support/general_tax_principles.asp#where");
			System.Diagnostics.Process.Start(sInfo);
		}

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the 2011 federal help page in the same way.
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://www.clubtaxhelp.example/taxes/2011_federal.html");
            System.Diagnostics.Process.Start(sInfo);
        }

        private void Group5_Enter(object sender, EventArgs e)
        {

        }

        private void ButtonQ2_Click(object sender, EventArgs e)
        {
            // Shown modally and owned by this form; it changes no answer.
            MessageBox.Show(this, "Before leaving this unchecked, be aware of partnership constructive ownership rules. An individual is " 
                + "considered to own an interest owned directly or indirectly by or for his or her family. The family of an individual includes only that " 
                + "individual's spouse, brothers, sisters, ancestors, and lineal descendants. If you check this item, fill out, manually, the information requested in Item 3b of " 
                + "Schedule B on page 2 of the return.", "Tax Printer 2011");
        }
        /// <summary>
        /// Appends the version only when the title does not already mention one, so a second call
        /// adds nothing.
        /// </summary>
        protected void SetVersion()
        {
            // The test is case-insensitive, so a title already containing "Version" also gets
            // nothing appended.
            if (!Text.ToLower().Contains("version"))
                Text = Text + "  |  version:" + AppInfo.Version + " build " + AppInfo.BuildNumber;
        }
    }
}
