/*
 * Keeps a secret as a pair of parts: an encrypted Concealed part and a decrypted Uncovered part,
 * which adds a Typ. Encryption and decryption are pluggable delegates: each instance's
 * DoEncrypt/DoDecrypt is tried first, then the static Encryption/Decryption. Encrypt feeds the
 * decrypted typ and bytes to the handler and stores the result as the encrypted part; Decrypt does
 * the reverse. ToString and ToJson render either part through its Serialized text. List gathers
 * secrets, encrypts them in turn and assembles JSON text by hand, encrypting or decrypting entries
 * first when needed.
 */
using System;
using Newtonsoft.Json;

namespace BaseLibrary
{
 public partial class SecretData
 {
 /// <summary>
 /// The handler receives the decrypted typ and bytes; length, variability and random are passed
 /// through unchanged from Encrypt. A returned Typ of 0 or null bytes counts as failure.
 /// </summary>
 public delegate (short Typ, byte[] ) EncryptHandler((short typ,byte[] data) key, uint length = 0, byte variability=0, Random random= null );
 public delegate (short Typ, byte[]) DecryptHandler(byte[] encrypted);
 //let exe change  encryption/decryption method
 public static EncryptHandler Encryption { get; set; }
 /// <summary>
 /// These static handlers are used whenever a null handler reaches Encrypt or Decrypt.
 /// </summary>
 public static DecryptHandler Decryption { get; set; }

 /// <summary>
 /// Yields ToString(), the encrypted serialized text, which is null while no encrypted part exists.
 /// </summary>
 public static implicit  operator string (SecretData secret) { return  secret.ToString(); }

 /// <summary>
 /// Returns true only when a handler is found, decrypted bytes exist, and the handler returns a
 /// nonzero typ with data. On failure, Encrypted is left as it was.
 /// </summary>
 public static bool Encrypt(SecretData secret, EncryptHandler encrypt, uint length = 0, byte variability = 0, Random random = null)
 {
 bool result = false;
 if (encrypt == null) encrypt = SecretData.Encryption;

 if (encrypt != null &&  secret?.Decrypted?.Substance != null)
 {
 (short typ ,byte[] data ) key = (secret.Decrypted.Typ, (byte[]) secret.Decrypted.Substance);

 var encrypted = encrypt(key, length, variability, random);

 // Typ 0 marks failure, which is what NoEncryption returns.
 if (encrypted.Typ != 0 && encrypted.Item2 != null)
 {
 // we assume encrypted and decrypted secret are of same length
 secret.Encrypted = new SecretData.Concealed(new Binary(encrypted.Item2),
 secret.Decrypted.Indicator);
 result = true;
 }
 }
 return result;
 }


 /// <summary>
 /// Returns typ 0, so when used as a DecryptHandler, Decrypt reports false and leaves Decrypted
 /// unchanged.
 /// </summary>
 public static (short Typ, byte[]) NoEncryption( byte[] encrypted)
 {
 return (0, encrypted);
 }


 /// <summary>
 /// The given indicator is attached to the new decrypted part.
 /// </summary>
 public static bool Decrypt(SecretData secret, DecryptHandler decrypt, uint indicator=0 )
 {
 bool bResult = false;
 if (decrypt == null) decrypt = Decryption;

 // The else branch covers a missing handler or missing encrypted bytes; the result then only
 // reports whether decrypted bytes are already present.
 if (decrypt != null && secret?.Encrypted?.Substance != null )
 {
 (short typ, byte[] data ) decryptedKey = decrypt(secret.Encrypted.Substance.Data);

 if (decryptedKey.typ  != 0 && decryptedKey.data != null)
 {
 // we assume encrypted and decrypted secret are of same length
 secret.Decrypted = new SecretData.Uncovered(decryptedKey.typ,
 new Binary(decryptedKey.data),
 indicator);
 bResult = true;
 }
 }
 else
 {
 //this should not happen: decrypting a previously decrypted value
 bResult = secret?.Decrypted?.Substance != null;
 }
 return bResult;
 }

 /// <summary>
 /// Builds a four-part dump of both text forms and both JSON forms; a null secret gives an empty
 /// string.
 /// </summary>
 public static string ToString(SecretData secret)
 {
 string s = "";
 if (secret != null)
 {
 s += "  encrypted :\n" + "    " + secret.ToString(true) + "\n";
 s += "  decrypted :\n" + "    " + secret.ToString(false) + "\n";
 s += "  Json (encrypted) :\n" + "    " + secret.ToJson(true) + "\n";
 s += "  Json (decrypted) :\n" + "    " + secret.ToJson(false);
 }
 return s;
 }


 #region fields

 [JsonIgnore]
 public string Name { get; set; }

 [JsonIgnore]
 public uint Indicator
 {
 get
 {
 // Reads 0 when there is no decrypted part.
 return Decrypted?.Indicator ?? 0;
 }
 }

 [JsonIgnore]
 public Concealed Encrypted { get; protected set; }

