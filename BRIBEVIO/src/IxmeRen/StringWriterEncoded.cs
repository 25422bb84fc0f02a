using System;
using System.Text;

namespace IxmeRen
{
/// This Class is used when string created by XmlSerializer should be stored to file. As the serializer doesn't
/// store the encoding while creating string from object, the encoding information is already lost and can't be 
/// written to file. 
public sealed class StringWriterEncoded : System.IO.StringWriter
  {

    private readonly Encoding MyEncoding;
    public StringWriterEncoded(IFormatProvider format, Encoding desiredEncoding) : base(format)
    {
      MyEncoding = desiredEncoding;
    }

    public override System.Text.Encoding Encoding
    {
      get
      {
        return MyEncoding;
      }
    }
  }
}

namespace BRIBEVIO.Helper
{
  public enum ProductionState
  {
    DatabaseNotOpen = -6,
    DeviceQueryError = -5,
    DeviceNotInDatabase = -3,
    Unknown = -2,
    Undefined = -1,
    DeviceDataSaved = 0,
    InProduction = 50,
    ModulesTested = 60,
    DeviceParameterized = 90,
    DeviceProduced = 100,
    Failure_Module = 150,
    Failed_Parametrisation = 180,
    DeviceRemoved = 200,
 }
}
