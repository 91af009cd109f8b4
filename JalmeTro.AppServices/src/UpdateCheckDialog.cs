using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalmeTro.AppServices {
    /// <summary>
    /// Modal dialog that shows an update check's result, either by running the check itself and
    /// reporting progress or by reporting a check that has already finished.
    /// </summary>
    public class UpdateCheckDialog : Form {

		/// <summary>
		/// Kept in fields so Dispose can unsubscribe the same delegates; both stay null unless the
		/// dialog was built with showProgress.
		/// </summary>
		private event EventHandler          ProgressHandler;
		private event EventHandler          CompletedHandler;

	    private Update						update;
	    private bool						showProgress;
	    /// <summary>
	    /// When true, a completed check that finds no updates closes the dialog without showing any
	    /// message.
	    /// </summary>
	    private bool						continueIfNone;

        private Button                      okButton;
        private Button                      cancelButton;
        private Label                       statusMessage;

        /// <summary>
        /// Same as passing false for continueIfNone.
        /// </summary>
        public UpdateCheckDialog(Update _update, bool _showProgress) {
            Init(_update, _showProgress, false);
        }

        public UpdateCheckDialog(Update _update, bool _showProgress, bool _continueIfNone) {
            Init(_update, _showProgress, _continueIfNone);
        }

        private void Init(Update _update, bool _showProgress, bool _continueIfNone) {
			update					= _update;
			showProgress			= _showProgress;
			continueIfNone			= _continueIfNone;
			InitializeComponent();
            // With progress, the check starts later in OnLoad and the text is filled in by the
            // event handlers; without it, the update is read as already completed and its result
            // is shown at once.
            if (showProgress) {
                ProgressHandler     = new EventHandler(updateCheck_Progress);
                CompletedHandler    = new EventHandler(updateCheck_Completed);
                // The form is set as the update's Synchronizer before the handlers are attached.
                update.Synchronizer = this;
                update.CheckProgress    += ProgressHandler;
                update.CheckCompleted   += CompletedHandler;
            } else {
                updateStatusMessage();
            }
        }

		private void InitializeComponent() {
			this.statusMessage			= new Label();
			this.okButton				= new Button();
			this.cancelButton			= new Button();
            this.SuspendLayout();

			// statusMessage
			this.statusMessage.Font		= new Font("Trebuchet MS", 10F);
			this.statusMessage.Location	= new Point(12, 10);
			this.statusMessage.Name		= "statusMessage";
			this.statusMessage.Size		= new Size(384, 64);
			this.statusMessage.TabIndex = 3;

			// okButton
			this.okButton.Font			= new Font("Trebuchet MS", 10F);
			this.okButton.Location		= new Point(131, 130);
			this.okButton.Name			= "okButton";
			this.okButton.Size			= new Size(72, 24);
			this.okButton.TabIndex		= 1;
			this.okButton.Text			= "OK";
			this.okButton.Click			+= new EventHandler(ok_Click);

			// cancelButton
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Font		= new Font("Trebuchet MS", 10F);
			this.cancelButton.Location	= new Point(211, 130);
			this.cancelButton.Name		= "cancelButton";
			this.cancelButton.Size		= new Size(75, 24);
			this.cancelButton.TabIndex	= 2;
			this.cancelButton.Text		= "Cancel";
			this.cancelButton.Click		+= new EventHandler(cancel_Click);

			// UpdateCheckDialog
            this.AutoScaleBaseSize		= new Size(5, 13);
			this.AcceptButton			= this.okButton;
			this.CancelButton			= this.cancelButton;
			this.ClientSize				= new Size(400, 160);
			this.ControlBox				= false;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.statusMessage);
			this.FormBorderStyle		= FormBorderStyle.FixedDialog;
			this.Name					= "UpdateCheckDialog";
			this.ShowInTaskbar			= false;
			if (this.Owner != null) {
	            this.StartPosition      = FormStartPosition.CenterParent;
			} else {
	            this.StartPosition      = FormStartPosition.CenterScreen;
			}
			this.Text					= "Update";
            this.ResumeLayout(false);
		}

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if (showProgress) {
                // Starting here rather than in Init means the controls exist and both handlers are
                // attached before any progress or completion event can arrive.
                update.CheckForUpdates();
            }
        }

        private void updateCheck_Progress(object sender, EventArgs e) {
            // OK is usable only while the update is Idle, so the user cannot dismiss the dialog in
            // the middle of a check.
            okButton.Enabled = update.Status == UpdateStatus.Idle;
            switch (update.Status) {
            case UpdateStatus.Idle:
                statusMessage.Text      = "";
                break;
            case UpdateStatus.Connecting:
                statusMessage.Text      = "Connecting...";
                break;
            case UpdateStatus.Transmitting:
                statusMessage.Text      = "Checking for updates...";
                break;
            case UpdateStatus.Receiving:
                statusMessage.Text      = "Receiving response...";
                break;
            }
            // Refresh repaints the label at once rather than waiting for the next paint cycle.
            statusMessage.Refresh();
        }

        private void updateCheck_Completed(object sender, EventArgs e) {
            if (continueIfNone && update.Result == UpdateResult.NoUpdatesAvailable) {
                Close();
            } else {
                updateStatusMessage();
            }
        }
        private void updateStatusMessage() {
            // A non-empty update message is shown first in its own modal dialog; cancelling it
            // sets the result to Cancelled, so the switch below shows the cancellation text
            // instead of the result that was found.
            if (update.UpdateMessage != null && update.UpdateMessage.Length > 0) {
                using (UpdateMessageDialog d = new UpdateMessageDialog(update.UpdateMessage)) {
                    if (d.ShowDialog() == DialogResult.Cancel) {
                        update.Result = UpdateResult.Cancelled;
                    }
                }
            }
            okButton.Enabled = true;
            switch (update.Result) {
            case UpdateResult.Success:
                // plural picks the wording; for example, 2 patches give "There are 2 updates
                // available" and 1 patch gives "There is 1 update".
                bool plural = update.Patches.Count > 1;
                statusMessage.Text      = "There " 
                                        + (plural ? "are " : "is ") + update.Patches.Count.ToString() 
                                        + (plural ? " updates " : " update ") + " available, totaling " + JalmeTro.Util.Str.FormatByteSize(update.TotalBytes) 
                                        + ". Click OK to download " + (plural ? "these updates" : "this update") + " now. Download will proceed in the background; you will be notified when it is complete.";
                break;
            case UpdateResult.NoUpdatesAvailable:
                statusMessage.Text      = "There are no updates available at this time.";
                break;
            case UpdateResult.Cancelled:
                statusMessage.Text      = "The update has been cancelled.";
                break;
            case UpdateResult.ConnectionRefused:
                statusMessage.Text      = "Could not connect to the update server. Please temporarily disable your Internet firewall, or try again later.";
                break;
            case UpdateResult.NameResolutionFailure:
                statusMessage.Text      = "Could not resolve update server name. Please ensure that you are connected to the Internet.";
                break;
            // Any other result shows the update's own Message inside the error text.
            default:
                statusMessage.Text      = "Error communicating with update server - " + update.Message + ". Please try again later.";
                break;
            }
            statusMessage.Refresh();
        }

		private void ok_Click(object sender, EventArgs e) {
		    Close();
		}

		private void cancel_Click(object sender, EventArgs e) {
			// The result is set to Cancelled before anything else; when idle the dialog closes,
			// otherwise the running check is aborted and the dialog stays open.
			update.Result = UpdateResult.Cancelled;
			if (update.Status == UpdateStatus.Idle) {
				Close();
			} else {
		        update.Abort();
			}
		}

        protected override void Dispose(bool disposing) {
            // Detaching the handlers stops the update from calling back into a disposed form; this
            // only happens when they were attached in Init.
            if (disposing) {
                if (ProgressHandler != null) {
                    update.CheckProgress   -= ProgressHandler;
                }
                if (CompletedHandler != null) {
                    update.CheckCompleted  -= CompletedHandler;
                }
            }
            base.Dispose(disposing);
        }

    }

}
