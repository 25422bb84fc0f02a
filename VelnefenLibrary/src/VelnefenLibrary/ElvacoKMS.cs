/*
 * Wraps a device-admin REST service: it registers devices by serial number, searches and deletes
 * them, and uploads, reads and deletes a device's key list. Initialize stores server, port,
 * credentials and endpoint paths and builds a fresh RestApiClient, and LoginBypass then puts a
 * bearer token on that client, so the token must be set after Initialize. Each operation first
 * clears LastErrorMessage, LastException and LastMessage, then builds the URL and body and sends
 * one request through RestClient. Exceptions are caught into LastException rather than thrown.
 * Errors and log lines reach the host through the settable delegate properties, which are also
 * wired into the client.
 */
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using BaseLibrary;


namespace VelnefenLibrary
{
    public class ElvacoKMS
    {
        /// <summary>
        /// Property names stay lower-case because JsonConvert writes them unchanged as the JSON
        /// keys of the create request.
        /// </summary>
        internal class DeviceAttributes
        {
            public string serialNumber { get; set; }
            public string deviceType { get; set; }
            public string platform { get; set; }
            public string[] labels { get; set; }
        }

        public delegate void DelegateShowErrorMessage(string message, string context);
        private event DelegateShowErrorMessage ShowErrorMessageEventHandler;
        /// <summary>
        /// Assigning this property replaces every earlier handler instead of adding one; the same
        /// holds for the other *Event properties.
        /// </summary>
        public DelegateShowErrorMessage ShowErrorMessageEvent { get { return ShowErrorMessageEventHandler; } set { ShowErrorMessageEventHandler = value; } }
        /// <summary>
        /// Does nothing when no handler is set, so errors are silently dropped unless the host
        /// assigns ShowErrorMessageEvent.
        /// </summary>
        internal void ShowErrorMessage(string message, string context) { if (ShowErrorMessageEventHandler != null) { ShowErrorMessageEventHandler(message, context); } }

        public delegate void DelegateShowExceptionMessage(Exception exception, string context);
        private event DelegateShowExceptionMessage ShowExceptionMessageEventHandler;
        public DelegateShowExceptionMessage ShowExceptionMessageEvent { get { return ShowExceptionMessageEventHandler; } set { ShowExceptionMessageEventHandler = value; } }
        internal void ShowExceptionMessage(Exception exception, string context) { if (ShowExceptionMessageEventHandler != null) { ShowExceptionMessageEventHandler(exception, context); } }

        public delegate void DelegateLogMessage(string message);
        public delegate void DelegateLogContext(string message, string context);
        private event DelegateLogMessage LogMessageEventHandler;
        private event DelegateLogContext LogContextEventHandler;
        public DelegateLogMessage LogMessageEvent { get { return LogMessageEventHandler; } set { LogMessageEventHandler = value; } }
        public DelegateLogContext LogContextEvent { get { return LogContextEventHandler; } set { LogContextEventHandler = value; } }
        /// <summary>
        /// Gates only the two Log overloads; error, exception and status messages are raised
        /// regardless.
        /// </summary>
        public bool LogIsActive { get; set; } = true;
        internal void Log(string message) { if (LogIsActive) { if (LogMessageEventHandler != null) { LogMessageEventHandler(message); } } }
        /// <summary>
        /// The one- and two-argument overloads go to separate handlers, so a host that sets only
        /// LogMessageEvent never sees context logs, such as those written by CheckResponse.
        /// </summary>
        internal void Log(string message, string context) { if (LogIsActive) { if (LogContextEventHandler != null) { LogContextEventHandler(message, context); } } }

        public delegate void DelegateShowStatusMessage(string message);
        private event DelegateShowStatusMessage ShowStatusMessageEventHandler;
        public DelegateShowStatusMessage ShowStatusMessageEvent { get { return ShowStatusMessageEventHandler; } set { ShowStatusMessageEventHandler = value; } }
        internal void ShowStatusMessage(string message) { if (ShowStatusMessageEventHandler != null) { ShowStatusMessageEventHandler(message); } }

        public static string LastErrorStatic { get; protected set; } = null;
        public static Exception LastExceptionStatic { get; protected set; } = null;
        public static string LastMessageStatic { get; protected set; } = null;

