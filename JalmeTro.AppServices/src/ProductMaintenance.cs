using System;

using System.ComponentModel;

using System.ComponentModel.Design;


using System.Data.SqlTypes;

using System.IO;

using System.Net;

using System.Threading;

using System.Xml;

using JalmeTro.Util;

using JalmeTro.Web;



using Activation = JalmeTro.AppServices.ProductActivation;



namespace JalmeTro.AppServices

{
    /// <summary>

    ///  Manages the checking of the online contract status of the client application, using a given product activation.

    /// </summary>

    /// <remarks>

    ///  <para>This class uses an asynchronous web-request to check the product's maintenance contract. If the request does not complete within the timeout, maintenance will be assumed to be current. The default timeout is 10 seconds.</para>

    /// </remarks>

    public class ProductMaintenance: Observable, IObserver

    {



        string _serviceURL;

        Activation _activation;

        TimeSpan _timeout = TimeSpan.FromSeconds(10);

        ISynchronizeInvoke _synchronizer;

        ManualResetEvent _workerCompleted = new ManualResetEvent(false);

        AsyncWorker _worker;

        bool _started;

        ContractStatus _status;

        SqlDateTime _expDate;



        /// <summary>

        ///  Gets or sets the URL of the support service.

        /// </summary>

        public string ServiceURL

        {

            get {return _serviceURL;}

            set

            {

                // Assigning the same URL does not discard a finished or running check.
                if (value != _serviceURL)

                {

                    _serviceURL = value;

                    Reset();

                }

            }

        }



        /// <summary>

        ///  Gets or sets the TimeSpan after which the check will no longer wait for the support service to return.

        /// </summary>

        public TimeSpan Timeout

        {

            get {return _timeout;}

            set

            {

                _timeout = value;

            }

        }



        /// <summary>

        ///  Gets or sets the object to use for making asynchronous callbacks.

        /// </summary>

        /// <remarks>

        ///  <para>This property must be set to a valid ISynchronizeInvoke in order for the control to function. Normally, it will be the owning form (this).</para>

        /// </remarks>

        public ISynchronizeInvoke Synchronizer

        {

            get {return _synchronizer;}

            set

            {

                _synchronizer = value;

            }

        }



        /// <summary>

        ///  Gets or sets the ProductActivation object to use when checking product maintenance.

        /// </summary>

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

        [Browsable(false)]

        public Activation Activation

        {

            get {return _activation;}

            set 

            {

                if (_activation != value)

                {

                    // Observer registration moves with the value, so only the current activation's
                    // changes trigger a reset.
                    if (_activation != null) _activation.RemoveObserver(this);

                    _activation = value;

                    if (_activation != null) _activation.AddObserver(this);

                    this.Reset();

                }

            }

        }



        // IObserver

        void IObserver.ModelChanged(IObservable model, EventArgs e)

        {

            // Notifications from any other model are ignored.
            if (model == _activation) this.Reset();

        }



        /// <summary>

        /// Gets a bool value indicating whether the check is still ongoing.

        /// </summary>

        [Browsable(false)]

        public bool IsChecking 

        {

            get

            {

                this.Start();



                // Waiting for zero time only polls. Reading this property also starts the check if
                // it has not been started.
                return (_worker != null) && (! _worker.Wait(TimeSpan.Zero));

            }

        }



        /// <summary>

        ///  Gets the status of the contract maintenance.

        /// </summary>

        [Browsable(false)]

        public ContractStatus ContractStatus

        {

            get

            {

                this.FinishChecking();



                return _status;

            }

        }



        /// <summary>

        ///  Gets the expiration date of the maintenance contract, if the contract is Active or Expired.

        /// </summary>         

        [Browsable(false)]

        public SqlDateTime Expires

        {

            get

            {

                this.FinishChecking();



                return _expDate;

            }

        }



        /// <summary>

        /// Performs the steps for starting the contract status check.

        /// </summary>

        public void Start()

        {

            if (! _started)

            {

                // If the constructor throws because the URL, activation or synchronizer is
                // missing, _started stays false, so a later call tries again.
                _worker = new AsyncWorker(this);

                _started = true;

            }

        }



        // async

        void AsyncWorkerFinished(object state)

        {

            this.OnUpdated();

        }



        // waits until the web-request is complete, then operates the respective results

        void FinishChecking()

        {

            this.Start();



            if (_worker == null) return;



            // A timed-out check counts as an active contract with no known date. A result the
            // worker delivers later is dropped, because the worker reference is cleared below.
            if (_worker.Wait(this.Timeout))

            {

                _status  = _worker.Status;

                _expDate = _worker.ExpirationDate;

            }

            else

            {

                _status  = ContractStatus.Active;

                _expDate = SqlDateTime.Null;

            }



            // Clearing the worker while _started stays true means later reads return the cached
            // result without waiting or starting a new request.
            _worker  = null;

        }



