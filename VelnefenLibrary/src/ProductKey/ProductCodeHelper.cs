using System;
using System.Collections.Generic;
using System.Linq;

using BRIBEVIO;

namespace ProductKey {

	//--- A class because of dependencies across instances...  ---
	// Definition of available key codes
	//
	[Serializable]
	public class KeyCode {
		/// <summary>
		/// Field defaults mirror the constructor, so both paths start in the same uninitialized
		/// state.
		/// </summary>
		public string Name = "not initialized";
		public byte Place = 0;
		public char Default = '\0';
		//--- Tuple<string,char> = <KeyCode --> String ID, KeyCode value (Default Value)> ---
		public Tuple<string, char>[] Encoding = null;
		public bool Optional = false;

		public KeyCode() {
			Name = "not initialized";
			Place = 0;
			Default = '\0';
			Encoding = null;
		}
	}

	[Serializable]
	public class KeyInfo {
		//--- Enumaration of the Product Key places (fixed internal meaning of places) ---
		public enum EnumProductKeyPlaces : int {
			NotApplicable     = -2,
			NotInitialised    = -1,
			Revision          =  0,
			Model             =  1,
			Function          =  2,
			TemperatureSensor =  3,
			InstallationSide  =  4,
			Socket1           =  5,
			Socket2           =  6,
			Socket3           =  7,
			Socket4           =  8,
			Socket5           =  9,
			Socket6           = 10,
			Tunneling         = 11,
			HeatCarrier       = 12,
			CalculatorType    = 13,
			Parameterization  = 14,
			Conformity        = 15,
			Labeling          = 16,
			Marking           = 17,
			SpecificLogo      = 18,
			KeyManagement     = 19,
			LABS_Compliance   = 20,
		}

		// Debugging and error message for property keyCode (get only)
		public string LastErrorMessage { get; private set; } = null;
		public Exception LastException { get; private set; } = null;

		// Attribute description/name (for debugging)
		public string Description { get; set; } = "not initialized";

		// Position in product code
		public int Place  { get; set; } = -1;
		public int Length { get; set; } =  1;

		// Position (index) in the KeyCodes list
		public int Index  { get; set; } = -1;

		// List of given key codes (where string = key, tuple = article and text)
		public List<KeyValuePair<string, Tuple<ProductKeySAP.EnumArticles, string>>> KeyCodes { get; set; }  = null;

		// The currently selected string key
		public string Key {
			get {
				string result = "";

				// Out-of-range or negative Index (e.g. -1 after a failed lookup) gives an empty
				// key instead of throwing.
				if(null != KeyCodes && (0 <= Index) && (Index < KeyCodes.Count)) {
					result = KeyCodes[Index].Key;
				}

				return result;
			}
		}

		// The represented by the currently selected description text/object
		public ProductKeySAP.EnumArticles ArticleEnum {
			get {
				ProductKeySAP.EnumArticles result = ProductKeySAP.EnumArticles.Undefined;

				if(null != KeyCodes && (0 <= Index) && (Index < KeyCodes.Count)) {
					result = KeyCodes[Index].Value.Item1;
				}

				return result;
			}
		}

		// Article number as integer (<20 => an undefined art.no.) 
		public int ArticleNumber {
			get {
				// Enum values below 20 are reported as Undefined, e.g. a value of 5 gives the
				// Undefined number.
				int result = ((int)ArticleEnum < 20) ? (int)ProductKeySAP.EnumArticles.Undefined : (int)ArticleEnum;

				return result;
			}
		}

		// Article text part only (without art.no.)
		public string ArticleText {
			get {
				string result = "";

				if(null != KeyCodes && (0 <= Index) && (Index < KeyCodes.Count)) {
					result = KeyCodes[Index].Value.Item2;
				}

				return result;
			}
		}

		// Article and text of the currently selected key
		public Tuple<ProductKeySAP.EnumArticles, string> ArticleInfo {
			get {
				// Falls back to (Undefined, "n.a.") when no key is selected.
				var result = new Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "n.a.");

				if(null != KeyCodes && (0 <= Index) && (Index < KeyCodes.Count)) {
					result = KeyCodes[Index].Value;
				}

				return result;
			}
		}