        /// <summary>
        /// Instance results of the last operation, reset at the start of each public operation.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = null;
        public Exception LastException { get; protected set; } = null;
        public string LastMessage { get; protected set; } = null;
        public string Server { get; protected set; } = null;
        public int Port { get; protected set; } = 0;
        public string User { get; protected set; } = null;
        public string Password { get; protected set; } = null;
        public string AuthenticationToken { get; protected set; } = null;
        /// <summary>
        /// Relative endpoint paths; "{id}" is replaced with the device id before a request is sent.
        /// </summary>
        public class RestInfo
        {
            public string CreateDevice = "/api/v1/device-admin/devices"; // Create radio by SN
            public string SearchDevice = "/api/v1/device-admin/devices/filter"; // Find device
            public string DeleteDevice = "/api/v1/device-admin/devices/{id}";
            public string RadioKeys = "/api/v1/device-admin/devices/{id}/keys"; // Upload Radio Keylist
        }
        public RestInfo RestApi { get; protected set; }

        protected RestApiClient RestClient { get; set; }

        //--------------------------------------------------------------------------------------------

        public ElvacoKMS()
        {
            // Method groups are passed, and each reads its handler field at call time, so handlers
            // assigned after construction still reach messages raised by the client.
            RestClient = new RestApiClient(null)
            {
                ShowErrorMessageEvent = ShowErrorMessage,
                ShowExceptionMessageEvent = ShowExceptionMessage,
                LogMessageEvent = Log
            };
            RestApi = new RestInfo();
        }

        //--------------------------------------------------------------------------------------------

        public bool Initialize(string server, int port)
        {
            // Passing the current RestApi makes the three-argument overload copy each path onto
            // itself, leaving all paths unchanged.
            return Initialize(server, port, this.RestApi != null ? this.RestApi : new RestInfo());
        }

        public bool Initialize(string server, int port, RestInfo restApi)
        {
            // No login credentials are used on this path; authentication comes from LoginBypass.
            return Initialize(server, port, "", "",
                restApi.CreateDevice, restApi.SearchDevice, restApi.DeleteDevice, restApi.RadioKeys);
        }

        public bool Initialize(string server, int port,
            string loginUser, string loginPassword,
            string createDevice_URL, string searchDevice_URL, string deleteDevice_URL, string radioKeys_URL)
        {
            bool success = false;

            try
            {
                Server = server;
                Port = port;
                User = loginUser;
                Password = loginPassword;

                // A null or empty path keeps the current value, so callers can override just some
                // endpoints.
                if (!string.IsNullOrEmpty(createDevice_URL)) { RestApi.CreateDevice = createDevice_URL; }
                if (!string.IsNullOrEmpty(searchDevice_URL)) { RestApi.SearchDevice = searchDevice_URL; }
                if (!string.IsNullOrEmpty(deleteDevice_URL) && !RestApi.DeleteDevice.Equals(deleteDevice_URL)) { RestApi.DeleteDevice = deleteDevice_URL; }
                if (!string.IsNullOrEmpty(radioKeys_URL)) { RestApi.RadioKeys = radioKeys_URL; }

                // Replacing the client discards any token set by LoginBypass and any
                // DontLogBigContent setting, so both must be applied after Initialize.
                RestClient = new RestApiClient(null)
                {
                    ShowErrorMessageEvent = ShowErrorMessage,
                    ShowExceptionMessageEvent = ShowExceptionMessage,
                    LogMessageEvent = Log
                };

                AuthenticationToken = "";
                // A new expression never yields null, so the result is false only when an
                // exception was caught above.
                success = RestClient != null;
            }
            catch (Exception e)
            {
                LastException = e;
                ShowExceptionMessage(e, "Initialize Model");
            }

            return success;
        }

        public void DontLogBigContent(bool dontLog)
        {
            if (RestClient != null)
            {
                // Applies only to the current client; a later Initialize creates a new one without
                // this setting.
                RestClient.DontLogBigContent = dontLog;
            }
        }

        //--------------------------------------------------------------------------------------------

        public bool LoginBypass(string authenticationToken)
        {
            AuthenticationToken = authenticationToken;
            // The token is sent with the "Bearer" scheme; the return value is whatever the client
            // reports.
            return RestClient.SetAuthenticationToken("Bearer", AuthenticationToken);
        }

        //--------------------------------------------------------------------------------------------

