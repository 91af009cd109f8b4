/*
 * Keeps one running copy of an application per mutex name. Lock takes a named mutex without
 * waiting, and on Unix also an exclusive lock on a file. If another process holds either, Lock
 * brings that copy's main window forward and ends the current process with exit code 0. MutexName
 * must be set before Lock and cannot change after the first Lock call. Dispose releases the mutex
 * if this instance owns it and closes the lock file.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

using JalmeTro.Testing;
using JalmeTro.Web;
using JalmeTro.Util;
using JalmeTro.Collections;

namespace JalmeTro.AppServices
{
	public class SingleInstance : Component
	{
		const int WM_ACTIVATE = 0x0006;
		const int WA_CLICKACTIVE = 2;
		
		// Flags
		const int SW_SHOWNORMAL = 1;
		const int SW_SHOWMINIMIZED = 2;
		const int SW_SHOWMAXIMIZED = 3;
		const int WPF_RESTORETOMAXIMIZED = 2;
		
		[
		StructLayout(LayoutKind.Sequential)]
		class ManagedPt
		{
			public int x;
			public int y;

			public ManagedPt() {
			}
		}

		[
		StructLayout(LayoutKind.Sequential)]
		class ManagedRect
		{
			public int x;
			public int y;
			public int right;
			public int bottom;
			
			public ManagedRect() {
			}
		}

		/// <summary>
		/// Mirrors the field order of the Win32 WINDOWPLACEMENT structure. The constructor fills in
		/// length with the marshaled size because GetWindowPlacement expects it to be set.
		/// </summary>
		[
		StructLayout(LayoutKind.Sequential)]
		class ManagedWindowPlacement
		{
			public uint length;
			public uint flags;
			public uint showCmd;
			public ManagedPt minPosition;
			public ManagedPt maxPosition;
			public ManagedRect normalPosition;
			
			public ManagedWindowPlacement() {
				length = checked((uint) Marshal.SizeOf(this));
			}
		}

		/// <summary>
		/// Set by the first Lock call; after that, MutexName can no longer be changed.
		/// </summary>
		bool _tried = false;
		Mutex _mutex;
		string _mutexName = null;
		bool _locked = false;
		/// <summary>
		/// Descriptor returned by open, or -1 when no lock file is open.
		/// </summary>
		int _lockFile = -1;

		[DllImport("user32.dll", SetLastError=true)]
		static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll", SetLastError=true)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError=true)]
		private static extern bool GetWindowPlacement(IntPtr hWnd, [In] [Out] ManagedWindowPlacement lpwndpl);

		// O_RDWR | O_CREAT and LOCK_EX | LOCK_NB, as Linux numbers them.
		const int O_RDWR_CREAT = 0x42;
		const int LOCK_EX_NB = 6;

		[DllImport("libc", SetLastError=true)]
		static extern int open(string path, int flags, int mode);

		[DllImport("libc", SetLastError=true)]
		static extern int flock(int fd, int operation);

		[DllImport("libc")]
		static extern int close(int fd);

		public SingleInstance() {
		}

		public SingleInstance(IContainer container) {
			container.Add(this);
		}

		public string MutexName {
			get {
				return _mutexName;
			}
			set {
				lock (this) {
					if (_tried)
						throw new InvalidOperationException();
						
					_mutexName = value;
				}
			}
		}
		
		public void Lock() {
			lock (this) {
				if (_mutexName == null)
					throw new InvalidOperationException();
					
				_tried = true;
				
				if (!_locked) {
					if (_mutex == null)
						_mutex = new Mutex(false, MutexName);
					
					// WaitOne with a zero timeout only tests the mutex, and LockFile runs only if
					// the mutex was acquired. Failing either means another copy owns the name, so
					// this process exits without returning to the caller.
					if (!_mutex.WaitOne(TimeSpan.Zero, false) || !LockFile()) {
						ActivateExistingCopy();
						Environment.Exit(0);
					}
					else {
						_locked = true;
					}
				}
			}
		}

		/// <summary>
		/// Mono's named mutexes are not seen by other processes, so on Unix an exclusive lock on a
		/// file named after the mutex marks the first copy too. The lock ends with the process.
		/// </summary>
		private bool LockFile() {
			if (Environment.OSVersion.Platform != PlatformID.Unix)
				return true;
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			Directory.CreateDirectory(folder);
			_lockFile = open(Path.Combine(folder, _mutexName + ".lock"), O_RDWR_CREAT, 0x180);
			// Fails when the file cannot be opened or when another process holds the lock; the
			// non-blocking flag makes flock return at once instead of waiting.
			return _lockFile >= 0 && flock(_lockFile, LOCK_EX_NB) == 0;
		}

		/// <summary>
		/// Checks every other process with the same process name. A process whose message loop is
		/// idle right now exposes its main window. A minimized window is restored, maximized again
		/// if its placement says so; any other window is only brought to the foreground.
		/// </summary>
		private void ActivateExistingCopy() {
			int currentId = Process.GetCurrentProcess().Id;

			Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
			foreach (Process process in processes) {
				if (process.Id != currentId) {
					IntPtr hWnd = IntPtr.Zero;
					
					try {
						if (process.WaitForInputIdle(0)) {
							hWnd = process.MainWindowHandle;
						}
					}
					catch (InvalidOperationException) {
						// No GUI
						continue;
					}

					if (hWnd != IntPtr.Zero) {
						ManagedWindowPlacement placement = new ManagedWindowPlacement();
						
						if (GetWindowPlacement(hWnd, placement)) {
							if (placement.showCmd == SW_SHOWMINIMIZED)
								ShowWindow(hWnd, placement.flags == WPF_RESTORETOMAXIMIZED ? SW_SHOWMAXIMIZED : SW_SHOWNORMAL);
							else
								SetForegroundWindow(hWnd);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// ReleaseMutex is called only when this instance took ownership, since releasing a mutex
		/// not owned by the thread throws. Closing the descriptor also drops its flock lock.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				lock (this) {
					if (_mutex != null) {
						if (_locked) {
							_mutex.ReleaseMutex();
						}
						
						_mutex.Close();
						_mutex = null;
					}
					if (_lockFile >= 0) {
						close(_lockFile);
						_lockFile = -1;
					}
				}
			}
			
			base.Dispose(disposing);
		}
	}
}