		// Text for debugging output
		public string DebugText {
			get {
				string result =
					$@"KeyInfo: ProductKey[{Place}"
					;
				// A single-character field shows one place, e.g. Place 4 with Length 3 shows "[4 -
				// 6]".
				if(1 < Length) {
					result += $@" - {Place + Length - 1}";
				}
				result +=
					$@"] -> KeyCodes[Index {Index}] = ({ArticleEnum}, {ArticleText})"
					;

				// Null KeyCodes yields null here and the comparison with null is false, so the key
				// list is skipped.
				var keyCodesKeys = KeyCodes?.Cast<KeyValuePair<string, Tuple<ProductKeySAP.EnumArticles, string>>>().Select(item => item.Key);
				if(0 < keyCodesKeys?.Count()) {
					var keyList = keyCodesKeys.ToList();
					result += $@", KeyCodes = [{String.Join(", ", keyList)}] ({KeyCodes.Count} items)";
				}

				return result;
			}
		}

		//--- Structor/default constructors ---
		public KeyInfo() {
			Description = "not initialized";
			// NotInitialised (-1) marks a place not yet assigned from a product code layout.
			Place       = (int)EnumProductKeyPlaces.NotInitialised;
			Length      = 1;
			Index       = -1;
			KeyCodes    = null;
		}

		//--- Copy constructor ---
		public KeyInfo(KeyInfo other) {
			Description = other.Description;
			Place       = other.Place;
			Length      = other.Length;
			Index       = other.Index;
			// New list with the same entries; the tuples themselves are shared with the other
			// instance.
			KeyCodes    = (null == other.KeyCodes) ? null : new List<KeyValuePair<string, Tuple<ProductKeySAP.EnumArticles, string>>>(other.KeyCodes);
		}

		public string Token(string productCode) {
			string result = "";

			//--- Empty product code or place beyond its end => empty token ---
			if((!string.IsNullOrEmpty(productCode)) && (Place < productCode.Length)) {
				// Cuts the token at the end of the code, e.g. code length 5, Place 3, Length 4
				// gives a 2-character token.
				int limit = Math.Min(productCode.Length - Place, Length);
				//--- Extract the token at the specific place ---
				result = productCode.Substring(Place, limit);
			}

			return result;
		}

		//--- Given the product code, get the article and text description of this attribute ---
		public Tuple<ProductKeySAP.EnumArticles, string> Decode(string productCode) {
			var result = new Tuple<ProductKeySAP.EnumArticles, string>(ProductKeySAP.EnumArticles.Undefined, "n.a.");

			//--- productCode-based KeyInfo object copy ... ---
			var productKeyCode = KeyFromProductCode(productCode);

			// A negative Index on the copy means no match or too short a code; the caller then
			// gets (Undefined, "n.a.") and must read LastErrorMessage on this instance.
			if(0 <= productKeyCode.Index) {
				result = productKeyCode.ArticleInfo;
			}

			return result;
		}

		//--- Find the index of the product code's token in KeyCodes ---
		public KeyInfo KeyFromProductCode(string productCode) {
			// Works on a copy so this instance keeps its Index; the error message, however, is set
			// on this instance and not on the copy.
			var result = Helper.Deep.Copy<KeyInfo>(this);
			result.Index = -1;

			// The whole span Place..Place+Length-1 must fit, so a partly covered field fails here
			// as too short, even though Token would return a shortened piece.
			if((null != KeyCodes) && (!string.IsNullOrEmpty(productCode)) && (Place + Length <= productCode.Length)) {
				string token = Token(productCode);

				int i;
				// Takes the first matching entry; a duplicate key later in the list is never
				// selected.
				for(i = 0; i < KeyCodes.Count; ++i) {
					if(token.Equals(KeyCodes[i].Key)) {
						break;
					}
				}

				//-- Index determination ---
				if(i < KeyCodes.Count) {
					result.Index = i;
				} else {
					LastErrorMessage = string.Format(
						"Attribute '{0}' (position {1}, {2} character{3}) {4} doesn't contain entry '{5}'."
						, Description
						, Place
						, Length
						, (1 == Length) ? "" : "s"
						, nameof(KeyCodes)
						, token
					);
				}
			} else {
				if(null == KeyCodes) {
					LastErrorMessage = $@"Attribute '{Description}' has not been initialized (KeyCodes is NULL).";
				} else {
					LastErrorMessage = string.Format(
						"Product Code too short for attribute '{0}' at position {1} ({2} character{3})."
						, Description
						, Place
						, Length
						, (1 == Length) ? "" : "s"
					);
				}
			}


			return result;
		}

	} // class KeyInfo

}
