/*
 * Shows a modal alert for a fatal error with a single Quit button whose dialog result is Abort.
 * The designer-built title and message each hold a {0} placeholder, which OnLoad fills with
 * ApplicationName, so the name must be set before the form is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalmeTro.AppServices {
   internal class FatalExceptionAlert: ExceptionAlert {

      #region Windows Designer

      // Required designer variable.
      private System.ComponentModel.Container components = null;
      private System.Windows.Forms.Label applicationName;
      private JalmeTro.AppServices.FlowLayout textFlow;
      private JalmeTro.AppServices.SizedLabel message;
      private JalmeTro.AppServices.SizedLabel details;
      private System.Windows.Forms.Button quit;

      public FatalExceptionAlert() {
         // Required for Windows Form Designer support.
         this.InitializeComponent();
      }

      protected override void OnLoad(EventArgs e) {
         base.OnLoad(e);
         // A null ApplicationName leaves an empty string where {0} was.
         this.Text = string.Format(this.Text, this.ApplicationName);
         this.message.Text = string.Format(this.message.Text,
            this.ApplicationName);
      }

      protected override void Dispose(bool disposing) {
         if (disposing && this.components != null) {
            this.components.Dispose();
         }

         base.Dispose(disposing);
      }

      // Support for the Windows Form Designer
      private void InitializeComponent() {
         this.textFlow = new JalmeTro.AppServices.FlowLayout();
         this.message = new JalmeTro.AppServices.SizedLabel();
         this.details = new JalmeTro.AppServices.SizedLabel();
         this.quit = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // textFlow
         // 
         this.textFlow.Margin = 12;
         this.textFlow.Padding = 8;
         this.textFlow.Parent = this;
         // 
         // message
         // 
         this.message.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.message.Font = new System.Drawing.Font("Trebuchet MS", 10F, FontStyle.Bold);
         this.message.Location = new System.Drawing.Point(12, 12);
         this.message.MultiLine = true;
         this.message.Name = "message";
         this.message.Size = new System.Drawing.Size(420, 17);
         this.message.TabIndex = 3;
         this.message.Tag = "";
         this.message.Text = "{0} encountered a serious error and has to quit.";
         // 
         // details
         // 
         this.details.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.details.Location = new System.Drawing.Point(12, 37);
         this.details.MultiLine = true;
         this.details.Name = "details";
         this.details.Size = new System.Drawing.Size(421, 32);
         this.details.TabIndex = 4;
         this.details.Tag = "";
         this.details.Text = "You do not need to restart your computer. If this problem recurs, you should conta" +
            "ct technical support.";
         // 
         // quit
         // 
         this.quit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
         this.quit.DialogResult = System.Windows.Forms.DialogResult.Abort;
         this.quit.Location = new System.Drawing.Point(352, 77);
         this.quit.Name = "quit";
         this.quit.Size = new System.Drawing.Size(80, 28);
         this.quit.TabIndex = 5;
         this.quit.Text = "Quit";
         // 
         // FatalExceptionAlert
         // 
         this.AutoScaleBaseSize = new System.Drawing.Size(7, 16);
         this.ClientSize = new System.Drawing.Size(444, 117);
         this.Controls.Add(this.message);
         this.Controls.Add(this.details);
         this.Controls.Add(this.quit);
         this.Name = "FatalExceptionAlert";
         this.Text = "{0} Error";
         this.ResumeLayout(false);

         #endregion
      }
   }
}
