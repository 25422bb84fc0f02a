using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dradatia.Utilities {
	public class AMT_BgWorker {

		// internal member variables
		private int ID;
		private object Arg;
		private BackgroundWorker Worker;
		private DoWorkEventHandler WorkerHandler;

		// only for read access
		public bool IsBusy { get { return Worker.IsBusy; } }


		/// <summary>
		/// Construct a background worker object
		/// </summary>
		public AMT_BgWorker() {
			Worker = new BackgroundWorker();
			// CancelAsync throws unless cancellation support is switched on.
			Worker.WorkerSupportsCancellation = true;
			Worker.RunWorkerCompleted += RunCompleted;
		}

		/// <summary>
		/// Run the worker thread
		/// </summary>
		/// <param name="id">the ID of this worker thread</param>
		/// <param name="handler">event handler to be called when the thread is running</param>
		/// <param name="waitCompleted">if "true" we need to wait for the handler to finish before this method returns</param>
		/// <param name="argument">an optional argument passed to the worker thread</param>
		/// <returns>"true" if the thread is started, "false" otherwise</returns>
		public bool Run(int id, DoWorkEventHandler handler, bool waitCompleted = false, object argument = null) {
			// if we are busy -> just forget about the request
			if (this.IsBusy) {
				// if it is exactly the same activity, we take this request as requesting a COMMAND_STOP
				if (id == ID) {
					Worker.CancelAsync();
				}
				// A busy worker drops the request rather than queueing it, even when it was read
				// as a cancel.
				return false;
			}

			// store the ID and Argument in our class
			ID = id;
			Arg = argument;
			// assin the handler
			WorkerHandler = handler;

			// raise the event STARTED first
			RaiseEvent(BgWorkerEventArgs.EventEnum.STARTED);

			// option1: the caller only wants to wait until the operation is finished
			if (waitCompleted) {
				DoWorkEventArgs dwe = new DoWorkEventArgs(Arg);
				WorkerHandler(Worker, dwe);
				// The waiting path calls RunCompleted directly so subscribers get the same final
				// event as an asynchronous run.
				RunCompleted(Worker, new RunWorkerCompletedEventArgs(dwe.Result, null, dwe.Cancel));
				// A null result converts to false.
				return Convert.ToBoolean(dwe.Result);
			}

			// option2: return immediately 
			Worker.DoWork += WorkerHandler;
			Worker.RunWorkerAsync(Arg);
			return true;
		}

		/// <summary>
		/// tell the DoWork-method to terminate early
		/// </summary>
		public void Cancel() {
			if (this.IsBusy) {
				Worker.CancelAsync();
			}
		}


		/// <summary>
		/// Record the result of the background worker, set the internal flag and raise the according event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RunCompleted(object sender, RunWorkerCompletedEventArgs e) {
			try {
				// cancelled
				if (e.Cancelled) {
					RaiseEvent(BgWorkerEventArgs.EventEnum.CANCELED);
				} else {
					// otherwise we trust the Boolean value of the result property, which has be set by the DoWork-method
					RaiseEvent(Convert.ToBoolean(e.Result) ? BgWorkerEventArgs.EventEnum.SUCCESS : BgWorkerEventArgs.EventEnum.FAILED);
				}
			} catch {
				// Reading Result throws when DoWork threw, and Convert throws for a result that is
				// not boolean-convertible. Both end up here as ERROR.
				RaiseEvent(BgWorkerEventArgs.EventEnum.ERROR);
			} finally {
				// unregister the worker handle
				Worker.DoWork -= WorkerHandler;
				WorkerHandler = null;
			}
		}



		#region event handling

		// event handling: extend the EventArgs to be able to carry the ID and arguments that were used to start the worker thread
		public class BgWorkerEventArgs : EventArgs {
			public int ID { get; private set; }
			public object Arg { get; private set; }
			public enum EventEnum { STARTED, SUCCESS, FAILED, ERROR, CANCELED };
			public BgWorkerEventArgs.EventEnum Event { get; private set; }

			public BgWorkerEventArgs(int id, object argument, BgWorkerEventArgs.EventEnum evt) {
				ID = id;
				Arg = argument;
				Event = evt;
			}
		}

		// extended event handler carrying the worker ID and argument
		public event EventHandler<BgWorkerEventArgs> BgWorkerEvent;

		// event dispatcher
		private void RaiseEvent(BgWorkerEventArgs.EventEnum evt) {
			if (BgWorkerEvent != null) {
				// ID and Arg are read when the event is raised, so each event reports the run that
				// was last started.
				BgWorkerEvent(this, new BgWorkerEventArgs(ID, Arg, evt));
			}
		}

		#endregion

	}
}
