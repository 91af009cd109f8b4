/*
 * Runs each record write inside its own DataSource transaction and commits only if the base write
 * returns without throwing.
 */
namespace JalmeTro.IO.Records
{
	using JalmeTro.Data;

	public class TransactionalRecordPipe : RecordPipe
	{
		protected DataSource ds;

		public TransactionalRecordPipe(DataSource ds, IObjectConsumer consumer) : base(consumer) {
			this.ds = ds;
		}

		public override void Write(object obj)
		{
			using (ds.BeginTran()) 
			{
				base.Write (obj);
				ds.CommitTran();
			}
		}
	}
}
