using Newtonsoft.Json.Linq;

namespace BaseLibrary
{
    /// <summary>
    /// Provides extensions for libraries like JSON.Net, as this source's implementation does not provide
    /// all we need for our daily work ;-]
    /// </summary>
	public static class JsonExtensions
	{
		/// <summary>
		/// Null counts as empty, as do an empty array, an empty object, an empty string and a JSON
		/// null. Numbers, booleans and whitespace-only strings count as filled.
		/// </summary>
		public static bool IsNullOrEmpty(this JToken token)
		{
            // See https://stackoverflow.com/questions/38244373/check-if-jarray-is-null-or-empty

            return (token == null) ||
                   (token.Type == JTokenType.Array && !token.HasValues) ||
                   (token.Type == JTokenType.Object && !token.HasValues) ||
                   (token.Type == JTokenType.String && token.ToString() == string.Empty) ||
                   (token.Type == JTokenType.Null);
        }
	}
}
