/*
 * Parses a JSON document of device test records into a list of Test entries. Each entry holds the
 * record's end time, its pass status, and any base64-decoded report and certificate found in its
 * steps. While walking the steps, it also reads the serial and order numbers from each step's
 * report data. It adopts the first values seen and notes later ones that differ in
 * LastErrorMessage. Logging goes through optional delegates registered with SetLogDelegates; Parse
 * calls them on structural problems and exceptions, so they need to be set before parsing.
 */
using BaseLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace VelnefenLibrary
{
    public class ProductionData
    {
        /// <summary>
        /// Logging callbacks; each stays null until SetLogDelegates adds a handler, and the calls
        /// through them use ?.Invoke, so unset ones are skipped.
        /// </summary>
        public BaseLibrary.LogDelegates.Information LogInfo { get; private set; } = null;

        public BaseLibrary.LogDelegates.Text LogText { get; private set; } = null;

        public BaseLibrary.LogDelegates.Error LogError { get; private set; } = null;

        public BaseLibrary.LogDelegates.Exception LogException { get; private set; } = null;

        public BaseLibrary.LogDelegates.Binary LogBinary { get; private set; } = null;

        /// <summary>
        /// Members marked XmlIgnore are left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public string LastErrorMessage { get; protected set; } = "";

        [XmlIgnore]
        public Exception LastException { get; protected set; } = null;

        /// <summary>
        /// Null until Parse finds a non-empty "test" token; after that it holds one entry per
        /// record, in record order.
        /// </summary>
        [XmlIgnore]
        public List<Test> Tests { get; protected set; } = null;

        /// <summary>
        /// Serial and Intern use 0 to mean "not yet seen", and Parse does not reset them, so a
        /// second Parse on the same instance compares against the values from the first.
        /// </summary>
        [XmlIgnore]
        public int Serial { get; protected set; } = 0;

        /// <summary>
        /// Set only by the constructor; Parse stores the order number read from the data in Intern
        /// instead.
        /// </summary>
        [XmlIgnore]
        public uint Order { get; protected set; } = 0;

        [XmlIgnore]
        public int Intern { get; protected set; } = 0;

        /// <summary>
        /// The full JSON text, kept once the test array has been found.
        /// </summary>
        [XmlIgnore]
        public string Raw { get; protected set; } = "";

        public ProductionData(uint order)
        {
            Order = order;
        }

        /// <summary>
        /// Uses += so that repeated calls add further handlers to the multicast delegates instead
        /// of replacing them; null arguments leave the matching delegate as it is.
        /// </summary>
        public void SetLogDelegates(BaseLibrary.LogDelegates.Information logInfo, BaseLibrary.LogDelegates.Text logText, BaseLibrary.LogDelegates.Error logError, BaseLibrary.LogDelegates.Exception logException, BaseLibrary.LogDelegates.Binary logBinary)
        {
            if (null != logInfo)
            {
                LogInfo += logInfo;
            }

            if (null != logText)
            {
                LogText += logText;
            }

            if (null != logError)
            {
                LogError += logError;
            }

            if (null != logException)
            {
                LogException += logException;
            }

            if (null != logBinary)
            {
                LogBinary += logBinary;
            }
        }

        /// <summary>
        /// Returns true once every record has been walked, even when a serial or order mismatch was
        /// noted in LastErrorMessage. Returns false when the test array is missing or empty, or
        /// when an exception occurs, for example on malformed JSON or invalid base64.
        /// </summary>
        public bool Parse(string json)
        {
            bool outResult = false;
            try
            {
                LastException = null;
                LastErrorMessage = "";
                // Tests is reset first, so a parse that fails early leaves it null; a failure
                // after the test array was found leaves the records added so far.
                Tests = null;

                JObject root = JObject.Parse(json);
                if ((null != root) && root.HasValues)
                {
                    JToken test = root["test"];
                    if ((null != test) && test.HasValues)
                    {
                        // ri is the zero-based record index used in error messages.
                        int ri = 0;
                        Tests = new List<Test>();
                        Raw = json;

                        // Each child of "test" is one record; a Test is appended for every record,
                        // including empty ones, which keep the default values.
                        foreach (JToken record in test.Children())
                        {
                            DateTime End = DateTime.MinValue;
                            bool Success = false;

                            byte[] report = null;
                            byte[] calibration = null;

                            string siStr = "";
                            string oiStr = "";

                            if ((null != record) && record.HasValues)
                            {
                                JToken dateEnd = record["date_end"];
                                JToken status = record["status"];

                                // Both fields are read from every non-empty record; a value that
                                // cannot convert to DateTime or bool throws and ends the whole
                                // parse.
                                End = dateEnd.Value<DateTime>();
                                Success = status.Value<bool>();

                                // The children of a record object are its properties; only the one
                                // named "steps" is explored.
                                foreach (JToken steps in record.Children())
                                {
                                    string stepsPropName = ((JProperty)steps).Name;
                                    if (stepsPropName.Equals("steps"))
                                    {
                                        // JProperty.Children() yields the property's value, so
                                        // these loops go from the "steps" property to its array,
                                        // then to each step object, then to each property of that
                                        // step.
                                        foreach (JToken step in steps.Children())
                                        {
                                            int sci = 0;
                                            foreach (JToken types in step.Children())
                                            {
                                                foreach (JToken typeValue in types.Children())
                                                {
                                                    string typePropName = ((JProperty)typeValue).Name;

                                                    JProperty typeProp = (JProperty)typeValue;
                                                    // Only a step property named "data" whose value has
                                                    // children is examined; its binary fields and nested
                                                    // data are each optional.
                                                    if (typePropName.Equals("data") && (null != typeProp) && typeProp.HasValues && (typeProp.Value?.HasValues ?? false))
                                                    {
                                                        JToken binRep = typeProp.Value["binary_report"];
                                                        JToken binCal = typeProp.Value["binary_certificate"];

                                                        // When a record has several such steps, later ones
                                                        // overwrite report and calibration, so the last step
                                                        // that carries them wins.
                                                        if (((null != binRep) && !binRep.IsNullOrEmpty()) || ((null != binCal) && !binCal.IsNullOrEmpty()))
                                                        {
                                                            if ((null != binRep) && !binRep.IsNullOrEmpty())
                                                            {
                                                                // Line breaks are removed before decoding, so
                                                                // wrapped base64 text decodes as one block; invalid
                                                                // base64 makes FromBase64String throw and ends the
                                                                // parse.
                                                                string s = binRep.Value<string>().Replace("\n", "");
                                                                byte[] bytes = Convert.FromBase64String(s);
                                                                report = bytes;
                                                            }

                                                            if ((null != binCal) && !binCal.IsNullOrEmpty())
                                                            {
                                                                string s = binCal.Value<string>().Replace("\n", "");
                                                                // A certificate string of 50 characters or fewer
                                                                // yields null; for example, a 40-character value is
                                                                // not decoded.
                                                                byte[] bytes = (50 < s.Length) ? Convert.FromBase64String(s) : null;
                                                                calibration = bytes;
                                                            }

                                                            // Serial and order numbers are read only when the
                                                            // nested "data" token is present; a missing
                                                            // serial_nbr or order_nbr becomes an empty string,
                                                            // which then fails int.TryParse.
                                                            JToken repData = typeProp.Value["data"];
                                                            if ((null != repData) && !repData.IsNullOrEmpty())
                                                            {
                                                                JToken sToken = repData.SelectToken("serial_nbr");
                                                                JToken oToken = repData.SelectToken("order_nbr");

                                                                oiStr = ((null != oToken) && !oToken.IsNullOrEmpty()) ? oToken.Value<string>() : "";
                                                                siStr = ((null != sToken) && !sToken.IsNullOrEmpty()) ? sToken.Value<string>() : "";

                                                                int si;
                                                                // The first serial parsed becomes the reference;
                                                                // records with 17, 17, 18 keep Serial at 17 and note
                                                                // a mismatch at the third. A serial of 0 leaves
                                                                // Serial unset, so the next value is adopted without
                                                                // a mismatch.
                                                                if (int.TryParse(siStr, out si))
                                                                {
                                                                    if (0 == Serial)
                                                                    {
                                                                        Serial = si;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Serial != si)
                                                                        {
                                                                            LastErrorMessage = string.Format("Serial number mismatch in test {0}: {1} != {2}(previous)", ri, siStr, Serial);
                                                                            // break leaves only the loop over this step's
                                                                            // properties; the remaining steps and records are
                                                                            // still processed, and any later message replaces
                                                                            // this one.
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    LastErrorMessage = string.Format("Failed to parse serial number in test {0}.", ri); break;
                                                                }

                                                                int oi;
                                                                // Order numbers follow the same rule as serial
                                                                // numbers and are stored in Intern.
                                                                if (int.TryParse(oiStr, out oi))
                                                                {
                                                                    if (0 == Intern)
                                                                    {
                                                                        Intern = oi;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Intern != oi)
                                                                        {
                                                                            LastErrorMessage = string.Format("Order number mismatch in test {0}: {1} != {2}(previous)", ri, oiStr, Intern);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    LastErrorMessage = string.Format("Failed to parse order number in test {0}.", ri);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // An empty record still gets a default Test appended below.
                                LogError?.Invoke("This test does not contain any records.", MethodBase.GetCurrentMethod(), System.Threading.Thread.CurrentThread);
                            }

                            // Report and Calibration stay null when no step supplied them or when
                            // the certificate text was too short.
                            Tests.Add(new Test()
                            {
                                Report = report,
                                Calibration = calibration,
                                Moment = End,
                                Success = Success
                            });

                            ri++;
                        }


                        outResult = true;
                    }
                    else
                    {
                        // A "test" token that is present but empty means no tests ran; a missing
                        // one means the document has no test section.
                        if (null != test)
                        {
                            LogError?.Invoke("The Velnefen has not been tested.", MethodBase.GetCurrentMethod(), System.Threading.Thread.CurrentThread);
                        }
                        else
                        {
                            LogError?.Invoke("The JSON data does not contain any test records.", MethodBase.GetCurrentMethod(), System.Threading.Thread.CurrentThread);
                        }
                    }
                }
                else
                {
                    if ((null != root) && root.HasValues)
                    {
                        LogError?.Invoke("Failed to parse JSON data.", MethodBase.GetCurrentMethod(), System.Threading.Thread.CurrentThread);
                    }
                    else
                    {
                        LogError?.Invoke("JSON does not contain any data.", MethodBase.GetCurrentMethod(), System.Threading.Thread.CurrentThread);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the parse with false; it is passed only to LogException, and
                // LastException is not set here.
                LogException?.Invoke(ex, MethodBase.GetCurrentMethod(), System.Threading.Thread.CurrentThread, "Parsing data(BodyVelnefen) from MongoDB");
            }

            return outResult;
        } // Parse

        /// <summary>
        /// One parsed test record: the end time, the pass status and the optional decoded report
        /// and certificate bytes.
        /// </summary>
        public class Test
        {
            public DateTime Moment;
            public bool Success;
            public byte[] Report;
            public byte[] Calibration;

            public Test()
            {
                Moment = DateTime.MinValue;
                Success = false;
                Report = null;
                Calibration = null;
            } // Init
        } // Test
    } // ProductionData
} // Namespace
