using System;

namespace JalmeTro.Util {
	public delegate void PipelineJobEventHandler(object sender, PipelineJobEventArgs e);

	/// <summary>
	/// A set of stages that jobs pass through, each stage handling its jobs on worker threads.
	/// Run handles the pipeline's events on the calling thread and returns once StopCleanly has
	/// been called and every submitted job has completed.
	/// </summary>
	public interface IPipeline {
		IPipelineStage CreateStage();
		IPipelineStage InitialStage { get; set; }
		IPipelineJob SubmitWork(object state);
		void StopCleanly();
		void Run();
		long JobsCompleted { get; }

		event EventHandler ReadyForMoreWork;
		event PipelineJobEventHandler WorkSubmitted;
		event PipelineJobEventHandler WorkCompleted;
	}

	/// <summary>
	/// One step of a pipeline. ProcessJob handles each job; the handler sets the job's NextStage,
	/// or leaves it null to complete the job.
	/// </summary>
	public interface IPipelineStage {
		event PipelineJobEventHandler ProcessJob;
		int ConcurrencyLimit { get; set; }
		int PeakConcurrency { get; }
	}

	/// <summary>
	/// A unit of work passing through a pipeline.
	/// </summary>
	public interface IPipelineJob {
		IPipeline Pipeline { get; }
		object State { get; }
		IPipelineStage CurrentStage { get; set; }
		IPipelineStage NextStage { get; set; }
	}
}
