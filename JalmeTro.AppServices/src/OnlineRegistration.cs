/*
 * Collects a user's registration details and posts them, together with product, version and
 * activation data, as a URL-encoded form to a web service, then reads an XML reply carrying error
 * messages and/or an activation code. Submit creates an AsyncWorker, which does the HTTP exchange
 * on a thread-pool thread and marshals progress and completion back through the Synchronizer's
 * BeginInvoke. Only the worker currently held in _worker may change Status, Result or Reasons, and
 * Abort drops that worker so its late callbacks are ignored. Setters call OnUpdated only when a
 * value changes. Synchronizer, ServiceURL and Activation must all be set before Submit.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Threading;
using System.IO;
using System.Xml;

using JalmeTro.Util;
using JalmeTro.Web;
using JalmeTro.Collections;

namespace JalmeTro.AppServices
{
    public class OnlineRegistration : Observable
    {
        /// <summary>
        /// Messages from the last finished submission. SetReasons stores a copy and GetReasons
        /// hands out a copy, so no caller ever shares this array.
        /// </summary>
        private string[] _reasons = new string[0];
        private ProductActivation _activation;
        private string _priorSerialNumber = "";
        /// <summary>
        /// Each string field starts empty and is sent by GetServerParameters under a form key
        /// matching its property name.
        /// </summary>
        private string _firstName = "";
        private string _lastName = "";
        private string _email = "";
        private string _address1 = "";
        private string _address2 = "";
        private string _municipality = "";
        private string _subdivision = "";
        private string _postalCode = "";
        private string _country = "";
        private string _phone = "";
        private string _phoneExt = "";
        private string _fax = "";
        private string _affiliateID = "";
        private string _affiliateGroupID = "";
        private string _serviceURL;
        private bool _optIn;
        private ISynchronizeInvoke _synchronizer;
        private RegistrationStatus _status;
        private RegistrationResult _result;
        /// <summary>
        /// The submission in flight, or null. Callbacks compare their worker with this field, so
        /// clearing or replacing it makes reports from older workers be ignored.
        /// </summary>
        private AsyncWorker _worker;

        /// <summary>
        /// Must be set before Submit. The worker calls ValidateSerialNumber on it,
        /// GetServerParameters reads its serial number, system ID and group name, and a successful
        /// reply stores the activation code on it.
        /// </summary>
        public ProductActivation Activation
        {
            get
            {
                return _activation;
            }
            set
            {
                if (value != _activation)
                {
                    _activation = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Address the form is posted to; the worker's constructor throws InvalidOperationException
        /// while it is null.
        /// </summary>
        public string ServiceURL
        {
            get
            {
                return _serviceURL;
            }
            set
            {
                if (value != _serviceURL)
                {
                    _serviceURL = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string PriorSerialNumber
        {
            get
            {
                return _priorSerialNumber;
            }
            // The comparison uses the incoming value as given, and the notification fires only
            // when that value differs from the stored one; every string setter below follows the
            // same pattern.
            set
            {
                if (value != _priorSerialNumber)
                {
                    _priorSerialNumber = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                if (value != _firstName)
                {
                    _firstName = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (value != _lastName)
                {
                    _lastName = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                if (value != _email)
                {
                    _email = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Address1
        {
            get
            {
                return _address1;
            }
            set
            {
                if (value != _address1)
                {
                    _address1 = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Address2
        {
            get
            {
                return _address2;
            }
            set
            {
                if (value != _address2)
                {
                    _address2 = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Municipality
        {
            get
            {
                return _municipality;
            }
            set
            {
                if (value != _municipality)
                {
                    _municipality = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Subdivision
        {
            get
            {
                return _subdivision;
            }
            set
            {
                if (value != _subdivision)
                {
                    _subdivision = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string PostalCode
        {
            get
            {
                return _postalCode;
            }
            set
            {
                if (value != _postalCode)
                {
                    _postalCode = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Country
        {
            get
            {
                return _country;
            }
            set
            {
                if (value != _country)
                {
                    _country = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                if (value != _phone)
                {
                    _phone = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string PhoneExt
        {
            get
            {
                return _phoneExt;
            }
            set
            {
                if (value != _phoneExt)
                {
                    _phoneExt = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string Fax
        {
            get
            {
                return _fax;
            }
            set
            {
                if (value != _fax)
                {
                    _fax = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string AffiliateID
        {
            get
            {
                return _affiliateID;
            }
            set
            {
                if (value != _affiliateID)
                {
                    _affiliateID = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public string AffiliateGroupID
        {
            get
            {
                return _affiliateGroupID;
            }
            set
            {
                if (value != _affiliateGroupID)
                {
                    _affiliateGroupID = Str.ConvertNullToEmpty(value);
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public bool OptIn
        {
            get
            {
                return _optIn;
            }
            set
            {
                if (value != _optIn)
                {
                    _optIn = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Fills the form fields for the POST. It is virtual so that a subclass can add or replace
        /// fields before the worker encodes them. It reads Activation without a null check. The
        /// keys match the property names, except that the activation group name is sent as
        /// GroupName.
        /// </summary>
        protected virtual void GetServerParameters(NameValueCollection parameters)
        {
            parameters["Product"] = AppInfo.Title;
            parameters["Version"] = AppInfo.Version.ToString();
            parameters["SerialNumber"] = Activation.SerialNumber;
            parameters["SystemID"] = Activation.SystemID;
            parameters["PriorSerialNumber"] = PriorSerialNumber;
            parameters["FirstName"] = FirstName;
            parameters["LastName"] = LastName;
            parameters["Email"] = Email;
            parameters["Address1"] = Address1;
            parameters["Address2"] = Address2;
            parameters["Municipality"] = Municipality;
            parameters["Subdivision"] = Subdivision;
            parameters["PostalCode"] = PostalCode;
            parameters["Country"] = Country;
            parameters["Phone"] = Phone;
            parameters["PhoneExt"] = PhoneExt;
            parameters["Fax"] = Fax;
            parameters["AffiliateID"] = AffiliateID;
            parameters["GroupName"] = Activation.GroupName;
            parameters["AffiliateGroupID"] = AffiliateGroupID;
            // OptIn goes out as a single letter: "y" when true, "n" when false.
            parameters["OptIn"] = (OptIn ? "y" : "n");

        }

        /// <summary>
        /// Starts a submission only when none is running; a call while a worker exists does
        /// nothing. If the worker's constructor throws, _worker stays null and Submit can be called
        /// again.
        /// </summary>
        public void Submit()
        {
            if (_worker == null)
                _worker = new AsyncWorker(this);
        }

        /// <summary>
        /// Cancels the HTTP request and forgets the worker. That worker's completion still arrives
        /// later, but it fails the identity check in AsyncWorkerCompleted, so Result and Reasons
        /// keep their old values and Completed is not raised for it.
        /// </summary>
        public void Abort()
        {
            if (_worker != null)
            {
                _worker.Abort();
                _worker = null;
            }
        }

        private void AsyncWorkerProgressed(AsyncWorker worker, RegistrationStatus status)
        {
            // Reports from a worker that is no longer current, such as one that was aborted, are
            // dropped here.
            if (worker == _worker)
            {
                SetStatus(status);
            }
        }

        /// <summary>
        /// Runs on the synchronizer's thread, once per worker. It clears _worker first so that a
        /// Completed handler can call Submit again. It then sets the status back to Idle and
        /// publishes the result and reasons before raising Completed, so handlers see the final
        /// values.
        /// </summary>
        private void AsyncWorkerCompleted(AsyncWorker worker)
        {
            if (worker == _worker)
            {
                _worker = null;

                SetStatus(RegistrationStatus.Idle);

                if (worker.Result == RegistrationResult.Success)
                {
                    // A successful reply stores its code on Activation. If Activation still does
                    // not report itself activated afterwards, the outcome is downgraded to Error.
                    if (worker.ActivationCode != null)
                        Activation.ActivationCode = worker.ActivationCode;

                    if (!Activation.IsActivated)
                        worker.Result = RegistrationResult.Error;
                }

                SetResult(worker.Result);
                SetReasons(worker.Reasons);

                OnCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// One submission. The constructor validates the input and prepares the request on the
        /// caller's thread, then AsyncMain performs the network exchange on a thread-pool thread.
        /// ActivationCode, Result and Reasons are written there and read by AsyncWorkerCompleted
        /// after the completion callback is marshaled back.
        /// </summary>
        private class AsyncWorker
        {
            public string ActivationCode;
            public RegistrationResult Result;
            public string[] Reasons = new string[0];

            private byte[] parameters;
            private ISynchronizeInvoke synchronizer;
            private ProgressDelegate progress;
            private CompletionDelegate completion;
            private HttpWebRequest request;

            private delegate void ProgressDelegate(AsyncWorker worker, RegistrationStatus status);
            private delegate void CompletionDelegate(AsyncWorker worker);

            public AsyncWorker(OnlineRegistration mom)
            {
                synchronizer = mom.Synchronizer;
                progress = new ProgressDelegate(mom.AsyncWorkerProgressed);
                completion = new CompletionDelegate(mom.AsyncWorkerCompleted);

                // Both are required: the synchronizer carries every callback, and the URL is
                // needed to create the request.
                if (synchronizer == null || mom.ServiceURL == null)
                    throw new InvalidOperationException();

                // An invalid serial number ends the submission without any network traffic.
                // Completion is posted with BeginInvoke rather than called directly, so when it
                // runs on the synchronizer's thread, Submit has already stored this worker in
                // _worker and the identity check passes.
                if (!mom.Activation.ValidateSerialNumber())
                {
                    Result = RegistrationResult.InvalidSerialNumber;
                    synchronizer.BeginInvoke(completion, new object[] { this });
                    return;
                }

                NameValueCollection parameters = new NameValueCollection();
                mom.GetServerParameters(parameters);
                // The escaped form data, minus its first character, is encoded as ASCII.
                // ContentLength is that byte count, so the body AsyncMain writes must be exactly
                // these bytes.
                string query = URI.Escape(parameters).Substring(1);
                this.parameters = Encoding.ASCII.GetBytes(query);

                progress(this, RegistrationStatus.Connecting);

                request = (HttpWebRequest)WebRequest.Create(mom.ServiceURL);

                request.Method = "POST";
                request.KeepAlive = false;
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = this.parameters.Length;

                // The request is fully configured before the pool thread starts, so AsyncMain only
                // has to open the streams.
                ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncMain));
            }

            public void Abort()
            {
                request.Abort();
            }

            /// <summary>
            /// Result starts as Error, so any path that records nothing better finishes as Error;
            /// this covers a non-OK status and a reply with neither an error message nor a code.
            /// Progress is posted with BeginInvoke so that this thread never waits for the
            /// synchronizer.
            /// </summary>
            private void AsyncMain(object state)
            {
                this.Result = RegistrationResult.Error;

                try
                {
                    using (Stream stream = request.GetRequestStream())
                    {
                        synchronizer.BeginInvoke(progress, new object[] { this, RegistrationStatus.Transmitting });
                        stream.Write(parameters, 0, parameters.Length);
                    }

                    HttpStatusCode statusCode;
                    string xmlResponse;

                    // Receiving is reported before GetResponse, which blocks until the server
                    // answers.
                    synchronizer.BeginInvoke(progress, new object[] { this, RegistrationStatus.Receiving });

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        statusCode = response.StatusCode;

                        using (TextReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            xmlResponse = reader.ReadToEnd();
                        }
                    }

                    if (statusCode == HttpStatusCode.OK)
                    {
                        XmlDocument xml = new XmlDocument();
                        // With no resolver, LoadXml does not fetch external DTDs or entities
                        // referenced by the reply.
                        xml.XmlResolver = null;

                        xml.LoadXml(xmlResponse);

                        ArrayList reasons = new ArrayList();

                        // Each error message text becomes a reason and marks the reply as
                        // declined.
                        foreach (XmlText text in xml.SelectNodes("/registrationResponse/error/message/text()"))
                        {
                            reasons.Add(text.Value);
                            this.Result = RegistrationResult.DeclinedWithReason;
                        }

                        this.Reasons = (string[])reasons.ToArray(typeof(string));

                        // This loop runs after the error loop. A reply carrying both errors and a
                        // code therefore counts as Success, with the errors kept as reasons; if
                        // there are several codes, the last one wins.
                        foreach (XmlText text in xml.SelectNodes("/registrationResponse/activation/code/text()"))
                        {
                            ActivationCode = text.Value;
                            this.Result = RegistrationResult.Success;
                        }
                    }
                }
                catch (WebException e)
                {
                    // Name lookup and connection failures get their own results. Any other web
                    // failure, including the one raised after Abort, is a generic Error. If the
                    // server did answer, for example with a 500 status, its status description
                    // becomes the only reason.
                    switch (e.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            this.Result = RegistrationResult.NameResolutionFailure;
                            break;
                        case WebExceptionStatus.ConnectFailure:
                            this.Result = RegistrationResult.ConnectionRefused;
                            break;
                        default:
                            this.Result = RegistrationResult.Error;
                            HttpWebResponse errorResponse = e.Response as HttpWebResponse;
                            if (errorResponse != null)
                                this.Reasons = new string[] { errorResponse.StatusDescription };
                            break;
                    }
                }
                catch
                {
                    // Any other exception, such as an XmlException from a malformed reply, also
                    // ends as Error.
                    this.Result = RegistrationResult.Error;
                }
                finally
                {
                    try
                    {
                        // Completion is posted on every path, success or failure.
                        synchronizer.BeginInvoke(completion, new object[] { this });
                    }
                    catch (InvalidOperationException)
                    {
                        // The synchronizer has disappeared
                    }
                }
            }
        }

        /// <summary>
        /// Must be set before Submit; every worker callback, progress and completion alike, is
        /// marshaled through its BeginInvoke.
        /// </summary>
        public ISynchronizeInvoke Synchronizer
        {
            get
            {
                return _synchronizer;
            }
            set
            {
                _synchronizer = value;
            }
        }

        public RegistrationStatus Status
        {
            get
            {
                return _status;
            }
        }

        /// <summary>
        /// Raises both the update notification and Progress on every call, even when the status
        /// does not change.
        /// </summary>
        private void SetStatus(RegistrationStatus status)
        {
            _status = status;

            OnUpdated(EventArgs.Empty);
            OnProgress(EventArgs.Empty);
        }

        public RegistrationResult Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Unlike SetStatus, this notifies only when the result actually changes.
        /// </summary>
        protected void SetResult(RegistrationResult value)
        {
            if (value != _result)
            {
                _result = value;
                OnUpdated(EventArgs.Empty);
            }
        }

        public bool HasReasons
        {
            get
            {
                return _reasons.Length != 0;
            }
        }

        public string[] GetReasons()
        {
            string[] reasons = new string[_reasons.Length];
            _reasons.CopyTo(reasons, 0);
            return reasons;
        }

        /// <summary>
        /// Stores a copy of the given array and raises no notification, so readers pick up the new
        /// reasons from Completed. newReasons must not be null.
        /// </summary>
        protected void SetReasons(string[] newReasons)
        {
            string[] reasons = new string[newReasons.Length];

            newReasons.CopyTo(reasons, 0);

            _reasons = reasons;
        }

        public event EventHandler Progress;

        /// <summary>
        /// Handlers receive EventArgs.Empty rather than e; OnCompleted does the same.
        /// </summary>
        protected virtual void OnProgress(EventArgs e)
        {
            if (Progress != null)
                Progress(this, EventArgs.Empty);
        }

        public event EventHandler Completed;

        protected virtual void OnCompleted(EventArgs e)
        {
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }
    }
}
