/*
 * Wraps one Sentinel LDK session on a single feature. LoginToDongle creates the session and logs
 * in with the shared vendor code, and all other methods reuse that session, so LoginToDongle must
 * be called first. GetFileSize and ReadMemory both work on the key's read/write file, so the size
 * from one can be used as the buffer size for the other. Failures are printed to the console
 * rather than thrown.
 */
using System;

namespace SentinelLDK
{
    public sealed class SentinelKeyControl
    {
        /// <summary>
        /// Null until LoginToDongle runs; each later login replaces it.
        /// </summary>
        private Aladdin.HASP.Hasp hasp;

        public bool LoginToDongle(int featureID)
        {
            //Sentinel options
            Aladdin.HASP.HaspFeature feature = new Aladdin.HASP.HaspFeature(Aladdin.HASP.HaspFeature.FromFeature(featureID).Feature); //create a HASP feature
            hasp = new Aladdin.HASP.Hasp(feature);                                                  //create default HaspSession object

            // Any status other than StatusOk returns false, and the status name is printed to show
            // why.
            Aladdin.HASP.HaspStatus status = hasp.Login(SentinelVentorCode.Code);                   //login to HASP key using VendorCode string

            if (status == Aladdin.HASP.HaspStatus.StatusOk)
            {
                Console.WriteLine("Successfully logged in to Sentinel LDK Key");  
                return true;
            }
            else
            {
                Console.WriteLine("Failed login to Sentinel LDK Key: " + status.ToString());  
                return false;
            }

        }

        public bool LogoutFromDongle()
        {
            Aladdin.HASP.HaspStatus status = hasp.Logout();     //logout from HASP key

            if (status != Aladdin.HASP.HaspStatus.StatusOk)
            {
                Console.WriteLine("Failed logout from Sentinel LDK Key");
                return false;
            }
            else
                Console.WriteLine("Successfully logout from Sentinel LDK Key");  
            return true;
        }

        public byte[] ReadMemory(int size)
        {
            // Reads size bytes from offset 0; the buffer is returned even after a failed read, so
            // its contents alone do not show whether the read succeeded.
            Aladdin.HASP.HaspFile dataFile = hasp.GetFile(Aladdin.HASP.HaspFileId.ReadWrite);      //obtain HASP read/write file reference
            byte[] data = new byte[size];                                      //allocate buffer of requested size

            Aladdin.HASP.HaspStatus status = dataFile.Read(data, 0, data.Length);              //read bytes from HASP file

            if (status != Aladdin.HASP.HaspStatus.StatusOk)
                Console.WriteLine("Failed reading memory");
            else
                Console.WriteLine("Successfully read memory");
            return data;
        }

        public int GetFileSize()
        {
            Aladdin.HASP.HaspFile dataFile = hasp.GetFile(Aladdin.HASP.HaspFileId.ReadWrite);      //obtain HASP read/write file reference
            int size = 0;
            // FileSize writes the length through ref; size is returned whatever the status and
            // stays 0 unless the call set it.
            Aladdin.HASP.HaspStatus status = dataFile.FileSize(ref size);       //obtain HASP file size

            if (status != Aladdin.HASP.HaspStatus.StatusOk)
                Console.WriteLine("Failed get file size");
            else
                Console.WriteLine("Successfully read file size");
            return size;
        }

        public bool EncryptData(byte[] data)
        {
            // Works in place on data, since only a status comes back; true means StatusOk.
            Aladdin.HASP.HaspStatus status = hasp.Encrypt(data);  //encrypt plaintext via HASP key

            if (status != Aladdin.HASP.HaspStatus.StatusOk)
                return false;
            else
                return true;
        }

        public bool DecryptData(byte[] data)
        {
            // Like EncryptData, this rewrites data in place and reports only whether the status
            // was StatusOk.
            Aladdin.HASP.HaspStatus status = hasp.Decrypt(data);  //decrypt ciphertext via HASP key

            if (status != Aladdin.HASP.HaspStatus.StatusOk)
                return false;
            else
                return true;
        }


    }
}
