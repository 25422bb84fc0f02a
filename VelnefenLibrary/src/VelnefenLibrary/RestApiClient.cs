/*
 * Sends GET, POST, PUT and DELETE requests to a REST server given as host and port. Instead of
 * throwing, it records the outcome of the latest call in instance properties: status code, last
 * error message, last exception and response text. GET, POST and DELETE build one HttpWebRequest
 * per attempt against a base address from GetBaseAddress, and resend while no status was obtained
 * or, with IgnoreCode429, while the server answers 429. PUT goes through one static HttpClient
 * whose base address and default headers SetHttpClientAttributes and SetAuthenticationToken
 * maintain. Every request method first calls NewHttpClientIfServerChanged, which replaces that
 * client when the server changes and reapplies the stored token, and then validates its arguments
 * with CheckParameter. Errors, log lines and a per-call API record leave through optional
 * delegates.
 */
using BaseLibrary;
using IxmeRen;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using Byte = BaseLibrary.Byte;

namespace VelnefenLibrary
{
    public class RestApiClient
    {
        /// <summary>
        /// The 429 status as an HttpStatusCode value, so the request loops can compare it directly
        /// with StatusCode to decide whether to pause and send again.
        /// </summary>
        private const HttpStatusCode TooManyRequests = (HttpStatusCode)429;

        /// <summary>
        /// Each private event backs a public property whose setter replaces the whole invocation
        /// list, so assigning through the property drops any handler set before. The matching
        /// internal method invokes the handler only when one is set, so every report is a no-op
        /// without a handler.
        /// </summary>
        private event DelegateShowErrorMessage ShowErrorMessageEventHandler = null;
        public DelegateShowErrorMessage ShowErrorMessageEvent { get { return ShowErrorMessageEventHandler; } set { ShowErrorMessageEventHandler = value; } }
        internal void ShowErrorMessage(string message, string context) { if (null != ShowErrorMessageEventHandler) ShowErrorMessageEventHandler(message, context); }

        private event DelegateShowExceptionMessage ShowExceptionMessageEventHandler = null;
        public DelegateShowExceptionMessage ShowExceptionMessageEvent { get { return ShowExceptionMessageEventHandler; } set { ShowExceptionMessageEventHandler = value; } }
        internal void ShowExceptionMessage(Exception exception, string context) { if (null != ShowExceptionMessageEventHandler) ShowExceptionMessageEventHandler(exception, context); }

        private event DelegateLogMessage LogMessageEventHandler = null;
        public DelegateLogMessage LogMessageEvent { get { return LogMessageEventHandler; } set { LogMessageEventHandler = value; } }
        internal void Log(string message) { if (null != LogMessageEventHandler) LogMessageEventHandler(message); }
        /// <summary>
        /// Invoked once at the end of PostRequest, PutRequest and GetRequest, even after failed
        /// validation or a caught exception. DeleteRequest does not invoke it.
        /// </summary>
        public DelegateLogAPI LogAPI { get; set; } = null;
        /// <summary>
        /// LastErrorMessage, LastException, StatusCode and RequestResponse describe only the most
        /// recent call. Each request method resets them at its start, so read them right after the
        /// call they belong to.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = null;
        public Exception LastException { get; protected set; } = null;
        /// <summary>
        /// Set only by NewHttpClientIfServerChanged; it holds the server the shared client was last
        /// created for, and the comparison against it decides whether a new client is needed.
        /// </summary>
        public string Server { get; protected set; } = null;
        public string RequestResponse { get; protected set; } = null;
        public HttpStatusCode StatusCode { get; protected set; }
        /// <summary>
        /// Stored by SetAuthenticationToken after the headers are applied. While it is null,
        /// CheckParameter refuses every request with withAuthentication set; once set, it is
        /// reapplied whenever a new shared client is created.
        /// </summary>
        public Token AuthenticationToken { get; protected set; } = null;

        /// <summary>
        /// When true, POST and PUT log only the method and URL; when false, the full request body
        /// follows on the next log line.
        /// </summary>
        public bool DontLogBigContent { get; set; } = false;

        /// <summary>
        /// process all exception messages and combine with type into a single string.
        /// </summary>
        /// <returns>all messages from messages in order of time of occurrence</returns>
        public static string AllMessagesWithType(Exception exception) 
        {
            // Walks the chain from the outermost exception inward through InnerException, writing
            // one line per exception as "TypeName : Message", so the wrapping exception comes
            // first and the innermost cause last. A null exception yields an empty string because
            // the chain is then empty.
            var result = GetAll(exception, ex => ex.InnerException)
                .Select(ex => ex.GetType().Name + " : " + ex.Message);

            return string.Join(Environment.NewLine, result);
        }

