// Stand-in for the Sentinel LDK (HASP) dongle API (Aladdin.HASP), only the members SentinelLDK
// calls. No key is ever present: every login fails with ContainerNotFound, as with no dongle
// plugged in, and every call on a session that is not logged in fails with InvalidHandle.
namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk = 0,
        ContainerNotFound = 7,
        InvalidHandle = 9
    }

    public enum HaspFileId
    {
        ReadWrite = 0xfff4
    }

    public class HaspFeature
    {
        public HaspFeature(int feature)
        {
            Feature = feature;
        }

        public int Feature { get; private set; }

        public static HaspFeature FromFeature(int feature)
        {
            return new HaspFeature(feature);
        }
    }

    public class HaspFile
    {
        public HaspStatus Read(byte[] data, int offset, int length)
        {
            return HaspStatus.InvalidHandle;
        }

        public HaspStatus FileSize(ref int size)
        {
            return HaspStatus.InvalidHandle;
        }
    }

    public class Hasp
    {
        public Hasp(HaspFeature feature)
        {
            Feature = feature;
        }

        public HaspFeature Feature { get; private set; }

        /// <summary>
        /// Looks for a key holding the feature; there is none, so the login always fails.
        /// </summary>
        public HaspStatus Login(string vendorCode)
        {
            return HaspStatus.ContainerNotFound;
        }

        public HaspStatus Logout()
        {
            return HaspStatus.InvalidHandle;
        }

        public HaspFile GetFile(HaspFileId fileId)
        {
            return new HaspFile();
        }

        public HaspStatus Encrypt(byte[] data)
        {
            return HaspStatus.InvalidHandle;
        }

        public HaspStatus Decrypt(byte[] data)
        {
            return HaspStatus.InvalidHandle;
        }
    }
}
