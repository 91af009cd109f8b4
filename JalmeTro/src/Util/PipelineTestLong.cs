/*
 * Abstract test that sends the integers 0 to 99 through eight stages of a pipeline that a subclass
 * creates. Stage handlers one to seven each sleep briefly and set the job's next stage. The last
 * stage has no handler. All the work and StopCleanly are queued before Run, and the test then
 * expects 100 completed jobs and the first stage's peak concurrency within its limit.
 */
using System.Threading;

using JalmeTro.Testing;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.Util {
	/// <summary>
	/// These test cases submit 100 jobs through an eight-stage pipeline, and stop themselves. They check
	/// that every job completes and that the concurrency limit of a stage is honoured.
	/// </summary>
	internal abstract class PipelineTestLong {
		private IPipelineStage stage1, stage2, stage3, stage4;
		private IPipelineStage stage5, stage6, stage7, stage8;
		private IPipeline pipeline;

		public PipelineTestLong() {
			// The base constructor calls the abstract override before the subclass constructor
			// body runs, so CreatePipeline must not rely on fields that the subclass constructor
			// sets.
			pipeline = CreatePipeline();	// CreatePipeline is overridden
		}

		protected abstract IPipeline CreatePipeline();

		[TestCase(2)]
		protected void RunTest() {
			stage1 = pipeline.CreateStage();
			stage2 = pipeline.CreateStage();
			stage3 = pipeline.CreateStage();
			stage4 = pipeline.CreateStage();
			stage5 = pipeline.CreateStage();
			stage6 = pipeline.CreateStage();
			stage7 = pipeline.CreateStage();
			stage8 = pipeline.CreateStage();

			pipeline.InitialStage = stage1;
			stage1.ProcessJob += new PipelineJobEventHandler(Stage1);
			stage2.ProcessJob += new PipelineJobEventHandler(Stage2);
			stage3.ProcessJob += new PipelineJobEventHandler(Stage3);
			stage4.ProcessJob += new PipelineJobEventHandler(Stage4);
			stage5.ProcessJob += new PipelineJobEventHandler(Stage5);
			stage6.ProcessJob += new PipelineJobEventHandler(Stage6);
			// stage8 gets no ProcessJob handler. It is reached only as the NextStage set by
			// Stage7.
			stage7.ProcessJob += new PipelineJobEventHandler(Stage7);

			for (int i = 0; i < 100; i++) {
				pipeline.SubmitWork(i);
			}

			pipeline.StopCleanly();

			pipeline.Run();
			Test.Eq(100L, pipeline.JobsCompleted);
			Test.OK(stage1.PeakConcurrency <= stage1.ConcurrencyLimit);
		}

		private void Stage1(object sender, PipelineJobEventArgs e) {
			// Sleeping here keeps each job in its stage for at least a moment, so several jobs are
			// in flight together and PeakConcurrency has overlap to measure.
			Thread.Sleep(1);
			e.Job.NextStage = stage2;
		}

		private void Stage2(object sender, PipelineJobEventArgs e) {
			Thread.Sleep(1);
			e.Job.NextStage = stage3;
		}

		private void Stage3(object sender, PipelineJobEventArgs e) {
			Thread.Sleep(1);
			e.Job.NextStage = stage4;
		}

		private void Stage4(object sender, PipelineJobEventArgs e) {
			Thread.Sleep(1);
			e.Job.NextStage = stage5;
		}

		private void Stage5(object sender, PipelineJobEventArgs e) {
			Thread.Sleep(1);
			e.Job.NextStage = stage6;
		}

		private void Stage6(object sender, PipelineJobEventArgs e) {
			Thread.Sleep(1);
			e.Job.NextStage = stage7;
		}

		private void Stage7(object sender, PipelineJobEventArgs e) {
			Thread.Sleep(1);
			e.Job.NextStage = stage8;
		}
	}
}