        public string CreateDevice(string serialNumber, string label, string deviceTypeId, string plattformId)
        {
            string result = null;
            string context = "Create Device";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                LastMessage = "";
                // Serial "123" with label "A" serializes to
                // {"serialNumber":"123","deviceType":...,"platform":...,"labels":["A"]}, with the
                // one label wrapped in an array.
                DeviceAttributes data = new DeviceAttributes
                {
                    serialNumber = serialNumber,
                    deviceType = deviceTypeId,
                    platform = plattformId,
                    labels = new[] { label }
                };
                var jsonData = JsonConvert.SerializeObject(data);

                var url = RestApi.CreateDevice;
                context = string.Format("Create device for SN {0})", serialNumber);
                string answer = RestClient.PostRequest(Server, Port, url, jsonData, true, context);
                // Returns the response body on 200 or 201 and null otherwise; the conflict text
                // becomes LastErrorMessage on 400 or 409.
                result = CheckResponse(url, jsonData, answer, context, string.Format("SN {0} already exists.", serialNumber));
            }
            catch (Exception e)
            {
                // Exceptions are stored only; unlike Initialize, no exception message is raised.
                LastException = e;
            }

            return result;
        }

        public string FindDevices(List<int> serials)
        {
            // The integers become decimal strings, so the request carries them as JSON strings,
            // such as ["12","34"].
            return FindDevices(serials.ConvertAll<string>(x => x.ToString()));
        }

        public string FindDevices(List<string> serials)
        {
            string result = null;
            string context = "Search Device";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                LastMessage = "";
                string serialsString = string.Join(", ", serials);
                // Two serials "12" and "34" give {"serialNumbers":["12","34"]}; serialsString is
                // used only for the context text.
                var jsonData = JsonConvert.SerializeObject(new { serialNumbers = serials });
                var url = RestApi.SearchDevice;
                context = "Find device(s) [" + serialsString + "]";
                string answer = RestClient.PostRequest(Server, Port, url, jsonData, true, context);
                result = CheckResponse(url, jsonData, answer, context);
            }
            catch (Exception e)
            {
                LastException = e;
            }

