/*
 * Logs a pipeline's ReadyForMoreWork, WorkSubmitted and WorkCompleted events to standard error,
 * for tracing a test run.
 */
using System;

namespace JalmeTro.Util {
	/// <summary>
	/// A tiny utility class that helps pipeline testing.
	/// </summary>
	class PipelineTestUtility {
		public static void InstrumentPipeline(IPipeline pipeline) {
			pipeline.ReadyForMoreWork += new EventHandler(pipeline_ReadyForMoreWork);
			pipeline.WorkCompleted += new PipelineJobEventHandler(pipeline_WorkCompleted);
			pipeline.WorkSubmitted += new PipelineJobEventHandler(pipeline_WorkSubmitted);
		}

		private static void pipeline_ReadyForMoreWork(object sender, EventArgs e) {
			Console.Error.WriteLine("pipeline needs to be fed");
		}

		private static void pipeline_WorkSubmitted(object sender, PipelineJobEventArgs e) {
			// Calls ToString on the job's State, so a job submitted with a null State throws here.
			Console.Error.WriteLine("new: " + e.Job.State.ToString());
		}

		private static void pipeline_WorkCompleted(object sender, PipelineJobEventArgs e) {
			Console.Error.WriteLine("done: " + e.Job.State.ToString());
		}
	}
}
