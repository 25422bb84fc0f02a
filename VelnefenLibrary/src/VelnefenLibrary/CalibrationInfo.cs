/*
 * Holds two strings, YearFrom and IssuerId, each initialized to empty.
 */
namespace VelnefenLibrary
{
  public class CalibrationInfo
  {
    public string YearFrom = "";
    public string IssuerId = "";
  }
}
