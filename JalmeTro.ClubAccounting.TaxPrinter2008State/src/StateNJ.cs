/*
 * A four-step Windows Forms wizard that collects a club's New Jersey partnership return answers
 * and prints Form NJ-1065 and Schedule NJK-1 pages into one PDF. PreLaunch must run first. It
 * attaches the club, prepares its earnings, restores saved answers, lists the members who received
 * distributions and asks which of them are residents. Back and Next move through the panels via
 * CurrentStep, skipping step 3 unless the final-return box is checked. Finish stores the answers
 * in the club's settings and calculates the NJ figures with ReportTaxPrinter2008. It then marks
 * unselected members' K-1 entries not to print, writes final_nj.pdf through PDFGenerator and opens
 * it. memberID and lstMember's items share indices, and residents carries the resident dialog's
 * result into the calculation.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;
using JalmeTro.Data;
using JalmeTro.AppServices;

#endregion

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
  /// <summary>
  /// club and clubManager stay null until PreLaunch sets them, and the Finish handler and both
  /// settings methods read club, so PreLaunch has to run before the user reaches Finish.
  /// </summary>
  public class StateNJ : StateBase
  {
    /// <summary>
    /// Backing field for CurrentStep. Writing it directly would skip the panel and button updates
    /// the property performs.
    /// </summary>
    private int currentStep = 1;

    /// <summary>
    /// Disposed in Dispose. PreLaunch also adds the club manager to it, so the manager's lifetime
    /// ends with this form.
    /// </summary>
    private System.ComponentModel.IContainer components;


    private Desktop.ClubManager clubManager;
    private Desktop.DesktopClub club;
    private System.Windows.Forms.GroupBox Group1;
    private System.Windows.Forms.Button BackButton;
    private System.Windows.Forms.Button NextButton;
    private System.Windows.Forms.Button FinishButton;
    private System.Windows.Forms.Button QuitButton;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.GroupBox Group2;
    private System.Windows.Forms.GroupBox Group3;
    private System.Windows.Forms.GroupBox Group4;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.Label label15;
    private System.Windows.Forms.Label label16;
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
    /// Member IDs in the same order as lstMember's rows. LoadK1Members fills it, and PreLaunch uses
    /// it to filter the full member list.
    /// </summary>
    private ArrayList memberID = new ArrayList();
    /// <summary>
    /// Starts empty and is replaced only when the residents dialog returns OK. It is passed as-is
    /// to CalculateReportNJ.
    /// </summary>
    private Hashtable residents = new Hashtable();
    /// <summary>
    /// Stays false unless the user answers Yes in PreLaunch. When true, it skips earnings
    /// distribution, moves LoadK1Members' date range one year later and is passed to
    /// ReportTaxPrinter2008.
    /// </summary>
    private bool calculateShortYearReturn;
    private System.Windows.Forms.CheckBox chbInitial;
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
    private System.Windows.Forms.TextBox payment;
    private System.Windows.Forms.Label label17;
    private System.Windows.Forms.TextBox gain;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.TextBox interest_nj;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.TextBox interest_us;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.CheckBox chbHedge;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox DisbandVote;
    private System.Windows.Forms.TextBox GainAfterVote;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.TextBox FinalWithdrawals;
    private System.Windows.Forms.Label label10;


    public StateNJ()
    {
      components = new System.ComponentModel.Container();
      InitializeComponent();
      // This is required because the Designer changes the size.
      this.Width = this.Group1.Width + this.Group1.Left * 2;
      // With the designer values (Group1 446x319 at 7,7; BackButton top 333, height 28), the width
      // above is 446+14=460 and this height is 319+14+28+2*(333-326)+30=405.
      this.Height = this.Group1.Height + this.Group1.Top * 2 + this.BackButton.Height +
        (this.BackButton.Top - this.Group1.Bottom) * 2 + 30 /* for title bar */;
      // All four step panels share Group1's position, so only the visible one shows.
      Group2.Top = Group3.Top = Group4.Top = Group1.Top;
      Group2.Left = Group3.Left = Group4.Left = Group1.Left;

      // currentStep is already 1. Assigning through the property is what hides Groups 2-4, which
      // the designer leaves visible at other positions, and disables Back.
      CurrentStep = 1;

      SetVersion();
    }

    /// <summary>
    /// Every write resets Back, Next and Finish. Entering step 4 therefore enables Finish even if
    /// setBlinker had disabled it for an empty selection.
    /// </summary>
    private int CurrentStep
    {
      get
      {
        return currentStep;
      }
      set
      {
        // Values outside 1-4 are clamped. Then all panels are hidden and only the current one is
        // shown. Back is disabled on step 1, and on step 4 Next is disabled while Finish is
        // enabled.
        currentStep = value;
        if (currentStep < 1)
        {
          currentStep = 1;
        }
        else if (currentStep > 4)
        {
          currentStep = 4;
        }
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
    /// components holds the club manager once PreLaunch has run, so disposing the form disposes it
    /// as well.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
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
      this.chbInitial = new System.Windows.Forms.CheckBox();
      this.chbFinal = new System.Windows.Forms.CheckBox();
      this.BackButton = new System.Windows.Forms.Button();
      this.NextButton = new System.Windows.Forms.Button();
      this.FinishButton = new System.Windows.Forms.Button();
      this.QuitButton = new System.Windows.Forms.Button();
      this.Group2 = new System.Windows.Forms.GroupBox();
      this.payment = new System.Windows.Forms.TextBox();
      this.chbHedge = new System.Windows.Forms.CheckBox();
      this.label7 = new System.Windows.Forms.Label();
      this.label17 = new System.Windows.Forms.Label();
      this.chbAmended = new System.Windows.Forms.CheckBox();
      this.interest_us = new System.Windows.Forms.TextBox();
      this.gain = new System.Windows.Forms.TextBox();
      this.label8 = new System.Windows.Forms.Label();
      this.interest_nj = new System.Windows.Forms.TextBox();
      this.label11 = new System.Windows.Forms.Label();
      this.Group3 = new System.Windows.Forms.GroupBox();
      this.label4 = new System.Windows.Forms.Label();
      this.DisbandVote = new System.Windows.Forms.TextBox();
      this.GainAfterVote = new System.Windows.Forms.TextBox();
      this.label9 = new System.Windows.Forms.Label();
      this.FinalWithdrawals = new System.Windows.Forms.TextBox();
      this.label10 = new System.Windows.Forms.Label();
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
      // c1_3
      // 
      this.c1_3.Location = new System.Drawing.Point(47, 254);
      this.c1_3.Name = "c1_3";
      this.c1_3.Size = new System.Drawing.Size(220, 16);
      this.c1_3.TabIndex = 30;
      this.c1_3.Text = "Limited Liability Company";
      // 
      // c1_2
      // 
      this.c1_2.Location = new System.Drawing.Point(47, 232);
      this.c1_2.Name = "c1_2";
      this.c1_2.Size = new System.Drawing.Size(220, 17);
      this.c1_2.TabIndex = 29;
      this.c1_2.Text = "Limited Partnership";
      // 
      // c1_4
      // 
      this.c1_4.Location = new System.Drawing.Point(47, 276);
      this.c1_4.Name = "c1_4";
      this.c1_4.Size = new System.Drawing.Size(220, 16);
      this.c1_4.TabIndex = 25;
      this.c1_4.Text = "Limited Liability Partnership";
      // 
      // c1_1
      // 
      this.c1_1.Location = new System.Drawing.Point(47, 211);
      this.c1_1.Name = "c1_1";
      this.c1_1.Size = new System.Drawing.Size(193, 16);
      this.c1_1.TabIndex = 24;
      this.c1_1.Text = "General Partnership";
      // 
      // label6
      // 
      this.label6.Location = new System.Drawing.Point(20, 190);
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
      this.startDate.TabIndex = 22;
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
      // chbInitial
      // 
      this.chbInitial.Location = new System.Drawing.Point(20, 21);
      this.chbInitial.Name = "chbInitial";
      this.chbInitial.Size = new System.Drawing.Size(293, 20);
      this.chbInitial.TabIndex = 0;
      this.chbInitial.Text = "Check this box if you are filing an initial return.";
      // 
      // chbFinal
      // 
      this.chbFinal.Location = new System.Drawing.Point(20, 46);
      this.chbFinal.Name = "chbFinal";
      this.chbFinal.Size = new System.Drawing.Size(293, 21);
      this.chbFinal.TabIndex = 1;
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
      this.Group2.Controls.Add(this.payment);
      this.Group2.Controls.Add(this.chbHedge);
      this.Group2.Controls.Add(this.label7);
      this.Group2.Controls.Add(this.label17);
      this.Group2.Controls.Add(this.chbAmended);
      this.Group2.Controls.Add(this.interest_us);
      this.Group2.Controls.Add(this.chbInitial);
      this.Group2.Controls.Add(this.gain);
      this.Group2.Controls.Add(this.chbFinal);
      this.Group2.Controls.Add(this.label8);
      this.Group2.Controls.Add(this.interest_nj);
      this.Group2.Controls.Add(this.label11);
      this.Group2.Location = new System.Drawing.Point(460, 7);
      this.Group2.Name = "Group2";
      this.Group2.Size = new System.Drawing.Size(447, 319);
      this.Group2.TabIndex = 5;
      this.Group2.TabStop = false;
      // 
      // payment
      // 
      this.payment.Location = new System.Drawing.Point(20, 273);
      this.payment.Name = "payment";
      this.payment.Size = new System.Drawing.Size(140, 20);
      this.payment.TabIndex = 11;
      // 
      // chbHedge
      // 
      this.chbHedge.Location = new System.Drawing.Point(402, 18);
      this.chbHedge.Name = "chbHedge";
      this.chbHedge.Size = new System.Drawing.Size(40, 18);
      this.chbHedge.TabIndex = 5;
      this.chbHedge.Text = "Check this box if your club is a hedge fund.";
      this.chbHedge.Visible = false;
      // 
      // label7
      // 
      this.label7.Location = new System.Drawing.Point(17, 108);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(394, 15);
      this.label7.TabIndex = 6;
      this.label7.Text = "Interest/dividends from US Government investments:";
      // 
      // label17
      // 
      this.label17.Location = new System.Drawing.Point(17, 250);
      this.label17.Name = "label17";
      this.label17.Size = new System.Drawing.Size(425, 20);
      this.label17.TabIndex = 12;
      this.label17.Text = "Payment made with 2007 NJ PART-100 as deposit for 2008 Partnership Filing Fee:";
      // 
      // chbAmended
      // 
      this.chbAmended.Location = new System.Drawing.Point(20, 72);
      this.chbAmended.Name = "chbAmended";
      this.chbAmended.Size = new System.Drawing.Size(293, 21);
      this.chbAmended.TabIndex = 4;
      this.chbAmended.Text = "Check this box if you are filing an amended return.";
      // 
      // interest_us
      // 
      this.interest_us.Location = new System.Drawing.Point(20, 126);
      this.interest_us.Name = "interest_us";
      this.interest_us.Size = new System.Drawing.Size(140, 20);
      this.interest_us.TabIndex = 5;
      // 
      // gain
      // 
      this.gain.Location = new System.Drawing.Point(20, 221);
      this.gain.Name = "gain";
      this.gain.Size = new System.Drawing.Size(140, 20);
      this.gain.TabIndex = 9;
      // 
      // label8
      // 
      this.label8.Location = new System.Drawing.Point(17, 153);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(394, 18);
      this.label8.TabIndex = 8;
      this.label8.Text = "Interest/dividends from NJ Government investments:";
      // 
      // interest_nj
      // 
      this.interest_nj.Location = new System.Drawing.Point(20, 173);
      this.interest_nj.Name = "interest_nj";
      this.interest_nj.Size = new System.Drawing.Size(140, 20);
      this.interest_nj.TabIndex = 7;
      // 
      // label11
      // 
      this.label11.Location = new System.Drawing.Point(17, 198);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(425, 20);
      this.label11.TabIndex = 10;
      this.label11.Text = "Capital gain/(loss) associated with sales of exempt NJ or Federal obligations:";
      // 
      // Group3
      // 
      this.Group3.Controls.Add(this.label4);
      this.Group3.Controls.Add(this.DisbandVote);
      this.Group3.Controls.Add(this.GainAfterVote);
      this.Group3.Controls.Add(this.label9);
      this.Group3.Controls.Add(this.FinalWithdrawals);
      this.Group3.Controls.Add(this.label10);
      this.Group3.Location = new System.Drawing.Point(7, 333);
      this.Group3.Name = "Group3";
      this.Group3.Size = new System.Drawing.Size(446, 319);
      this.Group3.TabIndex = 6;
      this.Group3.TabStop = false;
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(20, 49);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(393, 31);
      this.label4.TabIndex = 12;
      this.label4.Text = "When did the club vote to disband? (date can be earlier than 1/1/08, if appropriat" +
        "e):";
      // 
      // DisbandVote
      // 
      this.DisbandVote.Location = new System.Drawing.Point(22, 82);
      this.DisbandVote.Name = "DisbandVote";
      this.DisbandVote.Size = new System.Drawing.Size(140, 20);
      this.DisbandVote.TabIndex = 11;
      // 
      // GainAfterVote
      // 
      this.GainAfterVote.Location = new System.Drawing.Point(22, 239);
      this.GainAfterVote.Name = "GainAfterVote";
      this.GainAfterVote.Size = new System.Drawing.Size(140, 20);
      this.GainAfterVote.TabIndex = 15;
      // 
      // label9
      // 
      this.label9.Location = new System.Drawing.Point(20, 127);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(393, 32);
      this.label9.TabIndex = 14;
      this.label9.Text = "When were the final withdrawals completed? (leave blank if the final withdrawals w" +
        "ere completed in 2008)";
      // 
      // FinalWithdrawals
      // 
      this.FinalWithdrawals.Location = new System.Drawing.Point(22, 162);
      this.FinalWithdrawals.Name = "FinalWithdrawals";
      this.FinalWithdrawals.Size = new System.Drawing.Size(140, 20);
      this.FinalWithdrawals.TabIndex = 13;
      // 
      // label10
      // 
      this.label10.Location = new System.Drawing.Point(20, 205);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(424, 32);
      this.label10.TabIndex = 16;
      this.label10.Text = "Enter the capital gain/loss associated with the sale of US or NJ government securi" +
        "ties AFTER the date of the club\'s vote to disband:";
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
      this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.lstMember.ItemHeight = 12;
      this.lstMember.Location = new System.Drawing.Point(114, 153);
      this.lstMember.Name = "lstMember";
      this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.lstMember.Size = new System.Drawing.Size(260, 112);
      this.lstMember.TabIndex = 6;
      this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // label16
      // 
      this.label16.Location = new System.Drawing.Point(140, 131);
      this.label16.Name = "label16";
      this.label16.Size = new System.Drawing.Size(207, 20);
      this.label16.TabIndex = 5;
      this.label16.Text = "Schedule NJK-1 (Members return)";
      // 
      // chbSchK
      // 
      this.chbSchK.Checked = true;
      this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chbSchK.Location = new System.Drawing.Point(140, 76);
      this.chbSchK.Name = "chbSchK";
      this.chbSchK.Size = new System.Drawing.Size(234, 21);
      this.chbSchK.TabIndex = 3;
      this.chbSchK.Text = "Form NJ-1065 (club return overview)";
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
      // StateNJ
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
      this.Name = "StateNJ";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "New Jersey Tax Printer 2008";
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
    /// Returns false when ActivateProduct fails or the earnings distribution fails, and true
    /// otherwise, including when the residents dialog is cancelled. Besides the dialogs, it fills
    /// every wizard control from stored settings and the database.
    /// </summary>
    public bool PreLaunch(Desktop.ClubManager _clubManager)
    {
      // Adding clubManager to components means disposing this form also disposes it.
      components.Add(clubManager = _clubManager);

      // Every later step in this method and in the handlers works on this club.
      club = clubManager.CurrentClub;

      // PROCESS - Convert 'Miscellaneous' che income to INT and DIV
      club.ConvertNoncommnIncomeToDividends(2008);

      if (!ActivateProduct(club))
      {
        return false;
      }
      // The warning shows by default. The stored choice matters only while PDFGenerator.IsDraftNJ
      // is set, and otherwise the setting is saved as false.
      bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "nj_ShowDraftWarning", true);
      if (!PDFGenerator.IsDraftNJ)
      {
        showDraftWarning = false;
      }
      if (showDraftWarning)
      {
        using (DraftWarning warning = new DraftWarning())
        {
          warning.ShowDialog(this);
          showDraftWarning = warning.ShowDraftWarning;
        }
      }
      // Written on every launch, so the choice made in the draft warning dialog is kept for the
      // next run.
      club.SetNode(Config.RegistryKey, "nj_ShowDraftWarning", showDraftWarning);

		MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

	  // PROCESS - Determine if this is a short-year final return
	  if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
	  {
	        // This must be decided before LoadK1Members, whose date range depends on it, and
	        // before earnings distribution, which is skipped for a short year.
	        this.calculateShortYearReturn = 
          MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear+1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear+1) + " final return using " + (Config.TaxYear) + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + (Config.TaxYear) + " return.", "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
	  }

      // PROCESS - Distribute Earnings
      if (!this.calculateShortYearReturn)
      {
        // The using block disposes the distributor whether Distribute succeeds or not.
        using (DistributeEarnings distribute = new DistributeEarnings(club, Config.TaxYear))
        {
          // A failed distribution aborts the launch, and the wizard is not shown.
          if (!distribute.Distribute())
          {
            return false;
          }
        }
      }

      // PROCESS - Load in settings for Schedule NJK
      LoadSchBSettings();

      // PROCESS - Load in list of members
      LoadK1Members();

      // PROCESS - Select and store the members that are NJ residents
	    ArrayList allMembers = club.loadAllMembers();
	    // Walks backwards so removing an item does not shift entries not yet visited. Members with
	    // no distribution in the period are dropped.
	    for (int i=allMembers.Count-1; i>=0; i--)
	    {
			    Member m = (Member)allMembers[i];
			    // memberID was filled by LoadK1Members just above, so this filter depends on that
			    // call coming first. Only members with a distribution in the tax period reach the
			    // residents dialog.
			    if (!this.memberID.Contains(m.ID))
			    {
					    allMembers.Remove(m);
			    }
	    }
	    // If the dialog is cancelled, residents keeps its previous value, which is the empty table
	    // on first use.
	    using (SelectResidentsNJ selectResidents = new SelectResidentsNJ(allMembers))
	    { 
		    // open dialog - let user select which ones are NJ residents "at end of year."
		    if (selectResidents.ShowDialog() == DialogResult.OK)
		    {
			    // reference the selected residents
			    this.residents = selectResidents.residents;

		    }
	    }
      // Reached even if the residents dialog was cancelled. In that case residents is still the
      // empty table.
      return true;
    }

    /// <summary>
    /// The designer turns ControlBox off, so the title bar has no close box and this button is the
    /// form's own way to close the wizard.
    /// </summary>
    private void QuitButton_Click(object sender, System.EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Example: with the final box unchecked, Next goes 1 to 2 to 4. With it checked, Next goes 1
    /// to 2 to 3 to 4. Step 4 disables Next, and the setter would clamp anything above 4 anyway.
    /// </summary>
    private void NextButton_Click(object sender, System.EventArgs e)
    {
      // Step 3 holds the dissolution questions, so it is skipped both ways unless the final-return
      // box is checked.
      if (!chbFinal.Checked && this.CurrentStep == 2)
      {
        this.CurrentStep += 2;
      }
      else
      {
        this.CurrentStep += 1;
      }
    }

    private void BackButton_Click(object sender, System.EventArgs e)
    {
      // Mirrors the skip in NextButton_Click so Back from step 4 returns to step 2 when step 3 was
      // never shown.
      if (!chbFinal.Checked && this.CurrentStep == 4)
      {
        this.CurrentStep -= 2;
      }
      else
      {
        // From step 1 the setter clamps 0 back to 1, though Back is disabled there.
        this.CurrentStep -= 1;
      }
    }

    /// <summary>
    /// Settings are stored before any calculation, so the entered answers persist even if a later
    /// step fails. The partnership type, check boxes and text fields are passed to
    /// CalculateReportNJ as they appear on screen.
    /// </summary>
    private void FinishButton_Click(object sender, System.EventArgs e)
    {
      // Save all state data
      SaveSchBSettings();

      // Calculate all required amounts
      ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club, this.calculateShortYearReturn);
      ReportTaxPrinter2008.C1065NJ r1065NJ = new ReportTaxPrinter2008.C1065NJ();
      ArrayList list = new ArrayList();

      // The partnership type is encoded 1-4 in the order c1_1, c1_2, c1_3, with anything else as
      // c1_4.
      report.CalculateReportNJ(club.Name, club.EIN, street.Text, city.Text, state.Text, zip.Text, startDate.Value, c1_1.Checked==true?1:c1_2.Checked==true?2:c1_3.Checked==true?3:4, chbAmended.Checked, chbFinal.Checked, chbInitial.Checked, true, interest_us.Text, interest_nj.Text, gain.Text, payment.Text, DisbandVote.Text, FinalWithdrawals.Text, GainAfterVote.Text, new Hashtable(), residents, out r1065NJ, out list);

      // Fill pdf forms with calculated data
      PDFGenerator taxes = new PDFGenerator(club);
      // GenerateNJ writes the finished PDF bytes into this in-memory stream through its ref
      // parameter.
      java.io.ByteArrayOutputStream output = new java.io.ByteArrayOutputStream();

      // Use selected members
      ArrayList selectedMemberIDs = new ArrayList();
      // SelectedIndices are list rows, mapped to IDs through memberID. For example, selecting rows
      // 0 and 2 adds memberID[0] and memberID[2].
      foreach (int i in lstMember.SelectedIndices)
      {
        selectedMemberIDs.Add(memberID[i]);
      }
      // Unselected members keep their entry in the list but are marked not to print. The whole
      // list still goes to GenerateNJ.
      for (int i = list.Count - 1; i >= 0; i--)
      {
        ReportTaxPrinter2008.CK1_NJ k1 = (ReportTaxPrinter2008.CK1_NJ)list[i];
        bool isSelected = false;
        // A linear search of the selected IDs for each K-1 entry, so the cost grows with entries
        // times selections.
        foreach (int j in selectedMemberIDs)
        {
          if (k1.memId == j)
          {
            isSelected = true;
            break;
          }
        }
        if (!isSelected)
        {
          // Only ever cleared here. Selected members keep whatever print value CalculateReportNJ
          // produced.
          k1.print = false;
        }
      }

      // Update forms
      taxes.GenerateNJ(chbSchK.Checked ? r1065NJ : null, list, ref output);

      // Write to file
      string fName = "final_nj.pdf";
      // This is a relative path, so it writes into the current directory and overwrites any
      // earlier output.
      java.io.FileOutputStream f = new java.io.FileOutputStream(fName);
      f.write(output.toByteArray());
      // Closing releases the file handle before the viewer is launched on the same file.
      f.flush(); f.close();

      // Launch forms
      System.Diagnostics.Process p = System.Diagnostics.Process.Start(fName);
      // Process.Start can return null when no new process is started. Otherwise the wizard blocks
      // until the viewer exits.
      if (p != null)
      {
        p.WaitForExit();
      }
    }

    /// <summary>
    /// Each key matches one read in LoadSchBSettings. The exception is nj_FinalWithdrawals:
    /// LoadSchBSettings does not read it back and instead recomputes that field.
    /// </summary>
    private void SaveSchBSettings()
    {
      club.SetNode(Config.RegistryKey, "nj_street", street.Text);
      club.SetNode(Config.RegistryKey, "nj_city", city.Text);
      club.SetNode(Config.RegistryKey, "nj_state", state.Text);
      club.SetNode(Config.RegistryKey, "nj_zip", zip.Text);
      // Stored in the current culture's short date format (for example 1/15/2008 under en-US) and
      // parsed back by GetNodeDateTime.
      club.SetNode(Config.RegistryKey, "nj_startDate", startDate.Value.ToShortDateString());
      club.SetNode(Config.RegistryKey, "nj_amended", chbAmended.Checked);
      club.SetNode(Config.RegistryKey, "nj_hedge", chbHedge.Checked);
      club.SetNode(Config.RegistryKey, "nj_final", chbFinal.Checked);
      club.SetNode(Config.RegistryKey, "nj_initial", chbInitial.Checked);

      // Same 1-4 encoding that FinishButton_Click passes to CalculateReportNJ and that
      // LoadSchBSettings reads back.
      club.SetNode(Config.RegistryKey, "nj_c1", c1_1.Checked==true?"1":c1_2.Checked==true?"2":c1_3.Checked==true?"3":"4");
      club.SetNode(Config.RegistryKey, "nj_interest_us", this.interest_us.Text);
      club.SetNode(Config.RegistryKey, "nj_interest_nj", this.interest_nj.Text);
      club.SetNode(Config.RegistryKey, "nj_gain", this.gain.Text);
      club.SetNode(Config.RegistryKey, "nj_payment", this.payment.Text);
      club.SetNode(Config.RegistryKey, "nj_DisbandVote", this.DisbandVote.Text);
      club.SetNode(Config.RegistryKey, "nj_FinalWithdrawals", this.FinalWithdrawals.Text);
      club.SetNode(Config.RegistryKey, "nj_GainAfterVote", this.GainAfterVote.Text);
    }

    /// <summary>
    /// Each Get call falls back to the control's current value, which is the designer value on
    /// first use, when the key is absent. PreLaunch calls this before LoadK1Members.
    /// </summary>
    private void LoadSchBSettings()
    {
      street.Text = club.GetNodeString(Config.RegistryKey, "nj_street", street.Text);
      city.Text = club.GetNodeString(Config.RegistryKey, "nj_city", city.Text);
      state.Text = club.GetNodeString(Config.RegistryKey, "nj_state", state.Text);
      zip.Text = club.GetNodeString(Config.RegistryKey, "nj_zip", zip.Text);
      // The saved date is loaded here but is replaced below whenever a first transaction date is
      // found.
      this.startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "nj_startDate", this.startDate.Value);

      chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "nj_amended", chbAmended.Checked);
      chbHedge.Checked = club.GetNodeBool(Config.RegistryKey, "nj_hedge", chbHedge.Checked);
      chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "nj_final", chbFinal.Checked);
      chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "nj_initial", chbInitial.Checked);

      this.interest_us.Text = club.GetNodeString(Config.RegistryKey, "nj_interest_us", this.interest_us.Text);
      this.interest_nj.Text = club.GetNodeString(Config.RegistryKey, "nj_interest_nj", this.interest_nj.Text);
      this.gain.Text = club.GetNodeString(Config.RegistryKey, "nj_gain", this.gain.Text);
      this.payment.Text = club.GetNodeString(Config.RegistryKey, "nj_payment", this.payment.Text);

      // The default is 1. Any stored value other than 1, 2 or 3 selects c1_4.
      int type = club.GetNodeInt(Config.RegistryKey, "nj_c1", 1);
      if (type == 1)
      {
        c1_1.Checked = true; 
      }
      else if (type == 2)
      {
        c1_2.Checked = true;
      }
      else if (type == 3)
      {
        c1_3.Checked = true; 
      }
      else
      {
        c1_4.Checked = true;
      }

      // SET DATE: Default the start date as the first transaction of the membership year
      DateTime startDate = DateTime.Now;
      // A first transaction date, when found, replaces the start date loaded from settings above.
      if (AccountingBusinessLogic.FirstTransactionDate(club, ref startDate))
      {
        // The local startDate hides the DateTimePicker field, which is why the control is reached
        // through this.
        this.startDate.Value = startDate;
      }
      // FInd the last withdrawal (outflow) date
      this.FinalWithdrawals.Text = new ReportTaxPrinter2008(club).LastWithdrawal();

      // Read after FinalWithdrawals is recomputed, so these two restore only the user's saved
      // dissolution answers.
      this.DisbandVote.Text = club.GetNodeString(Config.RegistryKey, "nj_DisbandVote", this.DisbandVote.Text);
      this.GainAfterVote.Text = club.GetNodeString(Config.RegistryKey, "nj_GainAfterVote", this.GainAfterVote.Text);
    }



    /// <summary>
    /// Lists each member with a distribution in the tax period, joined to the member profile for
    /// name and tax ID and sorted by last name then first name. Rows are appended to lstMember and
    /// to memberID in the same order.
    /// </summary>
    private void LoadK1Members()
    {
      OleDbDataSource db = club.DB;
      IDbCommand cmd = db.Cmd(" SELECT DISTINCT cdm_member     as MemberID, " +
        "                 dmp_tax_id     as SSN, " +
        "                 dmp_first_name as FirstName, " +
        "                 dmp_last_name  as LastName FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member)  WHERE cdm_club=@club AND " +
        "        cdm_date>@start_date AND " +
        "        cdm_date<=@end_date  ORDER BY dmp_last_name, dmp_first_name");
      // Parameters are bound by name through the club's data source. @club limits both joined
      // tables to this club's rows through the join condition.
      club.DB.Param(cmd, "@club", club.ID);
      // The range is (Jan 1, next Jan 1], with the start excluded and the end included. For
      // TaxYear 2008 that covers 2008-01-02 through 2009-01-01, and a short-year return moves both
      // ends one year later.
      club.DB.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (this.calculateShortYearReturn ? 1 : 0), 1, 1));
      club.DB.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (this.calculateShortYearReturn ? 1 : 0), 1, 1));
      memberID.Clear();
      using (IDataReader dr = cmd.ExecuteReader())
      {
        while (dr.Read())
        {

          string tin = dr["SSN"].ToString();
          // A database null also becomes "" through DBNull.ToString, so missing and blank tax IDs
          // both show the placeholder. The placeholder is for display only, and the member ID is
          // still recorded.
          if (tin == "")
          {
            tin = "No Tax ID Entered";
          }
          // memberID is kept index-parallel to lstMember.Items, and FinishButton_Click maps
          // selected indices through it.
          memberID.Add((int)dr["MemberID"]);
          // Displayed as "FirstName LastName | tax ID" in the list's fixed-width Courier New font.
          lstMember.Items.Add(dr["FirstName"].ToString() + " " + dr["LastName"].ToString() + " | " + tin);

        }
      }
      // Each SetSelected raises SelectedIndexChanged, so setBlinker runs once per row as the
      // selection is filled.
      for (int i = 0; i < lstMember.Items.Count; i++)
      {
        // All members start selected, which matches the "Complete" text set in the designer.
        lstMember.SetSelected(i, true);
      }
    }

    /// <summary>
    /// Raises SelectedIndexChanged, so the label becomes "Partial" or "Empty" depending on the
    /// NJ-1065 box, and Finish is disabled on step 4 when that box is also clear.
    /// </summary>
    private void ClearAllButton_Click(object sender, System.EventArgs e)
    {
      lstMember.ClearSelected();
    }

    /// <summary>
    /// Like the loop at the end of LoadK1Members, this triggers setBlinker once per row.
    /// </summary>
    private void SelectAllButton_Click(object sender, System.EventArgs e)
    {
      for (int i=0; i<lstMember.Items.Count; i++)
      {
        lstMember.SetSelected(i, true);
      }
    }



    private void setBlinker()
    {
      // Worked cases with 5 members: box checked and 3 selected gives 1+1=2, "Partial". Box clear
      // and all 5 selected gives 0+2=2, "Partial". Box clear and none selected gives 0, "Empty",
      // and Finish is disabled on step 4.
      int state = 0;
      if (chbSchK.Checked)
        state += 1;

      // An empty member list counts as fully selected, because 0 selected equals 0 items, so it
      // adds 2 just as a full selection does.
      if (lstMember.SelectedIndices.Count == lstMember.Items.Count)
        state += 2;
      else if (lstMember.SelectedIndices.Count > 0)
        state += 1;

      // 3 means "Complete" only when the NJ-1065 box is checked and every member is selected. One
      // of the two alone, or a partial list, gives "Partial".
      if (state == 3)
        blinker.Text = "Complete";
      else if (state > 0)
        blinker.Text = "Partial";
      else
        blinker.Text = "Empty";

      // Finish is re-enabled only while on step 4. On other steps the CurrentStep setter keeps it
      // disabled, whatever is selected.
      if (this.CurrentStep == 4)
      {
        // Finish stays enabled while either the NJ-1065 form or at least one member is chosen.
        this.FinishButton.Enabled = (state > 0);
      }
    }

    /// <summary>
    /// Shared by chbSchK.CheckedChanged and lstMember.SelectedIndexChanged, so either control
    /// refreshes the status label.
    /// </summary>
    private void CheckedChanged(object sender, System.EventArgs e)
    {
      setBlinker();
    }

    /// <summary>
    /// Opens a fixed help web address through the shell's default handler. The returned Process is
    /// not kept or waited on.
    /// </summary>
    private void HlpButton_Click(object sender, System.EventArgs e)
    {
      System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2008_nj.html");
	  System.Diagnostics.Process.Start(psi);
	}
  }
}
