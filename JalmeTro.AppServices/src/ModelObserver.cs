/*
 * Coalesces change notifications from an IObservable model and delivers them on the thread that
 * owns View. It registers with the model only while View has a window handle, and follows handle
 * creation, handle destruction and swaps of View or Model. The first change queues one BeginInvoke
 * call; later changes are dropped until that call runs, so a burst produces one delivery carrying
 * the first event's arguments. Delivery goes to Controller first and then to ModelChanged
 * subscribers. Suspend holds a notification back until Resume delivers it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using JalmeTro.Util;

namespace JalmeTro.AppServices {
    public class ModelObserver : Component, IObserver {
		private IObservable model;
		private Control view;
		private IObserver controller;
		/// <summary>
		/// Arguments of the notification that is queued, or held while suspended; while non-null,
		/// further changes are dropped until it is delivered or Model is replaced.
		/// </summary>
		private EventArgs inFlightNotification;
		/// <summary>
		/// Created on first use and reused for every BeginInvoke call.
		/// </summary>
		private NotEventHandler notificationHandler;
		private bool isSuspended;
		private bool isDisposed;

		private ModelObserver(){
		}

		/// <summary>
		/// Adding to the container makes disposing the container call Dispose, which unregisters
		/// from Model.
		/// </summary>
		public ModelObserver(IContainer container) {
			container.Add(this);
		}

		[
		ParenthesizePropertyName(true),
		Description("The root of the view hierarchy. Required for notifications to be delivered.")
		]
		public Control View {
			get { return this.view; }
			set {
                // Compared by reference, so assigning the same view does nothing. Otherwise
                // registration moves to the new view's handle lifetime; if that view has no handle
                // yet, ViewHandleCreated registers later.
                if((object)this.view != (object)value) {
                    Control oldView = this.view;
					this.view = value;
					IObservable oldModel = this.Model;
					if(oldView != null){
						if (oldModel != null) {
							oldModel.RemoveObserver(this);
						}
						oldView.HandleCreated -= ViewHandleCreated;
						oldView.HandleDestroyed -= ViewHandleDestroyed;
					}
					if(value != null){
						value.HandleCreated += ViewHandleCreated;
						value.HandleDestroyed += ViewHandleDestroyed;
						if (oldModel != null && value.IsHandleCreated) {
							oldModel.AddObserver(this);
						}
					}
				}
			}
		}

		private void ViewHandleCreated(object sender, System.EventArgs e) {
			if (Model != null) {
				Model.AddObserver(this);
			}
    	}

		private void ViewHandleDestroyed(object sender, System.EventArgs e) {
			if (Model != null) {
				Model.RemoveObserver(this);
			}
    	}

		[
		DefaultValue(null),
		Description("The data model object (observable) for which notifications are to be coalesced.")
		]
		public IObservable Model {
			get { return this.model;  }
			set {
                // Clearing the pending notification lets the new model's first change queue a
                // call. A call already queued for the old model is dropped in
                // DeliverPendingChangeNotification, because its sender no longer matches Model.
                if((object)this.model != (object)value) {
                    IObservable oldModel = this.model;
				
					this.model = value;
					Control oldView = this.View;
					this.inFlightNotification = null;
					if (oldModel != null && oldView != null && oldView.IsHandleCreated) {
						oldModel.RemoveObserver(this);
					}				
					if (value != null && oldView != null && oldView.IsHandleCreated) {
						value.AddObserver(this);
					}
				}
			}
		}
            
		public void Suspend() {
			isSuspended = true;
		}
		public void Resume() {
			// The held notification is delivered directly on the calling thread, not through
			// BeginInvoke.
			if (isSuspended) {
				isSuspended = false;
				if (inFlightNotification != null) {
					DeliverPendingChangeNotification(this.Model, inFlightNotification);
				}
			}
		}
		public bool IsSuspended {
			get { return isSuspended; }
		}

		[
		DefaultValue(null),
		Description("Notified after Model broadcasts a change notification. Notification is deferred, and delivered on the thread which created the view. (See also the ModelChanged event, which is equivalent.)")
		]
		public IObserver Controller {
			get { return controller; }
			set { controller = value; }
		}

		/// <summary>
		/// At design time the designer's root component becomes Controller if it implements
		/// IObserver, and becomes View if it is a Control.
		/// </summary>
		public override ISite Site {
			set {
				base.Site = value;
				if(value != null){
					IDesignerHost host = value.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if(host != null){
						IComponent root = host.RootComponent;
						IObserver observer = root as IObserver;
						if(observer != null){
							Controller = observer;
						}
						Control control = root as Control;
						if(control != null){
							View = control;
						}
					}
				}
			}
		}

        delegate void NotEventHandler(object sender, EventArgs e);

		[
		Description("Raised after Model broadcasts a change notification. Notification is deferred, and delivered on the thread which created the view. (See also the Controller property, which is equivalent.)")
		]
        public event EventHandler ModelChanged;

		/// <summary>
		/// Makes the same two deliveries as DeliverPendingChangeNotification, but synchronously and
		/// without its checks.
		/// </summary>
		protected virtual void OnModelChanged(EventArgs e) {
			IObservable observedModel = Model;
			IObserver controller = Controller;
			if(controller != null){
				controller.ModelChanged(observedModel, e);
			}
			if(ModelChanged != null){
				ModelChanged(observedModel, e);
			}
		}

		/// <summary>
		/// Sends a change through the same coalescing path as a real model notification, reported
		/// as coming from Model.
		/// </summary>
		public void SimulateChange(EventArgs e) {
			((IObserver)this).ModelChanged(this.Model, e);
		}

        void IObserver.ModelChanged(IObservable model, EventArgs e) {
            // A notification is already pending, so this one is folded into it.
            if(inFlightNotification != null){
                return;
            }
			if(this.View == null){
				throw new InvalidOperationException("The View property of DeferredObserver must be set in order for notifications to be delivered.");
			}
			// While suspended, nothing is queued, but e is still recorded below so that Resume can
			// deliver it.
			if(!IsSuspended){
				// Returns before recording e, so the next change tries again once a handle exists.
				if(this.View.IsDisposed || !View.IsHandleCreated){
					Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "ModelObserver: Model is changing, but cannot marshall notification to message loop because View has been '{0}'. Make sure to properly dispose both the View and ModelObserver.\n    Model = {1}\n    View = {2}\n    Controller = {3}", this.View.IsDisposed ? "disposed" : "closed", Model, View, Controller));
					return;
				}
				if(notificationHandler == null){
					notificationHandler = new NotEventHandler(DeliverPendingChangeNotification);
				}
				this.View.BeginInvoke(notificationHandler, new Object[2] {model, e});
			}
			inFlightNotification = e;
        }

        protected virtual void DeliverPendingChangeNotification(object sender, EventArgs e) {
			// Drops calls that were queued for a model since replaced, and calls arriving after
			// Dispose.
			if(sender != this.Model || IsDisposed) {
				return;
			}
			// Cleared before delivery, so changes raised by the handlers queue a fresh
			// notification.
			inFlightNotification = null;
			if(this.View.IsDisposed || !View.IsHandleCreated){
				Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "ModelObserver: Change notification arrived through wessage loop, but View has been '{0}'. Make sure to properly dispose both the View and ModelObserver.\n    Model = {1}\n    View = {2}\n    Controller = {3}", this.View.IsDisposed ? "disposed" : "closed", Model, View, Controller));
				return;
			}
			if(Controller != null){
				Controller.ModelChanged(Model, e);
			}
			if(ModelChanged != null){
				ModelChanged(Model, e);
			}
		}

		protected override void Dispose(bool disposing) {
			// Set first, so BeginInvoke calls that run after disposal do nothing.
			isDisposed = true;
			if(disposing && (Model != null)){
				Model.RemoveObserver(this);				
			}
			base.Dispose(disposing);
		}
		public bool IsDisposed {
			get { return isDisposed;  }
		}
	}
}
