using System;

using JalmeTro.Testing;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.Util {
	/// <summary>
	/// These test cases submit 5 discreet jobs, and stop themselves. They guarantee that the pipeline
	/// objects can handle more work when necessary.
	/// </summary>
	abstract internal class PipelineTestSerial {
		/// <summary>
		/// Counts down from 5, so the jobs submitted carry the states 5, 4, 3, 2, 1 in that order.
		/// </summary>
		private int left = 5;
		private IPipelineStage stage;
		/// <summary>
		/// The starting value of -1 shows whether any job ran at all.
		/// </summary>
		private int lastJob = -1;
		private IPipeline pipeline;

		public PipelineTestSerial() {
			pipeline = CreatePipeline();	// CreatePipeline is overridden
		}

		protected abstract IPipeline CreatePipeline();

		[TestCase(2)]
		protected void TestSerialPipeline() {
			stage = pipeline.CreateStage();
			pipeline.ReadyForMoreWork += new EventHandler(PrepareMoreWork);
			pipeline.InitialStage = stage;
			stage.ProcessJob += new PipelineJobEventHandler(ProcessJob);

			pipeline.Run();
			Test.Eq(5L, pipeline.JobsCompleted);
			// Asserting 1 assumes the jobs are processed in order, so the last job handled carries
			// the final state.
			Test.Eq(1, lastJob);
		}

		private void PrepareMoreWork(object sender, EventArgs e) {
			// Nothing is submitted before Run, so the first job comes only when the pipeline
			// raises ReadyForMoreWork.
			if (left >= 1) {
				pipeline.SubmitWork(left--);
			} else {
				pipeline.StopCleanly();
			}
		}

		private void ProcessJob(object sender, PipelineJobEventArgs e) {
			lastJob = (int) e.Job.State;
		}
	}
}
