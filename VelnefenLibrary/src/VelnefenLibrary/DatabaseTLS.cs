using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace VelnefenLibrary
{
  /// <summary>
  /// Class to handle the database (TLS) for Velnefen.
  /// </summary>
  public class DatabaseTLS
  {
    /// <summary>
    ///  Delegate to signal an error has happened.
    /// </summary>
    public delegate void DelegateShowErrorMessage( string message, string context);
    event DelegateShowErrorMessage ShowErrorMessageEventHandler;
    /// <summary>
    /// Property to set/handle a delegate to show an error message.
    /// </summary>
    public DelegateShowErrorMessage ShowErrorMessageEvent { get { return ShowErrorMessageEventHandler; } set { ShowErrorMessageEventHandler = value; } }
    /// <summary>
    /// With no handler set, the call does nothing, so errors surface only through LastErrorMessage.
    /// </summary>
    internal void ShowErrorMessage(string message, string context) { if (ShowErrorMessageEventHandler != null) ShowErrorMessageEventHandler(message, context); }

    /// <summary>
    /// Delegate to signal an exception has happened.
    /// </summary>
    public delegate void DelegateShowExceptionMessage(Exception exception, string context);
    event DelegateShowExceptionMessage ShowExceptionMessageEventHandler;
    /// <summary>
    /// Property to set/handle a delegate to show an exception message.
    /// </summary>
    public DelegateShowExceptionMessage ShowExceptionMessageEvent { get { return ShowExceptionMessageEventHandler; } set { ShowExceptionMessageEventHandler = value; } }
    internal void ShowExceptionMessage(Exception exception, string context) { if (ShowExceptionMessageEventHandler != null) ShowExceptionMessageEventHandler(exception, context); }

    /// <summary>
    /// Delegate to log an event without a context.
    /// </summary>
    public delegate void DelegateLogMessage(string message);
    /// <summary>
    /// Delegate to log an event with a context.
    /// </summary>
    public delegate void DelegateLogContext(string message, string context);
    event DelegateLogMessage LogMessageEventHandler;
    event DelegateLogContext LogContextEventHandler;

    /// <summary>
    /// Property to set/handle a delegate to log messages without context.
    /// </summary>
    public DelegateLogMessage LogMessageEvent { get { return LogMessageEventHandler; } set { LogMessageEventHandler = value; } }
    /// <summary>
    /// Property to set/handle a delegate to log messages with context.
    /// </summary>
    public DelegateLogContext LogContextEvent { get { return LogContextEventHandler; } set { LogContextEventHandler = value; } }

    /// <summary>
    /// Logging is suppressed when LogIsActive is false or no handler is set. Error, exception and
    /// status messages are not affected by LogIsActive.
    /// </summary>
    internal void Log(string message) { if ( LogIsActive && LogMessageEventHandler != null) LogMessageEventHandler(message); }
    internal void Log(string message, string context) { if ( LogIsActive && LogContextEventHandler != null) LogContextEventHandler(message, context); }

    /// <summary>
    /// Delegate to show some status with a message.
    /// </summary>
    public delegate void DelegateShowStatusMessage(string message);
    event DelegateShowStatusMessage ShowStatusMessageEventHandler;
    /// <summary>
    /// Property to set/handle a delegate to show a status message.
    /// </summary>
    public DelegateShowStatusMessage ShowStatusMessageEvent { get { return ShowStatusMessageEventHandler; } set { ShowStatusMessageEventHandler = value; } }
    internal void ShowStatusMessage(string message) { if (ShowStatusMessageEventHandler != null) ShowStatusMessageEventHandler(message); }

    /// <summary>
    /// The Error that happened last in form of a message.
    /// </summary>
    public static string LastErrorStatic { get; protected set; }
    /// <summary>
    /// The exception that happened last.
    /// </summary>
    public static Exception LastExceptionStatic { get; protected set; }
    /// <summary>
    /// The last message provided by calc. This includes Errors in inspection.
    /// </summary>
    static public string LastMessageStatic { get; protected set; }

    /// <summary>
    /// Extended error information about the last database message (Uri, Response).
    /// </summary>
    public string LastErrorMessage { get; protected set; }
    /// <summary>
    /// Extended exception information about the last database message if the last exception.
    /// </summary>
    public Exception LastException { get; protected set; }
    /// <summary>
    /// Extended information about the last database message (Uri, Response).
    /// </summary>
    public string LastMessage { get; protected set; }

    /// <summary>
    /// Server to access.
    /// </summary>
    public string Server { get; protected set; }
    /// <summary>
    /// Port to use at the server.
    /// </summary>
    public int Port { get; protected set; }
    /// <summary>
    /// User to use for login.
    /// </summary>
    public string User { get; protected set; }
    /// <summary>
    /// Password for login.
    /// </summary>
    public string Password { get; protected set; }

    /// <summary>
    /// Subset of the URLs to use based on the initialization parameters (server port).
    /// </summary>
    public RestApiVelnefen RestApi { get; protected set; }

    protected RestApiClient RestClient { get; set; }
    protected RestApiClient.DelegateLogAPI LogAPI { get; set; }

    /// <summary>
    /// Current status of the model, true if connected (the model was initialized, tests server connectivity).
    /// </summary>
    [JsonIgnore]
    public bool IsOpen { get { return HealthCheck(); } }

    /// <summary>
    /// Forwards the RestClient log delegate. If not initialized it sets a value to use if later initialized. Do not set after Initialize.
    /// </summary>
    public RestApiClient.DelegateLogAPI LogRestClient
    {
      get
      { return ( RestClient != null ) ? RestClient.LogAPI : LogAPI; }
      set
      {
        // RestClient is rebuilt on every Initialize, so the getter returns the live client's
        // delegate once one exists and the stored LogAPI only before that.
        if (RestClient != null)
          RestClient.LogAPI = value;
        else
          LogAPI = value;
      }
    }

    /// <summary>
    /// Controls the log of the Database operations, default is active (true).
    /// </summary>
    public bool LogIsActive { get; set; } = true;

    /// <summary>
    /// Constructor to create and initialize a database model.
    /// </summary>
    public DatabaseTLS()
    {
      // At construction RestClient is still null, so LogRestClient supplies LogAPI, which is also
      // null at this point. A log delegate set later is forwarded straight to the client created
      // here.
      Initialize("", 0, "", (RestApiVelnefen)null);
    }

    /// <summary>
    /// Initializes the database model to work with the passed values.
    /// </summary>
    /// <param name="server">The server for the database.</param>
    /// <param name="port">The port where to contact the database.</param>
    /// <returns></returns>
    public bool Initialize(string server, int port)
    {
      // Reuses the current RestApi object when one exists, so only the server, port and token
      // change.
      return Initialize(server, port, "", (RestApi != null) ? RestApi : new RestApiVelnefen());
    }

    /// <summary>
    /// Initializes the database model to work with the passed values.
    /// </summary>
    /// <param name="server">The server for the database.</param>
    /// <param name="port">The port where to contact the database.</param>
    /// <param name="authenticationToken">The token to use for login over the GET header.</param>
    /// <returns></returns>
    public bool Initialize(string server, int port, string authenticationToken)
    {
      return Initialize(server, port, authenticationToken, (RestApi != null) ? RestApi : new RestApiVelnefen());
    }

    /// <summary>
    /// Initializes the database model to work with the passed values.
    /// </summary>
    /// <param name="server">The server for the database.</param>
    /// <param name="port">The port where to contact the database.</param>
    /// <param name="authenticationToken">The token to use for login over the GET header.</param>
    /// <param name="restApi">The parameter for the URL.</param>
    /// <returns></returns>
    public bool Initialize(string server, int port, string authenticationToken, RestApiVelnefen restApi)
    {
      bool rres = Initialize(server, port, authenticationToken, "", "");
      if (restApi != null)
        RestApi = restApi;
      return rres;
    }

    /// <summary>
    /// Initialize the database model.
    /// </summary>
    /// <param name="server">The database server.</param>
    /// <param name="port">The port to contact the database.</param>
    /// <param name="authenticationToken">The TOKEN to authenticate the access (over the GET header).</param>
    /// <param name="loginUser">User to log in (optional).</param>
    /// <param name="loginPassword">Password to log in (optional).</param>
    /// <returns></returns>
    public bool Initialize(string server, int port, string authenticationToken, string loginUser, string loginPassword)
    {
      bool rres = false;
      try
      {
        Server = server;
        Port = port;
        User = loginUser;
        Password = loginPassword;

        // An existing RestApi object is kept but reset to the default paths, so any custom root,
        // instance, product or composition set earlier is overwritten by each Initialize.
        if (RestApi == null)
          RestApi = new RestApiVelnefen();
        else
          RestApi.Initialize();

        // LogRestClient is read before RestClient is replaced, so the log delegate of the previous
        // client (or the value stored in LogAPI before any client existed) is carried over to the
        // new one. Moving this assignment after creating the client would lose that delegate.
        RestClient = new RestApiClient(LogRestClient) { ShowErrorMessageEvent = ShowErrorMessage, ShowExceptionMessageEvent = ShowExceptionMessage, LogMessageEvent = Log };
        // The token can only be applied after the client exists. An empty or null token leaves the
        // client without an authentication header.
        if (!string.IsNullOrEmpty(authenticationToken))
          LoginBypass(authenticationToken);
        // Holds whenever construction succeeded; false is returned only when an exception reached
        // the catch below.
        rres = RestClient != null;
      }
      catch(Exception ex)
      {
        // Unlike the request methods, Initialize both stores the exception and reports it to the
        // exception handler.
        LastException = ex;
        ShowExceptionMessage(ex, "Initialize Model");
      }
      return rres;
    }

    /// <summary>
    /// Controls if the API Logger will log contents with more than Large Message Size (15 kb).
    /// </summary>
    /// <param name="dontLog">True if Large Message should not be logged, false if only >15 kb Messages won't be logged.</param>
    public void DontLogBigContent( bool dontLog)
    {
      // Applies to the current client only. Initialize creates a new client, so this must be set
      // again after each Initialize.
      if (RestClient != null)
        RestClient.DontLogBigContent = dontLog;
    }

    /// <summary>
    /// Sets the token to login. Should (mostly) not be used, only if the token was determined directly from the database connection. Until now the only option to retrieve the token.
    /// </summary>
    /// <param name="authenticationToken">The TOKEN to authenticate the access (over the GET header).</param>
    /// <returns></returns>
    public bool LoginBypass(string authenticationToken)
    {
      // Sends the token under the header name "apikey". Returns false without a request when no
      // client exists.
      return RestClient?.SetAuthenticationToken( "apikey", authenticationToken ) ?? false;
    }

      /// <summary>
      /// Creates a new device in the database and stores the passed configuration string.
      /// </summary>
      /// <param name="serialNumber">The device Serial that will be created.</param>
      /// <param name="orderNumber">The device Order Number that will be created.</param>
      /// <returns></returns>
    public bool CreateDevice(uint serialNumber, uint orderNumber)
    {
      // uint.ToString yields plain decimal digits with no sign or separators, matching the serial
      // text used in paths and bodies.
      return CreateDevice(serialNumber.ToString(), orderNumber.ToString());
    }

    /// <summary>
    /// Creates a new device in the database and stores the passed configuration string.
    /// </summary>
    /// <param name="serialNumber">The device Serial that will be created.</param>
    /// <param name="orderNumber">The device Order Number that will be created.</param>
    /// <returns></returns>
    public bool CreateDevice(string serialNumber, string orderNumber)
    {
      bool rres = false;
      string context = "Create Device (bodycalec)";
      try
      {
        LastErrorMessage = "";
        LastException = null;
        LastMessage = "";

        DeviceAttributes da = new DeviceAttributes { serial = serialNumber, batch = orderNumber, subcomponent = new ComponentAttributes[] { new ComponentAttributes { serial = serialNumber } } };

        string jsonData = JsonConvert.SerializeObject( da);

        // The serial replaces every occurrence of ParameterSerial in the template. A null template
        // yields a null path that is passed on unchanged.
        string path = RestApi.StoreDeviceData?.Replace(RestApi.ParameterSerial, serialNumber);

        // Replaces the generic context so logs and errors name the serial.
        context = "Create device for SN " + serialNumber + ")";
        
        string answer = RestClient.PostRequest(Server, Port, path, jsonData, true, context);

        // On 409 Conflict, CheckResponse writes the "already exists" text into LastErrorMessage.
        CheckResponse(path, jsonData, answer, context, "POST", "SN " + serialNumber + " already exists.");

        // The result depends only on the RestClient's error state. A conflict message written by
        // CheckResponse to LastErrorMessage does not by itself make this return false.
        rres = string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null;
      }
      catch( Exception ex)
      {
        // Exceptions in the request methods are only stored in LastException and are not passed to
        // the exception handler.
        LastException = ex;
      }
      return rres;
    }

    /// <summary>
    /// Creates a new device configuration in the database.
    /// </summary>
    /// <param name="serialNumber">The device Serial that will be created.</param>
    /// <param name="orderNumber">The device Order Number that will be created.</param>
    /// <returns></returns>
    public bool CreateConfiguration(uint serialNumber, uint orderNumber)
    {
      return CreateConfiguration(serialNumber.ToString(), orderNumber.ToString());
    }

    /// <summary>
      /// Creates a new device configuration in the database.
      /// </summary>
      /// <param name="serialNumber">The device Serial that will be created.</param>
      /// <param name="orderNumber">The device Order Number that will be created.</param>
      /// <returns></returns>
    public bool CreateConfiguration(string serialNumber, string orderNumber)
    {
      bool rres = false;
      string context = "Create Configuration";
      try
      {
        LastErrorMessage = "";
        LastException = null;
        LastMessage = "";

        DeviceConfiguration dc = new DeviceConfiguration { serial = serialNumber, batch = orderNumber };

        string jsonData = JsonConvert.SerializeObject(dc);

        string path = RestApi.Configuration?.Replace(RestApi.ParameterSerial, serialNumber);

        context = "Create configuration for SN " + serialNumber + " (Order " + orderNumber + ")";

        string answer = RestClient.PostRequest(Server, Port, path, jsonData, true, context);

        // HTTP 409 Conflict counts as success here. The text goes to LastMessage, not
        // LastErrorMessage, so callers can tell an existing configuration apart from a failure.
        if( System.Net.HttpStatusCode.Conflict == RestClient.StatusCode)
        {
          LastMessage = "Configuration for SN " + serialNumber + " already exists.";
          rres = true;   // we here have a valid case where we are logged in by another application and we don't have write permission
        }
        else
        {
          // No direct check here, answer is the configuration and error may be Conflict if it exists...
          rres = string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null;
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
      }
      return rres;
    }

    /// <summary>
    /// Stores the passed configuration string to persist for this device.
    /// </summary>
    /// <param name="serialNumber">The device-serial for the configuration.</param>
    /// <param name="configuration">The configuration as JSON string.</param>
    /// <returns></returns>
    public bool StoreConfiguration(uint serialNumber, string configuration)
    {
      return StoreConfiguration(serialNumber.ToString(), configuration);
    }

    /// <summary>
    /// Stores the passed configuration string to persist for this device.
    /// </summary>
    /// <param name="serialNumber">The device-serial for the configuration.</param>
    /// <param name="configuration">The configuration as JSON string.</param>
    /// <returns></returns>
    public bool StoreConfiguration(string serialNumber, string configuration)
    {
      bool rres = false;
      string context = "Store Device Configuration";
      try
      {
        LastErrorMessage = "";
        LastException = null;
        LastMessage = "";

        string path = RestApi.StoreDeviceData?.Replace(RestApi.ParameterSerial, serialNumber.ToString());

        context = "Store configuration for SN " + serialNumber + ")";

        string answer = RestClient.PostRequest(Server, Port, path, configuration, true, context);

        // HTTP 201 Created returns success immediately and skips CheckResponse, so neither the
        // request body nor the answer is logged in this case.
        if ( System.Net.HttpStatusCode.Created == RestClient.StatusCode)
        {
          LastMessage = "Stored configuration for SN " + serialNumber + ".";
          rres = true;
        }
        else
        {
          CheckResponse(path, configuration, answer, context, "POST", "SN " + serialNumber + " does not exist.");

          rres = string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null;
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
      }
      return rres;
    }

      /// <summary>
      /// Reads the device configuration for the device defined by serial.
      /// </summary>
      /// <param name="serialNumber">The device serial</param>
      /// <param name="configuration">The configuration (out parameter).</param>
      /// <returns></returns>
    public bool ReadConfiguration( uint serialNumber, out string configuration)
    {
      bool rres = false;
      string context = "Read Device Configuration";

      // The out value is set before the try so it is defined, as null, on every failure path.
      configuration = null;

      try
      {
        LastErrorMessage = "";
        LastException = null;
        LastMessage = "";

        context = string.Format( "Read device configuration for serial {0}", serialNumber);
        // /api/production/velnefen/bodycalec/configuration/{{serial}}

        string path = RestApi.ReadConfiguration?.Replace(RestApi.ParameterSerial, serialNumber.ToString());

        // The cast on null selects the GetRequest overload that takes a header dictionary, so no
        // extra headers are sent.
        string response = RestClient.GetRequest( Server, Port, path, true, (Dictionary<string, string>)null, context);

        // Only HTTP 200 OK delivers the response body. Any other status leaves the out value null,
        // even when this method returns true.
        if (System.Net.HttpStatusCode.OK == RestClient.StatusCode)
        {
          LastMessage = string.Format("Read configuration for SN {0}.", serialNumber);
          configuration = response;
          rres = true;
        }
        else
        {
          // configuration is still null here, so CheckResponse has no request body to parse or
          // log.
          CheckResponse(path, configuration, response, context, "GET", string.Format("SN {0} or configuration does not exist.", serialNumber));

          rres = string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null;
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
      }
      return rres;
    }

    /// <summary>
    /// Reads the velnefen consumption data for the device defined by serial as BodyVelnefen composition.
    /// </summary>
    /// <param name="serialNumber">The device serial</param>
    /// <param name="bodycalec">The bodycalec (out parameter).</param>
    /// <returns></returns>
    public bool ReadVelnefen ( uint serialNumber, out string bodycalec)
    {
      bool rres = false;
      string context = "Read BodyVelnefen";

      bodycalec = null;

      try
      {
        LastErrorMessage = "";
        LastException = null;
        LastMessage = "";

        context = string.Format ( "Read device component (bodycalec) for serial {0}", serialNumber);

        string path = RestApi.ReadBodyVelnefen?.Replace(RestApi.ParameterSerial, serialNumber.ToString());

        string response = RestClient.GetRequest( Server, Port, path, true, (Dictionary<string, string>)null, context);

        if (System.Net.HttpStatusCode.OK == RestClient.StatusCode)
        {
          LastMessage = string.Format("Read device component (bodycalec) for serial {0}", serialNumber);
          bodycalec = response;
          rres = true;
        }
        else
        {
          // bodycalec is still null here, so no request body is logged.
          CheckResponse(path, bodycalec, response, context, "GET", string.Format("SN {0} or configuration does not exist.", serialNumber));

          rres = string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null;
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
      }
      return rres;
    }

    /// <summary>
    /// Checks if a device with serial serialNumber exists in the database.
    /// </summary>
    /// <param name="serialNumber"></param>
    /// <returns></returns>
    public bool Exists(uint serialNumber)
    {
      bool rres = false;
      string context = "Search for Serial Number";
      try
      {
        LastErrorMessage = "";
        LastException = null;
        LastMessage = "";

        context = string.Format("Search for serial number {0}", serialNumber);

        string path = RestApi.CheckSerial?.Replace(RestApi.ParameterSerial, serialNumber.ToString());

        string answer = RestClient.GetRequest(Server, Port, path, true, (Dictionary<string, string>)null, context);

        if ( string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null)
        {
          // This is a plain substring test on the raw answer: serial 12 is reported as existing
          // for an answer that contains "123" or "4120". A null answer counts as not found.
          if (answer?.Contains(serialNumber.ToString()) ?? false)
            rres = true;
          else
            LastErrorMessage = string.Format("SN {0} does not exist.", serialNumber);
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
      }
      return rres;
    }

    /// <summary>
    /// Checks with the database if it is online using default check variant.
    /// </summary>
    /// <returns></returns>
    public bool HealthCheck()
    {
      // Throws inside HealthCheck(string) only if RestApi is null; that exception is caught there
      // and the call returns false.
      return HealthCheck(RestApi.HealthCheck);
    }

    /// <summary>
    /// Checks with the database if it is online using the passed URL.
    /// </summary>
    /// <param name="url">The URL to check for connectivity.</param>
    /// <returns></returns>
    public bool HealthCheck(string url)
    {
      bool rres = false;
      string context = "Check Database Connectivity";
      try
      {
        LastErrorMessage = "";
        LastException = null;
        LastMessage = "";

        // The URL is used as given, with no serial substitution, so it must not contain
        // ParameterSerial.
        string answer = RestClient.GetRequest(Server, Port, url, true, (Dictionary<string, string>)null, context);

        // Success means the client recorded no error or exception; the content of the answer is
        // not examined.
        rres = string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null;
      }
      catch (Exception ex)
      {
        LastException = ex;
      }
      return rres;
    }

    // Messed up class parameter variables to not user capital letters at the begin. To fit the server json, it must be changed there...
    internal class ComponentAttributes
    {
      /// <summary>
      /// Property names are serialized verbatim by JsonConvert, so the lower-case names are the
      /// JSON keys the server expects; renaming them changes the request body.
      /// </summary>
      public string serial { get; set; }
    }

    // Messed up class parameter variables to not user capital letters at the begin. To fit the server json, it must be changed there...
    internal class DeviceAttributes
    {
      public string batch { get; set; }
      public string serial { get; set; }
      /// <summary>
      /// CreateDevice puts exactly one subcomponent here, carrying the same serial as the device.
      /// </summary>
      public ComponentAttributes[] subcomponent { get; set; }
      /// <summary>
      /// Has a default value, so every device creation sends this manufacturer value unless it is
      /// set otherwise.
      /// </summary>
      public string manufacturer { get; set; } = "Example Devices Ltd";
    }

    // Messed up class parameter variables to not user capital letters at the begin. To fit the server json, it must be changed there...
    internal class DeviceConfiguration
    {
      public string batch { get; set; }
      public string serial { get; set; }
    }

    /// <summary>
    /// Builds log and error text from the last RestClient status. It returns the answer only for
    /// 200 or 201, otherwise null.
    /// </summary>
    protected string CheckResponse ( string url, string jsonData, string answer, string context, string command, string conflictMessage = null)
    {
      string response = null;
      JObject json = null;
      string jsonString = null;

      // Does nothing and returns null when this object already holds an error or exception, so the
      // first recorded error is kept.
      if (string.IsNullOrEmpty(LastErrorMessage) && LastException == null)
      {
        bool uriMessageAdded = false;
        bool exceptionAdded = false;
        try
        {
          // The request body is indented for the log only when it parses as a JSON object. Arrays
          // and non-JSON text make JObject.Parse throw, and the raw text is used instead.
          json = string.IsNullOrEmpty(jsonData) ? null : JObject.Parse(jsonData);
          jsonString = (json as JToken)?.ToString(Formatting.Indented);
        }
        catch (Exception) { jsonString = jsonData; }  

        switch (RestClient.StatusCode)
        {
          case System.Net.HttpStatusCode.Created:
          case System.Net.HttpStatusCode.OK:
            response = answer;

            // On success the request body is logged only when there was one, so GET requests log
            // just the response.
            if (!string.IsNullOrEmpty( jsonData))
              Log("\n" + command + " " + url + "\n" + jsonString, context);
            try
            {
              json = string.IsNullOrEmpty(answer) ? null : JObject.Parse(answer);
              jsonString = (json as JToken)?.ToString(Formatting.Indented);
            }
            catch (Exception) { jsonString = answer; }
            // This uses the overload without context, so the response line reaches the
            // context-free log handler, not the one that received the request.
            Log( "Response\n" + jsonString);
            break;
          case System.Net.HttpStatusCode.Conflict:
            if (string.IsNullOrEmpty(conflictMessage))
              LastErrorMessage = "Server reported a conflict.";
            else
              LastErrorMessage = conflictMessage;
            // A conflict is logged but not shown through the error handler.
            Log( string.Format("{0}\n{1}\n{2} {3}\n{4}", LastErrorMessage, RestClient.StatusCode, command, url, jsonString), context);
            break;
          default:
            // The error text is built from context, status, command, URL and body, one per line;
            // the client's own message is appended when present.
            LastErrorMessage = string.Format("{0}\n{1}\n{2} {3}\n{4}", context, RestClient.StatusCode, command, url, jsonString);
            if (!string.IsNullOrEmpty(RestClient.LastErrorMessage))
            {
              LastErrorMessage += "\n" + RestClient.LastErrorMessage;
              uriMessageAdded = true;
            }
            // Only statuses other than 200, 201 and 409 reach the error handler.
            ShowErrorMessageEvent?.Invoke(LastErrorMessage, context);
            break;
        }
        // An empty answer is checked after the switch and overrides any message set above,
        // including on a 200 or 201.
        if (string.IsNullOrEmpty(answer))
          if (string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null)
            LastErrorMessage = "Something went wrong using API '" + url + "'.";
          else
          {
            if (!uriMessageAdded && !string.IsNullOrEmpty(RestClient.LastErrorMessage))
              LastErrorMessage = "\nFailure in RestClient : " + RestClient.LastErrorMessage;

            // When present, the client exception is appended after the client message.
            if (!exceptionAdded && RestClient.LastException != null)
              LastErrorMessage += string.Format("\n{0}\n", RestClient.LastException);
          }
      }
      return response;
    }
    /// <summary>
    /// API URLs
    /// </summary>
    public class RestApiVelnefen
    {
      /// <summary>
      /// Base URL, defaults to "/api".
      /// </summary>
      public string Root;
      /// <summary>
      /// Instance URL, defaults to "/production".
      /// </summary>
      public string Instance;
      /// <summary>
      /// Product URL, defaults to "/velnefen".
      /// </summary>
      public string Product;
      /// <summary>
      /// Composition URL, defaults to "/bodycalec".
      /// </summary>
      public string Composition;
      /// <summary>
      /// Configuration URL, defaults to "/configuration". 
      /// Read/Write configuration for device {serial} using HTTP/GET or HTTP/POST.
      /// </summary>
      public string Configuration;
      /// <summary>
      /// Base Product print (Includes additional information and uctuating consumption data) URL, defaults to "/bodyap".
      /// Create or read BasePrint for device {serial} using HTTP/POST or HTTP/GET.
      /// </summary>
      public string BasePrint;
      /// <summary>
      /// Base Product PCBA print URL, defaults to "/bodyap/pcbaap". 
      /// Use BasePrint and append /pcbaap.
      /// </summary>
      public string BasePrintPCBA;
      /// <summary>
      /// Product BodyVelnefen Calculator URL, defaults to "/boxrw".
      /// Refresh/Store Product BodyVelnefen Calculator data using HTTP/GET or HTTP/POST.
      /// </summary>
      public string Calculator;
      /// <summary>
      /// Product calculator PCBA (Includes inputs and raw data values) URL, defaults to "/boxrw/pcbarw".
      /// Use Calculator and append /pcbarw  
      /// </summary>
      public string CalculatorPCBA;
      /// <summary>
      /// Product hood URL, defaults to "/hood".
      /// Gets the Hull of the Velnefen product, includes the PCB.
      /// </summary>
      public string Hood;
      /// <summary>
      /// URL to store a single device data, defaults to "{Configuration}/{serial}/test".
      /// </summary>
      public string StoreDeviceData;
      /// <summary>
      /// URL to get the device configuration, defaults to "{Configuration}/{serial}".
      /// </summary>
      public string ReadConfiguration;
      /// <summary>
      /// URL to get the device consumption data (BodyVelnefen Composition) as default (params reduced data and string version), defaults to "{Root}{Insstance}{Composition}/{serial}".
      /// </summary>
      public string ReadBodyVelnefen;
      /// <summary>
      /// URL to get if the database server is online, defaults to "{Root}{Instance}{Product}/health"
      /// </summary>
      public string HealthCheck;
      /// <summary>
      /// URL to get a single device (or something else?) with URL parameters, defaults to "{Root}{Instance}/{Product}/{serial}?populated=true&flat=true&test=none"
      /// </summary>
      public string CheckSerial;
      /// <summary>
      /// URL Parameter place holder to provide the device serial number into the URL. "{serial}" defaults to "{{serial}}".
      /// </summary>
      public string ParameterSerial = "{{serial}}";

      /// <summary>
      /// A new instance always starts with the default paths.
      /// </summary>
      public RestApiVelnefen()
      {
        Initialize();
      }

      /// <summary>
      /// Initialize the URLs with default values.
      /// </summary>
      public void Initialize()
      {
        // With these defaults, Configuration is "/api/production/velnefen/bodycalec/configuration"
        // and CheckSerial for serial 42 becomes
        // "/api/production/velnefen/42?populated=true&flat=true&test=none" after substitution.
        Initialize("/api", "/production", "/velnefen", "/bodycalec");
      }

      /// <summary>
      /// Initializes the URLs with the passed values and default URL queries.
      /// </summary>
      /// <param name="root">The base path, general REST root path (i.e. "/api").</param>
      /// <param name="instance">The instance "/production".</param>
      /// <param name="product">The product name, i.e. "/velnefen".</param>
      /// <param name="composition">The BodVelnefen Composition, i.e. "/bodycalec".</param>
      public void Initialize(string root, string instance, string product, string composition)
      {
        // Query appended only to CheckSerial.
        string populated = "populated=true&flat=true&test=none";

        // The parts are concatenated without separators, so each must begin with "/" and must not
        // end with one, as the defaults do.
        Root = root;
        Instance = instance;
        Product = product;
        Composition = composition;

        // Same prefix as Configuration, BasePrint and Calculator. Hood, HealthCheck and
        // CheckSerial leave out Composition.
        string urlBase = Root + Instance + Product + Composition;
        Configuration = Root + Instance + Product + Composition + "/configuration";
        BasePrint = Root + Instance + Product + Composition + "/bodyap";
        // Derived paths are fixed when Initialize runs. Changing BasePrint or Calculator later
        // does not update these.
        BasePrintPCBA = BasePrint + "/pcbaap";
        Calculator = Root + Instance + Product + Composition + "/boxrw";
        CalculatorPCBA = Calculator + "/pcbarw";
        Hood = Root + Instance + Product + "/hood";

        // /api/production/velnefen/bodycalec/configuration/{{serial}}/test
        StoreDeviceData = Configuration + "/" + ParameterSerial + "/test";

        // /api/production/velnefen/bodycalec/configuration/{{serial}}
        ReadConfiguration  = Configuration + "/" + ParameterSerial;

        // /api/production/velnefen/bodycalec/{{serial}}
        ReadBodyVelnefen = urlBase + "/" + ParameterSerial;

        // /api/production/velnefen/health
        HealthCheck = Root + Instance + Product + "/health";

        // api/production/velnefen/{{serial}}?populated=true&flat=true&test=none
        CheckSerial = Root + Instance + Product + "/" + ParameterSerial + "?" + populated;
      }

    }
  }
}
