/*
 * Declares SerialEngine, a class with no members, in the BusLibrary namespace.
 */
namespace BusLibrary
{
    public class SerialEngine
    {
    }
}
