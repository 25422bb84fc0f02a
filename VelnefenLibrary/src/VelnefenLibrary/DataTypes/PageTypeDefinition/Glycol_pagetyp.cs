/*
 * Page type for a glycol entry. The constructor hands the raw bytes to the Page base, then
 * Initialize splits MBusData at ';' and takes the seventh field as the ASCII Name. The value
 * exposed to the page framework is DatabaseId, typed UInt32 and set through SetValue. The other
 * descriptive properties are only stored and shown in DebugText. A static initializer registers
 * this type with Page together with GlycolPage under id 1, and GetTypeId reports the same id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PageTypeDefinition;

namespace VelnefenLibrary.DataTypes.PageTypeDefinition
{
   [Serializable]
   public class glycol_pagetyp : global::PageTypeDefinition.Page
   {
      /// <summary>
      /// TypeID (returned by GetTypeId) and TypeId (used for registration) must hold the same
      /// value, 1. Changing only one would make the reported id differ from the registered one.
      /// </summary>
      public static readonly byte TypeID = 1;
      /// <summary>
      /// This field initializer calls Page.RegisterTypeAndId during static initialization and keeps
      /// its bool result. TypeId is a const, so it already equals 1 here.
      /// </summary>
      internal static readonly bool RegisteredTypeAndId = Page.RegisterTypeAndId(typeof(glycol_pagetyp), typeof(VelnefenLibrary.GlycolPage), TypeId);
      internal const byte TypeId = 1;

      public string Name { get; set; }
      public string Display { get; set; }
      public UInt32 DatabaseId { get; set; }
      public string Density { get; set; }
      public string Enthalpy { get; set; }
      public string Freezing { get; set; }
      public byte PolynomDensityC { get; set; }
      public byte PolynomEnthalpyC { get; set; }
      public double MinConcentration { get; set; }
      public double MaxConcentration { get; set; }
      public double MaxTemperature { get; set; }

      public static byte[] FakeData = { 1, 0x3B, 0x30, 0x3B, 0x31, 0x3B, 0x30, 0x34, 0x3B, 0x31, 0x31, 0x3B, 0x47, 0x4C, 0x59, 0x3B };

      // ---------------------------------------------
      // Polymorph memebers and methodes from Page type
      // ---------------------------------------------

      [System.Xml.Serialization.XmlIgnore()]
      public override Type ValueType
      {
         // Matches ObjectValue, which returns the UInt32 DatabaseId.
         get => typeof(UInt32);
      }

      [System.Xml.Serialization.XmlIgnore()]
      public override object ObjectValue
      {
         get => DatabaseId;
      }

      [System.Xml.Serialization.XmlIgnore()]
      public override string MBusDataString
      {
         // Forwards to the static DataToString(object), which always returns "", so this value is
         // empty whatever the page holds.
         get => DataToString((object)null);
      }

      [System.Xml.Serialization.XmlIgnore()]
      public override string DebugText
      {
         get
         {
            string result = base.DebugText;
            // The glycol attributes are added only when the lock level is not Invalid. A failed
            // Initialize sets Invalid, and then only the base text remains.
            if (EnumLockLevel.Invalid != CurrentLockLevel)
            {
               // A null or empty base text becomes "", and a non-empty one gets a trailing
               // newline, so each attribute starts on its own line.
               if (string.IsNullOrEmpty(result))
               {
                  result = "";
               }
               else if ('\n' != result[result.Length - 1])
               {
                  result += "\n";
               }
               result += "Name".PadLeft((int)PaddingDebugAttribute) + " = " + Name + "\n";
               result += "Display".PadLeft((int)PaddingDebugAttribute) + " = " + Display + "\n";
               result += $"{"DatabaseId".PadLeft((int)PaddingDebugAttribute)} = {DatabaseId}\n";
               result += "Density".PadLeft((int)PaddingDebugAttribute) + " = [" + Density + "]\n";
               result += "Enthalpy".PadLeft((int)PaddingDebugAttribute) + " = [" + Enthalpy + "]\n";
               result += "Freezing".PadLeft((int)PaddingDebugAttribute) + " = [" + Freezing + "]\n";
               result += $"{"PolynomDensityC".PadLeft((int)PaddingDebugAttribute)} = {PolynomDensityC}\n";
               result += $"{"PolynomEnthalpyC".PadLeft((int)PaddingDebugAttribute)} = {PolynomEnthalpyC}\n";
               result += $"{"MinConcentration".PadLeft((int)PaddingDebugAttribute)} = {MinConcentration}\n";
               result += $"{"MaxConcentration".PadLeft((int)PaddingDebugAttribute)} = {MaxConcentration}\n";
               result += $"{"MaxTemperature".PadLeft((int)PaddingDebugAttribute)} = {MaxTemperature}\n";
            }
            return result;
         }
      }

      // ---------------------------------------------
      // Construction and Init
      // ---------------------------------------------
      public glycol_pagetyp() : this(null)
      {
      }

      public glycol_pagetyp(byte[] data) : base(data)
      {
         // Initialize runs first. Because of &&, a false result makes IsValid false without
         // reading it. A true result keeps whatever the base constructor set.
         IsValid = (Initialize() && IsValid);
      }

      // ---------------------------------------------
      // Virtual member functions of Page cells
      // ---------------------------------------------
      protected bool Initialize()
      {
         bool result = false;
         bool valid = true;
         try
         {
            // With fewer than seven fields, Name stays unchanged and false is returned without
            // marking the page invalid.
            List<byte[]> arlFields = BaseLibrary.Array.Split(MBusData, (byte)';');
            if (arlFields.Count >= 7)
            {
               string name = "";
               // Index 6 is the seventh field. Its bytes become Name as ASCII and are also logged
               // in hex, prefixed with the cell position, when DebugInitialize has a subscriber.
               byte[] data = arlFields[6];
               name = Encoding.ASCII.GetString(data);

               DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  " +
                                       $"Hex[{6}] : [{BaseLibrary.Byte.ToHex(data, " ")}]");
               Name = name;
               result = valid;
            }
         }
         catch (System.IO.InvalidDataException e)
         {
            // Both handlers do the same thing: they mark the page Invalid and store "Initialize :
            // " plus the message. Frame 0 of a new stack trace is the current method.
            CurrentLockLevel = EnumLockLevel.Invalid;
            string function_name = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name;
            LastErrorMessage = function_name + " : " + e.Message;
         }
         catch (Exception e)
         {
            CurrentLockLevel = EnumLockLevel.Invalid;
            string function_name = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name;
            LastErrorMessage = function_name + " : " + e.Message;
         }
         return result;
      }

      public override bool SetValue(object value)
      {
         bool result = false;
         LastErrorMessage = "";
         if (value is uint || value is int)
         {
            // An int is cast unchecked by default, so -1 would be stored as 4294967295.
            DatabaseId = value is int ? (uint)(int)value : (uint)value;
            result = true;
         }
         else
         {
            // Any other type leaves DatabaseId unchanged, returns false and names the expected
            // UInt32 type and the type received.
            LastErrorMessage = $"Data type expected is '{DatabaseId.GetType()}', but got {value.GetType()}.";
         }
         return result;
      }

      public override string DataToString(global::PageTypeDefinition.Page page)
      {
         string result = null;

         // Returns "" for any glycol page, including GlycolPage, and null for other page types. No
         // values of the page are formatted.
         if (page is glycol_pagetyp)
         {
            result = "";
         }
         return result;
      }

      public override byte GetTypeId()
      {
         return TypeID;
      }

      /// <summary>
      /// Always returns an empty string, whatever value is passed.
      /// </summary>
      public static string DataToString(object value)
      {
         string result = "";
         return result;
      }
   }
}
