/*
 * Shows a dialog for a non-fatal error that names the application and advises finishing work and
 * quitting. OK dismisses it; Quit ends the application with exit code 1.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalmeTro.AppServices {
    public enum FlowOrientation {
        Downward,
        Rightward,
        Upward,
        Leftward,
    }
}

namespace JalmeTro.AppServices {
	internal class NonfatalExceptionAlert : ExceptionAlert {
        private FlowLayout textFlow;
        private FlowLayout buttonFlow;
		private System.Windows.Forms.Panel buttonPanel;
		private SizedLabel message;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button quit;
		private SizedLabel details;
		private System.ComponentModel.IContainer components;

		public NonfatalExceptionAlert() {
			InitializeComponent();
		}

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // The title and message hold a {0} placeholder set in InitializeComponent, and it is
            // filled with ApplicationName here at load.
            this.Text = string.Format(this.Text, ApplicationName);
            message.Text = string.Format(message.Text, ApplicationName);
        }

        protected override void Dispose(bool disposing) {
            if(disposing){
                if(components != null){
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK is both AcceptButton and CancelButton, so Enter and Escape both close the dialog with
        /// DialogResult.OK.
        /// </summary>
        private void InitializeComponent() {
            this.ok = new System.Windows.Forms.Button();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.quit = new System.Windows.Forms.Button();
            this.textFlow = new FlowLayout();
            this.buttonFlow = new FlowLayout();
            this.message = new SizedLabel();
            this.details = new SizedLabel();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok.Location = new System.Drawing.Point(88, 0);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(80, 28);
            this.ok.TabIndex = 1;
            this.ok.Text = "OK";
            this.buttonPanel.Anchor = (AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.buttonPanel.Controls.Add(this.quit);
            this.buttonPanel.Controls.Add(this.ok);
            this.buttonPanel.Location = new System.Drawing.Point(264, 108);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(168, 28);
            this.buttonPanel.TabIndex = 2;
            this.quit.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.quit.Location = new System.Drawing.Point(0, 0);
            this.quit.Name = "quit";
            this.quit.Size = new System.Drawing.Size(80, 28);
            this.quit.TabIndex = 2;
            this.quit.Text = "Quit";
            this.quit.Click += new System.EventHandler(this.quit_Click);
            this.textFlow.Margin = 12;
            this.textFlow.Padding = 8;
            this.textFlow.Parent = this;
            this.buttonFlow.Margin = 0;
            this.buttonFlow.Orientation = FlowOrientation.Leftward;
            this.buttonFlow.Padding = 8;
            this.buttonFlow.Parent = this.buttonPanel;
            this.message.Anchor = ((AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.message.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Bold);
            this.message.Location = new System.Drawing.Point(12, 12);
            this.message.MultiLine = true;
            this.message.Name = "message";
            this.message.Size = new System.Drawing.Size(420, 48);
            this.message.TabIndex = 3;
            this.message.Tag = "";
            this.message.Text = "{0} encountered a serious error. To protect your data, you should finish your wor" + "k and quit the program immediately.";
            this.details.Anchor = ((AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.details.Location = new System.Drawing.Point(12, 68);
            this.details.MultiLine = true;
            this.details.Name = "details";
            this.details.Size = new System.Drawing.Size(420, 32);
            this.details.TabIndex = 4;
            this.details.Tag = "";
            this.details.Text = "You do not need to restart your computer. If this problem recurs, you should cont" + "act technical support.";
            this.AcceptButton = this.ok;
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 16);
            this.CancelButton = this.ok;
            this.ClientSize = new System.Drawing.Size(444, 148);
            this.Controls.Add(this.message);
            this.Controls.Add(this.details);
            this.Controls.Add(this.buttonPanel);
            this.Name = "NonfatalExceptionAlert";
            this.Text = "{0} Error";
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void quit_Click(object sender, EventArgs e) {
            Environment.ExitCode = 1;
            Application.Exit();
        }
	}
}
