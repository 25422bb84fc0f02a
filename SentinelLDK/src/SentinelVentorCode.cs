/*
 * Exposes a constant vendor code string through a read-only static property.
 */
namespace SentinelLDK
{
    public class SentinelVentorCode
    {
        private const string vendorCode = "VENDOR_CODE_PLACEHOLDER";

        public static string Code { get { return vendorCode; } }
    }
}
