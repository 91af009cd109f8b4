/*
 * Checks a web service for patches that lead on from the current version, then downloads them as a
 * chain into a fresh numbered folder. CheckForUpdates and Download each start a private worker.
 * The worker copies the settings it needs, posts form-encoded fields over HTTP and reports back
 * through progress and completion delegates. With Synchronize set, the worker runs inside the call
 * itself. Otherwise it runs on the thread pool and posts every report through Synchronizer, so the
 * events fire on that object's thread. Download reads Patches, which a finished check fills in,
 * and walks it from Version.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System.Globalization;
using System.ComponentModel;

namespace JalmeTro.AppServices {

    public abstract class Update {

        private string             _product;
        private string             _version;
        private string             _activationCode;
        private string             _serialNumber;
        private string             _systemID;
        private string             _groupName;
        private string             _listURL;
        private string             _downloadURL;
        private string             _downloadFolder;
        private string             _message;
        private string             _updateMessage;
        /// <summary>
        /// Maps a patch's From version to its Patch. A download starts at the entry for Version and
        /// follows each patch's To to the next entry.
        /// </summary>
        private Hashtable          _patches;
        /// <summary>
        /// Sum of Bytes over every patch node in the last check's reply, not only the chain that
        /// starts at Version.
        /// </summary>
        private int                _totalBytes;
        /// <summary>
        /// When true, the workers run on the calling thread and never read _synchronizer.
        /// </summary>
        private bool               _synchronize;
        private ISynchronizeInvoke _synchronizer;
        private UpdateStatus       _status;
        private UpdateResult       _result;
        private int                _bytesDownloaded;

        public string Product {
            get {
                return _product;
            }
            set {
                _product = value;
            }
        }

        public string Version {
            get {
                return _version;
            }
            set {
                _version = value;
            }
        }

        public string ActivationCode {
            get {
                return _activationCode;
            }
            set {
                _activationCode = value;
            }
        }

        public string SerialNumber {
            get {
                return _serialNumber;
            }
            set {
                _serialNumber = value;
            }
        }

        public string SystemID {
            get {
                return _systemID;
            }
            set {
                _systemID = value;
            }
        }

        public string GroupName {
            get {
                return _groupName;
            }
            set {
                _groupName = value;
            }
        }

        public string ListURL {
            get {
                return _listURL;
            }
            set {
                _listURL = value;
            }
        }

        public string DownloadURL {
            get {
                return _downloadURL;
            }
            set {
                _downloadURL = value;
            }
        }

        public string DownloadFolder {
            get {
                return _downloadFolder;
            }
            set {
                _downloadFolder = value;
            }
        }
        
        public string Message {
            get {
                return _message;
            }
            set {
                _message = value;
            }
        }

        public string UpdateMessage {
            get {
                return _updateMessage;
            }
            set {
                _updateMessage = value;
            }
        }

        public Hashtable Patches {
            get {
                if (_patches == null) {
                    _patches = new Hashtable();
                }
                return _patches;
            }
            set {
                _patches = value;
            }
        }

        public int TotalBytes {
            get {
                return _totalBytes;
            }
            set {
                _totalBytes = value;
            }
        }

        public bool Synchronize {
            get {
                return _synchronize;
            }
            set {
                _synchronize = value;
            }
        }

        public ISynchronizeInvoke Synchronizer {
            get {
                return _synchronizer;
            }
            set {
                _synchronizer = value;
            }
        }

        public UpdateStatus Status {
            get {
                return _status;
            }
            set {
                _status = value;
                // CheckProgress is raised on every set, even when the value does not change.
                OnCheckProgress(EventArgs.Empty);
            }
        }

        public int BytesDownloaded {
            get {
                return _bytesDownloaded;
            }
            set {
                _bytesDownloaded = value;
                // Holds a running total across all patches of one download, so it can be compared
                // with TotalBytes.
                OnDownloadProgress(EventArgs.Empty);
            }
        }

        public UpdateResult Result {
            get {
                return _result;
            }
            set {
                _result = value;
            }
        }

        public event EventHandler CheckProgress;
        protected virtual void OnCheckProgress(EventArgs e) {
            if (CheckProgress != null) {
                CheckProgress(this, EventArgs.Empty);
            }
        }

        public event EventHandler DownloadProgress;
        protected virtual void OnDownloadProgress(EventArgs e) {
            if (DownloadProgress != null) {
                DownloadProgress(this, EventArgs.Empty);
            }
        }

        public event EventHandler CheckCompleted;
        protected virtual void OnCheckCompleted(EventArgs e) {
            if (CheckCompleted != null) {
                CheckCompleted(this, EventArgs.Empty);
            }
        }

        public event EventHandler DownloadCompleted;
        protected virtual void OnDownloadCompleted(EventArgs e) {
            if (DownloadCompleted != null) {
                DownloadCompleted(this, EventArgs.Empty);
            }
        }

        private AsyncChecker _checker;
        /// <summary>
        /// Only one check runs at a time, and a call while _checker is set does nothing. _checker
        /// is assigned before Start, so the Connecting report that Start makes already passes the
        /// identity test in AsyncCheckerProgressed. In synchronous mode the whole check,
        /// CheckCompleted included, is over before this returns.
        /// </summary>
        public void CheckForUpdates() {
            if (_checker == null) {
                _checker = new AsyncChecker();
                _checker.Start(this);
            }
        }

        private AsyncDownloader _downloader;
        /// <summary>
        /// Like CheckForUpdates, a call while a download is current does nothing, and in
        /// synchronous mode DownloadCompleted fires before this returns.
        /// </summary>
        public void Download() {
            if (_downloader == null) {
                _downloader = new AsyncDownloader();
                _downloader.Start(this);
            }
        }

        /// <summary>
        /// Keeps its results in its own public fields. Only AsyncCheckerCompleted copies them into
        /// Update, so the worker thread never writes Update's state.
        /// </summary>
        private class AsyncChecker {
            private delegate void ProgressDelegate(AsyncChecker checker, UpdateStatus status);
            private delegate void CompletionDelegate(AsyncChecker checker);
            private ProgressDelegate   progress;
            private CompletionDelegate completion;
            private byte[]             parameters;
            private bool               synchronize;
            private ISynchronizeInvoke synchronizer;
            private HttpWebRequest     request;
            public int                 TotalBytes;
            public UpdateResult        Result;
            public Hashtable           Patches;
            public string              Message;
            public string              UpdateMessage;

            /// <summary>
            /// Aborting makes the pending request call throw a WebException. AsyncMain's default
            /// case turns that into Error, and the completion report is still sent.
            /// </summary>
            public void Abort() {
                lock(this) {
                    request.Abort();
                }
            }

            public void Start(Update mom) {
                NameValueCollection parameterCollection = new NameValueCollection();
                parameterCollection["product"]        = mom.Product;
                parameterCollection["version"]        = mom.Version;
                parameterCollection["ActivationCode"] = mom.ActivationCode;
                parameterCollection["SerialNumber"]   = mom.SerialNumber;
                parameterCollection["SystemID"]       = mom.SystemID;
                parameterCollection["GroupName"]      = mom.GroupName;
                // Substring(1) drops the first character of the escaped string. The rest is sent
                // as the ASCII request body.
                string escapedParameters = JalmeTro.Web.URI.Escape(parameterCollection).Substring(1);
                parameters = Encoding.ASCII.GetBytes(escapedParameters);

                synchronize = mom.Synchronize;
                if (!synchronize) {
                    synchronizer = mom.Synchronizer;
                }

                progress    = new ProgressDelegate(mom.AsyncCheckerProgressed);
                completion  = new CompletionDelegate(mom.AsyncCheckerCompleted);

                // Throws when neither delivery mode is usable or no list URL is set. Nothing has
                // been sent yet at this point.
                if ((synchronizer == null && !synchronize) || (mom.ListURL == null)) {
                    throw new InvalidOperationException();
                }

                // Connecting is reported directly on the calling thread in both modes, before any
                // worker thread starts.
                progress(this, UpdateStatus.Connecting);

                request = (HttpWebRequest)HttpWebRequest.Create(mom.ListURL);
                if (synchronize) {
                    AsyncMain(null);
                } else {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncMain));
                }
            }

            private void AsyncMain(object state) {
                // Result starts as Error, so any path that ends without a verdict reports failure.
                // Patches is a fresh table, so stale entries never carry over from an earlier
                // check.
                Patches     = new Hashtable();
                TotalBytes  = 0;
                Result      = UpdateResult.Error;

                try {
                    // Send request
                    request.Method          = "POST";
                    request.KeepAlive       = false;
                    request.ContentType     = "application/x-www-form-urlencoded";
                    request.ContentLength   = parameters.Length;
                    using (Stream stream = request.GetRequestStream()) {
                        if (synchronize) {
                            progress(this, UpdateStatus.Transmitting);
                        } else {
                            synchronizer.BeginInvoke(progress, new object[] {this, UpdateStatus.Transmitting} );
                        }
                        stream.Write(parameters, 0, parameters.Length); 
                    }

                    // Receive response
                    if (synchronize) {
                        progress(this, UpdateStatus.Receiving);
                    } else {
                        synchronizer.BeginInvoke(progress, new object[] {this, UpdateStatus.Receiving} );
                    }
                    HttpStatusCode statusCode;
                    string xml;
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
                        statusCode  = response.StatusCode;
                        using (TextReader reader = new StreamReader(response.GetResponseStream())) {
                            xml = reader.ReadToEnd();
                        }
                    }

                    // Parse response
                    if (statusCode == HttpStatusCode.OK) {
                        XmlDocument xmlDoc = new XmlDocument();
                        // A null resolver stops the parser from fetching external entities or DTDs
                        // named in the reply.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(xml);

                        // An error message in the reply wins over any patches it also lists.
                        XmlNodeList nodes = xmlDoc.SelectNodes("/updateResponse/error/message/text()");
                        if (nodes.Count > 0) {
                            Message     = ((XmlText)(nodes[0])).Value;
                            Result      = UpdateResult.Error;
                        } else {

                            XmlNode messageNode = xmlDoc.SelectSingleNode("/updateResponse/updateMessage");
                            if (messageNode != null) {
                                UpdateMessage = messageNode.InnerText;
                            }

                            XmlNodeList patchNodeList = xmlDoc.SelectNodes("/updateResponse/availablePatches/patch");
                            if (patchNodeList.Count == 0) {
                                Result      = UpdateResult.NoUpdatesAvailable;
                            } else {
                                // For example, patches 1.0→1.1 of 100 bytes and 1.1→1.2 of 200
                                // bytes give two table entries keyed "1.0" and "1.1", TotalBytes
                                // 300 and Result Success.
                                foreach (XmlElement patchNode in patchNodeList) {
                                    Patch patch = new Patch();
                                    patch.From      = patchNode.SelectSingleNode("from/text()").Value;
                                    patch.To        = patchNode.SelectSingleNode("to/text()").Value;
                                    patch.Checksum  = patchNode.SelectSingleNode("checksum/text()").Value;
                                    // A missing child node or a non-numeric byte count throws
                                    // here. The general catch below turns that into Error with the
                                    // exception's message.
                                    patch.Bytes     = int.Parse(patchNode.SelectSingleNode("bytes/text()").Value);
                                    // A later node with the same From replaces the earlier entry,
                                    // yet both byte counts are added to TotalBytes.
                                    Patches[patch.From] = patch;
                                    // An overflowing total throws OverflowException, which becomes
                                    // Error.
                                    TotalBytes = checked(TotalBytes + patch.Bytes);
                                    Result = UpdateResult.Success;
                                }
                            }
                        }
                    }
                } catch (WebException e) {
                    // Name lookup and connection failures get their own results. Any other web
                    // failure, including HTTP error statuses and aborts, becomes Error, with the
                    // server's status description when a response came back.
                    switch (e.Status) {
                    case WebExceptionStatus.NameResolutionFailure:
                        Result      = UpdateResult.NameResolutionFailure;
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        Result      = UpdateResult.ConnectionRefused;
                        break;
                    default:
                        Result      = UpdateResult.Error;
                        if (e.Response != null) {
                            Message     = ((HttpWebResponse)(e.Response)).StatusDescription;
                        }
                        break;
                    }
                } catch (Exception e) {
                    Result      = UpdateResult.Error;
                    Message     = e.Message;
                } catch {
                    Result      = UpdateResult.Error;
                } finally {
                    // Completion is sent on every path, success or failure. If the synchronizer
                    // refuses the call, Update never hears that this check ended.
                    try {
                        if (synchronize) {
                            completion(this);
                        } else {
                            synchronizer.BeginInvoke(completion, new object[] { this });
                        }
                    } catch (InvalidOperationException) {
                        // This can happen if, for example, the synchronizer's form is closed
                        // before we get a chance to invoke.
                    }
                }

            }
        }

        /// <summary>
        /// Copies every setting at Start, so changing Update's properties during a download has no
        /// effect on it.
        /// </summary>
        private class AsyncDownloader {
            private delegate void ProgressDelegate(AsyncDownloader downloader, int bytesDownloaded);
            private delegate void CompletionDelegate(AsyncDownloader downloader);
            private ProgressDelegate    progress;
            private CompletionDelegate  completion;
            private byte[]              parameters;
            private bool                synchronize;
            private ISynchronizeInvoke  synchronizer;
            private HttpWebRequest      request;
            private Hashtable           patches;
            private DirectoryInfo       downloadFolder;
            private string              version;
            private string              product;
            private string              activationCode;
            private string              serialNumber;
            private string              systemID;
            private string              groupName;
            private string              downloadURL;
            private int                 totalBytes;
            public UpdateResult         Result;
            public string               Message;

            public void Abort() {
                lock(this) {
                    request.Abort();
                }
            }

            public void Start(Update mom) {
                // The copy is of the table only. Later changes to Update.Patches are not seen, but
                // the Patch objects are shared.
                patches         = (Hashtable)mom.Patches.Clone();
                version         = mom.Version;
                product         = mom.Product;
                activationCode  = mom.ActivationCode;
                serialNumber    = mom.SerialNumber;
                systemID        = mom.SystemID;
                groupName       = mom.GroupName;
                downloadURL     = mom.DownloadURL;
                totalBytes      = mom.TotalBytes;

                // Deletes DownloadFolder and everything below it before any new file is written.
                mom.ClearDownloadFolder();

                downloadFolder  = new DirectoryInfo(mom.DownloadFolder);
                if (!downloadFolder.Exists) {
                    downloadFolder.Create();
                }

                string path;
                // Probes numbered subfolders from 1. A name that already exists, or that fails
                // with an IO or access error, is skipped. For example, if "1" survived the
                // clearing, the files go into "2".
                int subfolder = 1;
                while (true) {
                    path = System.IO.Path.Combine(downloadFolder.FullName, subfolder.ToString(CultureInfo.InvariantCulture));
                    try {
                        if (!Directory.Exists(path)) {
                            Directory.CreateDirectory(path);
                            break;
                        }
                    } catch (IOException) {
                    } catch (UnauthorizedAccessException) {
                    }
                    subfolder = checked(subfolder + 1);
                }
                // DownloadFolder now points at the subfolder, so a second Download clears
                // <folder>/1 and then writes into <folder>/1/1.
                mom.DownloadFolder  = path;
                downloadFolder      = new DirectoryInfo(mom.DownloadFolder);
                
                synchronize = mom.Synchronize;
                if (!synchronize) {
                    synchronizer = mom.Synchronizer;
                }

                progress    = new ProgressDelegate(mom.AsyncDownloadProgress);
                completion  = new CompletionDelegate(mom.AsyncDownloadCompleted);

                // By the time this throws, the folder has already been cleared and a subfolder
                // created.
                if ((synchronizer == null && !synchronize) || (mom.DownloadURL == null || mom.DownloadFolder == null)) {
                    throw new InvalidOperationException();
                }

                if (synchronize) {
                    AsyncMain(null);
                } else {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncMain));
                }
            }

            /// <summary>
            /// With Version "1.0" and the two-patch example above, this writes patch1.msp and then
            /// patch2.msp, the names the bootstrapper applies in that order. If Version has no
            /// entry, the loop never runs: success stays false and Result is still None, so finally
            /// reports Error with "Download failed."
            /// </summary>
            private void AsyncMain(object state) {
                bool success = false;
                Patch patch = (Patch)patches[version];
                int patchNumber = 1;
                int bytesDownloaded = 0;

                try {
                    while (patch != null) {

                        // Reset for each patch, so a failure partway through the chain is not
                        // reported as the success of the patch before it.
                        Result = UpdateResult.Error;
                        success = false;

                        NameValueCollection parameterCollection = new NameValueCollection();
                        parameterCollection["product"]        = product;
                        parameterCollection["from"]           = patch.From;
                        parameterCollection["to"]             = patch.To;
                        parameterCollection["ActivationCode"] = activationCode;
                        parameterCollection["SerialNumber"]   = serialNumber;
                        parameterCollection["SystemID"]       = systemID;
                        parameterCollection["GroupName"]      = groupName;
                        string escapedParameters = JalmeTro.Web.URI.Escape(parameterCollection).Substring(1);
                        parameters = Encoding.ASCII.GetBytes(escapedParameters);

                        request = (HttpWebRequest)HttpWebRequest.Create(downloadURL);
                        request.Method          = "POST";
                        // The connection is kept open only when another patch follows from this
                        // one's To version.
                        request.KeepAlive       = patches[patch.To] != null;
                        request.ContentType     = "application/x-www-form-urlencoded";
                        request.ContentLength   = parameters.Length;

                        using (Stream stream = request.GetRequestStream()) {
                            stream.Write(parameters, 0, parameters.Length); 
                        }

                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
                            // A non-OK status writes no file, and the break below ends the chain.
                            if (response == null || response.StatusCode != HttpStatusCode.OK) {
                                success = false;
                            } else {
                                byte[] buf = new byte[40 * 1024];
                                // The number advances only when a file is created, so the files
                                // are numbered consecutively in chain order.
                                string file = System.IO.Path.Combine(downloadFolder.FullName, "patch" + patchNumber++.ToString() + ".msp");
                                int bytesRead;

                                using (Stream file1 = File.Create(file), stream = response.GetResponseStream()) {
                                    while ((bytesRead = stream.Read(buf, 0, buf.Length)) != 0) {
                                        // Each read is reported with the total across all patches
                                        // so far, not per file.
                                        bytesDownloaded = checked(bytesDownloaded + bytesRead);
                                        if (synchronize) {
                                            progress(this, bytesDownloaded);
                                        } else {
                                            synchronizer.BeginInvoke(progress, new object[] {this, bytesDownloaded});
                                        }
                                        file1.Write(buf, 0, bytesRead);
                                    }
                                }

                                // The computed value is compared with the checksum string from the
                                // list. On a mismatch the file stays on disk and the chain stops.
                                success = JalmeTro.Util.HokeyChecksum.Compute(file) == patch.Checksum;
                            }

                            if (!success) {
                                // Leaving through break still disposes the response through the
                                // using block.
                                break;
                            }

                        }

                        // The chain ends when no patch starts at the version just reached.
                        patch = (Patch)patches[patch.To];

                    }
                } catch (WebException e) {
                    switch (e.Status) {
                    case WebExceptionStatus.NameResolutionFailure:
                        Result      = UpdateResult.NameResolutionFailure;
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        Result      = UpdateResult.ConnectionRefused;
                        break;
                    default:
                        Result      = UpdateResult.Error;
                        if (e.Response != null) {
                            Message     = ((HttpWebResponse)(e.Response)).StatusDescription;
                        }
                        break;
                    }
                } catch (Exception e) {
                    Result      = UpdateResult.Error;
                    Message     = e.Message;
                } catch {
                    Result      = UpdateResult.Error;
                } finally {
                    try {
                        // success is true only if the last iteration verified its file, which
                        // means every patch in the chain did. The default message is used only
                        // when nothing more specific was set. NameResolutionFailure and
                        // ConnectionRefused keep their result with no message.
                        if (success) {
                            Result = UpdateResult.Success;
                        } else if (Message == null && (Result == UpdateResult.Error || Result == UpdateResult.None)) {
                            Result      = UpdateResult.Error;
                            Message     = "Download failed.";
                        }
                        if (synchronize) {
                            completion(this);
                        } else {
                            synchronizer.BeginInvoke(completion, new object[] { this });
                        }
                    } catch (InvalidOperationException) {
                        // This can happen if, for example, the synchronizer's form is closed
                        // before we get a chance to invoke.
                    }
                }
            }
        }

        /// <summary>
        /// Nulling the fields makes late reports from the aborted workers fail the identity tests,
        /// so they are dropped and no completed event fires for them. A new check or download can
        /// then start at once.
        /// </summary>
        public void Abort() {
            if (_checker != null) {
                _checker.Abort();
                _checker = null;
            }
            if (_downloader != null) {
                _downloader.Abort();
                _downloader = null;
            }
        }

        /// <summary>
        /// Does nothing for a whitespace folder name. Each subfolder is deleted in its own try, so
        /// a failure on one does not stop the others. All errors are ignored, so parts of the
        /// folder may remain.
        /// </summary>
        public void ClearDownloadFolder() {
            if (JalmeTro.Util.Str.IsWhitespace(DownloadFolder)) {
                return;
            }
            DirectoryInfo folder = new DirectoryInfo(DownloadFolder);
            if (folder.Exists) {
                foreach (DirectoryInfo subfolder in folder.GetDirectories()) {
                    try {
                        subfolder.Delete(true);
                    } catch {
                    }
                }
                try {
                    folder.Delete(true);
                } catch {
                }
            }
        }

        /// <summary>
        /// Reports from a worker that is no longer current, such as one that was aborted, are
        /// ignored. The sleep holds for half a second whichever thread runs the report: the
        /// synchronizer's thread, or the calling thread in synchronous mode.
        /// </summary>
        private void AsyncCheckerProgressed(AsyncChecker checker, UpdateStatus status) {
            if (checker == _checker) {
                this.Status = status;
                Thread.Sleep(TimeSpan.FromSeconds(0.5));
            }
        }

        /// <summary>
        /// _checker is cleared first, so a CheckCompleted handler may start a new check. Setting
        /// Status to Idle raises CheckProgress once more before CheckCompleted fires.
        /// </summary>
        private void AsyncCheckerCompleted(AsyncChecker checker) {
            if (checker == _checker) {
                _checker            = null;
                Status              = UpdateStatus.Idle;
                TotalBytes          = checker.TotalBytes;
                Result              = checker.Result;
                Patches             = checker.Patches;
                Message             = checker.Message;
                UpdateMessage       = checker.UpdateMessage;
                OnCheckCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Like AsyncCheckerProgressed, but for downloads: reports from a stale downloader are
        /// dropped, and each accepted report holds the running thread for a quarter second.
        /// </summary>
        private void AsyncDownloadProgress(AsyncDownloader downloader, int bytesDownloaded) {
            if (downloader == _downloader) {
                this.BytesDownloaded = bytesDownloaded;
                Thread.Sleep(TimeSpan.FromSeconds(0.25));
            }
        }

        /// <summary>
        /// _downloader is cleared before the event, so a handler can call Download again.
        /// BytesDownloaded keeps its last reported value.
        /// </summary>
        private void AsyncDownloadCompleted(AsyncDownloader downloader) {
            if (downloader == _downloader) {
                _downloader         = null;
                Message             = downloader.Message;
                Result              = downloader.Result;
                OnDownloadCompleted(EventArgs.Empty);
            }
        }
    }

}
