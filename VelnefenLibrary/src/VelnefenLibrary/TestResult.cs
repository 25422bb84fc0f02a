/*
 * Fetches a device's test history as JSON through a database object and turns it into TestResult
 * entries, one per test. Each entry carries the test's pass status and time, plus order, customer,
 * address and sensor values read from its report data. Velnefen is the entry point: it reads the
 * JSON, hands it to GetTestResults and keeps the last entry. GetTestResults deserializes the whole
 * document and calls GetReportData once per test. GetReportData deserializes the document again
 * and takes that test's last verification step. Errors are recorded on the instance doing the work
 * rather than thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace VelnefenLibrary
{
    public class TestResult
    {
        public DateTime Executed { get; set; } = DateTime.MinValue;
        public bool Success { get; set; } = false;
        public string OrderNumber { get; set; } = null;
        public string Customer { get; set; } = null;
        public string Address { get; set; } = null;
        public string Sensor { get; set; } = null;
        public List<Tuple<uint, string>> Certifications { get; set; } = null;

        /// <summary>
        /// Returns the test results from database.
        /// </summary>
        /// <param name="serial">Device serial number.</param>
        /// <param name="database">Database object to access database using login configuration.</param>
        /// <returns>TestResult structure</returns>
        public static TestResult Velnefen(uint serial, DatabaseTLS database)
        {
            // Starts as a fresh default instance; it is returned unchanged, carrying the error
            // message, when reading fails, and unchanged without a message when no tests are
            // found.
            TestResult outTestResult = null;
            string tag = "";

            try
            {
                tag = $"Read test result for SN {serial}";
                outTestResult = new TestResult();

                string json = "";
                string dbgfldr = null;
                // A null database makes success false without any call being made.
                bool success = (database?.ReadVelnefen(serial, out json)) ?? false;

                if (success)
                {
                    string comp = json;
                    // Rewrites each "data":"" into "data":{} so that those entries read as empty
                    // objects rather than strings.
                    comp = comp.Replace("\"data\":\"\"", "\"data\":{}");
                    // dbgfldr stays null, so GetTestResults writes no debug file.
                    List<TestResult> testResults = outTestResult.GetTestResults(comp, serial, dbgfldr);
                    int count = testResults?.Count ?? -1;

                    if (0 < count)
                    {
                        // The last entry follows the order of the JSON test array; with 3 tests,
                        // index 2 is returned. Error state that GetTestResults set on the
                        // temporary instance is not carried into this returned entry.
                        outTestResult = testResults[count - 1]; // choose last test result
                    }
                }
                else
                {
                    // The message names either a null database or whether the database holds an
                    // exception, for example ending in ": Database Exception".
                    outTestResult.LastErrorMessage = "Can't read test results for Velnefen";
                    if (database == null)
                    { outTestResult.LastErrorMessage += ", because database is NULL"; }
                    else
                    { outTestResult.LastErrorMessage += $": Database {(database.LastException != null ? "Exception" : "Error")}"; }
                }
            }
            catch (Exception ex)
            {
                // The exception is stored on whichever instance outTestResult refers to at that
                // moment.
                if (outTestResult != null)
                { outTestResult.LastException = ex; }
            }

            return outTestResult;
        } // Velnefen

        /// <summary>
        /// Stores last error message.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = null;

        /// <summary>
        /// Stores last exception.
        /// </summary>
        public Exception LastException { get; protected set; } = null;

        /// <summary>
        /// Stores last non-error output.
        /// </summary>
        public string LastMessage { get; protected set; } = null;

        /// <summary>
        /// Gets the test results from JSON data.
        /// </summary>
        /// <param name="json">JSON data.</param>
        /// <param name="serial">Device serial number.</param>
        /// <param name="debugFolder">Folder where debug data is stored to (default: null)</param>
        /// <returns>List of test results, or null.</returns>
        protected List<TestResult> GetTestResults(string json, uint serial, string debugFolder = null)
        {
            List<TestResult> testResults = null;

            MethodBase mb = null;
            System.Threading.Thread th = null;

            try
            {
                mb = MethodBase.GetCurrentMethod();
                th = System.Threading.Thread.CurrentThread;

                // An empty json only records a message; the method continues and returns null
                // because body stays null.
                if (String.IsNullOrEmpty(json))
                {
                    LastErrorMessage = "Can not extract test results from Json, because json is NULL.";
                }

                // When the debug folder exists, the raw JSON is written there as
                // <serial>_bodycalec.json, overwriting any earlier file of that name.
                if (!String.IsNullOrEmpty(debugFolder) && Directory.Exists(debugFolder))
                {
                    File.WriteAllText(Path.Combine(debugFolder, $"{serial}_bodycalec.json"), json);
                }

                JsonTest tst = null;
                JsonStep stp = null;
                JsonReport rep = null;
                JsonReportData ard = null;

                JsonBodyVelnefen body = (String.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, typeof(JsonBodyVelnefen)) as JsonBodyVelnefen);
                if (body != null)
                {
                    if (0 < (body.Test?.Length ?? 0))
                    {
                        testResults = new List<TestResult>();

                        // Each test triggers another full deserialization inside GetReportData, so
                        // the document is read n+1 times for n tests.
                        for (int ti2 = 0; ti2 < body.Test.Length; ti2++)
                        {
                            ard = GetReportData(json, ti2); // arch reading data
                            // Executed takes the later of the start and finish times; a test
                            // started at 10:00 and finished at 10:05 gives 10:05. The report
                            // fields are null when GetReportData finds no verification data for
                            // that test.
                            testResults.Add(new TestResult()
                            {
                                Success = body.Test[ti2].Ok,
                                Executed = new DateTime[] { body.Test[ti2].Started, body.Test[ti2].Finished }.Max(),
                                OrderNumber = ard?.order_nbr,
                                Customer = ard?.customer,
                                Address = ard?.address_customer,
                                Sensor = ard?.temperature_probe
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, the list built so far is still returned, since testResults was
                // assigned before the loop.
                LastException = ex;
                LastErrorMessage = $"{BaseLibrary.Class.Location(mb)} - Exception caught while reading device records:\n'{ex.Message}'";
            }

            return testResults;
        } // GetTestResults

        protected JsonReportData GetReportData(string json, int testIndex = -1)
        {
            JsonReportData outResult = null;

            MethodBase mb = null;
            System.Threading.Thread th = null;

            try
            {
                mb = MethodBase.GetCurrentMethod();
                th = System.Threading.Thread.CurrentThread;

                if (String.IsNullOrEmpty(json))
                {
                    LastErrorMessage = "Can not extract report data from Json, because json is NULL.";
                }

                JsonTest tst = null;
                JsonStep stp = null;
                JsonReport rep = null;
                JsonReportData ard = null;

                JsonBodyVelnefen body = (String.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, typeof(JsonBodyVelnefen)) as JsonBodyVelnefen);
                if (body != null)
                {
                    if ((body.Test?.Length ?? 0) > 0)
                    {
                        // A negative index, the default, picks the newest test with Ok set by
                        // scanning from the end; a non-negative index picks exactly that test, or
                        // none when it is out of range.
                        if(0 > testIndex)
                        {  // read report with the latest 'ok' test
                            for (int ti = body.Test.Length - 1; (0 <= ti) && (tst == null) ; ti--)
                            {
                                if (body.Test[ti].Ok)
                                {
                                    tst = body.Test[ti];
                                }
                            }
                        }
                        else
                        {
                            tst = testIndex < body.Test.Length ? body.Test[testIndex] : null;
                        }
                    }
                }

                // When no test was selected, tst is null and this access throws; the catch then
                // returns null with the exception recorded.
                if (0 < (tst.Steps?.Length ?? 0))
                {
                    // Scans the steps from the end, so the last step typed "verification" is used;
                    // the comparison is case-sensitive.
                    for (int si = tst.Steps.Length - 1; (0 <= si) && (stp == null); si--)
                    { // read report with latest verification step
                        if (tst.Steps[si].Type?.Equals("verification") ?? false)
                        {
                            stp = tst.Steps[si];
                        }
                    }
                }

                if (stp != null)
                { // read verification/report data
                    // The report comes from deserializing the text of the step's JsonData as a
                    // JsonReport.
                    rep = JsonConvert.DeserializeObject(stp.JsonData.ToString(), typeof(JsonReport)) as JsonReport;
                }

                if (rep != null)
                { // read arch. reading data
                    ard = JsonReportData.Deserialize(rep.JsonData);
                    outResult = ard;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the lookup with null; the message is prefixed with the
                // location text for this method.
                LastException = ex;
                LastErrorMessage = $"{BaseLibrary.Class.Location(mb)} - Exception caught while reading report data:\n'{ex.Message}'";
            }

            return outResult;
        } // GetReportData
    }
}
