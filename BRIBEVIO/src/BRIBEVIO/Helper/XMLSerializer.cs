using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Dynamic;
using System.Linq;
using IxmeRen;

namespace BRIBEVIO.Helper
{
#pragma warning disable IDE1006

/// <summary>
/// Static helpers report failures through s_LastError and LastExceptionStatic instead of throwing,
/// so callers must read these after a call returns a default, empty or false result.
/// </summary>
public class XMLSerializer
{
    // The Type t is generic and we want to use it in the method call...
    public object CallTypedMethod(string method, Type t, object[] parameter)
    {
      // This means: Get the specified method from the class XMLSerializer.
      // From this we create a generic method instance using the given type t (generic).
      // Then we call this method with the given parameters.
      return GetType().GetMethod(method).MakeGenericMethod(t).Invoke(this, parameter);
    }

    /// <summary>
    /// Shared by every thread and never cleared by most methods, so it can still hold an exception
    /// from an earlier, unrelated call.
    /// </summary>
    public static Exception LastExceptionStatic { get; set; } = null;
    public static string LastErrorStatic() { return s_LastError; }
    /// ************************************************************************
    /// <summary>Create a XML-string from given object.
    /// Given object has to specify the attribute [Serializable()]
    /// </summary>
    /// ************************************************************************
    public static string SerializeToXml<T>(T value, Type[] possibleTypes, out Encoding encoding)
    {
      string retXmlString = "";
      // Only replaced once serialization succeeds; on failure the caller gets an empty string with
      // Unicode as the reported encoding.
      encoding = Encoding.Unicode;

      try
      {
        s_LastError = "";
        // The writer reports UTF-8 instead of StringWriter's UTF-16, so the XML declaration
        // written by the serializer names UTF-8 and stays correct when the string is saved as
        // UTF-8.
        var stringWriter = new StringWriterEncoded(System.Globalization.CultureInfo.InvariantCulture, Encoding.UTF8);
        var serializer = new XmlSerializer(typeof(T), possibleTypes);
        serializer.Serialize(stringWriter, value);
        // Hands the declared encoding back so the caller can write the file bytes to match the
        // declaration.
        encoding = stringWriter.Encoding;
        retXmlString = stringWriter.ToString();
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
      }
      return retXmlString;
    }
    /// ************************************************************************
    /// <summary>Create an object of specified type from given XML.
    /// Given object has to specify the attribute [Serializable()]
    /// </summary>
    /// ************************************************************************
    public static T DeSerializeFromXml<T>(string xml, Type[] tpyPossibleTypes)
    {
      // Will be filled by loaded DeviceData if succeeded, NULL otherwise
      T resultObj = default(T);

      try
      {
        s_LastError = "";
        // Null and empty input return default(T) without touching LastExceptionStatic.
        if (!string.IsNullOrEmpty(xml))
        {
          var strReader = new StringReader(xml);
          var deserializer = new XmlSerializer(typeof(T), tpyPossibleTypes);
          resultObj = (T)deserializer.Deserialize(strReader);
        }
        else { s_LastError = "XML is empty - can't deserialize!"; }
      }
      catch (Exception ex)
      {
        // Only the exception is stored here; s_LastError stays empty, and ObjectFromXML reads
        // LastExceptionStatic to build its message.
        LastExceptionStatic = ex;
      }
      return resultObj;
    }

    public static T ObjectFromXML<T>(Type objectType, string xml, Type[] possibleTypes)
    {
      T retObj = default(T);

      try
      {
        s_LastError = "";
        if (null != objectType)
        {
          XmlDocument doc = new XmlDocument();
          doc.LoadXml(xml);
          // The name of the root element is also the type name
          string typeName = doc.DocumentElement.Name;
          // Reflection lets a runtime Type pick the generic argument of DeSerializeFromXml; that
          // method swallows its own exceptions, so failure shows up as a null result rather than a
          // throw.
          retObj = (T)s_Dummy.CallTypedMethod("DeSerializeFromXml", objectType, new object[] { xml, possibleTypes });
          if (null == retObj)
          {
            // Quotes at most the first 30 characters of the XML, so a long document does not flood
            // the message.
            s_LastError = $"Loading '{objectType}' from XML({((0 < xml?.Length) ? xml.Substring(0, Math.Min(xml.Length, 30)) + " ..." : "empty")}) failed. ";
            if (0 < possibleTypes?.Length)
            {
              var names = possibleTypes.Cast<Type>().Select(item => item.Name);
              s_LastError += "Possible object types are [" + String.Join(", ", names.ToArray()) + "].";
            }
            else
            {
              s_LastError += "No possible object types given.";
            }
            // May be an exception left over from an earlier call, since nothing in this method
            // resets it.
            if (null != LastExceptionStatic)
            {
              s_LastError += "\n" + LastExceptionStatic.Message + "\n" + LastExceptionStatic.AllMessagesWithType();
            }
          }
        }
        else
        {
          s_LastError = "Can not load object from XML, because type is NULL.";
        }
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
      }

      return retObj;
    }
    /// ************************************************************************
    /// <summary>Deserialize an object from given XML-string using the built-in XMLSerializer.
    /// Given object has to specify the attribute [Serializable()].
    /// ************************************************************************
    /// </summary>
    /// <param name="strFilePath">The path of the creating file as string.</param>
    /// <param name="tpyType">The type "typeof(BRIBEVIO.DeviceDB.DeviceData)".</param>
    /// <param name="tpyPossibleTypes">If the saving object is a subclass of the type tpyType then it is necessary to 
    /// give all specialisations to the method Type.GetType(). Normally this is <code>null</code>.</param>
    /// <returns>The loaded object or null if loading failed.</returns>
    public static object loadObject(string strFilePath, Type tpyType, Type[] tpyPossibleTypes)
    {
      object retObject = null;

