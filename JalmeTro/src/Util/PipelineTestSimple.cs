using System.Threading;

using JalmeTro.Testing;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.Util {
	/// <summary>
	/// These test cases simply submit 4 objects, and end the pipeline. They test simple functions.
	/// </summary>
	abstract internal class PipelineTestSimple {
		private object lastWork;
		private int jobsCompleted;
		private IPipeline pipeline;

		public PipelineTestSimple() {
			// This calls an abstract method from the constructor, so the subclass override runs
			// before the subclass's own constructor body.
			pipeline = CreatePipeline();	// CreatePipeline is overridden
		}

		protected abstract IPipeline CreatePipeline();

		[TestCase(2)]
		protected void TestSimplePipeline() {
			IPipelineStage head = pipeline.CreateStage();

			pipeline.InitialStage = head;

			head.ProcessJob += new PipelineJobEventHandler(SimpleHandler);
			
			// this won't use PrepareMoreWork. Because we are sharing the same message!
			object o = new object();
			pipeline.SubmitWork(o);
			pipeline.SubmitWork(o);
			pipeline.SubmitWork(o);
			pipeline.SubmitWork(o);

			// StopCleanly is called before Run, so Run is expected to drain the four queued jobs
			// and then return.
			pipeline.StopCleanly();

			// run it!
			pipeline.Run();
			Test.Eq(4, jobsCompleted);
			Test.OK(lastWork == o);
		}

		private void SimpleHandler(object sender, PipelineJobEventArgs e) {
			// Interlocked is used because handlers may run on several threads at once.
			Interlocked.Increment(ref jobsCompleted);
			lastWork = e.Job.State;
		}
	}
}
