/*
 * Maps a JSON body with type, subComponent, date and test fields via Newtonsoft.Json, and exposes
 * the subcomponent ids as an array.
 */
using BaseLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PageTypeDefinition;
using System;
using System.Linq;

namespace VelnefenLibrary
{
  [Serializable]
  public class JsonBodyVelnefen
  {
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("subComponent")]
    public JsonSubComponent[] SubComponent { get; set; }

    [JsonProperty("date")]
    public DateTime Created { get; set; }

    [JsonProperty("test")]
    public JsonTest[] Test { get; set; }

    /// <summary>
    /// Null if SubComponent is null or empty; otherwise its Ids in order, so entries with Ids A and
    /// B give [A, B].
    /// </summary>
    public string[] SubComponents => SubComponent == null || SubComponent.Cast<JsonSubComponent>().Select(sub => sub.Id).Count() < 1 ? null : SubComponent.Cast<JsonSubComponent>().Select(sub => sub.Id).ToArray();
  }
}
