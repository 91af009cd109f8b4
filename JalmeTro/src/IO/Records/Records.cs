/*
 * Runs a FileLoader's file, URL or stream load on a new thread and reports how it ended through
 * optional callback delegates. The constructor routes the loader's line-exception and progress
 * callbacks through this controller's own delegates. Each Load*Async call stores its argument in a
 * field, clears the loader's Cancelled flag and starts a thread. That thread catches any exception
 * from the load and then calls one of FailureDelegate, CancelDelegate or FinishDelegate, skipping
 * it when it is null. Only the file path also wraps the work in InitThreadDelegate and
 * CleanupThreadDelegate.
 */
using System;
using System.IO;
using System.Threading;

namespace JalmeTro.IO.Records {
	/// <summary>
	/// HandleProgress passes the loader's LineCount as the first argument and its LineNo as the
	/// second.
	/// </summary>
	public delegate void LineNrDelegate(long linenr,long segnr);
	public delegate void FileLoaderDelegate(FileLoader fl);
	public delegate void ExceptionDelegate(Exception e);
	public delegate void FileLoaderExceptionDelegate(FileLoader fl,Exception e);
  
	public class FileLoaderThreadController {
		ExceptionDelegate _lineExceptionDelgate;
		LineNrDelegate _progressDelegate;
		FileLoaderDelegate _finishDelegate;
		FileLoaderExceptionDelegate _failureDelegate;
		FileLoaderDelegate _cancelDelegate;
		FileLoaderDelegate _initThreadDelegate;
		FileLoaderDelegate _cleanupThreadDelegate;
    
		public LineNrDelegate ProgressDelegate {
			get { return _progressDelegate; }
			set { _progressDelegate = value; }
		}
    
		public ExceptionDelegate LineExceptionDelegate {
			get { return _lineExceptionDelgate; }
			set { _lineExceptionDelgate = value; }
		}

		public FileLoaderDelegate FinishDelegate {
			get { return _finishDelegate; }
			set { _finishDelegate = value; }
		}
  
		public FileLoaderExceptionDelegate FailureDelegate {
			get { return _failureDelegate; }
			set { _failureDelegate = value; }
		}
  
		public FileLoaderDelegate CancelDelegate {
			get { return _cancelDelegate; }
			set { _cancelDelegate = value; }
		}
  
		public FileLoaderDelegate InitThreadDelegate {
			get { return _initThreadDelegate; }
			set { _initThreadDelegate = value; }
		}

		public FileLoaderDelegate CleanupThreadDelegate {
			get { return _cleanupThreadDelegate; }
			set { _cleanupThreadDelegate = value; }
		}
  
		FileLoader _loader;
		string _argString;
		Stream _argStream;
    
		/// <summary>
		/// Overwrites any LineExceptionDelegate and ProgressDelegate already set on the loader, so
		/// from here on its callbacks arrive through this controller.
		/// </summary>
		public FileLoaderThreadController(FileLoader loader) {
			_loader = loader;
      
			_loader.LineExceptionDelegate = new ExceptionDelegate(HandleLineException);
			_loader.ProgressDelegate = new ProgressDelegate(HandleProgress);
		}
    
		/// <summary>
		/// There is no null check here, so LineExceptionDelegate must be set before a load reports
		/// a line exception.
		/// </summary>
		public void HandleLineException(Exception ex) {
			LineExceptionDelegate(ex);
		}
    
		/// <summary>
		/// As with line exceptions, ProgressDelegate must be set before the loader reports
		/// progress.
		/// </summary>
		public void HandleProgress(FileLoader fl) {
			ProgressDelegate(fl.LineCount,fl.LineNo);
		}
    
		public void LoadFileAsync(string filename) {
			_argString = filename;
			_loader.Cancelled = false;
			new Thread(new ThreadStart(_LoadFileThreadStart)).Start();
		}
    
		/// <summary>
		/// The finally block calls CleanupThreadDelegate even if InitThreadDelegate or a result
		/// callback throws. Only exceptions from LoadFile itself are caught and sent to
		/// FailureDelegate.
		/// </summary>
		void _LoadFileThreadStart() {
			try {
				if (InitThreadDelegate != null)
					InitThreadDelegate(_loader);
        
				Exception ex = null;
        
				try {
					_loader.LoadFile(_argString);
				} catch (Exception ex0) {
					ex = (ex0);
				}
        
				// Cancelled is read only after LoadFile returns, so a load that ends normally
				// after Cancel was called is reported as cancelled, not finished.
				if (ex == null) {
					if (!_loader.Cancelled) {
						if (FinishDelegate != null)
							FinishDelegate(_loader);
					} else {
						if (CancelDelegate != null)
							CancelDelegate(_loader);
					}
				} else {
					if (FailureDelegate != null)
						FailureDelegate(_loader,ex);
				}

			} finally {
				if (CleanupThreadDelegate != null)
					CleanupThreadDelegate(_loader);
			}
		}
    
		public void LoadURLAsync(string url) {
			_argString = url;
			_loader.Cancelled = false;
			new Thread(new ThreadStart(_LoadURLThreadStart)).Start();
		}

		/// <summary>
		/// Apart from the InitThreadDelegate and CleanupThreadDelegate calls, which this thread
		/// does not make, the result routing matches the file thread.
		/// </summary>
		void _LoadURLThreadStart() {
			Exception ex = null;
      
			try {
				_loader.LoadURL(_argString);
			} catch (Exception ex0) {
				ex = (ex0);
			}
      
			if (ex == null) {
				if (!_loader.Cancelled) {
					if (FinishDelegate != null)
						FinishDelegate(_loader);
				} else {
					if (CancelDelegate != null)
						CancelDelegate(_loader);
				}
			} else {
				if (FailureDelegate != null)
					FailureDelegate(_loader,ex);
			}
		}
    
		public void LoadStreamAsync(Stream stream) {
			_argStream = stream;
			_loader.Cancelled = false;
			new Thread(new ThreadStart(_LoadStreamThreadStart)).Start();
		}
    
		void _LoadStreamThreadStart() {
			Exception ex = null;
      
			try {
				_loader.LoadStream(_argStream);
			} catch (Exception ex0) {
				ex = (ex0);
			}

			if (ex == null) {
				if (!_loader.Cancelled) {
					if (FinishDelegate != null)
						FinishDelegate(_loader);
				} else {
					if (CancelDelegate != null)
						CancelDelegate(_loader);
				}
			} else {
				if (FailureDelegate != null)
					FailureDelegate(_loader,ex);
			}
		}
    
		/// <summary>
		/// The loader stops before its next line, and the thread then calls CancelDelegate.
		/// </summary>
		public void Cancel() {
			// Each Load*Async call sets Cancelled back to false, so a Cancel made before a new
			// load starts has no effect on that load.
			_loader.Cancelled = true;
		}
	}
}