 [JsonIgnore]
 public Uncovered Decrypted { get; protected set;}

 /// <summary>
 /// encryption method used for this secret
 /// </summary>
 [JsonIgnore]
 public EncryptHandler DoEncrypt { get; set; }

 /// <summary>
 /// decryption method used for this secret
 /// </summary>
 [JsonIgnore]
 public DecryptHandler DoDecrypt { get; set; }

 [JsonIgnore]
 public bool EncryptByDefault { get; set; }

 #endregion

 /// <summary>
 /// Starts with only the decrypted side; Encrypted stays null until Encrypt succeeds.
 /// </summary>
 public SecretData(string name, Binary binary, short typ , uint indicator)
 {
 Name = name;
 Encrypted =null;
 Decrypted = new Uncovered(typ, binary, indicator);
 DoDecrypt = null;
 DoDecrypt = null;
 EncryptByDefault = true;
 }

 public SecretData(string name, string serialized, short typ, uint indicator )
 : this (name, new Binary(serialized, -1), typ, indicator)
 {}


 /// <summary>
 ///  SecretData from encrypted Text only
 /// </summary>
 /// <param name="serialized"></param>
 /// <param name="indicator"></param>
 public SecretData(string serialized, uint indicator)
 {
 Name = "";
 // Decrypted becomes an Uncovered with typ 0 and no bytes, so Indicator can still be read and
 // Decrypt can fill it later.
 Encrypted = new Concealed(new Binary(serialized, -1));
 Decrypted = new Uncovered( indicator );
 DoDecrypt = null;
 DoDecrypt = null;
 }

 public override string ToString()
 {
 return ToString(true);
 }

 /// <summary>
 /// The decrypted form reads e.g. "Pin = [text], Typ 2, Indicator 5, 4 bytes"; the encrypted form
 /// is null without an encrypted part.
 /// </summary>
 public string ToString(bool encrypted)
 {
 string name = string.IsNullOrEmpty(Name) ? "Value" : Name;
 return encrypted ? Encrypted?.Serialized
 : (Decrypted == null ? "" : string.Format("{0} = [{1}], Typ {2}, Indicator {3}, {4} bytes", name, Decrypted?.Serialized, Decrypted.Typ, Decrypted.Indicator, Decrypted.Length));

 }

 public string ToString(string variable)
 {
 // Combines the label, this secret's encrypted text through the implicit string conversion, and
 // the full four-part dump.
 return  string.Format("\n{0} :\n  {1}\n{2}", variable, this, ToString(this));
 }

 /// <summary>
 /// creates a text-containing json-serialization
 /// </summary>
 /// <returns></returns>
 public string ToJson( bool encrypted = false)
 {
 // Returns a bare member list with no braces, e.g. "Pin" : "text", "Typ" : 2, "Indicator" : 5; the
 // decrypted form is null when Decrypted is null.
 string json = null;
 if (encrypted)
 {
 // The encrypted form is keyed by the name as the decrypted one, "Value" without a name. A
 // missing encrypted part gives an empty quoted string.
 json = "\"" + (string.IsNullOrEmpty(Name) ? "Value" : Name) + "\" : \"" + Encrypted?.Serialized + "\"";
 }else
 {
 if (Decrypted != null )
 {
 string name = string.IsNullOrEmpty(Name) ? "Value" : Name;
 json = "\"" + name + "\" : \"" + Decrypted?.Serialized + "\"";

 if (Decrypted != null)
 {
 json += string.Format(", \"{0}\" : {1}", "Typ", Decrypted.Typ);
 json += string.Format(", \"{0}\" : {1}", "Indicator", Decrypted.Indicator);
 }
 }
 }

 return json;
 }


 /// <summary>
 /// encrypts by a supported encrypt handler or default encrypt handler
 /// </summary>
 /// <returns></returns>
 public bool Encrypt(uint length = 0, byte variability = 0, Random random = null)
 {
 // A null DoEncrypt falls back to the static Encryption.
 return Encrypt(this, DoEncrypt, length, variability, random);
 }

 /// <summary>
 /// decrypts by a supported decrypt handler or default decrypt handler
 /// </summary>
 /// <returns></returns>
 public bool Decrypt()
 {
 // Passes the current indicator so that the rebuilt decrypted part keeps it.
 return Decrypt(this, DoDecrypt, Decrypted?.Indicator?? 0);
 }


 #region types

 /// <summary>
 /// encrypted part of the secret ( a text of sorts)
 /// </summary>
 public partial class Concealed
 {
 public String Serialized
 {
 // Serialized, and Typ in Uncovered, are the only properties without JsonIgnore, so JSON
 // round-trips go through this text.
 get { return Substance?.ToString(); }
 set
 {
 // Setting the text rebuilds Substance and Length and resets Indicator to 0.
 Initialize(value, true);
 }
 }

 [JsonIgnore]
 public Binary Substance { get; protected set; }

 [JsonIgnore]
 public uint Length { get; protected set; }

 [JsonIgnore]
 public uint Indicator { get; protected set; }

