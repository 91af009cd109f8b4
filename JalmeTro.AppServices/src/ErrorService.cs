/*
 * Catches exceptions and reports them. The first instance hooks static handlers for UI-thread and
 * AppDomain unhandled exceptions unless a debugger is attached. Manage runs a delegate with this
 * instance as the static current service and catches what the delegate throws. Each report is
 * appended to an HTML error file and then shown as a fatal or nonfatal alert. The static handlers
 * report only while a Manage call is running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using JalmeTro.Testing;
using JalmeTro.Util;
using Microsoft.Win32;


namespace JalmeTro.AppServices {
   public class ErrorService: IDisposable {
      public ErrorService() {
         if (!_Initialized) {
            _Debugging = Debugger.IsAttached;
            if (! _Debugging) {
               ThreadExceptionEventHandler threadHandler = new ThreadExceptionEventHandler(HandleApplicationException);
               // Delegates built on the same static method compare equal, so this removal drops
               // any earlier subscription and the handler is never attached twice.
               Application.ThreadException -= threadHandler;
               Application.ThreadException += threadHandler;
               
               UnhandledExceptionEventHandler domainHandler = new UnhandledExceptionEventHandler(HandleAppDomainException);
               AppDomain current = AppDomain.CurrentDomain;
               current.UnhandledException -= domainHandler;
               current.UnhandledException += domainHandler;
            }

            _Initialized = true;
         }
       }

      public void Manage(MethodInvoker method) {
         ErrorService previous = _Current;
         try {
            _Current = this;
            // Reading the property opens the report file before the method runs, creating its
            // folder if needed, so a failure to open the file propagates out of Manage before the
            // method is called.
            TextWriter writer = this.ReportWriter;

            if (_Debugging) {
               method();
            } else {
               try {
                  method();
               } catch (Exception ex) {
                  // Only the outermost Manage, where previous is null, reports as fatal; nested
                  // calls report as nonfatal and return to their caller.
                  this.ReportExceptionInternal(ex, previous == null);
               } catch {
                  this.ReportExceptionInternal(null, previous == null);
               }
            }

            this.CloseReportWriter();
         } finally {
            _Current = previous;
         }
      }

      public string ReportFile {
         get {
            // The default path is Errors.html in a folder named after AppInfo.Title under the
            // user's local application data, built once and cached.
            if (_reportFile == null) {
               _reportFile = Path.Combine(
                  Path.Combine(
                  Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                  AppInfo.Title),
                  "Errors.html");
            }
            return _reportFile;
         }

         set {
            if (_reportFile != value) {
               this.CloseReportWriter();
               _reportFile = value;
            }
         }
      }

      public static void ReportException(Exception exception) {
         ReportException(exception, false);
      }

      public static void ReportException(Exception exception, bool fatal) {
         if (Current != null) {
            Current.ReportExceptionInternal(exception, fatal);
         } else {
            using (ErrorService service = new ErrorService()) {
               service.ReportExceptionInternal(exception, fatal);
            }
         }
      }

      /// <summary>
      /// Every failure, whether in logging or in showing the alert, is swallowed, so reporting
      /// never throws into the code it reports on.
      /// </summary>
      private void ReportExceptionInternal(Exception exception, bool fatal) {
         try {
            LogException(exception);
            
            ExceptionAlert alert;
            if (fatal) {
               alert = new FatalExceptionAlert();
            } else {
               alert = new NonfatalExceptionAlert();
            }
            alert.ApplicationName = AppInfo.Title;
            using (alert) {
               Form form = Form.ActiveForm;
               if (form == null) {
                  alert.StartPosition = FormStartPosition.CenterScreen;
               }
               alert.ShowDialog(form);
            }
         } catch {
         }
      }


      private static ErrorService Current {
         get { return _Current; }
      }

      private static void HandleApplicationException(object sender, ThreadExceptionEventArgs e) {
         if (Current != null) {
            Current.ReportExceptionInternal(e.Exception, false);
         }
      }

      /// <summary>
      /// A thrown object that is not an Exception becomes null here, and IsTerminating decides
      /// whether the fatal alert is shown.
      /// </summary>
      private static void HandleAppDomainException(object sender, UnhandledExceptionEventArgs e) {
         if (Current != null) {
            Current.ReportExceptionInternal(
               e.ExceptionObject as Exception,
               e.IsTerminating);
         }
      }

      private void LogException(Exception ex) {
         try {
            ErrorReport report = new ErrorReport(ex);
            report.WriteReportBody(ReportWriter);
         } catch {
         }
      }

      private TextWriter ReportWriter {
         get {

            // If the report writer doesn't seem to work, write off
            // the current report without raising any errors.

            if (_reportWriter != null) {
               try {
                  _reportWriter.Write("");
               } catch {
                  try {
                     _reportWriter.Close();
                  } catch {
                  }
                  _reportWriter = null;
               }
            }

            if (_reportWriter == null) {

               // Ensure that directory containing report file exists

               string reportFile = this.ReportFile;
               string directory = Path.GetDirectoryName(reportFile);
               if (!Directory.Exists(directory)) {
                  Directory.CreateDirectory(directory);
               }
               
               // Open the report file for append

               FileStream reportStream = new FileStream(reportFile,
                  FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
               // Append mode keeps earlier reports in the file, and ReadWrite sharing lets other
               // handles open the file while this writer holds it.
               _reportWriter = new StreamWriter(reportStream);
            }
            return _reportWriter;
         }
      }

      private void CloseReportWriter() {
         if (_reportWriter != null) {
            _reportWriter.Close();
            _reportWriter = null;
         }
      }

      public void Dispose() {
         Dispose(true);
      }

      public void Dispose(bool disposing) {
         if (disposing) {
            this.CloseReportWriter();
         }
      }

      /// <summary>
      /// Holds the innermost service whose Manage is running. It is static, so all threads share
      /// it.
      /// </summary>
      private static ErrorService _Current;

      private static bool _Initialized;

      private static bool _Debugging;

      private string _reportFile;

      private TextWriter _reportWriter;

   }
}
