/*
 * Sizes the window to one group box plus the button row, stacks all four step groups at the first
 * group's position, then shows step one.
 */
#region using

using JalmeTro.ClubAccounting.Desktop;
using System.Windows.Forms;

#endregion

namespace JalmeTro.ClubAccounting.TaxPrinter2012State {
	public partial class StateIN : StateBase {
		public StateIN() {
			components = new System.ComponentModel.Container();
			InitializeComponent();

			// Resize box
			this.Width = Group1.Width + Group1.Left * 2;
			// With the designer sizes this gives 319 + 14 + 28 + 14 + 30 = 405 pixels.
			this.Height =
				Group1.Height + Group1.Top * 2 +
				BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

			// Group alignment
			Group2.Top =
				Group3.Top =
				Group4.Top = Group1.Top;
			Group2.Left =
				Group3.Left =
				Group4.Left = Group1.Left;
            // The groups now overlap, so this setter hides all but step one's group.
            CurrentStep = 1;
            SetVersion();
		} // StateIN
	}
}
