/*
 * Turns a flat JSON calibration report into objects in two passes. Newtonsoft first fills the
 * string properties of JsonReportData. Initialize then scans the same raw text with regular
 * expressions. It groups every dt_<n>k_ entry into a MeasuringPoint keyed by n, and collects the
 * other quoted key/value pairs into Attribute. Deserialize is the entry point that runs both
 * passes in that order. Failures are stored in the LastException/LastErrorMessage members rather
 * than thrown. JsonStep and JsonSubComponent are plain property-to-JSON mappings with no logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VelnefenLibrary
{
	[Serializable]
	public class JsonReportData
	{
		public static string LastErrorStatic { get; protected set; }
		/// <summary>
		/// Written only by Deserialize when it catches an exception. It is never cleared on a later
		/// successful call, so it can still hold an earlier failure.
		/// </summary>
		public static Exception LastExceptionStatic { get; protected set; }
		public static string LastMessageStatic { get; protected set; }
		/// <summary>
		/// Every report field is kept as the raw JSON string. The numeric dt_* fields are parsed a
		/// second time by Initialize into MeasuringPoints, so these strings and the parsed values
		/// come from the same text.
		/// </summary>
		[JsonProperty("accreditation_nbr")]
		public string accreditation_nbr { get; set; }
		[JsonProperty("certification_nbr")]
		public string certification_nbr { get; set; }
		[JsonProperty("customer")]
		public string customer { get; set; }
		[JsonProperty("customer_address")]
		public string customer_address { get; set; }
		[JsonProperty("order_nbr")]
		public string order_nbr { get; set; }
		[JsonProperty("manufacturer")]
		public string manufacturer { get; set; }
		[JsonProperty("model")]
		public string model { get; set; }
		[JsonProperty("serial_nbr")]
		public string serial_nbr { get; set; }
		[JsonProperty("calibration_date")]
		public string calibration_date { get; set; }
		[JsonProperty("stamp_date")]
		public string stamp_date { get; set; }
		[JsonProperty("head_calibration_name")]
		public string head_calibration_name { get; set; }
		[JsonProperty("created_on")]
		public string created_on { get; set; }
		[JsonProperty("last_adjustment")]
		public string last_adjustment { get; set; }
		[JsonProperty("owner_calibration")]
		public string owner_calibration { get; set; }
		[JsonProperty("meter_type")]
		public string meter_type { get; set; }
		[JsonProperty("ch_approv_nbr")]
		public string ch_approv_nbr { get; set; }
		[JsonProperty("de_approv_nbr")]
		public string de_approv_nbr { get; set; }
		[JsonProperty("ch_cool_nbr")]
		public string ch_cool_nbr { get; set; }
		[JsonProperty("test_bench")]
		public string test_bench { get; set; }
		[JsonProperty("fluid_used")]
		public string fluid_used { get; set; }
		[JsonProperty("year_production")]
		public string year_production { get; set; }
		[JsonProperty("fluid_temp")]
		public string fluid_temp { get; set; }
		[JsonProperty("pressure")]
		public string pressure { get; set; }
		[JsonProperty("ambient_temp_celsius")]
		public string ambient_temp_celsius { get; set; }
		[JsonProperty("humidity_prctg")]
		public string humidity_prctg { get; set; }
		[JsonProperty("eich_year")]
		public string eich_year { get; set; }
		/// <summary>
		/// The dt_&lt;n&gt;k_* values are read by Initialize as a number, optionally followed by a
		/// space and a unit. For example, "12.5 kWh" gives 12.5 with unit "kWh".
		/// </summary>
		[JsonProperty("dt_1k_nominal_energie")]
		public string dt_1k_nominal_energie { get; set; }
		[JsonProperty("dt_1k_nominal_volume")]
		public string dt_1k_nominal_volume { get; set; }
		[JsonProperty("dt_1k_nominal_k_factor")]
		public string dt_1k_nominal_k_factor { get; set; }
		[JsonProperty("dt_1k_actual_energie")]
		public string dt_1k_actual_energie { get; set; }
		[JsonProperty("dt_1k_actual_volume")]
		public string dt_1k_actual_volume { get; set; }
		[JsonProperty("dt_1k_actual_k_factor")]
		public string dt_1k_actual_k_factor { get; set; }
		[JsonProperty("dt_1k_nominal_hot")]
		public string dt_1k_nominal_hot { get; set; }
		[JsonProperty("dt_1k_nominal_cold")]
		public string dt_1k_nominal_cold { get; set; }
		[JsonProperty("dt_1k_nominal_delta")]
		public string dt_1k_nominal_delta { get; set; }
		[JsonProperty("dt_1k_actual_hot")]
		public string dt_1k_actual_hot { get; set; }
		[JsonProperty("dt_1k_actual_cold")]
		public string dt_1k_actual_cold { get; set; }
		[JsonProperty("dt_1k_actual_delta")]
		public string dt_1k_actual_delta { get; set; }
		[JsonProperty("dt_1k_deviation")]
		public string dt_1k_deviation { get; set; }
		[JsonProperty("dt_1k_perm_error")]
		public string dt_1k_perm_error { get; set; }
		[JsonProperty("dt_1k_uncertain")]
		public string dt_1k_uncertain { get; set; }
		[JsonProperty("dt_20k_nominal_energie")]
		public string dt_20k_nominal_energie { get; set; }
		[JsonProperty("dt_20k_nominal_volume")]
		public string dt_20k_nominal_volume { get; set; }
		[JsonProperty("dt_20k_nominal_k_factor")]
		public string dt_20k_nominal_k_factor { get; set; }
		[JsonProperty("dt_20k_actual_energie")]
		public string dt_20k_actual_energie { get; set; }
		[JsonProperty("dt_20k_actual_volume")]
		public string dt_20k_actual_volume { get; set; }
		[JsonProperty("dt_20k_actual_k_factor")]
		public string dt_20k_actual_k_factor { get; set; }
		[JsonProperty("dt_20k_nominal_hot")]
		public string dt_20k_nominal_hot { get; set; }
		[JsonProperty("dt_20k_nominal_cold")]
		public string dt_20k_nominal_cold { get; set; }
		[JsonProperty("dt_20k_nominal_delta")]
		public string dt_20k_nominal_delta { get; set; }
		[JsonProperty("dt_20k_actual_hot")]
		public string dt_20k_actual_hot { get; set; }
		[JsonProperty("dt_20k_actual_cold")]
		public string dt_20k_actual_cold { get; set; }
		[JsonProperty("dt_20k_actual_delta")]
		public string dt_20k_actual_delta { get; set; }
		[JsonProperty("dt_20k_deviation")]
		public string dt_20k_deviation { get; set; }
		[JsonProperty("dt_20k_perm_error")]
		public string dt_20k_perm_error { get; set; }
		[JsonProperty("dt_20k_uncertain")]
		public string dt_20k_uncertain { get; set; }
		[JsonProperty("dt_190k_nominal_energie")]
		public string dt_190k_nominal_energie { get; set; }
		[JsonProperty("dt_190k_nominal_volume")]
		public string dt_190k_nominal_volume { get; set; }
		[JsonProperty("dt_190k_nominal_k_factor")]
		public string dt_190k_nominal_k_factor { get; set; }
		[JsonProperty("dt_190k_actual_energie")]
		public string dt_190k_actual_energie { get; set; }
		[JsonProperty("dt_190k_actual_volume")]
		public string dt_190k_actual_volume { get; set; }
		[JsonProperty("dt_190k_actual_k_factor")]
		public string dt_190k_actual_k_factor { get; set; }
		[JsonProperty("dt_190k_nominal_hot")]
		public string dt_190k_nominal_hot { get; set; }
		[JsonProperty("dt_190k_nominal_cold")]
		public string dt_190k_nominal_cold { get; set; }
		[JsonProperty("dt_190k_nominal_delta")]
		public string dt_190k_nominal_delta { get; set; }
		[JsonProperty("dt_190k_actual_hot")]
		public string dt_190k_actual_hot { get; set; }
		[JsonProperty("dt_190k_actual_cold")]
		public string dt_190k_actual_cold { get; set; }
		[JsonProperty("dt_190k_actual_delta")]
		public string dt_190k_actual_delta { get; set; }
		[JsonProperty("dt_190k_deviation")]
		public string dt_190k_deviation { get; set; }
		[JsonProperty("dt_190k_perm_error")]
		public string dt_190k_perm_error { get; set; }
		[JsonProperty("dt_190k_uncertain")]
		public string dt_190k_uncertain { get; set; }
		[JsonProperty("dt_2k_nominal_energie")]
		public string dt_2k_nominal_energie { get; set; }
		[JsonProperty("dt_2k_nominal_volume")]
		public string dt_2k_nominal_volume { get; set; }
		[JsonProperty("dt_2k_nominal_k_factor")]
		public string dt_2k_nominal_k_factor { get; set; }
		[JsonProperty("dt_2k_actual_energie")]
		public string dt_2k_actual_energie { get; set; }
		[JsonProperty("dt_2k_actual_volume")]
		public string dt_2k_actual_volume { get; set; }
		[JsonProperty("dt_2k_actual_k_factor")]
		public string dt_2k_actual_k_factor { get; set; }
		[JsonProperty("dt_2k_nominal_hot")]
		public string dt_2k_nominal_hot { get; set; }
		[JsonProperty("dt_2k_nominal_cold")]
		public string dt_2k_nominal_cold { get; set; }
		[JsonProperty("dt_2k_nominal_delta")]
		public string dt_2k_nominal_delta { get; set; }
		[JsonProperty("dt_2k_actual_hot")]
		public string dt_2k_actual_hot { get; set; }
		[JsonProperty("dt_2k_actual_cold")]
		public string dt_2k_actual_cold { get; set; }
		[JsonProperty("dt_2k_actual_delta")]
		public string dt_2k_actual_delta { get; set; }
		[JsonProperty("dt_2k_deviation")]
		public string dt_2k_deviation { get; set; }
		[JsonProperty("dt_2k_perm_error")]
		public string dt_2k_perm_error { get; set; }
		[JsonProperty("dt_2k_uncertain")]
		public string dt_2k_uncertain { get; set; }
		[JsonProperty("dt_40k_nominal_energie")]
		public string dt_40k_nominal_energie { get; set; }
		[JsonProperty("dt_40k_nominal_volume")]
		public string dt_40k_nominal_volume { get; set; }
		[JsonProperty("dt_40k_nominal_k_factor")]
		public string dt_40k_nominal_k_factor { get; set; }
		[JsonProperty("dt_40k_actual_energie")]
		public string dt_40k_actual_energie { get; set; }
		[JsonProperty("dt_40k_actual_volume")]
		public string dt_40k_actual_volume { get; set; }
		[JsonProperty("dt_40k_actual_k_factor")]
		public string dt_40k_actual_k_factor { get; set; }
		[JsonProperty("dt_40k_nominal_hot")]
		public string dt_40k_nominal_hot { get; set; }
		[JsonProperty("dt_40k_nominal_cold")]
		public string dt_40k_nominal_cold { get; set; }
		[JsonProperty("dt_40k_nominal_delta")]
		public string dt_40k_nominal_delta { get; set; }
		[JsonProperty("dt_40k_actual_hot")]
		public string dt_40k_actual_hot { get; set; }
		[JsonProperty("dt_40k_actual_cold")]
		public string dt_40k_actual_cold { get; set; }
		[JsonProperty("dt_40k_actual_delta")]
		public string dt_40k_actual_delta { get; set; }
		[JsonProperty("dt_40k_deviation")]
		public string dt_40k_deviation { get; set; }
		[JsonProperty("dt_40k_perm_error")]
		public string dt_40k_perm_error { get; set; }
		[JsonProperty("dt_40k_uncertain")]
		public string dt_40k_uncertain { get; set; }
		[JsonProperty("ilac_logo")]
		public string ilac_logo { get; set; }
		[JsonProperty("integra_logo")]
		public string integra_logo { get; set; }
		[JsonProperty("swiss_accreditation_logo")]
		public string swiss_accreditation_logo { get; set; }
		[JsonProperty("ce_logo")]
		public string ce_logo { get; set; }
		[JsonProperty("s_logo")]
		public string s_logo { get; set; }
		[JsonProperty("temp_rang_min")]
		public string temp_rang_min { get; set; }
		[JsonProperty("temp_rang_max")]
		public string temp_rang_max { get; set; }
		[JsonProperty("temp_diff_rang_min")]
		public string temp_diff_rang_min { get; set; }
		[JsonProperty("temp_diff_rang_max")]
		public string temp_diff_rang_max { get; set; }
		[JsonProperty("note")]
		public string note { get; set; }
		[JsonProperty("calibration_results")]
		public string calibration_results { get; set; }
		[JsonProperty("current_date")]
		public string current_date { get; set; }
		[JsonProperty("energy_validity_year")]
		public string energy_validity_year { get; set; }
		[JsonProperty("temperature_probe")]
		public string temperature_probe { get; set; }
		[JsonProperty("temperature_side")]
		public string temperature_side { get; set; }
		[JsonProperty("volume_per_pulse")]
		public string volume_per_pulse { get; set; }
		[JsonProperty("temperature_absolute_min")]
		public string temperature_absolute_min { get; set; }
		[JsonProperty("temperature_absolute_max")]
		public string temperature_absolute_max { get; set; }
		[JsonProperty("temperature_diff_min")]
		public string temperature_diff_min { get; set; }
		[JsonProperty("temperature_diff_max")]
		public string temperature_diff_max { get; set; }
		[JsonProperty("address_customer")]
		public string address_customer { get; set; }
		/// <summary>
		/// Set by Initialize on a duplicate measured value, on empty input or on a caught
		/// exception. It is not reset when a later call succeeds.
		/// </summary>
		[JsonIgnore]
		public string LastErrorMessage { get; protected set; }
		[JsonIgnore]
		public Exception LastException { get; protected set; }
		[JsonIgnore]
		public string LastMessage { get; protected set; }
		/// <summary>
		/// Holds the text Initialize scanned. It is assigned only when at least one dt_&lt;n&gt;k_
		/// entry was found.
		/// </summary>
		[JsonIgnore]
		public string JsonData { get; protected set; }
		/// <summary>
		/// Keyed by the integer between "dt_" and "k_", so dt_20k_actual_energie lands under key
		/// 20. It stays null when the text has no dt_ entry.
		/// </summary>
		[JsonIgnore]
		public Dictionary<int, MeasuringPoint> MeasuringPoints { get; protected set; }
		/// <summary>
		/// Quoted key/value pairs whose key does not start with dt_ and a digit. Because Add is
		/// used, a repeated key throws and ends Initialize through its catch.
		/// </summary>
		[JsonIgnore]
		public Dictionary<string, string> Attribute { get; protected set; }
		public class MeasuredValue
		{
			/// <summary>
			/// The number parsed from the entry's value. An uncertainty entry that is not a number
			/// is stored as 0 here.
			/// </summary>
			public decimal Value;
			/// <summary>
			/// The full JSON key the value came from, such as "dt_20k_actual_energie".
			/// </summary>
			public string Variable;
		}
		public class MeasuredData
		{
			/// <summary>
			/// Both stay null until an entry with kind "nominal" or "actual" is read. Unit is set
			/// only when this object is created, so it comes from whichever of the two entries
			/// appears first in the text.
			/// </summary>
			public MeasuredValue Nominal;
			public MeasuredValue Actual;
			public string Unit;
		}
		public class MeasuredTemp
		{
			/// <summary>
			/// Filled from the dt_&lt;n&gt;k_&lt;kind&gt;_hot, _cold and _delta entries.
			/// </summary>
			public MeasuredData Hot;
			public MeasuredData Cold;
			public MeasuredData Delta;
		}
		public class MeasuringPoint
		{
			public MeasuredData Energy;
			public MeasuredData Volume;
			public MeasuredData KFactor;
			public MeasuredTemp Temperature;
			/// <summary>
			/// Filled from dt_&lt;n&gt;k_perm_error. PermissibleError, Uncertainty and Deviation
			/// hold one value each, and a later entry overwrites an earlier one.
			/// </summary>
			public MeasuredValue PermissibleError;
			public MeasuredValue Uncertainty;
			public MeasuredValue Deviation;
			/// <summary>
			/// Temperature is created up front because the hot/cold/delta cases in Initialize
			/// dereference it directly. Every other member stays null until its first entry is
			/// read.
			/// </summary>
			public MeasuringPoint()
			{
				Temperature = new MeasuredTemp();
			}
		}
		/// <summary>
		/// Returns null when rawData is null or when deserialization throws, with the exception
		/// kept in LastExceptionStatic. Initialize reports its own failures on the returned object,
		/// and its bool result is not checked here.
		/// </summary>
		public static JsonReportData Deserialize(JRaw rawData)
		{
			var dataObject = default(JsonReportData);
			try
			{
				if (rawData != null)
				{
					var data = rawData.ToString();
					// The typed properties are filled first. Initialize then re-reads the very
					// same string to build MeasuringPoints and Attribute.
					dataObject = (JsonReportData)JsonConvert.DeserializeObject(data, typeof(JsonReportData));
					dataObject.Initialize(data);
				}
			}
			catch (Exception e)
			{
				LastExceptionStatic = e;
			}
			return dataObject;
		}
		protected bool Initialize(string jsonData)
		{
			var isSuccess = default(bool);
			var method = MethodBase.GetCurrentMethod();
			try
			{
				if (!string.IsNullOrEmpty(jsonData))
				{
					int i = 0;
					decimal d = 0.0M;
					string
						n = "",
						p = "",
						v = "",
						t = "",
						x = "";
					// Finds each dt_ entry from the key up to the next comma. In raw JSON the
					// match starts after the key's opening quote, so it still contains the inner
					// quotes.
					string patternDT = @"dt_\d+k_[^,]+";
					Match sub_match = Regex.Match(jsonData, patternDT);
					// With the quotes removed, "dt_20k_actual_energie: 12.5 kWh" gives group 1 =
					// "20", group 3 = "actual", group 5 = "energie" and group 7 = " 12.5 kWh".
					// dt_20k_perm_error also matches this pattern, with group 3 = "perm" and group
					// 5 = "error".
					string pattern_delta_T = @"dt_(\d+)(k_)([a-zA-Z]+)(_)([a-zA-Z_]+)(:)([^,]+)";
					Match dt_match = default(Match);
					// Fallback for keys with no underscore after the number part, such as
					// "dt_20k_deviation: 0.3". That gives group 3 = "deviation" and group 5 = "
					// 0.3", and no kind at all.
					string pattern_delta_T_without = @"dt_(\d+)(k_)([a-zA-Z_]+)(:)([^,]+)";
					Match dt_without_Match = default(Match);
					// Captures the whole key, such as "dt_20k_actual_energie", which is stored as
					// the Variable of whatever value the entry yields.
					string pattern_unit = @"(dt_\d+k_[a-zA-Z_]+)(:)";
					Match unit_Match = default(Match);
					// Matches "key": "value" pairs whose value sits in quotes. Unquoted numbers or
					// booleans are never collected, and a value containing a comma cannot match as
					// a whole.
					string pattern_delta_Attribute = @"""" + "([a-zA-Z_ ]+)" + @"""" + @"[: ]+" + @"""" + "([^,]+)" + @"""";
					Match list_attribute = default(Match);
					bool isSuccedds = sub_match.Success;
					// Keeps both loops running. It becomes false once a dt_ entry has an unknown
					// quantity or repeats an already stored nominal/actual value, and the final
					// result is read from it.
					bool o = false;
					if (isSuccedds)
					{
						JsonData = jsonData;
						MeasuringPoints = new Dictionary<int, MeasuringPoint>();
						o = true;
					}
					while (o && sub_match.Success)
					{
						// Removing the quotes turns the raw match into the "key: value" form that
						// the three patterns below expect.
						var j = sub_match.Value.Replace("\"", "");
						unit_Match = Regex.Match(j, pattern_unit);
						v = unit_Match.Success ? unit_Match.Groups[1].Value : "";
						dt_match = Regex.Match(j, pattern_delta_T);
						isSuccedds = dt_match.Success;
						if (isSuccedds)
						{
							n = dt_match.Groups[1].Value;
							p = dt_match.Groups[5].Value;
							x = dt_match.Groups[7].Value;
							t = dt_match.Groups[3].Value;
							// For an actual energy entry, p is the quantity ("energie"), t is the
							// kind ("actual"), x is the value text and n is the delta-T number.
							Debug.WriteLine(string.Format("{0:D2} : delta T {1} K, {2} = {3} ({4})", i, n, p, x, t));
						}
						else
						{
							dt_without_Match = Regex.Match(j, pattern_delta_T_without);
							isSuccedds = dt_without_Match.Success;
							if (isSuccedds)
							{
								n = dt_without_Match.Groups[1].Value;
								p = dt_without_Match.Groups[3].Value;
								x = dt_without_Match.Groups[5].Value;
								// With no kind part, t is null, so no nominal/actual slot is
								// filled further down.
								t = null;
								Debug.WriteLine(string.Format("{0:D2} : delta T {1} K, {2} = {3}", i, n, p, x));
							}
							else
							{
								// An entry matching neither pattern is only written to debug
								// output. isSuccedds is false, so the entry is skipped without
								// stopping the scan.
								Debug.WriteLine(string.Format("Error line {0:D2} : {1}", i, j));
							}
						}
						int k = 0;
						// Because of the &=, an entry already rejected stays rejected even if the
						// number text happens to parse.
						isSuccedds &= int.TryParse(n, out k);
						string m = "";
						if (isSuccedds)
						{
							// Splits " 12.5 kWh" into "12.5" and "kWh". The number is parsed with
							// the invariant culture, so a decimal comma such as "12,5" fails.
							string[] u = x.Trim().Split(' ');
							isSuccedds = (0 < (u?.Length ?? 0)) && decimal.TryParse(u[0], NumberStyles.Float, CultureInfo.InvariantCulture, out d);
							// A value without a unit gives an empty unit string.
							m = ((1 < (u?.Length ?? 0)) ? u[1] : "");
							if (!isSuccedds)
							{
								// An uncertainty entry that is not numeric is still accepted. In
								// that case TryParse has set d to 0.
								isSuccedds = p.Equals("uncertain");
							}
						}
						// Entries rejected above skip this block entirely and leave o unchanged.
						// Malformed entries are therefore dropped quietly while the scan goes on.
						if (isSuccedds)
						{
							// Points are created lazily, the first time any entry for that delta-T
							// number is seen.
							if (!MeasuringPoints.ContainsKey(k))
							{
								MeasuringPoint mpTmp = new MeasuringPoint();
								MeasuringPoints.Add(k, mpTmp);
							}
							MeasuredData mdTmp = null;
							// The energie, volume, k_factor, hot, cold and delta cases only pick
							// the MeasuredData that receives the value below. deviation, uncertain
							// and error store the value directly.
							switch (p)
							{
								case "energie":
									if (MeasuringPoints[k].Energy == null)
									{
										MeasuringPoints[k].Energy = new MeasuredData { Unit = m };
									}
									mdTmp = MeasuringPoints[k].Energy;
									break;
								case "volume":
									if (MeasuringPoints[k].Volume == null)
									{
										MeasuringPoints[k].Volume = new MeasuredData { Unit = m };
									}
									mdTmp = MeasuringPoints[k].Volume;
									break;
								case "k_factor":
									if (MeasuringPoints[k].KFactor == null)
									{
										MeasuringPoints[k].KFactor = new MeasuredData { Unit = m };
									}
									mdTmp = MeasuringPoints[k].KFactor;
									break;
								case "hot":
									if (MeasuringPoints[k].Temperature.Hot == null)
									{
										MeasuringPoints[k].Temperature.Hot = new MeasuredData { Unit = m };
									}
									mdTmp = MeasuringPoints[k].Temperature.Hot;
									break;
								case "cold":
									if (MeasuringPoints[k].Temperature.Cold == null)
									{
										MeasuringPoints[k].Temperature.Cold = new MeasuredData { Unit = m };
									}
									mdTmp = MeasuringPoints[k].Temperature.Cold;
									break;
								case "delta":
									if (MeasuringPoints[k].Temperature.Delta == null)
									{
										MeasuringPoints[k].Temperature.Delta = new MeasuredData { Unit = m };
									}
									mdTmp = MeasuringPoints[k].Temperature.Delta;
									break;
								case "deviation":
									if (MeasuringPoints[k].Deviation == null)
									{
										MeasuringPoints[k].Deviation = new MeasuredValue();
									}
									MeasuringPoints[k].Deviation.Value = d;
									MeasuringPoints[k].Deviation.Variable = string.Copy(v);
									break;
								case "uncertain":
									if (MeasuringPoints[k].Uncertainty == null)
									{
										MeasuringPoints[k].Uncertainty = new MeasuredValue();
									}
									MeasuringPoints[k].Uncertainty.Value = d;
									MeasuringPoints[k].Uncertainty.Variable = string.Copy(v);
									break;
								case "error":
									if (MeasuringPoints[k].PermissibleError == null)
									{
										MeasuringPoints[k].PermissibleError = new MeasuredValue();
									}
									MeasuringPoints[k].PermissibleError.Value = d;
									MeasuringPoints[k].PermissibleError.Variable = string.Copy(v);
									break;
								default:
									// An unrecognised quantity stops the scan, and Initialize then
									// returns false.
									isSuccedds = false;
									break;
							}
							// t is null for fallback entries and "perm" for permissible error, so
							// neither branch runs for them.
							if (t?.Equals("nominal") ?? false)
							{
								if (mdTmp.Nominal == null)
								{
									mdTmp.Nominal = new MeasuredValue { Value = d, Variable = v };
								}
								else
								{
									// A second nominal value for the same point and quantity is
									// not overwritten. It is reported, and the scan stops.
									LastErrorMessage = string.Format("Found 2 measured values for deltaT({0}) {1} {2} : (a) {3}, (b) {4}", k, p, t, mdTmp.Nominal.Value, d);
									isSuccedds = false;
								}
							}
							else if (t?.Equals("actual") ?? false)
							{
								if (mdTmp.Actual == null)
								{
									mdTmp.Actual = new MeasuredValue { Value = d, Variable = v };
								}
								else
								{
									LastErrorMessage = string.Format("Found 2 measured values for deltaT({0}) {1} {2} : (a) {3}, (b) {4}", k, p, t, mdTmp.Actual.Value, d);
									isSuccedds = false;
								}
							}
							// Only entries that reached the switch can clear o. One bad quantity
							// or one duplicate ends both loops.
							o &= isSuccedds;
						}
						++i;
						sub_match = sub_match.NextMatch();
					}
					// The attribute pass runs only if the dt_ scan found entries and never
					// stopped. Otherwise Attribute stays empty and the method returns false.
					i = 0;
					list_attribute = Regex.Match(jsonData, pattern_delta_Attribute);
					Attribute = new Dictionary<string, string>();
					while (o && list_attribute.Success)
					{
						string pattern_Attribute = @"^dt_[0-9]+";
						// Keys starting with dt_ and a digit are left out here, because the first
						// loop has already turned them into MeasuringPoints.
						Match attribute_Match = Regex.Match(list_attribute.Groups[1].Value, pattern_Attribute);
						if (!attribute_Match.Success)
						{
							v = list_attribute.Groups[1].Value;
							x = list_attribute.Groups[2].Value;
							if (v.Equals("calibration_results"))
							{
								// The calibration_results value is always stored as an empty
								// string, while its key is still kept.
								x = "";
							}
							Debug.WriteLine(string.Format("{0:D2} : {1} = {2}", i, v, x));
							Attribute.Add(v, x);
						}
						++i;
						list_attribute = list_attribute.NextMatch();
					}
					// The result is true only when at least one dt_ entry was found and neither
					// loop was stopped.
					isSuccess = o;
				}
				else
				{
					// Null or empty input clears all three derived members, so results from an
					// earlier call cannot look current.
					LastErrorMessage = BaseLibrary.Class.Location(method, null) + " - jsonData is NULL.";
					JsonData = null;
					MeasuringPoints = null;
					Attribute = null;
				}
			}
			catch (Exception ex)
			{
				// Any exception, including a duplicate key added to Attribute, lands here and
				// leaves isSuccess false. Members assigned before the failure keep their partial
				// content.
				LastException = ex;
				LastErrorMessage = BaseLibrary.Class.Location(method, null) + " - Exception caught while loading initializing:\n'" + ex.Message + "'";
			}
			return isSuccess;
		}
	}
	/// <summary>
	/// A JSON-mapped record with no logic. The "status" flag becomes Ok and "args" becomes
	/// Parameter.
	/// </summary>
	[Serializable]
	public class JsonStep
	{
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("duration")]
		public float Duration { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("status")]
		public bool Ok { get; set; }

		/// <summary>
		/// Kept as an unparsed JObject, so any schema for "data" is left to the caller.
		/// </summary>
		[JsonProperty("data")]
		public JObject JsonData { get; set; }

		[JsonProperty("args")]
		public string Parameter { get; set; }
	}
	/// <summary>
	/// A reference record identified by "_id" and "_collection".
	/// </summary>
	[Serializable]
	public class JsonSubComponent
	{
		[JsonProperty("_id")]
		public string Id { get; set; }

		[JsonProperty("_collection")]
		public string Collection { get; set; }

		/// <summary>
		/// Newtonsoft converts the "date" string to a DateTime while deserializing.
		/// </summary>
		[JsonProperty("date")]
		public DateTime Created { get; set; }
	}
}
