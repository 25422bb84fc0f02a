/*
 * Maps a test report's JSON fields via Newtonsoft.Json, with the report and certificate carried as
 * Base64 strings.
 */
using BaseLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PageTypeDefinition;
using System;

namespace VelnefenLibrary
{
  [Serializable]
  public class JsonReport
  {
    [JsonProperty("test_report_number")]
    public string Report_Number { get; set; }

    [JsonProperty("binary_report")]
    public string Report_Base64 { get; set; }

    [JsonProperty("binary_certificate")]
    public string Certificate_Base64 { get; set; }

    /// <summary>
    /// JRaw keeps the data field as raw JSON text instead of typed members.
    /// </summary>
    [JsonProperty("data")]
    public JRaw JsonData { get; set; }
  }
}