        /// <summary>
        /// https://codereview.stackexchange.com/questions/26211/looped-iteration-with-linq-and-lambda
        /// </summary>
        public static IEnumerable<TSource> GetAll<TSource>(TSource source, Func<TSource, TSource> nextItem) where TSource : class
        {
            // Stops before the first null item, so a null source gives an empty sequence. The
            // sequence is lazy: nextItem runs only as it is enumerated.
            return Enumerate(source, nextItem, s => s != null);
        }

        /// <summary>
        /// Yields source and each item nextItem derives from it, until canContinue is false for the
        /// current item, which is not yielded. If canContinue never turns false, enumeration only
        /// ends when the caller stops reading.
        /// </summary>
        public static IEnumerable<TSource> Enumerate<TSource>(TSource source, Func<TSource, TSource> nextItem, Func<TSource, bool> canContinue)
        {
            for (var current = source; canContinue(current); current = nextItem(current))
            {
                yield return current;
            }
        }

        /// <summary>
        /// Null or empty input returns HttpStatusCode.Unused. Otherwise Enum.TryParse accepts a
        /// case-sensitive member name or a number, so "NotFound" and "404" both give 404. An
        /// unparsable string such as "abc" makes TryParse write the default value 0 into
        /// httpStatus, so the result is then 0, not Unused.
        /// </summary>
        public static HttpStatusCode HttpStatus(string code) 
        {
            HttpStatusCode httpStatus = HttpStatusCode.Unused;

            if (!string.IsNullOrEmpty(code))
            {
                Enum.TryParse(code, out httpStatus);
            }

            return httpStatus;
        }


        /// <summary>
        /// When true, a 429 answer makes GET, POST and DELETE wait one second and send again for as
        /// long as the server keeps answering 429. When false, 429 is returned like any other
        /// status. PutRequest does not read this flag.
        /// </summary>
        public bool IgnoreCode429 { get; set; } = true;

        /// <summary>
        /// Name serves as a header name. SetAuthenticationToken adds it as a default header on the
        /// shared client, and the HttpWebRequest paths send both "Name: Value" and "Authorization:
        /// Name Value".
        /// </summary>
        public class Token
        {
            public string Name { get; private set; }
            public string Value { get; internal set; }

            public Token(string name, string value) { Name = name; Value = value; }
        }

        /// <summary>
        /// A name and message pair; Name is fixed at construction, while Message can still be
        /// changed within the assembly.
        /// </summary>
        public class Error
        {
            public string Name { get; private set; }
            public string Message { get; internal set; }

            public Error(string name, string message) { Name = name; Message = message; }
        }

        // --------------------------------------------------------------------------------------------------------------------------
        // Delegates
        public delegate void DelegateLogAPI(string server, int port, string path, string url, string function, int status, string response, string context);
        public delegate void DelegateLogMessage(string message);
        public delegate void DelegateShowErrorMessage(string message, string context);
        public delegate void DelegateShowExceptionMessage(Exception exception, string context);
        // --------------------------------------------------------------------------------------------------------------------------
        // Events
        public delegate void GetRequestEvent(string token);

        // --------------------------------------------------------------------------------------------------------------------------
        // Local Variables
        private static HttpClient s_WebClient = new HttpClient();


        /// <summary>
        /// The optional handler becomes LogAPI. The HttpClient used for PUT is a static field
        /// shared by all instances, so one instance switching server or token changes the client
        /// every other instance uses.
        /// </summary>
        public RestApiClient(DelegateLogAPI logHandler = null)
        {
            LogAPI = logHandler;
        }

