/*
 * Holds one device order record exported as JSON and turns it into a product key. Calculator
 * parameters are read from Z_CALIII_* keys into plain string properties, and the VC_* pulse, unit
 * and resolution keys are aliases that read and write the same properties. Order, customer and
 * measuring-point keys are forwarded to Details, an OrderInfo that DeserializeJson builds from the
 * raw text only after Json.NET has filled the object. While Json.NET fills the object, Details is
 * still null, so those setters discard their values and the getters return null, 0 or
 * DateTime.MinValue. Failures in deserializing and key creation are recorded in LastErrorMessage
 * and LastException rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProductKey;

// ReSharper disable InconsistentNaming

namespace VelnefenLibrary
{
    public class VelnefenST3DataSAP
    {
        #region Errors
        // ReSharper disable InconsistentNaming
        /// <summary>
        ///     Message to describe the last occurred error in an operation based on this class.
        /// </summary>
        [JsonIgnore] public string LastErrorMessage { get; protected set; }

        /// <summary>
        ///     Exception object to provide information about the last occurred error in an operation based on this class.
        /// </summary>
        [JsonIgnore] public Exception LastException { get; protected set; }
        #endregion Errors

        [JsonIgnore] public string ImportedFrom;

        #region Calculator
        /// <summary>
        /// Volume per pulse as exported text; ImpulseValue parses it into a number.
        /// </summary>
        [JsonProperty("Z_CALIII_PFS_SM")]
        public string VolumePerPulse { get; set; }

        [JsonProperty("Z_CALIII_PUL_SM")]
        public string ImpulseUnit { get; set; }

        [JsonProperty("Z_CALIII_ENE_SM")]
        public string EnergyUnit { get; set; }

        [JsonProperty("Z_CALIII_EAU_SM")]
        public string EnergyDecimals { get; set; }

        [JsonProperty("Z_CALIII_VOE_SM")]
        public string VolumeUnit { get; set; }

        [JsonProperty("Z_CALIII_VOA_SM")]
        public string VolumeDecimals { get; set; }
        #endregion Calculator

        #region PROP_TYP = "C-TS MEASURING POINT"
        /// <summary>
        /// Forwards to Details; with no Details, a written value is dropped and reading yields
        /// null.
        /// </summary>
        [JsonProperty("VC_MEASURE_POINT")]
        public string ScratchPad_
        {
            get => Details?.ScratchPad;
            set
            {
                if (Details != null)
                {
                    Details.ScratchPad = value;
                }
            }
        }

        /// <summary>
        /// Reads 0 when Details is missing. Json.NET fills this during deserialization before
        /// Details exists, so the serial number seen afterwards comes from the OrderInfo built from
        /// the raw text.
        /// </summary>
        [JsonProperty("VC_SERIAL_NUMBER")]
        public UInt32 SerialNumber_
        {
            get => Details?.SerialNumber ?? 0;
            set
            {
                if (Details != null)
                {
                    Details.SerialNumber = value;
                }
            }
        }

        /// <summary>
        /// Kept as text under its own key and not forwarded to Details or ProductKey.
        /// </summary>
        [JsonProperty("VC_PROD_KEY")]
        public string ProductKey_Old { get; set; }

        /// <summary>
        /// Alias for the Z_CALIII_PFS_SM value. When a record carries both keys, the one Json.NET
        /// reads last wins, and serialization writes the value under both keys.
        /// </summary>
        [JsonProperty("VC_PULSE_VALUE")]
        public string VolumePerPulse_
        {
            get => VolumePerPulse;
            set => VolumePerPulse = value;
        }

        [JsonProperty("VC_UNIT_PULSE")]
        public string ImpulseUnit_
        {
            get => ImpulseUnit;
            set => ImpulseUnit = value;
        }

        [JsonProperty("VC_UNIT_ENERGY")]
        public string EnergyUnit_
        {
            get => EnergyUnit;
            set => EnergyUnit = value;
        }

        [JsonProperty("VC_RESLU_ENERGY")]
        public string EnergyDecimals_
        {
            get => EnergyDecimals;
            set => EnergyDecimals = value;
        }

        [JsonProperty("VC_UNIT_VOLUME")]
        public string VolumeUnit_
        {
            get => VolumeUnit;
            set => VolumeUnit = value;
        }

        [JsonProperty("VC_RESLU_VOLUME")]
        public string VolumeDecimals_
        {
            get => VolumeDecimals;
            set => VolumeDecimals = value;
        }
        #endregion PROP_TYP = "C-TS MEASURING POINT"

        #region PROP_TYP = "H-TS AUFTRAG"
        [JsonProperty("AU_VBELN")]
        public UInt32 CustomerOrder_
        {
            get => Details?.CustomerOrder ?? 0;
            set
            {
                if (Details != null)
                {
                    Details.CustomerOrder = value;
                }
            }
        }

        [JsonProperty("AU_AUFNR")]
        public UInt32 ProductionOrder_
        {
            get => Details?.InternalOrder ?? 0;
            set
            {
                if (Details != null)
                {
                    Details.InternalOrder = value;
                }
            }
        }

        /// <summary>
        /// Exposes the production start as a short date in the current culture, or the date of
        /// DateTime.MinValue when Details is missing. On write, text that DateTime.TryParse cannot
        /// read under the current culture is ignored rather than throwing.
        /// </summary>
        [JsonProperty("AU_PROD_START")]
        public string ProductionStart_
        {
            get => (Details?.ProductionStart ?? DateTime.MinValue).ToShortDateString();
            set
            {
                if (Details != null && DateTime.TryParse(value, out var val))
                {
                    Details.ProductionStart = val;
                }
            }
        }

        /// <summary>
        /// Same conversion rules as ProductionStart_, applied to the finish date.
        /// </summary>
        [JsonProperty("AU_PROD_END")]
        public string ProductionEnd_
        {
            get => (Details?.ProductionFinish ?? DateTime.MinValue).ToShortDateString();
            set
            {
                if (Details != null && DateTime.TryParse(value, out var val))
                {
                    Details.ProductionFinish = val;
                }
            }
        }

        [JsonProperty("AU_DEBI_KUNNR")]
        public UInt32 CustomerNrSAP_
        {
            get => Details?.CustomerNumber ?? 0;
            set
            {
                if (Details != null)
                {
                    Details.CustomerNumber = value;
                }
            }
        }

        [JsonProperty("AU_DEBI_NAME1")]
        public string CustomerName_
        {
            get => Details?.CustomerName;
            set
            {
                if (Details != null)
                {
                    Details.CustomerName = value;
                }
            }
        }

        [JsonProperty("AU_DEBI_STREET")]
        public string CustomerStreet_
        {
            get => Details?.CustomerStreet;
            set
            {
                if (Details != null)
                {
                    Details.CustomerStreet = value;
                }
            }
        }

        [JsonProperty("AU_DEBI_PSTLZ")]
        public string CustomerZIP_
        {
            get => Details?.CustomerZIP;
            set
            {
                if (Details != null)
                {
                    Details.CustomerZIP = value;
                }
            }
        }

        [JsonProperty("AU_DEBI_ORT01")]
        public string CustomerTown_
        {
            get => Details?.CustomerTown;
            set
            {
                if (Details != null)
                {
                    Details.CustomerTown = value;
                }
            }
        }

        [JsonProperty("AU_DEBI_LAND1")]
        public string CustomerCountry_
        {
            get => Details?.CustomerCountry;
            set
            {
                if (Details != null)
                {
                    Details.CustomerCountry = value;
                }
            }
        }

        [JsonProperty("AU_DEBI_SPRAS")]
        public string CustomerLanguage_
        {
            get => Details?.CustomerLanguage;
            set
            {
                if (Details != null)
                {
                    Details.CustomerLanguage = value;
                }
            }
        }

        private string m_CustomerLanguage;
        [JsonProperty("AU_PARTNER_ZM")] public string EnteredBy_ { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Json.NET uses the property name itself as the key; it
        /// is not linked to ExportDateTime.
        /// </summary>
        public string SAP_ExportTimestamp { get; set; }
        #endregion PROP_TYP = "H-TS AUFTRAG"
        #region Calculator Impulse & Energy
        /// <summary>
        /// Parses VolumePerPulse, trying in turn: dots turned to commas under de-DE rules, commas
        /// turned to dots under invariant rules, then the raw text under each culture. "0.25"
        /// passes the first try as "0,25", and "2,5" passes it unchanged as 2.5. If all four fail,
        /// an Exception naming the text is thrown, so callers reading this property should expect
        /// that.
        /// </summary>
        [JsonIgnore]
        public float ImpulseValue
        {
            get
            {
                var succeeded = Single.TryParse(VolumePerPulse.Replace('.', ','), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CreateSpecificCulture("de-DE"), out var result)
                                ||
                                Single.TryParse(VolumePerPulse.Replace(',', '.'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result)
                                ||
                                Single.TryParse(VolumePerPulse, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CreateSpecificCulture("de-DE"), out result)
                                ||
                                Single.TryParse(VolumePerPulse, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);

                if (!succeeded)
                {
                    throw new Exception("Failed to parse '"+ VolumePerPulse +"' as float.");
                }

                return result;
            }
        }
        #endregion Calculator Impulse & Energy

        #region Json and DateTime
        /// <summary>
        /// Raw text given to DeserializeJson; BuildProductKey falls back to it when called without
        /// an argument.
        /// </summary>
        [JsonIgnore] public string Json { get; protected set; }
        [JsonIgnore] public ProductKeySAP ProductKey { get; protected set; }
        /// <summary>
        /// Set only by DeserializeJson; the forwarding properties above read and write through it.
        /// </summary>
        [JsonIgnore] public OrderInfo Details { get; protected set; }
        /// <summary>
        /// Defaults to DateTime.MinValue and is assigned only from outside this class.
        /// </summary>
        [JsonIgnore] public DateTime ExportDateTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Parses a record given either as an object whose first property is VALUES, in which case
        /// that property's inner object is deserialized, or as the flat object itself. On success,
        /// the full original text is kept in Json and handed to OrderInfo to build Details. Any
        /// exception, including one from malformed input, returns an instance carrying it in
        /// LastException.
        /// </summary>
        public static VelnefenST3DataSAP DeserializeJson(string json = "")
        {
            VelnefenST3DataSAP result = null;
            // ReSharper disable once CommentTypo
            // {"VALUES":{"Z_CALIII_PFS_SM":"1","Z_CALIII_PUL_SM":"0","Z_CALIII_ENE_SM":"0","Z_CALIII_EAU_SM":"7","Z_CALIII_VOE_SM":"3","Z_CALIII_VOA_SM":"3"}}

            try
            {
                var outer = JObject.Parse(json);
                // outer.First is the first property, and its Path is the property name, which is
                // how the VALUES wrapper is recognized.
                var token = outer.First;
                if (token != null && token.Path.Equals("VALUES"))
                {
                    var item   = token.First;

                    Debug.WriteLine("Token : " + item.Path);
                    if (item != null)
                    {
                        // Formatting.None writes the inner object on one line, and any remaining
                        // newline characters are stripped before deserializing.
                        var data = item.ToString(Formatting.None);
                        Debug.WriteLine(item.Path+" : "+data);
                        if (data.Contains("\n"))
                        {
                            data = data.Replace ("\n", "");
                        }

                        result = JsonConvert.DeserializeObject<VelnefenST3DataSAP>(data);
                    }
                }
                else
                {
                    result = JsonConvert.DeserializeObject<VelnefenST3DataSAP>(json);
                }

                if (result != null)
                {
                    result.Json = json;
                    // Details is built from the whole input rather than only the inner VALUES
                    // object, and only after deserialization, which is why Details-backed setters
                    // have no effect during it.
                    result.Details = new OrderInfo(json);
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine(exception);

                result = new VelnefenST3DataSAP(exception);
            }

            return result;
        }

        /// <summary>
        /// Writes the instance as indented JSON, including both alias keys of each calculator value
        /// and SAP_ExportTimestamp but none of the JsonIgnore members. On failure it returns null
        /// and records the exception on the instance.
        /// </summary>
        public static string SerializeJson(VelnefenST3DataSAP instance)
        {
            string result = null;

            try
            {
                result = JsonConvert.SerializeObject(instance, Formatting.Indented);
            }
            catch (Exception exception)
            {
                Debug.WriteLine(exception);

                instance.LastException = exception;
            }

            return result;
        }
        #endregion Json and DateTime

        #region Construction
        public VelnefenST3DataSAP()
        {}

        /// <summary>
        /// These error-carrying constructors let failing factory methods return an object whose
        /// LastErrorMessage or LastException explains the failure.
        /// </summary>
        public VelnefenST3DataSAP(string error)
        {
            LastErrorMessage = error;
        }

        public VelnefenST3DataSAP(Exception exception)
        {
            LastException = exception;
        }
        #endregion Construction

        #region Operations
        /// <summary>
        /// Creates a product key from the given JSON, or from the stored Json when the argument is
        /// empty, after clearing the error state. ProductKey is set to the key only if the key is
        /// valid, and to null otherwise. If an exception is thrown, it is stored in LastException
        /// and ProductKey keeps its previous value. Returns ProductKey.
        /// </summary>
        public ProductKeySAP BuildProductKey(string json = "")
        {
            // {"VALUES":{"Z_CALIII_PFS_SM":"1","Z_CALIII_PUL_SM":"0","Z_CALIII_ENE_SM":"0","Z_CALIII_EAU_SM":"7","Z_CALIII_VOE_SM":"3","Z_CALIII_VOA_SM":"3"}}

            LastErrorMessage = "";
            LastException    = null;

            try
            {
                var data = string.IsNullOrEmpty (json) ? Json : json;
                var key  = ProductKeySAP.CreateFromJson(data);

                if (!string.IsNullOrEmpty(key?.LastErrorMessage))
                {
                    LastErrorMessage = "";
                    if (!string.IsNullOrEmpty(key.Information))
                    {
                        // The key's Information text comes first, and the error message is
                        // appended directly after it with no separator.
                        LastErrorMessage = key.Information;
                    }

                    LastErrorMessage += "Cannot create product key from provided data: " + key.LastErrorMessage;
                }

                // An invalid key is discarded even when it reported no error message.
                ProductKey = key != null && key.IsValid
                           ? key
                           : null;
            }
            catch (Exception exception)
            {
                LastException = exception;
            }

            return ProductKey;
        }
        /// <summary>
        /// Follows the same flow as BuildProductKey, but the key is decoded from a code string and
        /// only the key's own error message is reported.
        /// </summary>
        public ProductKeySAP CreateProductKey(string code = "")
        {
            LastErrorMessage = "";
            LastException    = null;

            try
            {
                var key = ProductKeySAP.CreateFromCode(code);

                if (!string.IsNullOrEmpty(key?.LastErrorMessage))
                {
                    LastErrorMessage = "Can not create product key from provided code: "+key.LastErrorMessage;
                }

                ProductKey = key != null && key.IsValid
                           ? key
                           : null;
            }
            catch (Exception exception)
            {
                LastException = exception;
            }

            return ProductKey;
        }
        #endregion Operations
    }
}