            return result;
        }

        public bool DeleteDevice(string id)
        {
            bool successful = false;
            string context = "Delete Device";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                LastMessage = "";
                string url = RestApi.DeleteDevice.Replace("{id}", id);
                // No CheckResponse here, so a failed delete leaves LastErrorMessage empty and only
                // the boolean tells the caller.
                successful = RestClient.DeleteRequest(Server, Port, url, true);
            }
            catch (Exception e)
            {
                LastException = e;
            }

            return successful;
        }

        //--------------------------------------------------------------------------------------------

        public bool ExportKeys(string deviceId, List<(string, string)> records)
        {
            bool successful = false;
            string context = "Export Keys";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                LastMessage = "";
                // A null or empty list returns false without sending any request and without an
                // error message.
                if (records?.Count > 0)
                {
                    string url = RestApi.RadioKeys.Replace("{id}", deviceId);

                    string keyName = records[0].Item1;

                    // Builds one flat JSON object by hand: [("K1","v1"),("K2","v2")] gives {\n
                    // "K1" : "v1",\n  "K2" : "v2"\n}, and keyName becomes "K1, K2" for the context
                    // text.
                    string jsonData = "{\n  \"" + records[0].Item1 + "\" : \"" + records[0].Item2 + "\"";
                    for (int offset = 1; offset < records.Count; offset++)
                    {
                        jsonData = jsonData + ",\n  \"" + records[offset].Item1 + "\" : \"" + records[offset].Item2 + "\"";
                        keyName = keyName + ", " + records[offset].Item1;
                    }
                    jsonData += "\n}";

                    context = "Export keys [" + keyName + "] for device '" + deviceId + "'";
                    // The key list is sent with PUT to the same path that ReadKeys reads with GET
                    // and DeleteKeys deletes.
                    if (RestClient.PutRequest(Server, Port, url, jsonData, true, context))
                    {
                        successful = true;
                    }
                    else
                    {
                        LastErrorMessage = string.Format("Failed to add {0} keys to device '{1}'.",
                        records.Count, deviceId);
                    }
                }
            }
            catch (Exception e)
            {
                LastException = e;
            }

            return successful;
        }

        public bool DeleteKeys(string id)
        {
            bool successful = false;
            string context = "Delete Keys";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                LastMessage = "";
                string url = RestApi.RadioKeys.Replace("{id}", id);
                // Deletes the device's whole key list at once; failure is reported only through
                // the boolean.
                successful = RestClient.DeleteRequest(Server, Port, url, true);
            }
            catch (Exception e)
            {
                LastException = e;
            }

            return successful;
        }

        public List<(string, string)> ReadKeys(string deviceId)
        {
            List<(string, string)> results = null;
            string context = "Read Keys";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                LastMessage = "";
                // A null or empty id returns null without a request.
                if (!string.IsNullOrEmpty(deviceId))
                {
                    string url = RestApi.RadioKeys.Replace("{id}", deviceId);

                    context = "Read keys for device '" + deviceId + "'";
                    string answer = RestClient.GetRequest(Server, Port, url, true, null, context);

                    // Any status other than 200 returns null with LastErrorMessage left empty.
                    if (HttpStatusCode.OK == RestClient.StatusCode)
                    {
                        LastMessage = context;
                        if (string.IsNullOrEmpty(answer)) { LastErrorMessage = "Can not extract test results from Json, because json is NULL."; }
                        else
                        {
                            // A body that is not a JSON object makes Parse throw, which ends in
                            // LastException and a null result.
                            JObject data = JObject.Parse(answer);

                            // An empty object {} has no values, so the result stays null rather
                            // than becoming an empty list.
                            if (null != data && data.HasValues)
                            {
                                results = new List<(string, string)>();
                                foreach (JToken element in data.Children())
                                {
                                    if (element is JProperty)
                                    {
                                        JProperty property = (JProperty)element;
                                        // Only top-level properties are read; a string value comes
                                        // back without quotes, while nested objects or arrays come
                                        // back as their JSON text.
                                        results.Add((property.Name, property.Value.ToString()));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LastException = e;
            }

            return results;
        }

        //--------------------------------------------------------------------------------------------

        protected string CheckResponse(string url, string jsonData, string answer, string context, string conflictMessage = null)
        {
            string result = null;

            // Uses the status of the request that RestClient sent most recently, so this must run
            // right after that request.
            switch (RestClient.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                    result = answer;
                    Log("\nPOST " + url + "\n" + result, context);
                    // The success body is logged as received, whatever its shape.
                    Log(string.Format("Response\n{0}", answer));
                    break;

                case HttpStatusCode.BadRequest:
                // Bad Request is handled like Conflict, so both get the same caller-supplied
                // message.
                case HttpStatusCode.Conflict:
                    if (string.IsNullOrEmpty(conflictMessage))
                    {
                        LastErrorMessage = "Server reported a conflict.";
                    }
                    else
                    {
                        LastErrorMessage = conflictMessage;
                    }
                    // The request body is re-parsed so it is logged formatted; both callers pass
                    // JSON objects, which JObject.Parse accepts.
                    Log(string.Format("{0}\n{1}\nPOST {2}\n{3}",
                        LastErrorMessage, RestClient.StatusCode,
                        url, JObject.Parse(jsonData)), context);
                    break;

                default:
                    // Other failures are not logged but are handed to the host's error handler,
                    // with the client's own error text appended when present.
                    LastErrorMessage = string.Format("{0}\n{1}\nPOST {2}\n{3}",
                        context, RestClient.StatusCode,
                        url, JObject.Parse(jsonData));
                    if (!string.IsNullOrEmpty(RestClient.LastErrorMessage))
                    {
                        LastErrorMessage += "\n" + RestClient.LastErrorMessage;
                    }
                    ShowErrorMessageEvent?.Invoke(LastErrorMessage, context);
                    break;
            }

            // An empty body overrides whatever message the switch set, even on 200 or 201, where
            // the null or empty answer is still returned as the result.
            if (string.IsNullOrEmpty(answer))
            {
                if (string.IsNullOrEmpty(RestClient.LastErrorMessage) && RestClient.LastException == null)
                {
                    LastErrorMessage = "Something went wrong while trying to create device.";
                }
                else
                {
                    // The client's error text replaces the earlier message, and the client's
                    // exception is then appended to it.
                    if (!string.IsNullOrEmpty(RestClient.LastErrorMessage)) { LastErrorMessage = "\nFailure in RestClient : " + RestClient.LastErrorMessage; }
                    if (RestClient.LastException != null) { LastErrorMessage += string.Format("\n{0}\n", RestClient.LastException); }
                }
            }
            return result;
        }
    }
}
