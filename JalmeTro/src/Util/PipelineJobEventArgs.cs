using System;

namespace JalmeTro.Util {
	/// <summary>
	/// Any event argument passed to IPipeline delegates is actually an instance of PipelineJobEventArgs.
	/// </summary>
	public class PipelineJobEventArgs : EventArgs {
		private IPipelineJob job;
		/// <summary>
		/// The setter is public, so any handler can replace the job that later handlers see.
		/// </summary>
		public IPipelineJob Job {
			get {
				return job;
			}

			set {
				job = value;
			}
		} /* Job */
	} /* PipelineJobEventArgs */
} /* JalmeTro.Util */
