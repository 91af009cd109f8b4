using System;
using System.Globalization;

namespace JalmeTro.Util {
	/// <summary>
	/// The counters of a pipeline stage, as they stood when the status was taken.
	/// </summary>
	public class PipelineStatus {
		private readonly string name;
		private readonly int queueLength;
		private readonly int peakQueueLength;
		private readonly int concurrency;
		private readonly int peakConcurrency;

		public PipelineStatus(QueuedPipeline.Stage stage) {
			name = stage.Name;
			queueLength = stage.QueueLength;
			peakQueueLength = stage.PeakQueueLength;
			concurrency = stage.CurrentConcurrency;
			peakConcurrency = stage.PeakConcurrency;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "{0}: {1} queued (peak {2}), {3} running (peak {4})",
				name, queueLength, peakQueueLength, concurrency, peakConcurrency);
		}
	}
}
