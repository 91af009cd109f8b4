/*
 * Shows the download of an Update in a fixed dialog and reports how it ended. With progress on,
 * the constructor subscribes to the update's progress and completion events and sets the form as
 * its Synchronizer. OnLoad then starts the download, each progress event moves the bar and label,
 * and completion sets the final message. With progress off, the message reflects update.Result at
 * once. A successful result launches a bootstrapper, and Cancel marks the update cancelled and
 * aborts it.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace JalmeTro.AppServices {
	public class UpdateDownloadDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label statusMessage;
		private System.Windows.Forms.Label progressMessage;

		private Update update;
		private bool showProgress;
		private string successText;
		private event EventHandler ProgressHandler;
		/// <summary>
		/// Kept in a field so Dispose can detach the completion handler from the update.
		/// </summary>
		private event EventHandler CompletedHandler;
		
		public UpdateDownloadDialog(Update _update, bool _showProgress, string _successText) {
			update = _update;
			showProgress = _showProgress;
			successText = _successText;
			// update must be assigned before this call, which reads update.TotalBytes for the
			// progress bar maximum.
			InitializeComponent();
			if(showProgress){
				ProgressHandler = new EventHandler(updateDownload_Progress);
				CompletedHandler = new EventHandler(updateDownload_Completed);
				update.Synchronizer = this;
				update.DownloadProgress += ProgressHandler;
				update.DownloadCompleted += CompletedHandler;
			}else{
				// Without progress no download is started here. The dialog only reports
				// update.Result as it already stands.
				updateStatusMessage();
			}
		}

		/// <summary>
		/// All five controls are built whether or not progress is shown, so without a download the
		/// bar and progress label stay visible but empty.
		/// </summary>
		private void InitializeComponent(){
			this.statusMessage = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.progressMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// statusMessage
			// 
			this.statusMessage.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.statusMessage.Location = new System.Drawing.Point(12, 10);
			this.statusMessage.Name = "statusMessage";
			this.statusMessage.Size = new System.Drawing.Size(384, 40);
			this.statusMessage.TabIndex = 3;
			//
			// okButton
			// 
			this.okButton.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.okButton.Location = new System.Drawing.Point(131, 130);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(72, 24);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.ok_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.cancelButton.Location = new System.Drawing.Point(211, 130);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 24);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancel_Click);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(30, 60);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(340, 30);
			this.progressBar.TabIndex = 5;
			this.progressBar.Minimum = 0;
			this.progressBar.Maximum = update.TotalBytes;
			this.progressBar.Visible = true;
			// 
			// progressMessage
			// 
			this.progressMessage.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.progressMessage.Location = new System.Drawing.Point(30, 105);
			this.progressMessage.Name = "progressMessage";
			this.progressMessage.Size = new System.Drawing.Size(340, 20);
			this.progressMessage.TabIndex = 4;
			// 
			// UpdateDownloadDialog
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(400, 160);
			this.ControlBox = false;
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.statusMessage);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.progressMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "UpdateDownloadDialog";
			this.ShowInTaskbar = false;
			if(this.Owner != null){
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			}else{
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			}
			this.Text = "Download updates";
			this.ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e){
			base.OnLoad(e);
			// The download starts here, after the constructor has attached the handlers, so no
			// early progress or completion event is missed.
			if(showProgress){
				this.okButton.Enabled = false;
				this.statusMessage.Text = "Downloading updates. Please be patient, as this may take a few minutes.";
				this.statusMessage.Refresh();
				// OK is disabled above before the download starts, and only updateStatusMessage
				// enables it again.
				update.Download();
			}
		}

		private void updateDownload_Progress(object sender, EventArgs e){
			// With 2048 of 8192 bytes downloaded, this reads "Downloaded 2048 of 8192 bytes." and
			// the bar stands a quarter full.
			this.progressMessage.Text = "Downloaded " + update.BytesDownloaded + " of " + update.TotalBytes + " bytes.";
			// Value must stay within 0..Maximum, and Maximum was fixed from TotalBytes at
			// construction. A larger value throws ArgumentOutOfRangeException.
			this.progressBar.Value = update.BytesDownloaded;
			// Refresh repaints at once rather than waiting for the next paint message.
			this.progressMessage.Refresh();
			this.progressBar.Refresh();
		}

		private void updateDownload_Completed(object sender, EventArgs e){
			updateStatusMessage();
		}

		private void updateStatusMessage(){
			// OK is enabled for every result, errors included, so the dialog can always be closed.
			this.okButton.Enabled = true;
			switch(update.Result){
				case UpdateResult.Success:
					// Once the bootstrapper is started, Cancel is disabled. The bootstrapper gets
					// this executable's path and runs hidden in the download folder.
					this.cancelButton.Enabled = false;
					Process p = new Process();
					p.StartInfo.FileName = Path.Combine(Path.Combine(Application.StartupPath, "bin"), "Bootstrapper.exe");
					// Quoting keeps an executable path that contains spaces as one argument.
					p.StartInfo.Arguments = "\"" + Application.ExecutablePath + "\"";
					p.StartInfo.WorkingDirectory = update.DownloadFolder;
					p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					p.Start();
					statusMessage.Text = successText;
					break;
				case UpdateResult.ConnectionRefused:
					statusMessage.Text = "Could not connect to the update server. Please temporarily disable your Internet firewall, or try again later.";
					break;
				case UpdateResult.NameResolutionFailure:
					statusMessage.Text = "Could not resolve update server name. Please ensure that you are connected to the Internet.";
					break;
				case UpdateResult.Error:
				// Cancelled and any other unlisted result also land here and show update.Message.
				default:
					statusMessage.Text = "Error communicating with update server - " +  update.Message + ". Please try again later.";
					break;
			}
			statusMessage.Refresh();
		}

		private void ok_Click(object sender, EventArgs e){
			this.Close();
		}

		private void cancel_Click(object sender, EventArgs e){
			// Close follows Abort at once, without waiting for any completion event.
			update.Result = UpdateResult.Cancelled;
			update.Abort();
			this.Close();
		}

		protected override void Dispose(bool disposing) {
			// CompletedHandler is set only when showProgress was true, so nothing is unsubscribed
			// otherwise.
			if (disposing && CompletedHandler != null) {
				update.DownloadCompleted -= CompletedHandler;
			}
			base.Dispose(disposing);
		}
	}
}
