/*
 * Manages named peripherals such as COM ports and the queued requests sent over them. A Curator
 * keeps each Peripheral in its Outside registry by name, hands out ComPort instances, and points
 * each port's GetExclusiveAccess delegate back to its own RequestExclusiveAccess, so Lock and Free
 * on a peripheral set its Occupied flag under the Curator's guard. A Peripheral numbers Request<T>
 * objects as Add puts them in its list, and Transmit later sends the pending ones in list order
 * through the abstract Request overloads of derived classes. While a response is awaited,
 * ActiveRequestId holds the id of that single request and refuses a second one. Take turns
 * received bytes into a request's Input, and Validate applies the caller's IsValid check.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;


namespace Communication
{
	/// <summary>
	/// Registry and gatekeeper for peripherals: entries are created, looked up, locked, freed,
	/// closed and removed here, keyed by peripheral name.
	/// </summary>
	public class Curator : BaseClass
	{
		/// <summary>
		/// Keyed by Peripheral.Name; Dismiss and RequestExclusiveAccess look a peripheral up by
		/// that name, so a peripheral whose name is not a key here counts as unknown.
		/// </summary>
		public Dictionary<string, Peripheral> Outside { get; protected set; }
		/// <summary>
		/// Guards changes to the Occupied flag of every registered peripheral;
		/// RequestExclusiveAccess waits on it without a timeout.
		/// </summary>
		protected BaseLibrary.Access AccessPeripherals { get; set; }


		public Curator() : base()
		{
			Outside = new Dictionary<string, Peripheral>();
			AccessPeripherals = new BaseLibrary.Access(false, "SynchronizePeripherals");
		}

		public override bool Reset()
		{
			return base.Reset();
		}


		/// <summary>
		/// Derives the name from the number, e.g. number 3 gives "COM3", so repeated calls with the
		/// same number reach the same registry entry.
		/// </summary>
		public ComPort ComPort(byte number, uint id = 0)
		{
			return ComPort($"COM{number}", number, id);
		}

		/// <summary>
		/// With number 0 this only looks up an existing ComPort by name; with a nonzero number it
		/// returns an existing ComPort on that same number or creates and registers a new one. Any
		/// mismatch is logged and null is returned.
		/// </summary>
		public ComPort ComPort(string name, byte number = 0, uint id = 0)
		{
			ComPort result = null;

			MethodBase method = null;
			string parameters = "";
			try
			{
				method = MethodBase.GetCurrentMethod();
				parameters = $"{nameof(name)}='{name}', {nameof(id)}={id}";

				// Number 0 means "no port given", so an entry that does not exist yet cannot be
				// created here.
				if (0 == number)
				{
					if (Outside.ContainsKey(name))
					{
						if (Outside[name] is ComPort)
						{
							var port = Outside[name] as ComPort;
							port.GetExclusiveAccess = RequestExclusiveAccess;
							result = port;
						}
						else
						{
							var message = $"Peripheral '{name}' is not of requested type 'ComPort'";
							ErrorsAdd(message, method, parameters);
						}
					}
					else
					{
						var message = $"Unknown peripheral '{name}'";
						ErrorsAdd(message, method, parameters);
					}
				}
				else
				{
					if (Outside.ContainsKey(name))
					{
						if (Outside[name] is ComPort)
						{
							var port = Outside[name] as ComPort;
							// A name stays bound to the port it was created with; asking for the
							// same name on another number, e.g. "Scanner" on 4 while it uses 2, is
							// refused instead of rebinding.
							if (number != port.Number)
							{
								var message = $"'{name}' ({nameof(ComPort)}) can not use port {number}, because it currently uses port {port.Number}";
								ErrorsAdd(message, method, parameters);
							}
							else
							{
								result = port;
							}
						}
						else
						{
							var message = $"Peripheral '{name}' is not of requested type 'ComPort'";
							ErrorsAdd(message, method, parameters);
						}
					}
					else
					{
						// The new port is added to Outside before its access delegate is set, so
						// Lock and Free on it already find it registered.
						result = new ComPort(name, number, id);
						Outside.Add(name, result);
						result.GetExclusiveAccess = RequestExclusiveAccess;
					}
				}
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, method, parameters);
			}

			return result;
		}

		/// <summary>
		/// Marks the peripheral as occupied; returns false and logs when it is null, unnamed or not
		/// registered here.
		/// </summary>
		public bool Lock(Peripheral peripheral)
		{
			var result = false;

			MethodBase method = null;
			string parameters = "";
			string portname = peripheral?.Name;
			try
			{
				method = MethodBase.GetCurrentMethod();
				parameters = $"peripheral='{portname}'";

				result = RequestExclusiveAccess(peripheral, true);
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, method, parameters);
			}

			return result;
		}

		/// <summary>
		/// Clears the occupied mark set by Lock, with the same registration checks.
		/// </summary>
		public bool Free(Peripheral peripheral)
		{
			var result = false;

			MethodBase method = null;
			string parameters = "";
			string identity = peripheral?.Name;
			try
			{
				method = MethodBase.GetCurrentMethod();
				parameters = $"peripheral='{identity}'";

				result = RequestExclusiveAccess(peripheral, false);
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, method, parameters);
			}

			return result;
		}

		/// <summary>
		/// Non-forced removal, so a peripheral that is still Occupied stays registered and an error
		/// is logged.
		/// </summary>
		public bool Dismiss(Peripheral peripheral)
		{
			return Dismiss(peripheral, false);
		}

		/// <summary>
		/// Every peripheral gets ShutdownActive before any is dismissed, so a thread retrying the
		/// ActiveRequestId guard on any of them stops retrying.
		/// </summary>
		public bool Shutdown()
		{
			var result = false;

			MethodBase method = null;
			string parameters = "";
			try
			{
				method = MethodBase.GetCurrentMethod();

				foreach (var entry in Outside) entry.Value.ShutdownActive = true;

				if (0 < Outside?.Count) 
				{ 
					// Iterates over a ToList snapshot because Dismiss removes entries from
					// Outside, and removing from a Dictionary during its own enumeration throws.
					foreach (var entry in Outside.ToList())
					{
						// Forced, so occupied peripherals are closed and removed as well.
						Dismiss(entry.Value, true);
					}
				}

				result = true;
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, method, parameters);
			}

			return result;
		}

		/// <summary>
		/// Closes every registered peripheral but leaves it in Outside, so it can be fetched and
		/// opened again later.
		/// </summary>
		public bool CloseAll()
		{
			var result = false;

			MethodBase method = null;
			string parameters = "";
			try
			{
				method = MethodBase.GetCurrentMethod();

				if (0 < Outside?.Count)
				{
					foreach (var entry in Outside)
					{
						entry.Value.Close();
					}
				}

				result = true;
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, method, parameters);
			}

			return result;
		}


		/// <summary>
		/// Sets or clears Occupied while holding AccessPeripherals; this is the target of every
		/// ComPort's GetExclusiveAccess delegate. Returns false when the peripheral is unregistered
		/// or the guard is missing or not obtained.
		/// </summary>
		public bool RequestExclusiveAccess(Peripheral peripheral, bool occupy)
		{
			var result = false;

			string identity = peripheral?.Name;
			if (!string.IsNullOrEmpty(identity) && Outside.ContainsKey(identity))
			{
				// A null AccessPeripherals counts as not obtained, so Occupied stays unchanged and
				// false is returned.
				if (AccessPeripherals?.WaitOne(Timeout.Infinite, true) ?? false)
				{
					peripheral.Occupied = occupy;
					result = true;
					AccessPeripherals.ReleaseMutex(true);
				}
			}
			else
			{
				MethodBase method = MethodBase.GetCurrentMethod();
				string parameters = $"peripheral='{identity}'"; ;

				var message = $"Unknown peripheral '{identity}'";
				ErrorsAdd(message, method, parameters);
			}

			return result;
		}


		/// <summary>
		/// Closes the peripheral and drops it from the registry; force skips the Occupied check and
		/// is used by Shutdown.
		/// </summary>
		protected bool Dismiss(Peripheral peripheral, bool force)
		{
			var result = false;

			MethodBase method = null;
			string parameters = "";
			string identity = peripheral?.Name;
			try
			{
				method = MethodBase.GetCurrentMethod();
				parameters = $"peripheral='{identity}'";

				if (!string.IsNullOrEmpty(identity) && Outside.ContainsKey(identity))
				{
					if (peripheral.Occupied && !force)
					{
						var message = $"Peripheral '{identity}' is in use and can't be dismissed";
						ErrorsAdd(message, method, parameters);
					}
					else
					{
						peripheral.Close();
						// The slot is set to null before Remove, so the registry no longer holds
						// the peripheral either way.
						Outside[identity] = null;
						Outside.Remove(identity);

						result = true;
					}
				}
				else
				{
					var message = $"Unknown peripheral '{identity}'";
					ErrorsAdd(message, method, parameters);
				}
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, method, parameters);
			}

			return result;
		}
	}


	/// <summary>
	/// Base for a transport: it owns a request list, request numbering and the single active
	/// request id, while derived classes supply opening, closing and the actual send and receive in
	/// the Request overloads.
	/// </summary>
	public abstract class Peripheral : BaseClass
	{
		#region Abstract parts
		public abstract bool IsOpen { get; }


		public abstract bool Open();

		public abstract bool Close();

		protected abstract bool Request(string output, string topic);
		/// <summary>
		/// Sends and waits up to wait for a response; the response and the outcome of isValid come
		/// back through the out parameters. Transmit treats a false return as a failed request.
		/// </summary>
		protected abstract bool Request(string output, string topic, out string response, out BaseLibrary.Bool validated, int wait = 0, Func<string, bool> isValid = null);
		protected abstract bool Request(byte[] output, string topic);
		protected abstract bool Request(byte[] output, string topic, out byte[] response, out BaseLibrary.Bool validated, int wait = 0, Func<byte[], bool> isValid = null);
		#endregion


		#region Constants
		/// <summary>
		/// A request id keeps its per-batch sequence number in the low 24 bits and a batch serial
		/// in the top 8 bits, which Clear increments.
		/// </summary>
		public static readonly uint MASK_REQUEST_ID = 0x00ffffff;
		public static readonly uint NO_REQUEST_ID = 0x00000000;
		public static readonly uint INVALID_REQUEST_ID = 0xffffffff;
		#endregion


		#region Types
		/// <summary>
		/// Pairs a block of bytes with its validation state; a null validated argument becomes a
		/// fresh Bool, so Validated is never null.
		/// </summary>
		public struct DataRecord
		{
			public byte[] Data; // variably long

			public BaseLibrary.Bool Validated; // unknown unless checked

			public DataRecord(byte[] data) 
				: this(data, new BaseLibrary.Bool())
			{
			}

			public DataRecord(byte[] data, BaseLibrary.Bool validated)
			{
				Data = data;
				Validated = validated ?? new BaseLibrary.Bool();
			}
		}


		/// <summary>
		/// Callback for logging traffic: input tells direction, and offset and count select the
		/// bytes of data that were moved.
		/// </summary>
		public delegate void LogHandler(bool input, byte[] data, int offset, int count, string hint);
		#endregion


		#region Inherited properties
		public string Name { get; protected set; }

		public uint Id { get; protected set; }

		public List<RequestBase> Requests { get; protected set; }

		/// <summary>
		/// Only set through the Curator's RequestExclusiveAccess, which changes it under the
		/// Curator's guard.
		/// </summary>
		public bool Occupied { get; internal set; }
		/// <summary>
		/// Supplied by the Curator that registered this peripheral; while it is null, Lock and Free
		/// return false.
		/// </summary>
		public Func<Peripheral, bool, bool> GetExclusiveAccess { get; internal set; }

		public int SleepBeforeReadAgain { get; set; }
		public int MaxInactivityTime { get; set; }
		/// <summary>
		/// Set by Curator.Shutdown so the ActiveRequestId setter stops waiting for its guard.
		/// </summary>
		public bool ShutdownActive { get; set; }
		public int MaxReadRetries { get; set; }

		public LogHandler LogCommunication { get; set; }
		#endregion


		#region Inherited constants

		#endregion


		#region Auxiliaries
		/// <summary>
		/// Serializes writes to ActiveRequestId; it is null during construction and only created by
		/// Initialize.
		/// </summary>
		protected BaseLibrary.Access ConcurrencyGuard { get; set; }

		private uint m_ActiveRequestId { get; set; }
		protected uint LastRequestId { get; set; }

		protected EventWaitHandle SignalResponse { get; set; }

		/// <summary>
		/// Holds INVALID_REQUEST_ID while idle. A real id may only replace INVALID_REQUEST_ID, and
		/// any id may be replaced by INVALID_REQUEST_ID; e.g. setting 7 while 5 is active throws
		/// InvalidOperationException, which keeps one response-awaiting request at a time.
		/// </summary>
		public uint ActiveRequestId
		{
			get
			{
				return m_ActiveRequestId;
			}
			set
			{
				var validAssignment = true;

				// Waits in slices of MaxInactivityTime milliseconds and tries again until the
				// guard is obtained or ShutdownActive is set; a missing guard counts as obtained.
				var obtained = ConcurrencyGuard?.WaitOne(MaxInactivityTime, true) ?? true;
				while (!obtained)
				{
					if (ShutdownActive) break;

					obtained = ConcurrencyGuard?.WaitOne(MaxInactivityTime, true) ?? true;
				}
				validAssignment = (INVALID_REQUEST_ID == m_ActiveRequestId || INVALID_REQUEST_ID == value);
				if (validAssignment) 
				{ 
					m_ActiveRequestId = value; 
				}
				ConcurrencyGuard?.ReleaseMutex(true);

				if (!validAssignment)
				{
					var message = "We can't handle data for several requests at the same time.";
					message += " Problem detected in assignment to ActiveRequestId";
					message += $" (currently {m_ActiveRequestId}, new {value}).";
					throw new InvalidOperationException(message);
				}
			}
		}
		#endregion


		/// <summary>
		/// ConcurrencyGuard is null while Initialize first runs, so that first ActiveRequestId
		/// assignment needs no guard; the guard is created at the end of Initialize.
		/// </summary>
		protected Peripheral(string name, uint id)
		{
			Name = name;
			Id = id;

			Requests = null;

			Occupied = false;

			SignalResponse = null;

			ShutdownActive = false;
			ConcurrencyGuard = null;

			Initialize();
		}

		/// <summary>
		/// Puts back the idle state: no active request, numbering restarted at serial 0 and
		/// sequence 0, default timings, and a guard if none exists yet.
		/// </summary>
		private void Initialize()
		{
			Requests?.Clear();

			ActiveRequestId = INVALID_REQUEST_ID;
			LastRequestId = 0;

			SleepBeforeReadAgain = -1;
			MaxInactivityTime = 100;
			MaxReadRetries = -1;

			if (null == ConcurrencyGuard)
			{
				ConcurrencyGuard = new BaseLibrary.Access(false, "ConcurrencyGuard");
			}
		}


		/// <summary>
		/// Goes through the owning Curator, so the Occupied flag only changes under its guard.
		/// </summary>
		public bool Lock()
		{
			return GetExclusiveAccess?.Invoke(this, true) ?? false;
		}

		public bool Free()
		{
			return GetExclusiveAccess?.Invoke(this, false) ?? false;
		}

		/// <summary>
		/// Besides base.Reset, this runs Initialize, which sets LastRequestId to 0 and so also
		/// restarts the batch serial that Clear cannot raise past 255.
		/// </summary>
		public override bool Reset()
		{
			var result = false;

			if (base.Reset())
			{
				Initialize();

				result = true;
			}

			return result;
		}

		/// <summary>
		/// Starts a new batch: empties the request list and raises the batch serial in the top 8
		/// bits while the low 24-bit sequence restarts at 0. Example: LastRequestId 0x01000007
		/// yields serial 1, so LastRequestId becomes 0x02000000 and the next Add gives 0x02000001.
		/// </summary>
		public virtual bool Clear()
		{
			var result = false;

			var mask = ~MASK_REQUEST_ID;
			var id = LastRequestId & mask;
			int shift = 0;
			// Shifts until the mask's lowest bit is set: 0xff000000 needs 24 shifts and ends as
			// 0xff, and id ends as the serial.
			while (0 == (mask & 0x00000001))
			{
				id >>= 1;
				mask >>= 1;
				shift += 1;
			}
			// With the mask at 0xff, serial 255 is the last one; from there only Reset restarts
			// numbering.
			if (id < mask)
			{
				Requests?.Clear();

				id += 1;
				LastRequestId = id << shift;

				result = true;
			}
			else
			{
				var message = $"Request ID reset count reached maximum ({mask})." +
					" Clear id by calling 'Reset()' and try again.";
				ErrorsAdd(message, MethodBase.GetCurrentMethod());
			}

			return result;
		}


		public string ID(RequestBase request)
		{
			string result = "";

			if (null != request)
			{
				result = ID(request.Id);
			}

			return result;
		}

		/// <summary>
		/// Formats an id as "serial - sequence"; e.g. 0x02000005 gives "2 - 5".
		/// </summary>
		public string ID(uint requestId)
		{
			string result = "";

			var mask = ~MASK_REQUEST_ID;
			var id = requestId & MASK_REQUEST_ID;
			var serial = requestId & mask;
			while (0 == (mask & 0x00000001))
			{
				serial >>= 1;
				mask >>= 1;
			}
			result = $"{serial} - {id}";

				return result;
		}
		#region Transmissions
		public virtual uint Request(
			  string telegram, string topic, int wait
			, Action<RequestBase> onExecuted = null, bool synchronous = true, bool skipOnError = true)
		{
			return Request(telegram, topic, null, onExecuted, synchronous, wait, skipOnError);
		}

		/// <summary>
		/// Queues a text request without sending it; the returned id is 0 when the sequence is
		/// exhausted or construction throws. Transmit sends it later.
		/// </summary>
		public virtual uint Request(
			  string telegram, string topic, Func<string, bool> isValid
			, Action<RequestBase> onExecuted = null, bool synchronous = true, int wait = 0, bool skipOnError = true)
		{
			var result = 0u;

			try
			{
				Request<string> request = null;
				request = new Request<string>(topic, telegram, skipOnError, wait, isValid, onExecuted)
				{
					  Synchronous = synchronous
				};

				result = Add(request);
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, MethodBase.GetCurrentMethod());
			}

			return result;
		}

		public virtual uint Request(
			  byte[] telegram, string topic, int wait
			, Action<RequestBase> onExecuted = null, bool synchronous = true, bool skipOnError = true)
		{
			return Request(telegram, topic, null, onExecuted, synchronous, wait, skipOnError);
		}

		public virtual uint Request(
			  byte[] telegram, string topic, Func<byte[], bool> isValid
			, Action<RequestBase> onExecuted = null, bool synchronous = true, int wait = 0, bool skipOnError = true)
		{
			var result = 0u;

			try
			{
				Request<byte[]> request = null;
				request = new Request<byte[]>(topic, telegram, skipOnError, wait, isValid, onExecuted)
				{
					  Synchronous = synchronous
				};

				result = Add(request);
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, MethodBase.GetCurrentMethod());
			}

			return result;
		}


		/// <summary>
		/// Finds a queued request by its full id, serial included; 0 and INVALID_REQUEST_ID never
		/// match, and null is returned when nothing matches.
		/// </summary>
		public virtual RequestBase Request(uint id)
		{
			RequestBase result = null;

			try
			{
				if ((INVALID_REQUEST_ID != id) && (NO_REQUEST_ID != id))
				{
					var matches = Requests.Cast<RequestBase>().Where(request => id == request.Id);
					if (0 < (matches?.Count() ?? 0))
					{
						result = matches.First();
					}
				}
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, MethodBase.GetCurrentMethod());
			}

			return result;
		}


		/// <summary>
		/// Sends each request that has not executed yet, in list order. With waitForResponse, each
		/// response is stored on its request; otherwise the fire-and-forget overloads are used.
		/// Returns false when nothing was sent or any sent request failed.
		/// </summary>
		public virtual bool Transmit(bool waitForResponse)
		{
			var result = false;

			try
			{
				if (0 < Requests?.Count)
				{
					var valid = true;
					var send = 0;

					for (var rNo = 0; rNo < Requests.Count; rNo++)
					{
						var request = Requests[rNo];

						if (null != request)
						{
							// After a failure, later requests with SkipOnError are passed over and
							// stay not executed, while those without it are still sent; a later
							// Transmit call tries the passed-over ones again.
							if (!request.Executed && (valid || !request.SkipOnError))
							{ 
								var asText = Requests[rNo] as Request<string>;
								var asBinary = Requests[rNo] as Request<byte[]>;

								if (null != asText)
								{
									send += 1;

									if (waitForResponse)
									{
										// Marks this request as the one a response is being read
										// for, and is cleared again right after the call.
										ActiveRequestId = request.Id;

										string response;
										BaseLibrary.Bool validated;
										if (Request(asText.Output, asText.Topic
											, out response, out validated
											, asText.MaxWaitMilliseconds, asText.IsValid))
										{
											asText.Input = response;
											request.Validated = validated;
										}
										else
										{
											valid = false;
										}

										ActiveRequestId = INVALID_REQUEST_ID;
									}
									else
									{
										ActiveRequestId = INVALID_REQUEST_ID;

										valid &= Request(asText.Output, asText.Topic);
									}
	
									// A request counts as executed and its callback runs whether
									// or not the send succeeded.
									request.Executed = true;
									request.OnExecuted?.Invoke(request);
								} 
								else if (null != asBinary)
								{
									send += 1;

									if (waitForResponse)
									{
										ActiveRequestId = request.Id;

										byte[] response;
										BaseLibrary.Bool validated;
										if (Request(asBinary.Output, asBinary.Topic
											, out response, out validated
											, asBinary.MaxWaitMilliseconds, asBinary.IsValid))
										{
											// Input is filled only when it is still null and
											// Validated still reports Virgin, so a value already
											// placed there before the call returns is kept.
											if ((null == asBinary.Input) 
												&& request.Validated.Virgin)
											{
												asBinary.Input = response;
												request.Validated = validated;
											}
										}
										else
										{
											valid = false;
										}

										ActiveRequestId = INVALID_REQUEST_ID;
									}
									else
									{
										ActiveRequestId = INVALID_REQUEST_ID;

										valid &= Request(asBinary.Output, asBinary.Topic);
									}

									request.Executed = true;
									request.OnExecuted?.Invoke(request);
								}

							}
						}
					}

					// Also reached when every pending request was passed over because of an
					// earlier failure in this call.
					if (0 == send)
					{
						var message = $"All requests have been sent already on {Name}";
						var method = MethodBase.GetCurrentMethod();
						ErrorsAdd(message, method);
					}
					else
					{
						result = valid;
					}
				}
				else
				{
					var message = $"{Name} has no prepared requests to send";
					var method = MethodBase.GetCurrentMethod();
					ErrorsAdd(message, method);
				}
			}
			catch (Exception exception)
			{
				ErrorsAdd(exception, MethodBase.GetCurrentMethod());
			}

			return result;
		}

		/// <summary>
		/// Appends the request and gives it the next id, e.g. LastRequestId 0x01000004 gives id
		/// 0x01000005. Returns 0 once the low 24 bits reach 0x00ffffff, and then Clear or Reset are
		/// needed.
		/// </summary>
		protected virtual uint Add(RequestBase request)
		{
			var result = 0u;

			var id = LastRequestId & MASK_REQUEST_ID;
			if (id < MASK_REQUEST_ID)
			{
				if (null == Requests) { Requests = new List<RequestBase>(); }
				Requests.Add(request);
				request.Id = ++LastRequestId;

				result = request.Id;
			}
			else
			{
				var message = $"Request ID reached maximum ({id})." +
					" Clear request buffer by calling 'Reset()' and try again.";
				ErrorsAdd(message, MethodBase.GetCurrentMethod(), request?.Topic);
			}

			return result;
		}
		#endregion
	}


	#region Base types
	/// <summary>
	/// Data records are transmitted in sequence
	/// Request records combine the transmitted data record with the expected response data record
	/// Requests must be added to the list before the first data record is sent BUT
	/// Received data must be collected in a data record while sending/reading
	/// Received data must be evaluated right after 'read', hence in 'read' method already
	/// </summary>
	public abstract class RequestBase : BaseClass
	{
		#region Constants
		/// <summary>
		/// Default response wait in milliseconds, used when a request is set up with wait 0.
		/// </summary>
		public static readonly int READ_TIMEOUT = 100;
		public static readonly int WRITE_TIMEOUT = 100;
		#endregion


		#region Inherited properties
		public uint Id { get; internal set; }

		public string Topic { get; protected set; }

		// How long to wait for response, if any
		public int MaxWaitMilliseconds { get; protected set; }


		// Skip if not executed successfully
		public bool SkipOnError { get; protected set; }


		// Completed
		public bool Executed { get; internal set; }


		// Expected data
		public abstract bool IsTextual { get; }
		public abstract bool IsBinary { get; }

		// Validation needed
		public BaseLibrary.Bool Validated { get; internal set; }

		// Event hook
		public Action<RequestBase> OnExecuted { get; protected set; }
		#endregion


		#region Inherited abstract properties
		public abstract bool NoResponse { get; }
		#endregion


		#region Auxiliaries

		#endregion


		/// <summary>
		/// The cast selects the constructor taking a callback, so this gives a request with no
		/// topic, no callback, SkipOnError and the default wait.
		/// </summary>
		public RequestBase()
			: this(null, (Action<RequestBase>)null)
		{

		}

		public RequestBase(string topic, Action<RequestBase> onExecuted = null, bool skipOnError = true, int wait = 0)
		{
			Id = 0;

			Initialize(topic, onExecuted, skipOnError, wait);
		}

		public bool Initialize(string topic, Action<RequestBase> onExecuted = null, 
			bool skipOnError = true, int wait = 0)
		{
			Topic = topic;
			// wait 0 means the default; e.g. 0 gives 100 ms, 250 stays 250.
			MaxWaitMilliseconds = (0 == wait) ? READ_TIMEOUT : wait;
			SkipOnError = skipOnError;

			Executed = false;
			Validated = BaseLibrary.Bool.Void;

			OnExecuted = onExecuted;

			return true;
		}

		public abstract BaseLibrary.Bool Validate(List<byte> list);
		internal abstract bool Take(List<byte> list);

		/// <summary>
		/// Keeps topic, callback and SkipOnError but clears Executed and Validated; the wait is set
		/// again from the argument, so a former custom wait goes back to READ_TIMEOUT unless it is
		/// passed again.
		/// </summary>
		public virtual void Reset(int wait = 0)
		{
			base.Reset();

			Initialize(Topic, OnExecuted, SkipOnError, wait);
		}

		/// <summary>
		/// Every argument replaces the current value, so calling it with no arguments also clears
		/// Topic and OnExecuted.
		/// </summary>
		public bool Set(string topic = null, Action<RequestBase> onExecuted = null,
			bool skipOnError = true, int wait = 0)
		{
			return Initialize(topic, onExecuted, skipOnError, wait);
		}
	}
	#endregion


	#region Derived types
	/// <summary>
	/// Request carrying a string or byte[] payload; Transmit only handles these two, and the
	/// payload kind is taken from the runtime type of Output.
	/// </summary>
	public class Request<T> : RequestBase
	{
		/// <summary>
		/// Request data must be provided by calling code
		/// </summary>
		public T Output { get; protected set; }

		public T Input { get; internal set; }


		public Func<T, bool> IsValid { get; protected set; }


		// How to handle communication
		public bool Synchronous { get; internal set; }


		// Expected data
		public override bool IsTextual { get => (Output is string); }
		public override bool IsBinary { get => (Output is byte[]); }

		/// <summary>
		/// True until a response has been stored in Input.
		/// </summary>
		public override bool NoResponse { get => (null == Input); }


		public Request()
			: this(null, default(T), true, 0, (Func<T, bool>)null)
		{

		}
		/// <summary>
		/// The base gets a null topic first; Initialize then sets the real topic together with the
		/// output and the validator.
		/// </summary>
		public Request(string topic, T output, bool skipOnError = true, int wait = 0, 
			Func<T, bool> isValid = null, Action<RequestBase> onExecuted = null)
			: base(null, onExecuted)
		{
			Initialize(topic, output, skipOnError, wait, isValid);
		}


		public bool Initialize(string topic, T output = default, bool skipOnError = true, int wait = 0, 
			Func<T, bool> isValid = null)
		{
			var result = false;

			if (Initialize(topic, OnExecuted, skipOnError, wait))
			{
				Output = output;
				Input = default;

				IsValid = isValid;

				result = true;
			}

			return result;
		}

		/// <summary>
		/// Decodes the received bytes as ASCII for text requests or passes them unchanged for
		/// binary ones and applies IsValid. Returns Void when there is no validator or no bytes, so
		/// "not checked" differs from "failed".
		/// </summary>
		public override BaseLibrary.Bool Validate(List<byte> list)
		{
			BaseLibrary.Bool result = null;

			if ((null != IsValid) && (0 < list?.Count))
			{
				object data = null;

				var array = list.ToArray();
				if (IsBinary)
				{
					data = array;
				}
				else if (IsTextual)
				{
					data = System.Text.Encoding.ASCII.GetString(array);
				}
				else
				{
					var message = "Unhandled data type T in Request<T>";
					var parameters = $"{nameof(list)}[{list?.Count ?? 0} items]";
					ErrorsAdd(message, MethodBase.GetCurrentMethod(), parameters);
				}

				result = IsValid((T)data) ? BaseLibrary.Bool.True : BaseLibrary.Bool.False;
			}
			else
			{
				result = BaseLibrary.Bool.Void;
			}

			return result;
		}


		/// <summary>
		/// Moves received bytes into Input as ASCII text or a byte array and empties the list so
		/// the same bytes are not taken twice. Returns false for an empty or null list, or when
		/// Output is neither string nor byte[], e.g. still null.
		/// </summary>
		internal override bool Take(List<byte> list)
		{
			var result = false;

			if (0 < list?.Count)
			{
				object data = null;

				var array = list.ToArray();
				var converted = true;
				if (IsBinary)
				{
					data = array;
				}
				else if (IsTextual)
				{
					data = System.Text.Encoding.ASCII.GetString(array);
				}
				else
				{
					var message = "Unhandled data type T in Request<T>";
					var parameters = $"{nameof(list)}[{list?.Count ?? 0} items]";
					ErrorsAdd(message, MethodBase.GetCurrentMethod(), parameters);

					converted = false;
				}

				if (converted)
				{
					Input = (T)data;
					list.Clear();
				}

				result = converted;
			}

			return result;
		}


		/// <summary>
		/// Restarts the request with the same Output, topic and validator while clearing Input,
		/// Executed and Validated, so it can be sent again.
		/// </summary>
		public override void Reset(int wait = 0)
		{
			base.Reset(0);

			Initialize(Topic, Output, SkipOnError, wait, IsValid);
		}

		/// <summary>
		/// Fills a request only once: a null output or an Output that is already set adds an error
		/// and returns false. Like Initialize, it replaces the topic, with null when none is
		/// passed.
		/// </summary>
		public bool Set(T output, bool skipOnError = true, string topic = null,
			int wait = 0, Func<T, bool> isValid = null)
		{
			var result = false;

			if (null != output)
			{ 
				if (null != Output)
				{
					Errors?.Add($"Output has already been set");
				}
				else
				{
					result = Initialize(topic, output, skipOnError, wait, isValid);
				}
			}
			else
			{
				Errors?.Add($"output must not be NULL");
			}

			return result;
		}
	}
	#endregion
}