        /// <summary>
        /// Checks in a fixed order: server, then URL, then the stored token when authentication is
        /// requested. Only the first problem found is written to LastErrorMessage and shown through
        /// the error handler; the result is true only when every check passes. An exception, for
        /// example one thrown by the error handler, is stored in LastException, reported, and gives
        /// false.
        /// </summary>
        private bool CheckParameter(string server, string url, bool withAuthentication, string requestType)
        {
            bool status = false;

            try
            {
                if (string.IsNullOrEmpty(server))
                {
                    LastErrorMessage = $"Can't send {requestType} request, because server name/address is missing.";
                }
                else if (string.IsNullOrEmpty(url))
                {
                    LastErrorMessage = $"Can't send '{requestType}' ({server}), because URL is missing.";
                }
                else if (withAuthentication && null == AuthenticationToken)
                {
                    LastErrorMessage = $"Can't send '{requestType}', because authentication token not set.";
                }
                else
                {
                    status = true;
                }

                if (!status)
                {
                    ShowErrorMessage(LastErrorMessage, $"Send {requestType} request");
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                ShowExceptionMessage(exception, $"{requestType} Request");
            }

            return status;
        }

        /// <summary>
        /// Content is checked first. When content is present, the three-argument overload decides,
        /// and if that overload fails it has already shown its message, so the same
        /// LastErrorMessage is shown once more here.
        /// </summary>
        private bool CheckParameter(string server, string url, string content, bool withAuthentication, string requestType)
        {
            bool status = false;

            try
            {
                if (string.IsNullOrEmpty(content))
                {
                    LastErrorMessage = $"Can't send {requestType} request ({server}), because content is missing.";
                }
                else
                {
                    status = CheckParameter(server, url, withAuthentication, requestType);
                }

                if (!status)
                {
                    ShowErrorMessage(LastErrorMessage, $"Send {requestType} request");
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                ShowExceptionMessage(exception, $"{requestType} Request");
            }

            return status;
        }

        /// <summary>
        /// A new shared client is made on the first call, while Server is still empty, and whenever
        /// a non-empty server differs from Server by ordinal, case-sensitive comparison; an empty
        /// server after one was set changes nothing. Example: null then "a" creates a client and
        /// logs first use, "a" again does nothing, and "b" creates another client and logs the
        /// switch. This runs before the argument checks, so even a call that later fails validation
        /// can replace the client.
        /// </summary>
        private void NewHttpClientIfServerChanged(string server)
        {
            if (string.IsNullOrEmpty(Server) || (!string.IsNullOrEmpty(server) && !Server.Equals(server)))
            {
                // The fresh client has no base address and no default headers.
                // SetHttpClientAttributes sets the base on the next PUT, and the stored token is
                // reapplied below.
                s_WebClient = new HttpClient();

                if (string.IsNullOrEmpty(Server))
                {
                    Log($"Using server '{server}' for Rest API.");
                }
                else
                {
                    Log($"Using other server now (previous: '{Server}', provided '{server}').");
                }

                // Stored even when empty, in which case the next call again sees an empty Server
                // and creates yet another client.
                Server = server;

                if (null != AuthenticationToken)
                {
                    // Re-adds the stored token's own header and the Bearer Authorization header to
                    // the new client. SetAuthenticationToken also clears LastErrorMessage and
                    // LastException.
                    SetAuthenticationToken(AuthenticationToken.Name, AuthenticationToken.Value);
                }
            }
        }

        /// <summary>
        /// Returns the response body, the error body read by HandleWebException for an error
        /// status, or an empty string when validation or the base address fails; the final status
        /// is left in StatusCode. Every attempt builds a new HttpWebRequest, writes the UTF-8 body
        /// to its request stream and then reads the answer.
        /// </summary>
        internal string PostRequest(string server, int port, string url, string content, bool withAuthentication, string context)
        {
            string response = "";
            string requestURL = "";
            string baseUrl = "";
            string arguments = "";
            string location = "";
            string temp= "";
            byte[] buffer;

            try
            {
                LastErrorMessage = "";
                LastException = null;
                // NotFound is what callers and LogAPI see when validation or setup fails before
                // any request goes out, so 404 can mean either a server answer or no attempt at
                // all.
                StatusCode = HttpStatusCode.NotFound;
                RequestResponse = "";
                NewHttpClientIfServerChanged(server);

                // Because && stops at the first false, GetBaseAddress runs only after all checks
                // pass. An https base also changes process-wide ServicePointManager settings.
                if (CheckParameter(server, url, content, withAuthentication, "POST Request") && GetBaseAddress(server, port, withAuthentication, out baseUrl))
                {
                    HttpWebRequest webRequest = null;
                    arguments = $"server = '{server}'";
                    arguments += $", {"port"} = {port}";
                    arguments = $"{arguments}, url = '{url}'";
                    arguments = $"{arguments}, content = {((0 < content?.Length) ? "[..]" : "NULL")}";
                    arguments = $"{arguments}, withAuthentication = {((withAuthentication) ? "yes" : "no")}";
                    arguments = $"{arguments}, IgnoreCode429 = {((IgnoreCode429) ? "yes" : "no")}";
                    location = $"{Class.Location(MethodInfo.GetCurrentMethod(), arguments)}" ?? "";
                    // The body is encoded as UTF-8, and ContentLength below must equal this byte
                    // count.
                    buffer = Encoding.UTF8.GetBytes(content);

                    // Removing a leading slash lets the path join a base address that ends in "/",
                    // as one built from a bare host name does, without doubling it; doubled
                    // slashes are collapsed first. For example "/api//items" becomes "api/items".
                    // A path without a leading slash is used unchanged, double slashes included.
                    // An empty url cannot reach this point, because CheckParameter rejects it.
                    if ('/' == url[0])
                    {
                        url = url.Replace("//", "/").Substring(1);
                    }

                    if (DontLogBigContent)
                    {
                        Log($"POST {s_WebClient.BaseAddress}{url}");
                    }
                    else
                    {
                        Log($"POST {s_WebClient.BaseAddress}{url}\n{content}");
                    }

                    requestURL = baseUrl + url;
                    Debug.WriteLine($"context    = '{context}'");
                    Debug.WriteLine($"requestURL = '{requestURL}'");
                    Debug.WriteLine($"content    = '{content}'");
                    Debug.WriteLine($"binary     = [{Byte.ToHex(buffer)}]");

                    // Resends while StatusCode is 0, or, with IgnoreCode429, while it is 429,
                    // after a one-second pause. StatusCode stays 0 when an attempt ended in a
                    // non-Web exception or when HandleWebException failed before it set a status.
                    // Any other status ends the loop, including the 408 set for a WebException
                    // without a response.
                    do
                    {
                        // A fresh request object per attempt, because an HttpWebRequest whose
                        // response has been obtained cannot be sent again.
                        webRequest = HttpWebRequest.CreateHttp(requestURL);
                        webRequest.Method = "POST";
                        webRequest.KeepAlive = true;
                        webRequest.ContentType = "application/json";
                        // HttpWebRequest needs ContentLength before GetRequestStream is called,
                        // and it must be set anew on every attempt's request.
                        webRequest.ContentLength = buffer.Length;

                        // With the token ("X-Key", "abc"), this sends "X-Key: abc" through the
                        // "name:value" form of Headers.Add and "Authorization: X-Key abc". Unlike
                        // the HttpClient used for PUT, no "Bearer" scheme is sent.
                        if (withAuthentication && null != AuthenticationToken)
                        {
                            temp = $"{AuthenticationToken.Name}:{AuthenticationToken.Value}";
                            webRequest.Headers.Add(temp);
                            temp = $"{AuthenticationToken.Name} {AuthenticationToken.Value}";
                            webRequest.Headers.Add("Authorization", temp);
                        }

                        try
                        {
                            // Reset to 0 so the loop condition can tell an attempt that produced
                            // no status from one that did.
                            StatusCode = 0;

                            using (Stream stream = webRequest.GetRequestStream())
                            {
                                stream.Write(buffer, 0, buffer.Length);
                            }
                            // GetResponse throws WebException both for error statuses and for
                            // network failures. HandleWebException turns either into a status and,
                            // for POST, returns the error body.
                            using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                            {
                                if (null != webResponse)
                                {
                                    StatusCode = webResponse.StatusCode;

                                    using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                                    {
                                        response = reader.ReadToEnd();
                                    }
                                }
                            }
                        }
                        catch (WebException webException)
                        {
                            response = HandleWebException(webRequest, webException);
                        }
                        catch (Exception exception)
                        {
                            // Other exceptions leave StatusCode at 0, so the loop sends the
                            // request again.
                            LastException = exception;
                            Log("Exception : " + exception.Message);
                        }
                        if (IgnoreCode429 && TooManyRequests == StatusCode)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                    while ((0 == (int)StatusCode) || (IgnoreCode429 && TooManyRequests == StatusCode));

                    // These log lines describe only the final attempt; earlier 429 answers appear
                    // only through the exception log written by HandleWebException.
                    temp = $"{"Status"} {(int)StatusCode} ({StatusCode})";
                    Log($"{Thread.CurrentThread.Name} : {location}");
                    location = $"{Class.Location(MethodInfo.GetCurrentMethod())}";
                    Log($"HTTP {webRequest.Method} -> {temp} at {location}");
                    Debug.WriteLine($"{GetType().Namespace}.{GetType().Name} : HTTP {webRequest.Method} Request");
                    Debug.WriteLine($"HTTP Response Status {(int)StatusCode} ({StatusCode})");
                    Debug.WriteLine($"Response : {response?.Length} characters");
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                // baseUrl and url are used as they stood when the exception happened: baseUrl may
                // still be empty, and url may already have lost its leading slash.
                LastErrorMessage = "Failed to post request to " + baseUrl + url + ".\n" + exception.AllMessagesWithType();
                ShowExceptionMessage(exception, "POST Request");
            }

            // Invoked on every path. After failed validation, requestURL is still empty and the
            // status is 404. For POST the response argument is always empty.
            LogAPI?.Invoke(server, port, url, requestURL, "POST", (int)StatusCode, "", context);

            return response;
        }

        /// <summary>
        /// Sends the body through the shared HttpClient, blocking on .Result. Returns true only for
        /// 200 OK or 201 Created, and then stores the body in RequestResponse, or the status name
        /// when the body is empty. Any other status turns the error body into LastErrorMessage. A
        /// 429 is not retried here.
        /// </summary>
        internal  bool PutRequest(string server, int port, string url, string content, bool withAuthentication, string context)
        {
            bool status = false;
            // Starts as the server name so that an exception thrown before the base address is
            // known still names the target in LastErrorMessage.
            string reqestUrl = server;
            string abstractRequestUrl = "";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                StatusCode = HttpStatusCode.NotFound;
                RequestResponse = "";
                NewHttpClientIfServerChanged(server);

                if (CheckParameter(server, url, content, withAuthentication, "PUT Request"))
                {
                    // Sets or replaces the shared client's base address, against which PutAsync
                    // resolves the relative url below.
                    if (SetHttpClientAttributes(server, port, withAuthentication))
                    {
                        if ('/' == url[0])
                        {
                            url = url.Replace("//", "/").Substring(1);
                        }

                        if (DontLogBigContent)
                        {
                            Log($"PUT {s_WebClient.BaseAddress}{url}");
                        }
                        else
                        {
                            Log($"PUT {s_WebClient.BaseAddress}{url}\n{content}");
                        }
                        reqestUrl = s_WebClient.BaseAddress.ToString();
                        abstractRequestUrl = reqestUrl + url;
                        StringContent stringContent = new StringContent(content, UnicodeEncoding.UTF8, "application/json");
                        // .Result blocks the calling thread until the response arrives. A failure
                        // surfaces as an AggregateException, whose inner exceptions the outer
                        // catch lists through AllMessagesWithType.
                        HttpResponseMessage httpResponseMessage = s_WebClient.PutAsync(url, stringContent).Result;
                        string callerName = (string.IsNullOrEmpty(Thread.CurrentThread.Name)) ? "" : Thread.CurrentThread.Name + " : ";
                        Log($"{callerName}PUT '{url}' -> Status {(int)httpResponseMessage.StatusCode} ({httpResponseMessage.StatusCode})");
                        string result = httpResponseMessage.Content.ReadAsStringAsync().Result;

                        if ((HttpStatusCode.OK == httpResponseMessage.StatusCode) || (HttpStatusCode.Created == httpResponseMessage.StatusCode))
                        {
                            if (string.IsNullOrEmpty(result))
                            {
                                // Example: a 201 with an empty body stores "Created".
                                RequestResponse = httpResponseMessage.StatusCode.ToString();
                            }
                            else
                            {
                                RequestResponse = result;
                            }

                            status = true;
                        }
                        else
                        {
                            try
                            {
                                // Flattens a JSON object into text. {"code":5,"msg":"x"} becomes
                                // {"code = 5,"msg = "x"}, then {"code = 5, msg = "x"}, then code =
                                // 5, msg = "x"}, and finally code = 5, msg = "x".
                                LastErrorMessage = result.Replace("\":", " = ").Replace(",\"", ", ").Replace("{\"", "").Replace("}", "");
                            }
                            catch (Exception exception)
                            {
                                // Reached when Replace throws, for example because result is null.
                                LastErrorMessage = "PUT request failed: " + exception.Message;
                            }
                        }

                        // Set only after a response arrived. If PutAsync throws, StatusCode keeps
                        // the 404 set at the start, and LogAPI receives that value.
                        StatusCode = httpResponseMessage.StatusCode;
                    }
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                LastErrorMessage = "Failed to post request to " + reqestUrl + url + ".\n" + AllMessagesWithType(exception);
                ShowExceptionMessage(exception, "PUT Request");
            }

            // abstractRequestUrl stays empty when validation or SetHttpClientAttributes failed.
            LogAPI?.Invoke(server, port, url, abstractRequestUrl, "PUT", (int)StatusCode, "", context);

            return status;
        }

        /// <summary>
        /// Puts the token on the shared client twice: as a default header under its own name, and
        /// as "Authorization: Bearer token". Only after that is it stored in AuthenticationToken,
        /// so a later new client can get it back. An empty name or value sets LastErrorMessage and
        /// returns false without calling the error handler.
        /// </summary>
        internal bool SetAuthenticationToken(string name, string token)
        {
            bool status = false;

            try
            {
                LastErrorMessage = "";
                LastException = null;

                if (string.IsNullOrEmpty(name))
                {
                    LastErrorMessage = "Can't set authentication token, because token's name is missing.";
                }
                else if (string.IsNullOrEmpty(token))
                {
                    LastErrorMessage = "Can't set authentication token, because token's value is missing.";
                }
                else
                {
                    Debug.Assert(null != s_WebClient);

                    // Removing first lets the same name receive a new value; without it, Add would
                    // append a second value under that name.
                    if (s_WebClient.DefaultRequestHeaders.Contains(name))
                    {
                        s_WebClient.DefaultRequestHeaders.Remove(name);
                    }

                    s_WebClient.DefaultRequestHeaders.Add(name, token);

                    // Parse throws FormatException for a token that is not a valid header value.
                    // The named header above has then already been added, while
                    // AuthenticationToken keeps its previous value.
                    s_WebClient.DefaultRequestHeaders.Authorization =
                        AuthenticationHeaderValue.Parse("Bearer " + token);

                    AuthenticationToken = new Token(name, token);
                    status = true;
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                ShowExceptionMessage(exception, "Set Authentication Token");
            }

            return status;
        }

        /// <summary>
        /// Returns true only for 200 OK, so 202 or 204 count as false. The response body is never
        /// read, and LogAPI is not invoked.
        /// </summary>
        internal bool DeleteRequest(string server, int port, string url, bool withAuthentication)
        {
            bool status = false;
            string arguments = "";
            string location = "";
            string temp = "";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                StatusCode = HttpStatusCode.NotFound;
                RequestResponse = "";
                NewHttpClientIfServerChanged(server);

                if (CheckParameter(server, url, withAuthentication, "DELETE Request"))
                {
                    if (GetBaseAddress(server, port, withAuthentication, out string baseUrl))
                    {
                        HttpWebRequest webRequest = null;
                        arguments = $"server = '{server}'";
                        arguments += $", {"port"} = {port}";
                        arguments = $"{arguments}, url = '{url}'";
                        arguments = $"{arguments}, withAuthentication = {((withAuthentication) ? "yes" : "no")}";
                        arguments = $"{arguments}, IgnoreCode429 = {((IgnoreCode429) ? "yes" : "no")}";
                        location = $"{Class.Location(MethodInfo.GetCurrentMethod(), arguments)}" ?? "";

                        if ('/' == url[0])
                        {
                            url = url.Replace("//", "/").Substring(1);
                        }

                        string requestUrl = baseUrl + url;
                        Debug.WriteLine("Request URL = '" + requestUrl + "'");

                        do 
                        {
                            webRequest = HttpWebRequest.CreateHttp(requestUrl);
                            webRequest.Method = "DELETE";
                            // A timeout after 3 seconds raises a WebException without a response,
                            // which HandleWebException maps to 408; that status ends the retry
                            // loop.
                            webRequest.Timeout = 3000;
                            webRequest.KeepAlive = true;

                            if (withAuthentication && null != AuthenticationToken)
                            {
                                temp = $"{AuthenticationToken.Name}:{AuthenticationToken.Value}";
                                webRequest.Headers.Add(temp);
                                temp = $"{AuthenticationToken.Name} {AuthenticationToken.Value}";
                                webRequest.Headers.Add("Authorization", temp);
                            }

                            try
                            {
                                StatusCode = 0;

                                using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                                {
                                    if (null != webResponse)
                                    {
                                        StatusCode = webResponse.StatusCode;
                                    }
                                }
                            }
                            catch (WebException webException) 
                            {
                                // The returned body is discarded; for DELETE, HandleWebException
                                // does not read the body anyway.
                                HandleWebException(webRequest, webException);
                            }
                            catch (Exception exception) 
                            {
                                LastException = exception;
                                Log("Exception : " + exception.Message);
                            }
                            if (IgnoreCode429 && TooManyRequests == StatusCode)
                            {
                                Thread.Sleep(1000);
                            }
                        } 
                        while ((0 == (int)StatusCode) || (IgnoreCode429 && TooManyRequests == StatusCode));

                        temp = $"{"Status"} {(int)StatusCode} ({StatusCode})";
                        Log($"{Thread.CurrentThread.Name} : {location}");
                        location = $"{Class.Location(MethodInfo.GetCurrentMethod())}";
                        Log($"HTTP {webRequest.Method} -> {temp} at {location}");
                        Debug.WriteLine($"{GetType().Namespace}.{GetType().Name} : HTTP {webRequest.Method} Request");
                        Debug.WriteLine($"HTTP Response Status {(int)StatusCode} ({StatusCode})");

                        status = HttpStatusCode.OK == StatusCode;
                    }
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                ShowExceptionMessage(exception, "DELETE Request");
            }

            return status;
        }

        /// <summary>
        /// Shorthand for a GET without query arguments and without a context for LogAPI.
        /// </summary>
        internal string GetRequest(string server, int port, string url, bool withAuthentication)
        {
            return GetRequest(server, port, url, withAuthentication, null, null);
        }

        /// <summary>
        /// Returns the body, with Accept set to application/json, or, for an error status, the
        /// error body from HandleWebException. The result is empty when validation fails. Query
        /// arguments are URL-encoded and appended after url.
        /// </summary>
        internal string GetRequest(string server, int port, string url, bool withAuthentication, Dictionary<string, string> arguments, string context)
        {
            string response = "";
            string requestURL = "";
            string argumentString = "";
            string location = "";
            string temp = "";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                StatusCode = HttpStatusCode.NotFound;
                RequestResponse = "";
                NewHttpClientIfServerChanged(server);

                if (CheckParameter(server, url, withAuthentication, "GET Request"))
                {
                    if (GetBaseAddress(server, port, withAuthentication, out string baseUrl))
                    {
                        HttpWebRequest webRequest = null;
                        argumentString = $"server = '{server}'";
                        argumentString += $", {"port"} = {port}";
                        argumentString = $"{argumentString}, url = '{url}'";
                        argumentString = $"{argumentString}, withAuthentication = {((withAuthentication) ? "yes" : "no")}";
                        argumentString = $"{argumentString}, arguments = {((0 < arguments?.Count) ? "[..]" : "NULL")}";
                        argumentString = $"{argumentString}, IgnoreCode429 = {((IgnoreCode429) ? "yes" : "no")}";
                        location = $"{Class.Location(MethodInfo.GetCurrentMethod(), argumentString)}" ?? "";

                        if ('/' == url[0])
                        {
                            url = url.Replace("//", "/").Substring(1);
                        }

                        requestURL = baseUrl + url;
                        // An empty collection whose ToString URL-encodes each entry and joins the
                        // entries as key=value pairs with "&".
                        var queryArguments = HttpUtility.ParseQueryString("");

                        // Entries with an empty key or value are skipped, and the order follows
                        // the dictionary's enumeration. Example: {"q":"a b", "page":"2", "x":""}
                        // appends "?q=a+b&page=2". If every entry is skipped, a bare "?" is still
                        // appended.
                        if (null != arguments && 0 < arguments.Count)
                        {
                            foreach (var argument in arguments)
                            {
                                if (!string.IsNullOrEmpty(argument.Key) && !string.IsNullOrEmpty(argument.Value))
                                {
                                    queryArguments[argument.Key] = argument.Value;
                                }
                            }
                            requestURL += $"?{queryArguments}";
                        }

                        Debug.WriteLine("Request URL = '" + requestURL + "'");

                        do 
                        {
                            webRequest = HttpWebRequest.CreateHttp(requestURL);
                            webRequest.Method = "GET";
                            webRequest.Timeout = 3000;
                            webRequest.KeepAlive = true;
                            webRequest.Accept = "application/json";

                            if (withAuthentication && null != AuthenticationToken)
                            {
                                temp = $"{AuthenticationToken.Name}:{AuthenticationToken.Value}";
                                webRequest.Headers.Add(temp);
                                temp = $"{AuthenticationToken.Name} {AuthenticationToken.Value}";
                                webRequest.Headers.Add("Authorization", temp);
                            }

                            try
                            {
                                StatusCode = 0;

                                using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                                {
                                    if (null != webResponse)
                                    {
                                        StatusCode = webResponse.StatusCode;

                                        using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                                        {
                                            response = reader.ReadToEnd();
                                        }
                                    }
                                }
                            }
                            catch (WebException webException) 
                            {
                                response = HandleWebException(webRequest, webException);
                            }
                            catch (Exception exception)
                            {
                                LastException = exception;
                                Log("Exception : " + exception.Message);
                            }
                            if (IgnoreCode429 && TooManyRequests == StatusCode)
                            {
                                Thread.Sleep(1000);
                            }
                        } 
                        while ((0 == (int)StatusCode) || (IgnoreCode429 && TooManyRequests == StatusCode));

                        temp = $"{"Status"} {(int)StatusCode} ({StatusCode})";
                        Log($"{Thread.CurrentThread.Name} : {location}");
                        location = $"{Class.Location(MethodInfo.GetCurrentMethod())}";
                        Log($"HTTP {webRequest.Method} -> {temp} at {location}");
                        Debug.WriteLine($"{GetType().Namespace}.{GetType().Name} : HTTP {webRequest.Method} Request");
                        Debug.WriteLine($"HTTP Response Status {(int)StatusCode} ({StatusCode})");
                        Debug.WriteLine($"Response : {response?.Length} characters");
                    }
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                // requestURL may still be empty here if the failure came before it was built.
                LastErrorMessage = "GET Request - failed to get '" + requestURL + "'";

                // When the inner exception is an HttpRequestException, that inner exception is
                // reported instead and its message appended, giving "GET Request - failed to get
                // '<url>': '<message>'".
                if (exception.InnerException is HttpRequestException)
                {
                    ShowExceptionMessage(exception.InnerException, "GET Request");
                    LastErrorMessage = LastErrorMessage + ": '" + exception.InnerException.Message + "'";
                }
                else
                {
                    ShowExceptionMessage(exception, "GET Request");
                }
            }

            // Unlike POST and PUT, the response argument carries the body length, such as "512
            // characters"; after failed validation it is "0 characters".
            LogAPI?.Invoke(server, port, url, requestURL, "GET", (int)StatusCode, $"{response?.Length} characters", context);

            return response;
        }

        /// <summary>
        /// Records the exception and derives a status from it. If the server answered, the error
        /// response's status is used. Otherwise the status is 408 RequestTimeout, as for timeouts,
        /// refused connections or failed name resolution, where WebException carries no response.
        /// The error body is read and returned only for GET and POST, and the using block disposes
        /// the response.
        /// </summary>
        protected string HandleWebException(HttpWebRequest webRequest, WebException webException)
        {
            string response = "";

            try
            {
                LastException = webException;
                Log("WebException : " + webException.Message);

                using (HttpWebResponse webResponse = (HttpWebResponse)webException.Response)
                {
                    Debug.WriteLine(webException.Message);

                    if (null != webResponse)
                    {
                        // The comparison is case-sensitive, which matches the upper-case method
                        // names the request methods set.
                        if ((webRequest.Method?.Equals("GET") ?? false) || (webRequest.Method?.Equals("POST") ?? false))
                        {
                            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                            {
                                response = reader.ReadToEnd();
                            }
                        }

                        // Assigned after the body is read, so if reading throws, the catch below
                        // leaves StatusCode at 0 and the calling loop sends again.
                        StatusCode = webResponse.StatusCode;
                    }
                    else
                    {
                        StatusCode = HttpStatusCode.RequestTimeout;
                    }
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine(exception);
            }

            return response;
        }

        /// <summary>
        /// HTTPS is chosen when port is 443 or authentication is requested, and port 443 becomes -1
        /// so UriBuilder uses the scheme's default port. For example, ("host", 443, false) gives
        /// https with no explicit port, and ("host", 8080, false) keeps the scheme parsed from
        /// server, http for a bare host, on port 8080. Returns false only if building the address
        /// throws, for example for a port outside -1 to 65535.
        /// </summary>
        private bool GetBaseAddress(string server, int port, bool withAuthentication, out string baseAddress)
        {
            bool status = false;
            baseAddress = null;

            try
            {
                if ((443 == port) || withAuthentication)
                {
                    baseAddress = new UriBuilder(server ?? "")
                    {
                        Port = (443 == port) ? -1 : port,
                        Scheme = Uri.UriSchemeHttps
                    }.ToString();
                    // These ServicePointManager settings are process-wide and stay in effect after
                    // this call. The callback accepts a server certificate only when validation
                    // reported no SSL policy errors.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    ServicePointManager.ServerCertificateValidationCallback =
                        (RemoteCertificateValidationCallback)((s, cert, chain, ssl) => { return SslPolicyErrors.None == ssl; });
                }
                else
                {
                    baseAddress = new UriBuilder(server ?? "")
                    {
                        Port = port
                    }.ToString();
                }

                status = true;
            }
            catch (Exception exception)
            {
                LastException = exception;
                ShowExceptionMessage(exception, "Get base address for HttpWebRequest");
            }

            return status;
        }

        /// <summary>
        /// Builds the base address by the same rules as GetBaseAddress, including the process-wide
        /// TLS settings. It then makes the shared HttpClient use that address: a client without a
        /// base address gets it together with an "Accept: application/json" header. Returns true
        /// once the client is set, and false if building the URL or the client throws.
        /// </summary>
        private bool SetHttpClientAttributes(string server, int port, bool withAuthentication)
        {
            bool status = false;

            try
            {
                string baseUrl;
                if ((443 == port) || withAuthentication)
                {
                    baseUrl = new UriBuilder(server ?? "")
                    {
                        Port = (443 == port) ? -1 : port,
                        Scheme = Uri.UriSchemeHttps
                    }.ToString();
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    ServicePointManager.ServerCertificateValidationCallback =
                        (RemoteCertificateValidationCallback)((s, cert, chain, ssl) => { return SslPolicyErrors.None == ssl; });
                }
                else
                {
                    baseUrl = new UriBuilder(server ?? "")
                    {
                        Port = port
                    }.ToString();
                }

                Debug.Assert(null != s_WebClient);

                if (null == s_WebClient.BaseAddress)
                {
                    s_WebClient.BaseAddress = new Uri(baseUrl);
                    s_WebClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    status = true;
                }
                else
                {
                    // A client's base address cannot be changed after its first request, so a
                    // different base URL gets a new client with the Accept header and stored token
                    // applied again. A server switch is handled by
                    // NewHttpClientIfServerChanged creating a new client.
                    if (!s_WebClient.BaseAddress.Equals(new Uri(baseUrl)))
                    {
                        s_WebClient = new HttpClient();
                        s_WebClient.BaseAddress = new Uri(baseUrl);
                        s_WebClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        if (null != AuthenticationToken)
                        {
                            SetAuthenticationToken(AuthenticationToken.Name, AuthenticationToken.Value);
                        }
                    }
                    status = true;
                }
            }
            catch (Exception exception)
            {
                LastException = exception;
                ShowExceptionMessage(exception, "Set HttpClient Base Address");
            }

            return status;
        }
    }
}