        // reset status to default

        void Reset()

        {

            // A check that was already running is restarted with the new settings once the
            // defaults are published. A check that was never started stays idle.
            bool started = _started;

            _started = false;

            _worker  = null;

            _status  = ContractStatus.NotActivated;

            _expDate = SqlDateTime.Null;

            OnUpdated(EventArgs.Empty);



            if (started) Start();

        }



        class AsyncWorker

        {

            HttpWebRequest request;

            byte[] postData;

            ISynchronizeInvoke sync;

            WaitCallback callback;

            ManualResetEvent semaphore = new ManualResetEvent(false);



            public ContractStatus Status;

            public SqlDateTime ExpirationDate;



            public AsyncWorker(ProductMaintenance mom)

            {

                string serviceUrl = mom.ServiceURL;

                Activation activation = mom.Activation;

                sync = mom.Synchronizer;

                callback = new WaitCallback(mom.AsyncWorkerFinished);



                // basic verification

                if (serviceUrl == null || activation == null || sync == null)

                    throw new InvalidOperationException();



                // configure web-request

                if (activation.IsActivated == true)

                {

                    var data = new System.Collections.Specialized.NameValueCollection();

                    data["ActivationCode"] = activation.ActivationCode;

                    data["SerialNumber"]   = activation.SerialNumber;

                    data["SystemID"]       = activation.SystemID;

                    if (activation.UsesGroupName)

                    {

                        data["GroupName"] = activation.GroupName;

                    }

                    // ContentLength below must equal this encoded byte count.
                    this.postData = URI.EncodeFormData(data);

                    this.request = (HttpWebRequest)WebRequest.Create(serviceUrl);

                    request.Method = "POST";

                    request.KeepAlive = false;

                    request.ContentType = "application/x-www-form-urlencoded";

                    request.ContentLength = this.postData.Length;

                }



                // spawn new thread

                new Thread(new ThreadStart(AsyncMain)).Start();

            }



            public bool Wait(TimeSpan timeout)

            {

                return semaphore.WaitOne(timeout, false);

            }



            // async entry point

            void AsyncMain()

            {

                // These defaults also apply when the response status is not OK, so any answer
                // other than an OK response reads as an active contract.
                var status = ContractStatus.Active;

                var expDate = SqlDateTime.Null;

                try

                {

                    // send web-requet

                    if (this.request != null)

                    {

                        using (var requestStream = this.request.GetRequestStream())

                        {

                            requestStream.Write(this.postData, 0, this.postData.Length);

                        }

                        using (HttpWebResponse response = (HttpWebResponse)(request.GetResponse()))

                        {

                            StreamReader reader = new StreamReader(response.GetResponseStream());

                            string text = reader.ReadToEnd();

                            if (response.StatusCode == HttpStatusCode.OK)

                            {

                                // parse returned xml

                                XmlDocument contractDocument = new XmlDocument();

                                // With no resolver, loading the response never fetches external
                                // DTDs or entities.
                                contractDocument.XmlResolver = null;

                                contractDocument.LoadXml(text);



                                // check for expiration

                                XmlNodeList contractNodes = contractDocument.SelectNodes("/supportResponse/contract/expired");

                                if (contractNodes.Count != 0)

                                {

                                    status = ContractStatus.Expired;

                                }



                                // check for expiration date

                                foreach (XmlText written in contractDocument.SelectNodes("/supportResponse/contract/expires/text()"))

                                {

                                    // The "u" pattern is the universal sortable form ending in
                                    // 'Z'. The parsed value is converted to local time. If several
                                    // expires nodes are present, the last one wins.
                                    expDate = (SqlDateTime)DateTime.ParseExact(written.Value, "u", System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();

                                    status = ContractStatus.Active;

                                }

                            }

                        }

                    }

                    else

                    {

                        // No request is built for an unactivated product, so no network call is
                        // made.
                        status = ContractStatus.NotActivated;

                    }

                }

                catch

                {

                    // Any failure in sending, reading or parsing is treated as an active contract
                    // with no date.
                    status  = ContractStatus.Active;

                    expDate = SqlDateTime.Null;

                }

                finally

                {

                    // return results

                    this.Status         = status;

                    // Results are written before the event is set, so a thread released by Wait
                    // sees them.
                    this.ExpirationDate = expDate;

                    // Waiters are released before the callback is queued. The callback is only
                    // queued with BeginInvoke, so if the synchronizer's thread is blocked in Wait,
                    // it can return before the callback runs.
                    semaphore.Set();



                    // The callback runs on the synchronizer's thread and is queued even for a
                    // worker that has since been discarded by a reset or a timeout.
                    sync.BeginInvoke(callback, new object[] {this});

                }

            }

        }

    }

}
