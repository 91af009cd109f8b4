/*
 * Ties a report to one club; only same-assembly or subclass code can construct it.
 */
namespace JalmeTro.ClubAccounting
{
	public class Report
	{
		public Club club;

		protected internal Report(Club club)
		{
			this.club = club;
		}

	}
}
