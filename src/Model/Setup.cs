using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace DalviTix.Model
{
    public static class Setup
    {
        /// <summary>
        /// Defines if Main form has been displayed at least once
        /// </summary>
        public static bool SetupFinalized { get; set; }

        private static string appPath;
        private static string updateFilePath;
        private static string fullAppName;

        /// <summary>
        /// Check if Config entries is available.
        /// </summary>
        public static bool Exist()
        {
            // The path is taken from the calling assembly, while CreateInit builds its own from
            // the executing assembly.
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetCallingAssembly();
            fullAppName = asm.Location;
            appPath = System.IO.Path.GetDirectoryName(fullAppName);
            updateFilePath = System.IO.Path.Combine(appPath, "ini.xml");

            bool returnResult = true;
            // If ini.xml is missing, CreateInit is not tried here and setup counts as unfinished.
            if (System.IO.File.Exists(updateFilePath))
            {
                returnResult = Configuration.GetIniData();
                if (!(returnResult))
                {
                    returnResult = CreateInit();
                }

                // Setup counts as finished only with a non-empty customer and a successful load or
                // re-creation.
                SetupFinalized = (!(Configuration.Customer == "") && returnResult) ? true : false;
            }
            else
            {
                SetupFinalized = false;
            }

            return SetupFinalized;
        }


        /// <summary>
        /// Create the File (Init save info ) if not exist (with full Inicialication).
        /// </summary>
        public static bool CreateInit()
        {
            // Local XML file
            string currentDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            var filePath = System.IO.Path.Combine(currentDir, "ini.xml");

            XmlDocument getInitData = new XmlDocument();
            string getXmlResultData = string.Empty;
            string lastChange = string.Empty;
            string customer = string.Empty;

            bool returnResult = false;

            // Without a network reply nothing is fetched or written, and false is returned.
            if (Transactions.PingTest())
            {
                try
                {
                    DalviTix.WebReference.WSDLTeltadorService service = new DalviTix.WebReference.WSDLTeltadorService();
                    service.Timeout = 60000;

                    string serialDevice = GetSerialNumber();
                    // The service is keyed by the raw device serial, but only its MD5 hex is
                    // stored in the file.
                    getXmlResultData = service.DeviceInit(serialDevice);

                    getInitData.LoadXml(getXmlResultData);
                    lastChange = getInitData.GetElementsByTagName("lastChange")[0].InnerText.ToString();
                    customer = getInitData.GetElementsByTagName("customer")[0].InnerText.ToString();

                    // The file below is saved even when lastChange or customer is empty; only the
                    // return value reports that case.
                    if (lastChange != "" && customer != "")
                        returnResult = true;


                    // For example, any serial becomes 32 lowercase hex characters.
                    string indexSerial = GetMd5Hash(serialDevice);

                    // Save detailed info from DB to local File
                    var rootElement = getInitData.DocumentElement;

                    // Add serial number
                    var serial = getInitData.CreateElement("serial");
                    serial.InnerText = indexSerial;

                    rootElement.AppendChild(serial);

                    getInitData.AppendChild(rootElement);

                    // Save to loca file
                    getInitData.Save(filePath);

                    // Erase references
                    service.Dispose();

                    Configuration.Connected = true;

                    return returnResult;
                }
                catch (Exception e)
                {
                    // A missing lastChange or customer element also ends up here, with nothing
                    // saved.
                    Configuration.Connected = false;

                    Console.WriteLine(e);

                    return false;
                }
            }
            else
            {
                Configuration.Connected = false;
                return returnResult;
            }
        }



        /// <summary>
        /// Returns the serial number of the device
        /// </summary>      
        public static string GetSerialNumber()
        {
            BTAPI.GetDllVariable();
            int outSize = 0;
            // The control code is passed in as a 4-byte input buffer, which is why 4 is given as
            // the input size below.
            uint ioControlCode = BTAPI.SPI_GETSERIALNO;
            Byte[] outBuffer = new byte[128];
                        
            string serial = "";

            GCHandle pInBuf = GCHandle.Alloc(
            ioControlCode, GCHandleType.Pinned);

            IntPtr pBufferIn = pInBuf.AddrOfPinnedObject();

            GCHandle pOutBuff = GCHandle.Alloc(
                outBuffer, GCHandleType.Pinned);

            IntPtr pBufferOut = pOutBuff.AddrOfPinnedObject();

            // Alloc boxes the int, so the size is written into the pinned box and must be read
            // back from pSizeOut, not from the local variable.
            GCHandle pOutSize = GCHandle.Alloc(
                outSize, GCHandleType.Pinned);

            IntPtr pSizeOut = pOutSize.AddrOfPinnedObject();

            // Call the device information function
            BTAPI.KernelIoControl( 
                BTAPI.IOCTL_HAL_GET_DEVICE_INFO, 
                pBufferIn, 
                4,
                pBufferOut, 
                128,
                pSizeOut);
       
            outSize = Marshal.ReadInt32(pSizeOut);
            // The handles are freed right after the size is read; outBuffer stays valid as a
            // managed array.
            pInBuf.Free();
            pOutBuff.Free();
            pOutSize.Free();

            // Each byte returned is decoded as one ASCII character.
            if (outSize >= 0)
            {
                ASCIIEncoding enc = new ASCIIEncoding();
                serial = enc.GetString(outBuffer, 0, outSize);
            }

            return serial;
        }

        /// <summary>
        /// Create instance of the  MD5 struct 
        /// </summary>
        /// <returns>MD5 Object - Encryption obj</returns>
        private static MD5 GenerateMD5()
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            MD5 md5Hasher = MD5.Create();
            return md5Hasher;
        }

        /// <summary>
        /// Compute the index serial of the device from its serial number
        /// </summary>
        /// <param name="mySerial">Serial number of the device</param>
        /// <returns>the index serial of the device</returns>
        public static string GetMd5Hash(string mySerial)
        {
            MD5 md5Hasher = GenerateMD5();

            // Convert the input string to a byte array and compute the hash.
            Byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(mySerial));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so 16 bytes of MD5 become 32
                // characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Verify a hash against a string.
        /// </summary>
        /// <param name="input">String to be hashed</param>
        /// <param name="hash">Hash data for calculate</param>
        /// <returns>True or False if exist</returns>
        public static bool VerifyMd5Hash(string input, string hash)
        {
            // Hash the input.
            string hashOfInput = GetMd5Hash(input);

            // Create a StringComparer an compare the hashes.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            if (0 == comparer.Compare(hashOfInput, hash))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
