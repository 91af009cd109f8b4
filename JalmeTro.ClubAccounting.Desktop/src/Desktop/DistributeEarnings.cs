/*
 * Shows a small progress window while the club distributes income and expenses for one tax year.
 * Distribute first builds Additional1099Info for extra 1099 ratios, showing it only when its list
 * holds entries. It then shows the form and passes itself to club.Distribute as the progress
 * handler. The Progress callbacks move the bar as that call reports, and the form closes once it
 * returns.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JalmeTro.Data;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.Desktop
{
	#region DistributeEarnings

	/// <summary>
	/// A progress window that club.Distribute reports to through IProgressHandler, for the tax
	/// year the printer hands in.
	/// </summary>
	public class DistributeEarnings : System.Windows.Forms.Form, IProgressHandler
	{
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
        private DesktopClub club;
        private int taxYear;

		public DistributeEarnings(DesktopClub club, int taxYear)
		{
			this.InitializeComponent();
            this.club = club;
            this.taxYear = taxYear;
            // Replaces the fixed year in the designer's title with the year passed in.
            this.Text = "Tax Printer " + taxYear;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (this.components != null) 
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(16, 48);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(256, 32);
            this.progressBar1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(264, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Allocating Income and Expenses";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DistributeEarnings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(288, 88);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Name = "DistributeEarnings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tax Printer 2012";
            this.ResumeLayout(false);

        }
        #endregion

        public bool Distribute()
		{
			ArrayList reitMembers = new ArrayList();

			#region Load Additional 1099 Info and adjust if reit members
			Additional1099Info a1099 = new Additional1099Info(reitMembers);
			// Cancelling the dialog returns false before any distribution runs.
			if (reitMembers.Count > 0 && a1099.ShowDialog(this) == DialogResult.Cancel)
				return false;
			#endregion

			this.Show();
			// Refresh paints the window now, since the following call runs on this same thread.
			this.Refresh();

			this.club.Distribute(this.taxYear, a1099.divRatios, a1099.ltcgRatios, a1099.total_unrecap1250, this);

            this.Close();
            return true;
		}

#region IProgessHandler
		public void Progress(double fractionComplete)
		{
			// Fractions above 1 are capped; with Maximum 100, 0.456 gives 45.
			progressBar1.Value = (int)Math.Floor(progressBar1.Maximum *
				(fractionComplete > 1 ? 1 : fractionComplete));
		}

		/// <summary>
		/// The message is ignored; only the bar moves.
		/// </summary>
		public void Progress(double fractionProgress, string message)
			{Progress(fractionProgress);}
#endregion
	}
	#endregion
}
