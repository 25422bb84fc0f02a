/*
 * Serializable holder for one culture name string that defaults to "en-US" and has a read-write
 * property.
 */
using System;using System.Collections.Generic;using System.Text;namespace Device { 
	[Serializable]
	public class CultureSettings {
		private string _strCultureName = "en-US";
				
		public string Name {
			get {
				return _strCultureName;
			}
			set {
				_strCultureName = value;
			}
		}
	}
}