 public Concealed() : this(null, 0, 0 )
 {
 //this only exists for deserialization
 //should not be used in any other way
 }

 public Concealed (Binary substance, uint indicator = 0) : this(substance, uint.MaxValue, indicator)
 {
 }

 protected Concealed (Binary substance, uint length, uint indicator)
 {
 this.Substance = substance;
 // Clamps the requested length to the byte count; the public constructors pass uint.MaxValue,
 // meaning the full length. With 16 bytes and length 8 the result is 8; a null substance gives 0.
 this.Length = (uint) Math.Min((long) length, substance?.Data?.Length??0);
 this.Indicator = indicator ;
 }

 public Concealed(Concealed other)
 {
 // A null source leaves every property at its default.
 if (other != null)
 {
 this.Substance = new Binary((byte[]) other.Substance);
 this.Indicator = other.Indicator;
 this.Length = other.Length;
 }
 }

 public Concealed(string serialized , bool visible = true, uint indicator = 0)
 {
 Initialize(serialized, visible, indicator);
 }

 /// <summary>
 /// Length is the parsed byte count, clamped by a non-negative defaultLength: 6 bytes with
 /// defaultLength 4 give 4, and the default of -1 keeps 6.
 /// </summary>
 protected Concealed Initialize(string serialized, bool visible, uint indicator = 0, int defaultLength = -1)
 {
 var data = Binary.FromHex(serialized, defaultLength);
 int length =  data?.Length ?? 0;
 if (0 <= defaultLength)
 {
 length = Math.Min(defaultLength, data?.Length ?? 0);
 }

 Substance = new Binary(data, visible, defaultLength);
 Length = (uint) length;
 Indicator = indicator;
 return this;
 }
 }


 public partial class Uncovered : Concealed
 {
 /// <summary>
 /// assuming zero to mean NOT encrypted
 /// </summary>
 public short Typ { get; set; }

 public Uncovered() : this(0, null, 0)
 {
 //this only exists for deserialization
 //should not be used in any other way
 }
 public Uncovered(Uncovered other) : base (other)
 {
 if (other != null)
 {
 this.Typ = other.Typ;
 }
 }

 /// <summary>
 /// A decrypted part that carries only an indicator, with typ 0 and no bytes.
 /// </summary>
 public Uncovered(uint indicator) : this(0, null, 0 , indicator)
 {
 }

 public Uncovered(short typ, Binary substance, uint indicator) : this(typ, substance, uint.MaxValue, indicator)
 {
 }

 protected Uncovered(short typ, Binary substance, uint length, uint indicator)
 : base(substance, length, indicator)
 {
 this.Typ = typ;
 }
 }


 public class List
 {
 protected System.Collections.Generic.List<SecretData> Secrets { get; set; }

 public int Count { get { return Secrets?.Count ?? 0; } }
 public List() {Secrets = new System.Collections.Generic.List<SecretData>();}

 public SecretData this[int index]
 {
 get
 {
 // An index out of range throws from the underlying list.
 return Secrets?[index] ;
 }
 }

 public SecretData Add(SecretData secret)
 {
 Secrets.Add(secret);
 return secret;
 }

 public List Add(List instance)
 {
 Secrets.AddRange(instance.Secrets);
 // Returns the added list, not this one.
 return instance;
 }

 public SecretData Add(string name, Binary binary, short typ , uint indicator )
 {
 return Add(new SecretData(name, binary, typ , indicator));
 }


 public bool  Encrypt(uint length=0, byte variability = 0, Random random = null)
 {
 bool bResult = true;
 foreach (var secret in Secrets)
 {
 // Because && short-circuits, once one secret fails the later ones are not encrypted; an empty
 // list returns true.
 bResult = bResult && secret.Encrypt( length, variability, random);
 }
 return bResult;
 }

 public string ToJson( string identifier, bool encrypted = true)
 {
 string s = "";
 var jsonList = new System.Collections.Generic.List<String>(Secrets.Count);
 foreach (var secret in Secrets)
 {
 if (secret != null)
 {
 if (encrypted)
 {
 // Secrets lacking the requested form are encrypted or decrypted first; if that fails, the entry's
 // value comes out empty or null.
 if (secret.Encrypted == null) secret.Encrypt();
 }
 else
 {
 if (secret.Decrypted?.Substance == null)secret.Decrypt();
 }
 jsonList.Add( secret.ToJson(encrypted));
 }
 }

 string content = "";
 if (0 < jsonList.Count)
 {
 content = string.Join(",\n  ", jsonList);
 }
 
 // With two secrets this yields "{\n  "A" : "x",\n  "B" : "y"\n}"; a non-empty identifier instead
 // puts the entries inside brackets under that key.
 s = "{\n  " + content + "\n}";

 if (!string.IsNullOrEmpty( identifier))
 {
 s = "{\n  " + "\"" + identifier + "\"" + " : [\n  " + content + " ]\n}";
 }

 return s;
 }
 }

 #endregion
 }
}
