/*
 * Loads a JSON description of LabJack digital switch matrices and turns it into lists of (pin
 * name, level) pairs for driving output pins. LabJackInfo holds a dictionary of MatrixInfo entries
 * keyed by device name. ReadFile and DeserializeJson build that dictionary from JSON, and
 * SerializeJson writes it back. Initialze and Connect search it for the entry whose trimmed ID
 * equals the requested one, then resolve pin names through that entry's Setup tables. Failures do
 * not throw to the caller: the static methods return an instance carrying LastException, and the
 * instance methods set LastException or write to Debug and return null. JsonTest is a separate
 * serializable record of a run and its steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;

namespace VelnefenLibrary
{
    /// <summary>
    /// Each property is mapped to an explicit JSON name, and several of these differ from the C#
    /// name, so renaming a property does not change the JSON.
    /// </summary>
    [Serializable]
    public class JsonTest
    {
        [Newtonsoft.Json.JsonProperty("hostname")]
        public string Hostname { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Ok is read and written under the JSON name "status".
        /// </summary>
        [Newtonsoft.Json.JsonProperty("status")]
        public bool Ok { get; set; }

        [Newtonsoft.Json.JsonProperty("steps")]
        public JsonStep[] Steps { get; set; }

        /// <summary>
        /// Started maps to "date" and Finished maps to "date_end".
        /// </summary>
        [Newtonsoft.Json.JsonProperty("date")]
        public DateTime Started { get; set; }

        [Newtonsoft.Json.JsonProperty("date_end")]
        public DateTime Finished { get; set; }

        public JsonTest() { }
    }

    /// <summary>
    ///  LabJack Device Configuration
    /// </summary>
    public class LabJackInfo
    {
        /// <summary>
        /// Digital Input/Output Information
        /// </summary>
        public class DigitalInfo
        {
            public bool Input;       // true if input, false if output
            /// <summary>
            /// Initialze uses this only for pins with Input false, and it treats any non-zero value
            /// as high, so Default 5 gives true.
            /// </summary>
            public int Default;     // default state (0=low, else=high) 
            public string Name;     // any name
        }

        /// <summary>
        /// Connect looks up a Connection by line name. PC must be a key in SetupInfo.PC and
        /// Velnefen a key in SetupInfo.Velnefen, and each side must be a non-empty string.
        /// Deprecated and Hint are not read by the methods here.
        /// </summary>
        public class Connection
        {
            public string PC;      // signal name e.g. "ch8"
            /// <summary>
            /// This is a key into SetupInfo.Velnefen.
            /// </summary>
            public string Velnefen;   // signal name e.g. "my8" 
            public string Deprecated;
            public string Hint;    // commentary
        }

        public class LevelInfo
        {
            public string High;
            public string Low;    // use value 0 or 1 instead
            public string Active;  // 0:Low, 1=High, or use value 0 or 1 instead
        }

        /// <summary>
        /// Connect uses Pin only if it is also a key in SetupInfo.Pins, and it treats any non-zero
        /// Active as high.
        /// </summary>
        public class PinDetail
        {
            public string Pin;      // digital pin name e.g. "D0".."D23"
            public int Active;      // 0=low, 1=high
        }

        /// <summary>
        /// Fix is always set to its own Active level. Toggle is set to Active when switching on and
        /// to the opposite level when switching off. For example, Toggle Active=1 gives true for on
        /// and false for off, while Active=0 gives false for on and true for off.
        /// </summary>
        public class LineInfo
        {
            public PinDetail Fix; // used for fixed connection 
            public PinDetail Toggle; // used for modified connection
            public string Deprecated;
            public string Hint;
        }

        public class PinInfo
        {
            public LevelInfo Level; // use 'Default' instead
            public string Deprecated;
            public string Hint;
        }

        /// <summary>
        /// The constructor creates PC, Velnefen and Connections but not Pins, so Pins stays null
        /// unless the JSON supplies it. Initialze and Connect reach Pins only through
        /// null-conditional checks.
        /// </summary>
        public class SetupInfo
        {
            public Dictionary<string, DigitalInfo> Pins;
            public Dictionary<string, LineInfo> PC;
            public Dictionary<string, LineInfo> Velnefen;
            public Dictionary<string, Connection> Connections;

            public SetupInfo()
            {
                PC = new Dictionary<string, LineInfo>();
                Velnefen = new Dictionary<string, LineInfo>();
                Connections = new Dictionary<string, Connection>();
            }
        }

        /// <summary>
        /// The dictionary key in LabJackInfo.Matrix is the device name used by Id(). ID is the
        /// value compared, after trimming, with the labJackId passed to Initialze and Connect.
        /// </summary>
        public class MatrixInfo
        {
            [Newtonsoft.Json.JsonProperty("ID")]
            public string ID { get; set; }
            [Newtonsoft.Json.JsonProperty("Setup")]
            public SetupInfo Setup { get; set; }    // pin and matrix (connection) setup

            public MatrixInfo()
            {
                ID = null;
                Setup = new SetupInfo();
            }
        };


        /// <summary>
        /// Both error properties are excluded from JSON. SerializeJson writes only Matrix in any
        /// case.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string LastErrorMessage { get; protected set; }
        [Newtonsoft.Json.JsonIgnore]
        public Exception LastException { get; protected set; }

        // Configuration
        public Dictionary<string, MatrixInfo> Matrix { get; set; }

        // Return default instance
        public LabJackInfo()
        {
            // DeserializeJson replaces this dictionary with the one parsed from JSON.
            Matrix = new Dictionary<string, MatrixInfo>(); // this could be overwritten by a JSON file
            // with the matrix info !!!
        }

        /// <summary>
        /// The two error constructors leave Matrix null. Id then returns "" because the Count check
        /// fails. Initialze and Connect throw inside their try on the foreach over null, so
        /// LastException is overwritten and they return null.
        /// </summary>
        public LabJackInfo(string error)
        {
            LastErrorMessage = error;
        }

        public LabJackInfo(Exception exception)
        {
            LastException = exception;
        }

        /// <summary>
        /// Returns null, not an error instance, when the name is null or empty or the file does not
        /// exist. Read errors become an instance with LastException set. Parse errors are caught
        /// inside DeserializeJson and arrive the same way.
        /// </summary>
        public static LabJackInfo ReadFile(string fileName)
        {
            LabJackInfo instance = null;
            try
            {
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    string json = File.ReadAllText(fileName);  // read whole file 
                    instance = DeserializeJson(json);         // decode whole content
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                instance = new LabJackInfo(ex);
            }
            return instance;
        }

        /// <summary>
        /// The JSON must be a top-level object that maps device names to MatrixInfo, without an
        /// enclosing "Matrix" property. This matches what SerializeJson writes, so the two
        /// round-trip.
        /// </summary>
        public static LabJackInfo DeserializeJson(string json = "")
        {
            LabJackInfo instance = null;
            try
            {
                instance = new LabJackInfo();
                Dictionary<string, MatrixInfo> matrix = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, MatrixInfo>>(json);
                instance.Matrix = matrix;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                instance = new LabJackInfo(ex);
            }
            return instance;
        }

        /// <summary>
        /// Returns null on failure and stores the exception on the instance that was passed in.
        /// </summary>
        public static string SerializeJson(LabJackInfo instance)
        {
            string json = null;
            try
            {
                json = Newtonsoft.Json.JsonConvert.SerializeObject(instance.Matrix, Newtonsoft.Json.Formatting.Indented);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                instance.LastException = ex;
            }
            return json;
        }


        /// <summary>
        /// Get device id of a 'MatrixInfo' instance
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns>the id</returns>
        public string Id(string matrix)
        {
            // Returns "" when the key is absent or an exception occurs, and null when the entry or
            // its ID is null, because the ?. chain yields null. A null argument makes Trim throw,
            // which is caught, so the result is "". The argument is trimmed, but dictionary keys
            // are matched exactly and case-sensitively.
            string id = "";
            try
            {
                LastErrorMessage = "";
                LastException = null;
                string key = matrix.Trim(); // device name  

                // When Matrix is null, the lifted comparison 0 < null is false, so ContainsKey is
                // never reached.
                if (0 < Matrix?.Count && Matrix.ContainsKey(key)) // If device instance is available          
                {
                    id = Matrix[key]?.ID?.Trim();
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
            }
            return id;
        }

        /// <summary>
        /// Initialize LabJack device
        /// </summary>
        /// <param name="labJackId">LabJack driver ID</param>
        /// <returns></returns>
        public List<(string, bool)> Initialze(string labJackId)
        {
            // Returns null when no entry matches, when the matching entry has no pins or an empty
            // Pins dictionary, or on an exception. Otherwise it returns every output pin with its
            // default level, in dictionary order. For example, Pins {D0: output, Default 0; D1:
            // input; D2: output, Default 5} gives [(D0,false),(D2,true)]. Entries without an ID
            // are logged and skipped, and index counts them so the message gives their position.
            List<(string, bool)> list = null;
            try
            {
                LastErrorMessage = "";
                LastException = null;
                int index = 0;
                foreach (var kv in Matrix)
                {
                    if (string.IsNullOrEmpty(kv.Value?.ID))
                    {
                        Debug.WriteLine($"\nLabJack Device ID is missing for item #{index}.");
                    }
                    else if (kv.Value.ID.Trim() == labJackId.Trim())
                    {
                        List<(string, bool)> devList = new List<(string, bool)>();
                        string message = "";
                        if (0 < kv.Value?.Setup?.Pins?.Count)
                        {
                            foreach (string key in kv.Value.Setup.Pins.Keys)
                            {
                                DigitalInfo info = kv.Value.Setup.Pins[key];
                                // A null DigitalInfo value makes this access throw. The outer
                                // catch records it, and the method returns null.
                                if (info.Input == false)
                                {
                                    devList.Add((key, info.Default != 0));
                                }
                            }
                        }
                        else
                        {
                            message = "No pin configuration found!";
                        }
                        if (string.IsNullOrEmpty(message))
                        {
                            list = devList;
                        }
                        else
                        {
                            Debug.WriteLine($"\nLabJack Device '{labJackId}' : " + message);
                        }
                        break;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
            }
            return list;
        }

        /// <summary>
        /// Connect LabJack device
        /// </summary>
        /// <param name="labJackId">LabJack driver ID</param>
        /// <param name="line">Connection 'Line', e.g. 'cha4'</param>
        /// <param name="switch_on">enable=true | disable=false</param>
        /// <returns></returns>
        public List<(string, bool)> Connect(string labJackId, string line, bool switch_on)
        {
            // Builds the pin states that join the PC side and the Velnefen side of one named line.
            // It returns a list only when every lookup succeeds; otherwise it writes the
            // accumulated message to Debug and returns null. The line name is matched exactly,
            // while the device ID is trimmed.
            List<(string, bool)> list = null;
            try
            {
                LastErrorMessage = "";
                LastException = null;
                int index = 0;
                foreach (var kv in Matrix)
                {
                    if (string.IsNullOrEmpty(kv.Value?.ID))
                    {
                        Debug.WriteLine($"\nLabJack Device ID is missing for item #{index}.");
                    }
                    else if (kv.Value.ID.Trim() == labJackId.Trim())
                    {
                        List<(string, bool)> lineSetups = new List<(string, bool)>();
                        string message = "";
                        string pin = "";
                        int active = 0;
                        // Comparing with true turns a null result from the ?. chain into false, so
                        // a missing Setup or Connections dictionary counts as "no connection".
                        if (kv.Value.Setup?.Connections?.ContainsKey(line) == true)
                        {
                            Connection connection = kv.Value.Setup.Connections[line];
                            // A null or empty PC name fails this check, because 0 < null is false
                            // and 0 < 0 is false.
                            if (0 < connection?.PC?.Length) // pc side of connection
                            {
                                if (kv.Value.Setup.PC?.ContainsKey(connection.PC) == true)
                                {
                                    LineInfo info = kv.Value.Setup.PC[connection.PC];
                                    pin = info?.Fix?.Pin ?? ""; // Mux matrix bus pin
                                    active = info?.Fix?.Active ?? 0; // Set on=1 or off=0 (default off)
                                    if (kv.Value.Setup.Pins?.ContainsKey(pin) == true)
                                    {
                                        lineSetups.Add((pin, active != 0));
                                    }
                                    else
                                    {
                                        message += $" Pin info '{pin}' ('PC.{connection.PC}.Fix') not found.";
                                    }

                                    pin = info?.Toggle?.Pin ?? "";
                                    active = info?.Toggle?.Active ?? 0;
                                    if (kv.Value.Setup.Pins?.ContainsKey(pin) == true)
                                    {
                                        // switch_on picks Active for on and the inverse for off.
                                        // For example, Active=0 with switch_on=false gives true.
                                        bool state = switch_on ? active != 0 : active == 0;
                                        lineSetups.Add((pin, state));
                                    }
                                    else
                                    {
                                        message += $" Pin info '{pin}' ('PC.{connection.PC}.Toggle') not found.";
                                    }
                                }
                                else
                                {
                                    message += $" Port info 'PC.{connection.PC}' not found.";
                                }
                            }
                            else
                            {
                                message += $" Connection 'PC' side not found.";
                            }
                            // The PC side and the Velnefen side are checked independently, and all
                            // their errors add up in the message. The list then holds up to four
                            // entries in this order: PC Fix, PC Toggle, Velnefen Fix, Velnefen Toggle.
                            if (0 < connection?.Velnefen?.Length) // mux or velnefen side of connection
                            {
                                if (kv.Value.Setup.Velnefen?.ContainsKey(connection.Velnefen) == true)
                                {
                                    LineInfo info = kv.Value.Setup.Velnefen[connection.Velnefen];
                                    pin = info?.Fix?.Pin ?? ""; // Mux matrix bus pin
                                    active = info?.Fix?.Active ?? 0; // Set on=1 or off=0 (default off)
                                    if (kv.Value.Setup.Pins?.ContainsKey(pin) == true)
                                    {
                                        lineSetups.Add((pin, active != 0));
                                    }
                                    else
                                    {
                                        message += $" Pin info '{pin}' ('Velnefen.{connection.Velnefen}.Fix') not found.";
                                    }

                                    pin = info?.Toggle?.Pin ?? "";
                                    active = info?.Toggle?.Active ?? 0;
                                    if (kv.Value.Setup.Pins?.ContainsKey(pin) == true)
                                    {
                                        bool state = switch_on ? active != 0 : active == 0;
                                        lineSetups.Add((pin, state));
                                    }
                                    else
                                    {
                                        message += $" Pin info '{pin}' ('Velnefen.{connection.Velnefen}.Toggle') not found.";
                                    }
                                }
                                else
                                {
                                    message += $" Port info 'Velnefen.{connection.Velnefen}' not found.";
                                }
                            }
                            else
                            {
                                message += $" Connection 'Velnefen' side not found.";
                            }
                        }
                        else
                        {
                            message = $"No connection '{line}' found!";
                        }
                        // An empty message means both sides resolved both their pins, so a
                        // returned list always holds exactly four entries.
                        if (string.IsNullOrEmpty(message))
                        {
                            list = lineSetups;
                        }
                        else
                        {
                            Debug.WriteLine($"\nLabJack Device '{labJackId}' : " + message);
                        }
                        // Only the first entry whose ID matches is used. Later entries with the
                        // same ID are never examined.
                        break;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
            }
            return list;
        }



    }
}
