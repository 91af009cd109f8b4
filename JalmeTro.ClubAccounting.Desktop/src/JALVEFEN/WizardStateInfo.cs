/*
 * Supplies the task steps shown by club wizards, each step a pair of display names and a status.
 * Only the pre-meeting wizard has content: Load appends its eight fixed steps, the first three
 * complete and the rest inactive, and IsWizardSaved reports true for that type alone.
 */
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	/// <summary>
	/// Information about a task in a wizard.
	/// </summary>
	public class WizardStateInfo
	{
		public enum WizardType {Start, PreMeeting, PostMeeting, YearEnd, WithdrawMember,
																Dissolve, ChangeTreasures};

		public class TaskItem {
			public string name1;
			public string name2;
			public TaskStatus status;

			public TaskItem(string nm1, string nm2, TaskStatus stat) {
				name1 = nm1;
				name2 = nm2;
				status = stat;
			}
		}

		public enum TaskStatus {Active, Inactive, Skipped, Complete, Line};

		public bool IsWizardSaved(WizardType type) {
			if (type == WizardType.PreMeeting) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Appends to the caller's list rather than replacing it, so calling twice yields sixteen
		/// entries; other wizard types leave the list unchanged.
		/// </summary>
		public void Load(WizardType type, ArrayList list) {
			if (type == WizardType.PreMeeting) {
        list.Add(new TaskItem("Monthly", "Wizard Start", TaskStatus.Complete));
        list.Add(new TaskItem("Add New", "Members", TaskStatus.Complete));
        list.Add(new TaskItem("Enter Member", "Deposits", TaskStatus.Complete));
        list.Add(new TaskItem("Enter New", "Transactions", TaskStatus.Inactive));
				list.Add(new TaskItem("Reconcile", "Books", TaskStatus.Inactive));
        list.Add(new TaskItem("Enter/Download", "Security Valuations", TaskStatus.Inactive));
        list.Add(new TaskItem("Print", "Reports", TaskStatus.Inactive));
        // The final step has no second name, so name2 is null for it.
        list.Add(new TaskItem("End", null, TaskStatus.Inactive));
			}
		}

		public void Save(WizardType type, ArrayList list) {
		}

		public void Unsave(WizardType type) {
		}
	}
}