      try
      {
        s_LastError = "";
        // A missing file and a null type both end up with the same "File missing" message.
        if (File.Exists(strFilePath) && (null != tpyType))
        {
          FileStream fs = null;

          try
          {
            System.Diagnostics.Debug.WriteLine("Load Object from file : " + strFilePath);
            fs = System.IO.File.Open(strFilePath, FileMode.Open, FileAccess.Read);
            retObject = loadFromStream(fs, tpyType, tpyPossibleTypes);
          }
          finally { if (null != fs) fs.Close(); }
        }
        else
        {
          s_LastError = $"File missing: {strFilePath}";
        }
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
      }
      return retObject;
    }
    /// ************************************************************************
    /// <summary>Serialize and write a given object to file <code>strFilePath</code>
    /// using the built-in XMLSerializer.
    /// Given object has to specify the attribute [Serializable()].
    /// ************************************************************************
    /// </summary>
    /// <param name="strFilePath">The path of the creating file as string.</param>
    /// <param name="objObject">An instance of the object to be saved.</param>
    /// <param name="tpyType">The type "typeof(BRIBEVIO.DeviceDB.DeviceData)".</param>
    /// <param name="tpyPossibleTypes">If the saving object is a subclass of the type tpyType then it is necessary to 
    /// give all specialisations to the method Type.GetType(). Normally this is <code>null</code>.</param>
    public static bool saveObject(string strFilePath, object objObject, Type tpyType, Type[] tpyPossibleTypes)
    {
      bool succeeded = false;

      FileStream fs = null;
      try
      {
        s_LastError = "";
        // FileMode.Create truncates an existing file, so a failed serialization can leave the old
        // file destroyed and a partial one in its place.
        fs = System.IO.File.Open(strFilePath, FileMode.Create, FileAccess.Write);
        // Write object in stream to XML file.
        succeeded = saveToStream(fs, objObject, tpyType, tpyPossibleTypes);
      }
      catch (Exception ex)
      {
        System.Diagnostics.Debug.WriteLine(ex.ToString());
        // Unlike the other methods, this stores the full exception text including the stack trace
        // and leaves LastExceptionStatic unchanged.
        s_LastError = ex.ToString();
      }
      finally { if (null != fs) fs.Close(); }
      return succeeded;
    }
    public static object loadFromStream(Stream stmStream, Type tpyType)
    {
      return loadFromStream(stmStream, tpyType, (Type[])null);
    }
    public static object loadFromStream(Stream stmStream, Type tpyType, Type[] tpyPossibleTypes)
    {
      object retObject = null;
      try
      {
        XmlSerializer serializer = new XmlSerializer(tpyType, tpyPossibleTypes);
        // Requires a public parameterless constructor on tpyType; if it throws, the error is
        // recorded and rethrown like a deserialization failure.
        retObject = Activator.CreateInstance(tpyType);
        retObject = serializer.Deserialize(stmStream);
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
        // Rethrows after recording, so callers of loadFromStream must catch; loadObject relies on
        // its outer catch for this.
        throw ex;
      }
      return retObject;
    }
    public static bool saveToStream(Stream stmStream, object objObject, Type tpyType, Type[] tpyPossibleTypes)
    {
      bool succeeded = false;
      try
      {
        s_LastError = "";
        XmlSerializer serializer = new XmlSerializer(tpyType, tpyPossibleTypes);
        serializer.Serialize(stmStream, objObject);
        succeeded = true;
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
      }
      return succeeded;
    }
    public static string getTypeName(string strFilePath)
    {
      string retString = "";

      try
      {
        s_LastError = "";
        XmlDocument doc = new XmlDocument();
        doc.Load(strFilePath);
        retString = doc.DocumentElement.Name;
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
      }
      return retString;
    }
    public static string GetAssemblyQualifiedName(string xml)
    {
      string retString = "";
      LastExceptionStatic = null;
      s_LastError = "";
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        // Returns null, not an empty string, when the root element has no such attribute.
        retString = doc.DocumentElement.Attributes["AssemblyQualifiedName"]?.Value;
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
      }
      return retString;
    }
    public static Type getTypeFromXML(string xml)
    {
      Type retType = null;
      LastExceptionStatic = null;
      s_LastError = "";
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        string attrName = "AssemblyQualifiedName";
        string typeName = doc.DocumentElement.Attributes[attrName]?.Value;
        if (string.IsNullOrEmpty(typeName))
        {
          s_LastError = $"XML doesn't contain attribute '{attrName}'.";
        }
        else
        {
          // Type.GetType returns null for a type it cannot resolve, which the next check reports
          // instead of throwing.
          retType = Type.GetType(typeName);
          if (null == retType)
          {
            s_LastError = $"Type.GetType({typeName}) returned NULL.";
          }
        }
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        s_LastError = ex.AllMessagesWithType();
      }
      return retType;
    }

    /// <summary>
    /// Instance that CallTypedMethod invokes DeSerializeFromXml on.
    /// </summary>
    static private XMLSerializer s_Dummy = new XMLSerializer();
    static private string s_LastError = "";
}
#pragma warning restore IDE1006
} // end namespaces
