namespace JalmeTro.Util
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Threading;

	using JalmeTro.Testing;

	////////////////////////////////////////////////////////////////////////
	//
	// class QueuedPipeline
	//
	// An implementation of the IPipeline interface using homemade
	// queue code.
	//
	////////////////////////////////////////////////////////////////////////

	public class QueuedPipeline : IPipeline, ISynchronizeInvoke
	{
		/// <summary>
		/// Holds Invocation objects for the main thread and also serves as the lock and monitor for
		/// all pipeline state (activeJobs, stopping, the job event args).
		/// </summary>
		private Queue invocationQueue = new Queue ();

		// The main thread.
		//
		private Thread runThread = Thread.CurrentThread;

		/// <summary>
		/// Incremented in SubmitWorkSync and decremented in JobCompletedSync, both under the queue
		/// lock on the main thread; Run exits only once stopping is set and this reaches zero.
		/// </summary>
		private int activeJobs;
		private long completedJobs;
		private Stage initialStage;
		private bool stopping;
		private JobMessage submitDelegate;
		private JobMessage completedDelegate;
		private StageMessage starvedDelegate;
		/// <summary>
		/// A single shared args object is reused for every submit and completion event, so handlers
		/// must not keep a reference to it after they return.
		/// </summary>
		private PipelineJobEventArgs jobEventArgs =
			new PipelineJobEventArgs ();

		////////////////////////////////////////////////////////////////
		//
		// Methods from IPipeline
		//

		// Create a stage.
		//
		public IPipelineStage CreateStage ()
		{
			return new Stage ();
		}

		// Submit a job.
		//
		public IPipelineJob SubmitWork (object state)
		{
			// This may not be necessary, but it's only a few cycles, and
			// it may avoid some lazy initialization by the CLR.
			//
			if (submitDelegate == null)
				submitDelegate = new JobMessage (SubmitWorkSync);

			// Create the job object now, since no one is waiting for the
			// invocation.  That means this routine can return concurrently
			// with its completion.
			//
			Job job = new Job (this, state);

			// Invoke runs SubmitWorkSync on the main thread, directly when already on it or by
			// queueing and waiting otherwise, so an InvalidOperationException from a stopping
			// pipeline reaches the caller.
			Invoke (submitDelegate, new object [] { job });

			return job;
		}

		// Submit a job synchronously.
		//
		private void SubmitWorkSync (Job job)
		{
			// Taken while the queue lock may already be held by Run; Monitor locks are reentrant,
			// so this does not deadlock on the main thread.
			lock (invocationQueue) {
				// If we're stopping, throw an exception.
				//
				if (stopping)
					throw new InvalidOperationException ();

				//
				// From here on, successful requests are guaranteed to
				// complete, so the count has to be incremented before
				// we return.
				//

				jobEventArgs.Job = job;
				OnWorkSubmitted (jobEventArgs);

				// Counted before Advance, because with no initial stage Advance queues the
				// completion at once and JobCompletedSync would otherwise decrement first.
				++ activeJobs;

				// A null initial stage sends the job straight to completion.
				job.NextStage = initialStage;
				job.Advance ();
			}
		}

		// Set or retrieve the initial stage of the pipeline.
		//
		public IPipelineStage InitialStage
		{
			get { return initialStage; }
			set { initialStage = (Stage) value; }
		}

		// Return the number of jobs currently being processed.
		//
		public int JobsActive
		{ 
			get { return activeJobs; }
		}

		// Return the cumulative count of completed jobs.
		//
		public long JobsCompleted
		{ 
			get { return completedJobs; }
		}

		// Run the main event loop, which handles async events.
		//
		public void Run ()
		{
			// Ensure this is the run thread.
			//
			runThread = Thread.CurrentThread;

			// The lock is held for the whole loop and is released only inside Monitor.Wait, so
			// invocations and stage enqueues from other threads run while the main thread waits.
			lock (invocationQueue) {
				// Kick off the process by inviting submissions.
				//
				OnReadyForMoreWork (EventArgs.Empty);

				//
				// Read from our local invocation queue.  The idea is to
				// return when all of our backlog is finished.
				//

				while (true) {
					if (invocationQueue.Count == 0) {
						// Stopping alone is not enough: jobs still in stages will queue
						// completions that must be handled before returning.
						if (stopping && activeJobs <= 0)
							break;

						//
						// Wait at most one second, then look at the
						// queue and the "stopping" flag again.
						//

						Monitor.Wait (invocationQueue, 1000);

						// A timeout or a spurious pulse leaves the queue empty; looping back
						// rechecks the exit condition.
						if (invocationQueue.Count == 0)
							continue;
					}

					Invocation invocation =
						(Invocation) invocationQueue.Dequeue ();

					// Runs with the queue lock held, so a delegate that blocks on another thread
					// needing this lock would stall the pipeline.
					invocation.Invoke ();
				}
			}

			// After Run returns, InvokeRequired is true on every thread, so Invoke always queues
			// and then waits for a loop that no longer runs.
			runThread = null;
		}

		// Terminate gracefully when all remaining work is finished.
		//
		public void StopCleanly ()
		{
			// Queued rather than set directly so the flag changes on the main thread, in order
			// after any invocations already queued.
			BeginInvoke (new ThreadStart (StopCleanlySync), null);
		}

		////////////////////////////////////////////////////////////////
		//
		// Methods from ISynchronizeInvoke
		//

		// Make an asynchronous invocation to the main thread of the
		// pipeline object.  Returns an IAsyncResult.
		//
		public IAsyncResult BeginInvoke (Delegate @delegate,
						 object [] args)
		{
			if (@delegate == null)
				throw new ArgumentNullException ();

			Invocation invocation = new Invocation (@delegate, args);

			lock (invocationQueue) {
				// Pulse must happen under the same lock as the enqueue so the waiting main thread
				// cannot miss it.
				invocationQueue.Enqueue (invocation);

				// The main thread may be waiting on the queue to have an
				// entry added to it.
				//
				Monitor.Pulse (invocationQueue);
			}

			return invocation;
		}

		// Return the result of a previous invocation to the main thread.
		// If the invocation has not finished yet, wait until it has.
		// Any exception thrown by the delegate on the main thread will
		// be rethrown here.

		public Object EndInvoke (IAsyncResult result)
		{
			Invocation invocation = (Invocation) result;

			// The completed flag is checked before a wait handle is created; the AsyncWaitHandle
			// getter sets the handle itself if completion already happened, which closes the race
			// with Invoke's finally block.
			if (!invocation.IsCompleted)
				invocation.AsyncWaitHandle.WaitOne ();

			return invocation.Complete ();
		}

		// Run a delegate as if (BeginInvoke() + EndInvoke()), that is, do
		// it on the main thread and return the result.

		public Object Invoke (Delegate @delegate, Object [] args)
		{
			// Calling synchronously from the main thread avoids waiting on a queue that only this
			// thread drains, which would deadlock.
			if (InvokeRequired)
				return EndInvoke (BeginInvoke (@delegate, args));
			return @delegate.DynamicInvoke (args);
		}

		// Return a flag indicating whether the current thread is the
		// main thread of the pipeline.
		//
		public bool InvokeRequired
		{
			get {
				return Thread.CurrentThread != runThread;
			}
		}

		////////////////////////////////////////////////////////////////
		//
		// Events.
		//

		public event PipelineJobEventHandler WorkSubmitted;

		protected virtual void OnWorkSubmitted (PipelineJobEventArgs e)
		{
			if (WorkSubmitted != null)
				WorkSubmitted (this, e);
		}

		public event PipelineJobEventHandler WorkCompleted;

		protected virtual void OnWorkCompleted (PipelineJobEventArgs e)
		{
			if (WorkCompleted != null)
				WorkCompleted (this, e);
		}

		public event EventHandler ReadyForMoreWork;

		protected virtual void OnReadyForMoreWork (EventArgs e)
		{
			if (ReadyForMoreWork != null)
				ReadyForMoreWork (this, EventArgs.Empty);
		}

		////////////////////////////////////////////////////////////////
		//
		// Workhorse methods.
		//

		// Enqueue a completed job, so that the completion event can be
		// handled on the main thread.  Allowed from any thread.
		//
		internal void EnqueueCompletion (Job job)
		{
			if (completedDelegate == null)
				completedDelegate = new JobMessage (JobCompletedSync);

			BeginInvoke (completedDelegate, new object [] { job });
		}

		// Enqueue stage starvation, so that the event can be handled on
		// the main thread.  Allowed from any thread.
		//
		internal void EnqueueStarvation (Stage stage)
		{
			if (starvedDelegate == null)
				starvedDelegate = new StageMessage (StageStarvedSync);

			BeginInvoke (starvedDelegate, new object [] { stage });
		}

		// Terminate gracefully when all remaining work is finished.
		//
		private void StopCleanlySync ()
		{
			stopping = true;
		}

		// A job has completed.
		//
		private void JobCompletedSync (Job job)
		{
			-- activeJobs;
			++ completedJobs;

			jobEventArgs.Job = job;
			OnWorkCompleted (jobEventArgs);
		}

		// When a stage is starved (that is, its job count transistions to
		// zero), fire events.
		//
		private void StageStarvedSync (Stage stage)
		{
			// Only starvation of the initial stage invites more submissions; starvation of later
			// stages fires no event.
			if (stage == InitialStage)
				OnReadyForMoreWork (EventArgs.Empty);
		}

		////////////////////////////////////////////////////////////////
		//
		// In the end it's very simplistic: since the main thread is a single
		// thread, all externally visible methods must be implemented with
		// message passing.
		//
		private class Invocation : IAsyncResult
		{
			private Delegate @delegate;
			private object [] args;
			private bool completed;
			private ManualResetEvent waitHandle;
			private Object returnValue;
			private Exception exception;

			internal Invocation (Delegate @delegate, object [] args)
			{
				this.@delegate = @delegate;
				this.args = args;
			}

			// Perform the call, and collect the result.  A
			// TargetInvocationException is caught, and will be rethrown
			// by Complete().
			//
			internal void Invoke ()
			{
				try {
					returnValue = @delegate.DynamicInvoke (args);
				} catch (System.Reflection.TargetInvocationException e) {
					exception = e;
				} finally {
					// Set in finally so waiters are released even when the call throws.
					completed = true;

					if (waitHandle != null)
						waitHandle.Set ();
				}
			}

			// Return the result of a completed call.  Rethrow the
			// TargetInvocationException if it existed.
			//
			internal object Complete ()
			{
				if (exception != null)
					throw exception;

				return returnValue;
			}

			public object  AsyncState {
				get { return null; }
			}

			public bool  CompletedSynchronously {
				get { return false; }
			}

			public WaitHandle  AsyncWaitHandle {
				get {
					if (waitHandle == null)
						waitHandle = new ManualResetEvent (false);

					if (completed)
						waitHandle.Set ();

					return waitHandle;
				}
			}

			public bool  IsCompleted {
				get { return completed; }
			}
		}

		////////////////////////////////////////////////////////////////
		//
		// class Job
		//

		public class Job : IPipelineJob
		{
			private QueuedPipeline pipeline;
			private object state;
			private Stage currentStage;
			private Stage nextStage;

			internal Job (QueuedPipeline pipeline, object state)
			{
				this.pipeline = pipeline;
				this.state = state;
			}

			public QueuedPipeline Pipeline
			{
				get { return pipeline; }
			}

			IPipeline IPipelineJob.Pipeline
			{
				get { return Pipeline; }
			}

			public object State
			{
				get { return state; }
			}

			/// <summary>
			/// Moves the job to nextStage and clears nextStage, so a stage handler must set
			/// NextStage again for the job to continue; leaving it null completes the job.
			/// </summary>
			internal void Advance ()
			{
				currentStage = nextStage;
				nextStage = null;

				if (currentStage != null)
					currentStage.EnqueueJob (this);
				else
					Pipeline.EnqueueCompletion (this);
			}

			public Stage CurrentStage
			{
				get { return currentStage; }
				set { currentStage = value; }
			}

			IPipelineStage IPipelineJob.CurrentStage
			{
				get { return CurrentStage; }
				set { CurrentStage = (Stage) value; }
			}

			public Stage NextStage
			{
				get { return nextStage; }
				set { nextStage = value; }
			}

			IPipelineStage IPipelineJob.NextStage
			{
				get { return NextStage; }
				set { NextStage = (Stage) value; }
			}
		}

		////////////////////////////////////////////////////////////////
		//
		// class Stage
		//

		public class Stage : IPipelineStage
		{
			/// <summary>
			/// Each stage starts at the process-wide default, read once by the static constructor.
			/// </summary>
			private int concurrencyLimit = defaultConcurrency;

			private static int defaultConcurrency = 2;

			private string name;
			private Queue queue = new Queue ();
			private int workers;
			private int idleWorkers;
			private int threadsStarted;
			private int maxConcurrency;
			private int maxQueueLength;
			private PipelineJobEventHandler jobHandler;

			static Stage ()
			{
				// The default concurrency is taken from the environment
				// when it is available.
				//
				String s = Environment.GetEnvironmentVariable (
					"NUMBER_OF_PROCESSORS");

				if (s != null) {
					try {
						// A value that is present but not a number keeps the default of 2; a value
						// of zero or less is not rejected here, even though ConcurrencyLimit's
						// setter requires at least 1.
						defaultConcurrency = int.Parse (s);
					} catch (FormatException) {
					}
				}
			}

			public string Name
			{
				get { return name; }
				set { name = value; }
			}

			public PipelineStatus GetStatus ()
			{
				return new PipelineStatus (this);
			}

			// Accessed from either thread.
			//
			public event PipelineJobEventHandler ProcessJob
			{
				add
				{
					// Both accessors lock the stage queue, the same lock used by the workers.
					lock (queue)
						jobHandler += value;
				}
				remove
				{
					lock (queue)
						jobHandler -= value;
				}
			}

			protected virtual void OnProcessJob (PipelineJobEventArgs e)
			{
				if (jobHandler != null)
					jobHandler (this, e);
			}

			public int ConcurrencyLimit
			{
				get { return concurrencyLimit; }
				set
				{
					if (value < 1)
						throw new ArgumentOutOfRangeException ();

					concurrencyLimit = value;
				}
			}

			// Return the number of worker threads currently handling
			// jobs.
			//
			public int CurrentConcurrency
			{
				get { return workers - idleWorkers; }
			}

			public int IdleWorkers
			{
				get { return idleWorkers; }
			}

			public int QueueLength
			{
				get { return queue.Count; }
			}

			public int PeakQueueLength
			{
				get { return maxQueueLength; }
			}

			public int Blocked
			{
				get
				{
					return 0;
				}
			}

			public int PeakConcurrency
			{
				get { return maxConcurrency; }
			}

			// Called from the main thread.
			//
			internal void EnqueueJob (Job job)
			{
				lock (queue) {
					queue.Enqueue (job);

					if (queue.Count > maxQueueLength)
						maxQueueLength = queue.Count;

					// Busy workers are counted as workers minus idle ones; a worker started here
					// counts toward the limit until its thread exits.
					if (CurrentConcurrency < ConcurrencyLimit) {
						// Pulsing wakes one idle worker; a new thread is started only when no
						// worker is idle.
						if (IdleWorkers > 0) {
							// The link to a certain worker is a little
							// loose, since there can't be a strong
							// association to a particular Thread object,
							// and the worker could even have finished
							// its task since our IdleWorkers test.
							//
							// The only think we're concerned about is
							// waking up idle workers.
							//
							Monitor.Pulse (queue);
						} else {
							// Counted before the thread starts, so a second EnqueueJob that
							// arrives before the worker runs still sees it and respects the limit.
							++ workers;
							++ threadsStarted;

							if (maxConcurrency < workers)
								maxConcurrency = workers;

							Thread thread = new Thread (
								new ThreadStart (WorkerMain));

							thread.Start ();
						}
					}
				}
			}

			// The main loop for a worker thread.
			//
			private void WorkerMain ()
			{
				try {
					Job job;

					lock (queue) {
						// Normally we'll find work waiting.
						//
						if (queue.Count == 0)
							return;

						// The new thread may find the queue already drained by an idle worker that
						// was pulsed, in which case it exits at once.
						job = (Job) queue.Dequeue ();
					}

					PipelineJobEventArgs jobEventArgs =
						new PipelineJobEventArgs ();

					while (true) {
						// Keep this outside of the lock.
						//
						jobEventArgs.Job = job;

						try {
							OnProcessJob (jobEventArgs);
						} finally {
							// Advance runs in finally so a handler that throws still moves the job
							// on and the pipeline's active count still drops; the exception then
							// ends this worker.
							job.Advance ();
						}

						lock (queue) {
							if (queue.Count == 0) {
								// Reported each time this worker finds the queue empty after a
								// job, so several workers can report starvation of one stage.
								job.Pipeline.EnqueueStarvation (this);

								++ idleWorkers;

								try {
									// An idle worker lingers up to 5 seconds for new work and then
									// exits, so threads are released after quiet periods.
									Monitor.Wait (queue, 5000
										      /* 5 seconds */);
								} finally {
									-- idleWorkers;
								}

								if (queue.Count == 0)
									break;
							}

							job = (Job) queue.Dequeue ();
						}
					}
				} finally {
					// Runs on every exit path, including handler exceptions, so the worker count
					// stays accurate for the concurrency check.
					lock (queue)
						-- workers;
				}
			}
		}

		////////////////////////////////////////////////////////////////////
		//
		// Unit test the pipeline object.
		//
		////////////////////////////////////////////////////////////////////

		private class TestSimple : PipelineTestSimple
		{
			protected override IPipeline CreatePipeline ()
			{
				return new QueuedPipeline ();
			}
		}

		private class TestSerial : PipelineTestSerial
		{
			protected override IPipeline CreatePipeline ()
			{
				return new QueuedPipeline ();
			}
		}

		private class TestLong : PipelineTestLong
		{
			protected override IPipeline CreatePipeline ()
			{
				return new QueuedPipeline ();
			}
		}

		private delegate void JobMessage (Job job);
		private delegate void StageMessage (Stage stage);
	}
}
