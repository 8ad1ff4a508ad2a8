/*
 * Exposes native device functions to managed code as one static class of P/Invoke declarations. It
 * covers keypad, printer, card-reader, contactless-card, serial-port and card-command calls from
 * BTAPPDLL.dll, a barcode imaging library, a biometric library, and kernel, file, page and power
 * calls from the platform's coredll.dll. Alongside the imports it holds flag, command and status
 * values, and structs laid out to match the native data they exchange. GetDllVariable is the only
 * method with a body: it resolves the addresses of data exported by BTAPPDLL.dll into static
 * IntPtr fields, which stay zero until it runs. Every field of the class is static, so all callers
 * share one copy.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace DalviTix
{
    /// <summary>
    /// Has no instance state, so members are used as BTAPI.Name. Most value fields are public
    /// static but neither const nor readonly, so any code can reassign them at run time. They also
    /// can't appear in switch case labels or attribute arguments.
    /// </summary>
    class BTAPI
    {
        /// <summary>
        /// External APIs
        /// </summary>
        #region API; External

        // Key
        [DllImport("BTAPPDLL.dll")]
        public static extern char KEYSCAN();

        [DllImport("BTAPPDLL.dll")]
        public static extern void AddKeyToBuf(byte keyD);

        // Printer
        public static int PRT_NORMAL = 0;
        /// <summary>
        /// Each printer flag is a separate bit from 1 to 128, so flags can be ORed into an iFlag
        /// argument without colliding. For example, PRT_XPOS | PRT_ALC gives 2 + 64 = 66.
        /// PRT_NORMAL is 0, so ORing it in changes nothing.
        /// </summary>
        public static int PRT_DOUBLE = 1;
        public static int PRT_XPOS = 2;
        public static int PRT_YPOS = 4;
        public static int PRT_XOFF = 8;
        public static int PRT_YOFF = 16;
        public static int PRT_DOTS = 32;
        public static int PRT_ALC = 64;
        public static int PRT_ALR = 128;

        /// <summary>
        /// PRINTER_ENABLE reports an int result while PRINTER_DISABLE returns nothing, so only the
        /// enable step can report an outcome to managed code.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int PRINTER_ENABLE();

        [DllImport("BTAPPDLL.dll")]
        public static extern void PRINTER_DISABLE();

        /// <summary>
        /// The text goes over as a raw byte array, so the caller picks the encoding, for instance
        /// with Encoding.ASCII.GetBytes. Native code receives only a pointer to the pinned array
        /// and no length, so any end marker it needs must be in the bytes themselves.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int Pprtstr(int x, int y, int iFlag, byte[] pStr);

        [DllImport("BTAPPDLL.dll")]
        public static extern int PimageA(int x, int y, int iFlag, byte[] pImgBuf);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Pimage(byte[] pImgBuf);

        /// <summary>
        /// Both buffers pass as byte arrays with separate size arguments, and the sizes must not
        /// exceed the array lengths, because native code sees only pointers. lpBytesReturned is by
        /// reference so the callee can write back a count.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern bool PrinterIoControl(int dwIoControlCode,
                            byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer,
                            int nOutBufferSize, ref int lpBytesReturned);

        [DllImport("BTAPPDLL.dll")]
        public static extern int PrtSelectFont(int iIndex);

        /// <summary>
        /// Returns a native handle that GDI_PRINTER_DISABLE takes back as hDC. StartPage and
        /// EndPage below take the same kind of handle, so any page bracket has to sit between the
        /// enable and disable calls.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern IntPtr GDI_PRINTER_ENABLE(int iSetupDlg);

        [DllImport("BTAPPDLL.dll")]
        public static extern void GDI_PRINTER_DISABLE(IntPtr hDC);

        // Card Reader
        public static int TRACK1_VALID = 1;
        /// <summary>
        /// The track values are bits 1, 2 and 4, so all three tracks together make 7. A single
        /// track is tested with &amp;, for example 5 &amp; TRACK2_VALID is 0.
        /// </summary>
        public static int TRACK2_VALID = 2;
        public static int TRACK3_VALID = 4;

        [DllImport("BTAPPDLL.dll")]
        public static extern int CARD_ENABLE();

        [DllImport("BTAPPDLL.dll")]
        public static extern void CARD_DISABLE();

        [DllImport("BTAPPDLL.dll")]
        public static extern int CARD_READ();

        [DllImport("BTAPPDLL.dll")]
        public static extern void TRACK_SETUP(int iValue);

        /// <summary>
        /// These hold addresses of variables exported by BTAPPDLL.dll, not their values. They are
        /// IntPtr.Zero until GetDllVariable runs, and callers read or write through them with
        /// Marshal methods such as Marshal.ReadInt32.
        /// </summary>
        public static IntPtr iValidTrack;
        public static IntPtr CARDRDB;
        public static IntPtr CARDRDB1;
        public static IntPtr CARDRDB2;
        public static IntPtr CARDRDB3;
        public static IntPtr uc24DESFireSessionKey;

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string lpszLib);

        /// <summary>
        /// Fills the six address fields above by loading BTAPPDLL.dll and looking up each exported
        /// name. It returns nothing, so success is seen only by checking the fields against
        /// IntPtr.Zero afterwards. Calling it again repeats the lookups and overwrites the fields.
        /// </summary>
        public static void GetDllVariable()
        {
            // LoadLibrary returns IntPtr.Zero on failure. In that case the block is skipped and
            // every address field keeps its previous value, which is zero on first use.
            IntPtr hModule = LoadLibrary("BTAPPDLL.dll");
            if (hModule != IntPtr.Zero)
            {
                // GetProcAddress returns null for a name the module does not export, so each field
                // can be zero independently of the others.
                iValidTrack = GetProcAddress(hModule, "iValidTrack");
                CARDRDB = GetProcAddress(hModule, "CARDRDB");
                CARDRDB1 = GetProcAddress(hModule, "CARDRDB1");
                CARDRDB2 = GetProcAddress(hModule, "CARDRDB2");
                CARDRDB3 = GetProcAddress(hModule, "CARDRDB3");
                uc24DESFireSessionKey = GetProcAddress(hModule, "uc24DESFireSessionKey");
            }
        }

        /// <summary>
        /// CreateFile signals failure with INVALID_HANDLE_VALUE, which is new IntPtr(-1), not
        /// IntPtr.Zero. SetLastError lets Marshal.GetLastWin32Error report the reason.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr SecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// Buffers and the byte count are raw IntPtr values. Callers therefore allocate unmanaged
        /// memory themselves, for example with Marshal.AllocHGlobal, and copy data in and out
        /// around the call.
        /// </summary>
        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, IntPtr lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hDevice);

        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern bool WriteFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToWrite, IntPtr lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern bool ReadFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToRead, IntPtr lpNumberOfBytesRead, IntPtr lpOverlapped);


        /// <summary>
        /// In standard GDI, StartPage and EndPage bracket drawing of one page on a device context
        /// and return a value above zero on success.
        /// </summary>
        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern int StartPage(IntPtr hDC);

        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern int EndPage(IntPtr hDC);

        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern int GetLastError();

        /// <summary>
        /// These are the standard Win32 CreateFile values, and read/write access is GENERIC_READ |
        /// GENERIC_WRITE = 0xC0000000. FILE_FLAG_OVERLAPPED has the same bit as GENERIC_WRITE but
        /// belongs in dwFlagsAndAttributes, not dwDesiredAccess.
        /// </summary>
        public static UInt32 GENERIC_READ = 0x80000000;
        public static UInt32 GENERIC_WRITE = 0x40000000;
        public static UInt32 FILE_ATTRIBUTE_NORMAL = 0x00000080;
        public static UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;
        public static UInt32 OPEN_EXISTING = 3;


        // RF Card
        public static int MI_OK = 0;
        /// <summary>
        /// These statuses share the int return type of the Mf500 imports below: success is 0 and
        /// both listed errors are negative.
        /// </summary>
        public static int MI_NOTAGERR = (-1);
        public static int MI_HARDWARE_ERR = (-128);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PcdConfig();

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500ActiveAntennaSlaveConfig();

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500ActiveAntennaMasterConfig();

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PcdSetDefaultAttrib();

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PcdSetAttrib(byte DSI, byte DRI);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PcdGetAttrib(byte[] FSCImax, byte[] FSDImax, byte[] DSsupp, byte[] DRsupp, byte[] DREQDS);

        /// <summary>
        /// Output arguments such as atq are byte arrays the caller allocates before the call. The
        /// array is pinned and passed as a pointer, so native code writes into it directly but
        /// cannot know its length; it must already be long enough for the reply.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccRequest(byte req_code, byte[] atq);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccCommonRequest(byte req_code, byte[] atq);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccAnticoll(byte bcnt, byte[] snr);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccCascAnticoll(byte select_code, byte bcnt, byte[] snr);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccSelect(byte[] snr, byte[] sak);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccCascSelect(byte select_code, byte[] snr, byte[] sak);

        /// <summary>
        /// ActivateIdle takes uid_len as a byte array so the callee can write the UID length back.
        /// ActivateWakeup takes uid_len as a plain byte, an input the caller supplies.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccActivateIdle(byte br, byte[] atq, byte[] sak, byte[] uid, byte[] uid_len);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccActivateWakeup(byte br, byte[] atq, byte[] sak, byte[] uid, byte uid_len);

        //MIFARE-standard
        public static int PICC_AUTHENT1A = 0x60;

        /// <summary>
        /// auth_mode is a byte while PICC_AUTHENT1A is declared as int, so it needs a cast:
        /// (byte)PICC_AUTHENT1A.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccAuth(byte auth_mode, byte key_sector, byte block);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccAuthE2(byte auth_mode, byte[] snr, byte key_sector, byte block);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500HostCodeKey(byte[] uncoded, byte[] coded);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PcdLoadKeyE2(byte key_type, byte sector, byte[] uncoded_keys);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccAuthKey(byte auth_mode, byte[] snr, byte[] keys, byte sector);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccRead(byte addr, byte[] data);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccCommonRead(byte cmd, byte addr, byte datalen, byte[] data);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccWrite(byte addr, byte[] data);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccWrite4(byte addr, byte[] data);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccCommonWrite(byte cmd, byte addr, byte datalen, byte[] data);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccValue(byte dd_mode, byte addr, byte[] value, byte trans_addr);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccValueDebit(byte dd_mode, byte addr, byte[] value);

        /// <summary>
        /// The caller gives the send length as a ushort and reads the received count back through
        /// rec_bytelen after the call. rec_data must already be large enough for the reply.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccExchangeBlock(byte[] send_data, ushort send_bytelen, byte[] rec_data, ref int rec_bytelen, byte append_crc, uint timeout);

        [DllImport("BTAPPDLL.dll")]
        public static extern int Mf500PiccHalt();

        [DllImport("BTAPPDLL.dll")]
        public static extern int CONTACTLESS_CARD_ENABLE();

        [DllImport("BTAPPDLL.dll")]
        public static extern void CONTACTLESS_CARD_DISABLE();

        [DllImport("BTAPPDLL.dll")]
        public static extern void SET_BUFFER_SIZE_8K();


        // RS232 Port
        public static int COM_PORT0 = 0;
        public static int COM_PORT1 = 1;
        public static int COM_PORT2 = 2;
        public static int COM_PORT3 = 3;

        /// <summary>
        /// The values are the codes 5, 6 and 7, not the rates in the names, so pass the constant
        /// itself wherever one of these is meant.
        /// </summary>
        public static int BPS38400 = 5;
        public static int BPS57600 = 6;
        public static int BPS115200 = 7;

        public static int DISABLE = 0;
        public static int ENABLE = 1;

        [DllImport("BTAPPDLL.dll")]
        public static extern void RS232_SETUP(int CHANNEL, int BAUD, int PARITY, int STOPBIT);

        [DllImport("BTAPPDLL.dll")]
        public static extern void RS232_INIT(int CHANNEL);

        [DllImport("BTAPPDLL.dll")]
        public static extern int RS232_ENABLE(int CHANNEL, int iENABLE, int iRXTX);

        /// <summary>
        /// In both WrCom and RdComBuf the size argument must not exceed the array length, because
        /// only a pointer to the array reaches native code.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern void WrCom(int CHANNEL, byte[] stream, int size);

        [DllImport("BTAPPDLL.dll")]
        public static extern int RdCom(int CHANNEL);

        [DllImport("BTAPPDLL.dll")]
        public static extern int RdComBuf(int CHANNEL, byte[] stream, int size);

        // DESFire
        public static uint DESFIRE_MF_AID = 0x00;
        public static uint MF3ICD40 = 0x40;
        public static uint MF3ICD21 = 0x21;
        public static uint MF3ICD41 = 0x21;
        public static uint MF3ICD81 = 0x21;
        public static uint OK_TONE = 1;
        public static uint ERROR_TONE = 3;

        // Native Commands
        public static uint AUTHENTICATE = 0x0A;
        /// <summary>
        /// Command codes are uint, while imports such as Mf500PiccCommonRead take a byte cmd, so
        /// each needs an explicit cast. For example, (byte)READ_DATA is 0xBD.
        /// </summary>
        public static uint AUTHENTICATE_ISO = 0x1A;
        public static uint AUTHENTICATE_AES = 0xAA;
        public static uint DESFIRE_CREDIT = 0x0C;
        public static uint LIMITED_CREDIT = 0x1C;
        public static uint WRITE_RECORD = 0x3B;
        public static uint WRITE_DATA = 0x3D;
        public static uint GET_KEY_SETTINGS = 0x45;
        public static uint CHANGE_KEY_SETTINGS = 0x54;
        public static uint SELECT_APPLICATION = 0x5A;
        public static uint CHANGE_FILE_SETTINGS = 0x5F;
        public static uint GET_VERSION = 0x60;
        public static uint GET_KEY_VERSION = 0x64;
        public static uint GET_APPLICATION_IDS = 0x6A;
        public static uint GET_VALUE = 0x6C;
        public static uint GET_FILE_IDS = 0x6F;
        public static uint ABORT_TRANSACTION = 0xA7;
        public static uint READ_RECORDS = 0xBB;
        public static uint READ_DATA = 0xBD;
        public static uint CREATE_CYCLIC_RECORD_FILE = 0xC0;
        public static uint CREATE_LINEAR_RECORD_FILE = 0xC1;
        public static uint CHANGE_KEY = 0xC4;
        public static uint COMMIT_TRANSACTION = 0xC7;
        public static uint CREATE_APPLICATION = 0xCA;
        public static uint CREATE_BACKUP_DATA_FILE = 0xCB;
        public static uint CREATE_VALUE_FILE = 0xCC;
        public static uint CREATE_STD_DATA_FILE = 0xCD;
        public static uint DELETE_APPLICATION = 0xDA;
        public static uint DESFIRE_DEBIT = 0xDC;
        public static uint DELETE_FILE = 0xDF;
        public static uint CLEAR_RECORD_FILE = 0xEB;
        public static uint GET_FILE_SETTINGS = 0xF5;
        public static uint FORMAT_PICC = 0xFC;

        // Product Specific Commands
        public static uint GET_CARDS_UID = 0x51;
        public static uint SET_CARD_CONFIGURATION = 0x5C;
        public static uint UPDATE_LAST_RECORD = 0x0B;
        public static uint GET_FREE_MEMORY = 0x6E;
        public static uint GET_DF_NAMES = 0x6D;
        public static uint GET_ISO_FID = 0x61;

        // Status Codes
        public static uint OPERATION_OK = 0x00;
        /// <summary>
        /// Status codes are single bytes, and several reuse command values. NO_CHANGES and
        /// DESFIRE_CREDIT are both 0x0C, ILLEGAL_COMMAND_CODE and LIMITED_CREDIT are 0x1C,
        /// CARD_INTEGRITY_ERROR and CREATE_LINEAR_RECORD_FILE are 0xC1, and COMMAND_ABORTED and
        /// CREATE_APPLICATION are 0xCA. A byte can therefore only be named once it is known whether
        /// it was sent or received.
        /// </summary>
        public static uint NO_CHANGES = 0x0C;
        public static uint OUT_OF_EEPROM_ERROR = 0x0E;
        public static uint ILLEGAL_COMMAND_CODE = 0x1C;
        public static uint INTEGRITY_ERROR = 0x1E;
        public static uint NO_SUCH_KEY = 0x40;
        public static uint LENGTH_ERROR = 0x7E;
        public static uint PERMISSION_DENIED = 0x9D;
        public static uint PARAMETER_ERROR = 0x9E;
        public static uint APPLICATION_NOT_FOUND = 0xA0;
        public static uint APPL_INTEGRITY_ERROR = 0xA1;
        public static uint AUTHENTICATION_CORRECT = 0xAC;
        public static uint AUTHENTICATION_ERROR = 0xAE;
        public static uint ADDITIONAL_FRAME = 0xAF;
        public static uint BOUNDARY_ERROR = 0xBE;
        public static uint CARD_INTEGRITY_ERROR = 0xC1;
        public static uint COMMAND_ABORTED = 0xCA;
        public static uint CARD_DISABLED_ERROR = 0xCD;
        public static uint COUNT_ERROR = 0xCE;
        public static uint DUPLICATE_ERROR = 0xDE;
        public static uint EEPROM_ERROR = 0xEE;
        public static uint FILE_NOT_FOUND = 0xF0;
        public static uint FILE_INTEGRITY_ERROR = 0xF1;

        // File Settings Flags
        public static uint COMM_MODE_CRYPTO_FLAG = 0x01;
        /// <summary>
        /// The modes are built from the two flag bits: MACED is 0x01, PLAIN2 is 0x02 and ENCIPHERED
        /// is 0x01 | 0x02 = 0x03. Static fields initialise in textual order, so the flags must stay
        /// above these lines or the modes would read zeros.
        /// </summary>
        public static uint COMM_MODE_ENCIPHERED_FLAG = 0x02;
        public static uint COMM_MODE_PLAIN = (0x00);
        public static uint COMM_MODE_MACED = (COMM_MODE_CRYPTO_FLAG);
        public static uint COMM_MODE_PLAIN2 = (COMM_MODE_ENCIPHERED_FLAG);
        public static uint COMM_MODE_ENCIPHERED = (COMM_MODE_CRYPTO_FLAG|COMM_MODE_ENCIPHERED_FLAG);
        /// <summary>
        /// Key settings are separate bits that combine with |, and all four together give 0x0F.
        /// </summary>
        public static uint KEY_SETTING_MK_CHANGEABLE = 0x01;
        public static uint KEY_SETTING_DIRACC_FREE = 0x02;
        public static uint KEY_SETTING_CREDEL_FREE = 0x04;
        public static uint KEY_SETTING_CFG_CHANGEABLE = 0x08;
        /// <summary>
        /// File types are the consecutive values 0 to 4, not bits, so they are compared with ==
        /// rather than masked.
        /// </summary>
        public static uint STANDARD_DATA_FILE = 0x00;
        public static uint BACKUP_DATA_FILE = 0x01;
        public static uint VALUE_FILE = 0x02;
        public static uint LINEAR_RECORD_FILE = 0x03;
        public static uint CYCLIC_RECORD_FILE = 0x04;

        /// <summary>
        /// Additional ISO Statuses
        /// </summary>
        public static uint WRONG_LENGTH_LE = 0x6C00;
        /// <summary>
        /// Unlike the one-byte statuses above, these statuses are two-byte values held in a uint.
        /// </summary>
        public static uint INVALID_INSTRUCTION_CODE = 0x6D00;
        public static uint CLASS_NOT_SUPPORTED = 0x6E00;
        public static uint NO_PRECISE_DIAGNOSIS = 0x6F00;
        public static uint FINAL_CHAINED_CMD_EXPECTED = 0x6883;
        public static uint WRONG_LENGTH = 0x6700;
        public static uint INCORRECT_PARAMS = 0x6A86;
        public static uint EXECUTION_ERROR = 0x6400;
        public static uint REFERENCED_DATA_INVALID = 0x6984;
        public static uint MEMORY_FAILURE = 0x6581;
        public static uint CONDITIONS_OF_USE_NOT_SATISIFIED = 0x6985;
        public static uint INCORRECT_DATA_PARAMS = 0x6A80;
        public static uint KEY_VERSION_NOT_FOUND = 0x6A82;
        public static uint COMMAND_NOT_ALLOWED = 0x6986;
        public static uint SECURITY_STATUS_NOT_SATISFIED = 0x6982;
        /// <summary>
        /// The values 12, 8 and 4 equal the shift counts that right-align the matching masks below,
        /// used as &gt;&gt; (int)GET_READ_ONLY. For example, with rights 0x1234, (rights &amp;
        /// READ_ONLY_MASK) &gt;&gt; 12 gives 1.
        /// </summary>
        public static uint GET_READ_ONLY = 0x0C;
        public static uint GET_WRITE_ONLY = 0x08;
        public static uint GET_READ_WRITE = 0x04;

        // File Access Rights
        public static uint READ_ONLY_MASK = 0xF000;
        /// <summary>
        /// The four masks split a 16-bit access-rights word into nibbles; for 0x1234 they isolate
        /// 0x1000, 0x0200, 0x0030 and 0x0004. GetFileSettings returns rights as an int and
        /// ChangeFileSettings takes a UInt16, so casts are needed when mixing either with these
        /// uint masks.
        /// </summary>
        public static uint WRITE_ONLY_MASK = 0x0F00;
        public static uint READ_WRITE_MASK = 0x00F0;
        public static uint CHANGE_ACCESS_RIGHTS_MASK = 0x000F;

        /// <summary>
        /// Card Master Key Setting Mask Values
        /// </summary>
        public static uint CARD_MASTERKEY_3DES = 0x00;
        /// <summary>
        /// The last two values, 0x40 and 0x80, equal CRM_3K3DES and CRM_AES below.
        /// </summary>
        public static uint CARD_MASTERKEY_3K3DES = 0x40;
        public static uint CARD_MASTERKEY_AES = 0x80;

        /// <summary>
        /// Specific Errors
        /// </summary>
        public static uint DFCARDOBJ_ERROR = 0x0200;
        /// <summary>
        /// Computed from DFCARDOBJ_ERROR as 0x0200 + 0x0001 = 0x0201. Like the comm modes, it
        /// depends on the base field being declared above it.
        /// </summary>
        public static uint DFCARDOBJ_LENGTH_ERROR = DFCARDOBJ_ERROR + 0x0001;

        // File Setting Data Lengths
        public static uint FILE_SETTINGS_COMMON_LENGTH = 0x04;
        /// <summary>
        /// These lengths count packed bytes: VALUE_FILE_SETTINGS_LENGTH is 13 = 4 + 4 + 4 + 1, the
        /// fields of VALUE_FILE_SETTINGS with no padding. The managed structs are padded, so
        /// Marshal.SizeOf gives 4, 16 and 12 for the data, value and record settings, and these
        /// lengths can't stand in for those sizes.
        /// </summary>
        public static uint DATA_FILE_SETTINGS_LENGTH = 0x03;
        public static uint VALUE_FILE_SETTINGS_LENGTH = 0x0D;
        public static uint RECORD_FILE_SETTINGS_LENGTH = 0x09;
        public static uint APPLICATION_ID_SIZE = 0x03;
        public static uint MAX_INFO_FRAME_SIZE = 0x3C;
        public static uint ISO_HEADER_SIZE = 0x05;
        /// <summary>
        /// INVALID_AUTHENTICATION has the same value, 0xFF, as CRM_NOT_AVAILABLE, and
        /// GENERAL_API_ERROR is the 16-bit all-ones value.
        /// </summary>
        public static uint INVALID_AUTHENTICATION = 0xFF;
        public static uint GENERAL_API_ERROR = 0xFFFF;

        /// <summary>
        /// CRC Methods
        /// </summary>
        public static uint CRC_A = 1;
        /// <summary>
        /// CalcCRC16 takes its CRC type as an int, so these uint values need (int)CRC_A or
        /// (int)CRC_B.
        /// </summary>
        public static uint CRC_B = 2;
        public static uint DES_BLOCK_SIZE = 8;
        public static uint AES_BLOCK_SIZE = 16;

        // Cryptomethods
        public static uint CRM_3DES_DF4 = 0x00;
        /// <summary>
        /// All these values fit the byte ucCryptoMethod parameters of DF8Encrypt, DF8Decrypt,
        /// Authenticate and AuthenticateISO after a (byte) cast.
        /// </summary>
        public static uint CRM_3DES_ISO = 0x01;
        public static uint CRM_3K3DES = 0x40;
        public static uint CRM_AES = 0x80;
        public static uint CRM_NOT_AVAILABLE = 0xFF;

        /// <summary>
        /// The setters return nothing and the matching getters take no arguments, so the PCB, FSDI
        /// and CID values live inside the native library and persist between calls until set again.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern void SetDESFirePCB(byte newPCB);

        [DllImport("BTAPPDLL.dll")]
        public static extern void SetDESFireFSDI(byte newFSDI);

        [DllImport("BTAPPDLL.dll")]
        public static extern void SetDESFireCID(byte newCID);

        [DllImport("BTAPPDLL.dll")]
        public static extern byte GetDESFirePCB();

        [DllImport("BTAPPDLL.dll")]
        public static extern byte GetDESFireFSDI();

        [DllImport("BTAPPDLL.dll")]
        public static extern byte GetDESFireCID();

        /// <summary>
        /// The DF name goes in as a byte array with its length in a separate byte, so at most 255
        /// name bytes can be described. The application ID travels in an int.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int CreateApplication(int iNewApplicationID, byte ucKeySettings1, byte ucKeySettings2,
                                                   UInt16 usISO_Fid, byte[] puc7816DF_Name, byte uc7816DF_Name_Size);

        [DllImport("BTAPPDLL.dll")]
        public static extern int DeleteApplication(int iApplicationID);

        /// <summary>
        /// piApplicationIDs must hold at least ucMaxApplicationIDs ints before the call. The number
        /// found comes back through pucNApplicationIDs, and only that many leading entries are
        /// filled.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int GetApplicationIDs(byte ucMaxApplicationIDs, int[] piApplicationIDs, ref byte pucNApplicationIDs);

        /// <summary>
        /// Without a StructLayout attribute C# uses sequential layout: iAID at 0, usIsoFileID at 4,
        /// the 16-byte fixed name at 6 and ucDfNameLength at 22, padded to 24 bytes for the int.
        /// The fixed buffer makes the struct unsafe, so the project must allow unsafe code.
        /// </summary>
        public unsafe struct DF_NAME
        {
            public int iAID;
            public UInt16 usIsoFileID;
            public fixed byte uc16DfName[16];
            public byte ucDfNameLength;
        };

        /// <summary>
        /// Results are written to unmanaged memory at pstDfNames. The caller allocates ucMaxDFNames
        /// times Marshal.SizeOf(typeof(DF_NAME)) bytes, then reads each entry with
        /// Marshal.PtrToStructure at that stride, up to the count returned in pucNumOfDFNames.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int GetDFNames(byte ucMaxDFNames, IntPtr pstDfNames, ref byte pucNumOfDFNames);

        [DllImport("BTAPPDLL.dll")]
        public static extern int SelectApplication(int iApplicationID);

        [DllImport("BTAPPDLL.dll")]
        public static extern int FormatPICC();

        /// <summary>
        /// Version Info
        /// </summary>
        public unsafe struct VERSION_INFO
        {
            /// <summary>
            /// Every field is a byte, so there is no padding: 14 single bytes, 7 UID bytes, 5 batch
            /// bytes and 2 more make the 28 bytes to allocate for GetVersion's pointer.
            /// </summary>
            public byte ucHwVendorID;
            public byte ucHwType;
            public byte ucHwSubType;
            public byte ucHwMajorVersion;
            public byte ucHwMinorVersion;
            public byte ucHwStorageSize;
            public byte ucHwProtocol;
            public byte ucSwVendorID;
            public byte ucSwType;
            public byte ucSwSubType;
            public byte ucSwMajorVersion;
            public byte ucSwMinorVersion;
            public byte ucSwStorageSize;
            public byte ucSwProtocol;
            public fixed byte uc7Uid[7];
            public fixed byte uc5BatchNo[5];
            public byte ucProductionCW;
            public byte ucProductionYear;
        };

        /// <summary>
        /// Function Declarations
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int GetVersion(IntPtr pstVersionInfo);

        [DllImport("BTAPPDLL.dll")]
        public static extern int GetFreeMemory(ref int piFreeMem);

        [DllImport("BTAPPDLL.dll")]
        public static extern int GetCardUID(byte[] ucUID);

        [DllImport("BTAPPDLL.dll")]
        public static extern int GetKeyVersion(byte ucKeyNumber, ref byte pucKeyVersion);

        [DllImport("BTAPPDLL.dll")]
        public static extern int GetKeySettings(ref byte pucKeySettings, ref byte pucNKeys);

        [DllImport("BTAPPDLL.dll")]
        public static extern int ChangeKeySettings(byte ucNewKeySettings);

        [DllImport("BTAPPDLL.dll")]
        public static extern int ChangeKey(byte ucKeyNumber, byte ucKeyVersion, byte[] pucNewKey, byte[] pucPrevKey);

        /// <summary>
        /// Same pattern as GetApplicationIDs: the buffer holds at least ucMaxFileIDs bytes and the
        /// found count returns by reference.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int GetFileIDs(byte ucMaxFileIDs, byte[] pucFileIDBuffer, ref byte pucNFileIDsFound);

        [DllImport("BTAPPDLL.dll")]
        public static extern int GetISOFileIDs(byte ucMaxFileIDs);

        /// <summary>
        /// The type-specific settings are written to unmanaged memory at punAdditionalFileSettings.
        /// That block needs at least Marshal.SizeOf(typeof(ADDITIONAL_FILE_SETTINGS)) bytes, which
        /// is 16, and is read back with PtrToStructure.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int GetFileSettings(byte ucFileID, ref byte pucFileType, ref byte pucCommMode, 
                                                 ref int pusAccessRights, IntPtr punAdditionalFileSettings);

        public struct DATA_FILE_SETTINGS
        {
            public int iFileSize;
        };

        public struct VALUE_FILE_SETTINGS
        {
            /// <summary>
            /// The three ints sit at offsets 0, 4 and 8 and the byte at 12, and the struct pads to
            /// 16 bytes.
            /// </summary>
            public int iLowerLimit;
            public int iUpperLimit;
            public int iLimitedCredit;
            public byte ucLimitedCreditEnabled;
        };

        public struct RECORD_FILE_SETTINGS
        {
            public int iRecordSize;
            public int iMaxNRecords;
            public int iCurrNRecords;
        };

        /// <summary>
        /// All three settings structs start at offset 0, so they overlay the same bytes and the
        /// union's size is its largest member, 16 bytes. Writing one view changes the others; for
        /// example, iFileSize, iLowerLimit and iRecordSize are the same four bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct ADDITIONAL_FILE_SETTINGS
        {
            [FieldOffset(0)]
            public DATA_FILE_SETTINGS stDataFileSettings;

            [FieldOffset(0)]
            public VALUE_FILE_SETTINGS stValueFileSettings;

            [FieldOffset(0)]
            public RECORD_FILE_SETTINGS stRecordFileSettings;
        };

        /// <summary>
        /// Access rights go in as a UInt16, so a rights value held in an int or uint needs a cast,
        /// which drops any bits above 0xFFFF.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int ChangeFileSettings(byte ucFileID, byte ucNewCommMode, UInt16 usNewAccessRights);

        [DllImport("BTAPPDLL.dll")]
        public static extern int CreateStdDataFile(byte ucFileID, byte ucCommMode, UInt16 usAccessRights, int iFileSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern int CreateStdDataISOFile(byte ucFileID, UInt16 usISOFileID, byte ucCommMode, 
                                                      UInt16 usAccessRights, int iFileSize);

        /// <summary>
        /// pucDataBuffer must hold at least iNBytesToWrite bytes. WriteDataWithCommMode adds a comm
        /// mode byte, which a COMM_MODE_ value fills after a cast.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int WriteData(byte ucFileID, int iFromOffset, int iNBytesToWrite, byte[] pucDataBuffer);

        [DllImport("BTAPPDLL.dll")]
        public static extern int WriteDataWithCommMode(byte ucFileID, byte ucCommMode, int iFromOffset, 
                                                       int iNBytesToWrite, byte[] pucDataBuffer);

        /// <summary>
        /// Both calls take no arguments and return nothing, so they act only on state kept in the
        /// native library.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern void ResetInitVector();

        [DllImport("BTAPPDLL.dll")]
        public static extern void ResetAuthenticationStatus();

        /// <summary>
        /// The register argument is an address, not a value: the UIntPtr must point at memory the
        /// routine can update, such as a pinned variable. CRC32 and DoCmacPadding take their
        /// register or count the same way.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern ushort CRC16(byte ucInput, UIntPtr pusReg);

        [DllImport("BTAPPDLL.dll")]
        public static extern void CalcCRC16(int CRCType, byte[] pucIn, int iLength, byte[] pucOut);

        [DllImport("BTAPPDLL.dll")]
        public static extern void CalcCRC32(byte[] pucIn, int iLength, byte[] pucOut);

        [DllImport("BTAPPDLL.dll")]
        public static extern byte CalcCRC_16_32(byte[] pucData, int iNBytes, byte[] pucCrcResult);

        [DllImport("BTAPPDLL.dll")]
        public static extern void CRC32(byte ucInput, UIntPtr pu32Reg);

        /// <summary>
        /// DF8CalcMac writes the MAC into the caller's pucMac array. DF8CheckMac takes the same
        /// three arguments but returns a byte result instead.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern void DF8CalcMac(byte[] pucMacedText, int iNumOfBytes, byte[] pucMac);

        [DllImport("BTAPPDLL.dll")]
        public static extern byte GenerateCMAC_SubKeys();

        [DllImport("BTAPPDLL.dll")]
        public static extern void DoCmacPadding(byte[] pucIntermediateBuffer, UIntPtr piBytesInBuffer);

        [DllImport("BTAPPDLL.dll")]
        public static extern void CalculateCMAC(byte qMoveCardStatus);

        [DllImport("BTAPPDLL.dll")]
        public static extern byte DF8CheckMac(byte[] pucMacedText, int iNumOfBytes, byte[] pucMac);

        /// <summary>
        /// Every cipher routine here takes a key, cipher and plain buffer plus one iTextSize, so
        /// both text buffers must hold at least iTextSize bytes. DF8Encrypt returns a byte while
        /// DF8Decrypt returns nothing.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern byte DF8Encrypt(byte ucCryptoMethod, byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void DF8Decrypt(byte ucCryptoMethod, byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void Des_CBC_Send_Decrypt(byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void Des_ISO_Encrypt(byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void Des_ISO_Decrypt(byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void Des_3KeyTriple_Encrypt(byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void Des_3KeyTriple_Decrypt(byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void Aes_Encrypt(byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        [DllImport("BTAPPDLL.dll")]
        public static extern void Aes_Decrypt(byte[] pucKey, byte[] pucCipherText, byte[] pucPlainText, int iTextSize);

        /// <summary>
        /// Authenticate and AuthenticateISO take a crypto method byte, whereas AuthenticateAES
        /// takes none.
        /// </summary>
        [DllImport("BTAPPDLL.dll")]
        public static extern int Authenticate(byte ucKeyNumber, byte[] pucAccessKey, byte ucCryptoMethod);

        [DllImport("BTAPPDLL.dll")]
        public static extern int AuthenticateISO(byte ucKeyNumber, byte[] pucAccessKey, byte ucCryptoMethod);

        [DllImport("BTAPPDLL.dll")]
        public static extern int AuthenticateAES(byte ucKeyNumber, byte[] pucAccessKey);

        /// <summary>
        /// This overload takes Int32 codes and sizes; the one at the end of the class takes uint. A
        /// uint argument such as IOCTL_HAL_GET_DEVICE_INFO picks the uint overload without a cast.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool KernelIoControl(Int32 dwIoControlCode, IntPtr lpInBuffer, Int32 nInBufferSize, IntPtr lpOutBuffer, Int32 nOutBufferSize, IntPtr lpBytesReturned);

        #endregion

        /// <summary>
        /// Barcode API
        /// </summary>
        #region API; barcode

        // Defines in oemdecodece.h
        public const int MAX_FEATUREVECT_LEN = 480;
        /// <summary>
        /// These are const, unlike the earlier fields, because MAX_FEATUREVECT_LEN feeds a
        /// MarshalAs SizeConst, and an attribute accepts only compile-time constants. Const values
        /// are copied into callers when they compile.
        /// </summary>
        public const int HIGH_LEVEL = 2;
        public const int MEDIUM_LEVEL = 1;
        public const int LOW_LEVEL = 0;
        public const int IZZIX_TCS1 = 16;
        public const int IZZIX_TCS2 = 17;
        public const int XMAX = 256;
        public const int YMAX = 360;
        /// <summary>
        /// FPAPIERR_OK is 1, not 0: here 0 is FPAPIERR_NO and failures are negative, whereas
        /// Result_t below uses 0 for success.
        /// </summary>
        public const int FPAPIERR_NO = 0;
        public const int FPAPIERR_OK = 1;
        // No error - conditions for retry
        public const int FPAPIERR_GENERAL_ERROR = -1;
        public const int FPAPIERR_CAN_NOT_OPEN_DEVICE = -2;
        public const int FPAPIERR_SECURITY = -20;
        //  No error - special conditions
        public const int FPAPIERR_MATCH_FAILED = -101;
        //  Error encountered
        public const int FPAPIERR_CAN_NOT_ALLOC_MEMORY = -201;
        public const int FPAPIERR_VECT_FAILED = -301;
        public const int FPAPIERR_INVALID_IMAGESIZE = -401;
        //  Kind of fatal error
        public const int FPAPIERR_FAKER_FINGERPRINT = -501;
        public const int FPAPIERR_LEFT_FINGERPRINT = -601;
        public const int FPAPIERR_RIGHT_FINGERPRINT = -602;
        public const int FPAPIERR_UP_FINGERPRINT = -603;
        public const int FPAPIERR_DOWN_FINGERPRINT = -604;
        public const int FPAPIERR_SMALL_FINGERPRINT = -605;
        //  Misc
        public const int FPAPIERR_TOO_WET = -701;
        public const int FPAPIERR_TOO_DRY = -702;

        /// <summary>
        /// Structure Declarations
        /// </summary>
        #region Structure Declarations

        // Minutia Vector Array
        [StructLayout(LayoutKind.Sequential)]
        public struct MINUTIAVECT
        {
            /// <summary>
            /// ByValArray with SizeConst makes Data an inline 480-byte block in the native struct.
            /// Data should be allocated as new byte[MAX_FEATUREVECT_LEN] before the struct is
            /// passed, since a shorter array can't fill the fixed block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FEATUREVECT_LEN)]
            public byte[] Data;
        };

        // Return values for oemAPI
        public enum Result_t
        {
            /// <summary>
            /// Explicit values keep the enum in step with native integer codes. RESULT_INITIALIZE
            /// is -1, below RESULT_SUCCESS and every listed error.
            /// </summary>
            RESULT_INITIALIZE = -1,
            RESULT_SUCCESS = 0,                 // API was successful
            RESULT_ERR_BADFILENAME = 1,         // A null file name was passed
            RESULT_ERR_BADPORT = 2,             // Attempted to connect to an invalid port
            RESULT_ERR_BADREGION = 3,           // An invalid ROI was passed to the parameters
            RESULT_ERR_DRIVER = 4,              // Engine internal error
            RESULT_ERR_ENGINEBUSY = 5,          // Command failed due to engine busy
            RESULT_ERR_FILE = 6,                // File access error
            RESULT_ERR_FILEINCOMPATIBLE = 7,    // Incompatible image file versions
            RESULT_ERR_FILEINVALID = 8,         // Invalid ROI
            RESULT_ERR_MEMORY = 9,              // Memory access error
            RESULT_ERR_NODECODE = 10,            // Image with failed decode
            RESULT_ERR_NODRIVER = 11,            // Application/Driver mismatch
            RESULT_ERR_NOIMAGE = 12,             // No image to be returned
            RESULT_ERR_NORESPONSE = 13,          // Device failed to respond
            RESULT_ERR_NOTCONNECTED = 14,        // No device connected
            RESULT_ERR_PARAMETER = 15,           // Param value out of bounds
            RESULT_ERR_UNSUPPORTED = 16,         // Unsupported function used
            RESULT_ERR_UPGRADE = 17,             // Hardware, firmware, and application versions not compatible
            RESULT_ERR_MENUDECODE = 18,          // Decode error in menu symbol
            RESULT_ERR_REFLASH = 19,             // Error was generated during flash
            RESULT_ERR_NOTRIGGER = 20,            // The trigger is disabled in aim mode  
            RESULT_ERR_BADSMARTIMAGE = 21,        // Passed SmartImage String was invalid
            RESULT_ERR_SMARTIMAGETOOLARGE = 22,   // Incoming SmartImage string does not fit
            RESULT_ERR_BUFFER_TOO_SMALL = 23,     // The output size is smaller than the actual image
            RESULT_ERR_TOO_MUCH_INTERPOLATION = 24, // too much skipping
            RESULT_ERR_EXCEPTION = 25               // exception in driver
        }

        // Setup types for standard and current functions
        public enum SetupType_t
        {
            SETUP_TYPE_DEFAULT,  //STANDARD
            SETUP_TYPE_CURRENT  //CURRENT
        }

        // Exposure modes, these are the types of exposure calculations implemented by the decoder
        public enum ExposureMode_t
        {
            /// <summary>
            /// Implicit numbering gives 0, 1 and 2, so inserting a member would shift the later
            /// values that reach oemSetExposureMode.
            /// </summary>
            EXP_MODE_FIXED,                 // Use miniAE with fixed exp and gain
            EXP_MODE_ONCHIP,
            EXP_MODE_HHP,
        }

        // File formats for the image
        public enum FileFormat_t
        {
            /// <summary>
            /// The explicit numbers skip 2, 4 and 5, so reordering members does not change what is
            /// passed as nFormat.
            /// </summary>
            FF_RAW_BINARY = 0,
            FF_RAW_GRAY = 1,          // Internal, not from oemGetImage()
            FF_TIFF_BINARY_COMP4 = 3,
            FF_BMP_GRAY = 6,
        }

        // Region that the image should be saved to
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            /// <summary>
            /// Four ints in sequential order, 16 bytes, passed by reference to oemImageStreamInit.
            /// </summary>
            public int left;
            public int top;
            public int right;
            public int bottom;
        };

        // Parameters for return image
        public struct ImageDesc_t
        {
            /// <summary>
            /// Layout is sequential by default. The bool Invert marshals as a 4-byte value by
            /// default, and format as an int.
            /// </summary>
            public int left;       // To save these values
            public int right;
            public int top;
            public int bottom;
            public int PixelSkip;  // Actual step size needed to achieve the dest buffer size (handled by the hardware only in some cases, by the driver in others)
            public bool Invert;
            public FileFormat_t format;   // If this is enable, then the actual image  grabbed from imager will be dwIMAGE_COLS*dwIMAGE_ROWS.  Meaning that the user passed "dest buffer size" is just a hint that is used to calculate skipping
        };

        // This structure contains the dimensions of the imager in rows and columns
        public struct ImagerProperties_t
        {
            /// <summary>
            /// Nine ints, 36 bytes. oemGetImagerProperties takes a raw IntPtr, so the caller moves
            /// this struct to and from unmanaged memory.
            /// </summary>
            public int dwSize;
            public int dwEngineID;
            public int dwImagerRows;
            public int dwImagerCols;
            public int dwBitsPerPixel;
            public int dwRotation;
            public int dwAimerXoffset;     // difference in imager mounting axis vs aimer axis
            public int dwAimerYoffset;     // difference in imager mounting axis vs aimer axis
            public int dwYDepth;    // 1D Y depth
        };

        // Understanding exposure
        public struct ExposureSettings_t
        {
            /// <summary>
            /// Fifteen ints, 60 bytes. The exposure get and set calls both take an IntPtr to this
            /// layout.
            /// </summary>
            public int Exposure;            // Around 0 - 10000 (use GetExposureSettings for actual value)
            public int MaxExposure;
            public int Gain;                // Around 0 - 200
            public int MaxGain;
            public int TargetWhite;         // exposure vs gain priority (less than 128 weights gain * 0.25, less than 64 doesn't allow exposure to go negative)
            public int TargetWhiteWindow;
            public int ImageMustConform;
            public int NumUpdates;
            public int FrameRate;
            public int SpecExclusion;       // this is percent of top bucket to ignore
            public int SpecSaturation;      // number of grey levels from max we consider saturated
            public int SpecLimit;           // number of sat levels to allow
            public int FixedExposure;       // exposure
            public int FixedGain;
            public int FixedFrameRate;
        };

        // Size in width ,height
        public struct SIZE
        {
            public int cx;
            public int cy;
        };

        /// <summary>
        /// Shared static copies of the settings structs. They start zeroed, and no code in this
        /// class writes them.
        /// </summary>
        public static ImageDesc_t m_imageDesc;
        public static ImagerProperties_t m_imgrProperties;
        public static ExposureSettings_t m_exposureSettings;
        public static SIZE m_imagerWindow;
        public static int m_nDecodeTimeout;

        #endregion

        /// <summary>
        /// Function Declarations
        /// </summary>
        #region Function Declarations

        // Top level connection routines
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemConnect();

        /// <summary>
        /// To fill an ImagerProperties_t, allocate Marshal.SizeOf(typeof(ImagerProperties_t)) bytes
        /// and pass that pointer. Then copy the result out with PtrToStructure and free the memory.
        /// </summary>
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemGetImagerProperties(IntPtr pImgProp);

        // These routines manipulate exposure
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemSetExposureMode(ExposureMode_t ExpMode);

        /// <summary>
        /// For a set, copy the struct into the buffer with StructureToPtr first. For a get, read it
        /// back from the buffer after the call.
        /// </summary>
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemSetExposureSettings(IntPtr pExpSettings);

        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemGetExposureSettings(IntPtr pExpsoureSettings);

        // These routines setup the basic device capabilities
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemSetDecodeMode(SetupType_t SetupType, int nMode);

        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemEnableSymbologyAll();
        
        // Decode routine
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemWaitForDecode(int dwTime, 
            char[] ptcMessage, 
            char[] ptcCodeID, 
            char[] ptcAimId, 
            char[] ptcSymModifier, 
            ref int pnLength, 
            IntPtr fpCallBack);

        // Image input functions - STREAMING MODE
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemImageStreamStart();

        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemImageStreamStop();

        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemImageStreamInit(int nSkip, ref RECT imgRect, bool bFlip);

        /// <summary>
        /// dwSize is by reference: the caller states the buffer size and reads back the size used,
        /// so pImageBuffer must be at least as large as the value passed in.
        /// </summary>
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemImageStreamRead(byte[] pImageBuffer, ref int dwSize);

        // Image input functions - COMMON TO STREAM AND TO SNAP SHOTS
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemGetLastImageSize(ref int wCols, ref int wRows, ref int dwSize);

        /// <summary>
        /// pdwSize works like dwSize in oemImageStreamRead. Here the region comes as four separate
        /// ints rather than a RECT, and fpProgress is a raw function pointer.
        /// </summary>
        [DllImport("oemdecodece.dll")]
        public static extern BTAPI.Result_t oemGetImage(byte[] pImageBuffer, ref int pdwSize, int nTop, int nLeft, int nRight, int nBottom, int nSkip, int nBits, FileFormat_t nFormat, int nWhiteValue, int nExposeAttempts, int nGap, bool Invert, IntPtr fpProgress);

        

        #endregion 

        #endregion
        
        /// <summary>
        /// BioMetric API
        /// </summary>
        #region API; BioMetric

        [DllImport("izzixARMCE60.dll")]
        public static extern int GetFinger(int SensorType, byte[] pRawImage, ref MINUTIAVECT pFeature);

        /// <summary>
        /// All four vectors pass by reference, so each Data array must already be 480 bytes long;
        /// pCollectVect is the one receiving the result.
        /// </summary>
        [DllImport("izzixARMCE60.dll")]
        public static extern int CollectFeature(ref MINUTIAVECT pFeatureVect1, ref MINUTIAVECT pFeatureVect2, ref MINUTIAVECT pFeatureVect3, ref MINUTIAVECT pCollectVect);

        [DllImport("izzixARMCE60.dll")]
        public static extern int MatchFingerOneToOne(ref MINUTIAVECT pFeatureVect1, ref MINUTIAVECT pFeatureVect2, int securitylevel);

        /// <summary>
        /// The database array holds non-blittable structs, so by default it is copied in only, and
        /// native changes to it are not copied back. nDataBaseSize should not exceed the array
        /// lengths.
        /// </summary>
        [DllImport("izzixARMCE60.dll")]
        public static extern int MatchFingerOneToN(ref MINUTIAVECT pFeatureVect, MINUTIAVECT[] pDataBaseVects, int nDataBaseSize, int securitylevel, int[] pDataBaseIDs, int[] pAlwaysNULL);

        [DllImport("izzixARMCE60.dll")]
        public static extern int DisplayImage(IntPtr hWnd, int x1, int y1, int x2, int y2, byte[] pImage, int nWidth, int nHeight);

        [DllImport("izzixARMCE60.dll")]
        public static extern int GetFingerAPIVersion(byte[] Version);

        #endregion

        /// <summary>
        /// Other APIs
        /// </summary>
        #region Other APIs

        // DevicePower
        // CEDEVICE_POWER_STATE
        public enum CEDEVICE_POWER_STATE : int
        {
            /// <summary>
            /// D0 through D4 match the platform's device power states. PwrDeviceMaximum is 5, one
            /// past D4, and PwrDeviceUnspecified is -1.
            /// </summary>
            PwrDeviceUnspecified = (-1),
            D0 = (0),
            D1 = (1),
            D2 = (2),
            D3 = (3),
            D4 = (4),
            PwrDeviceMaximum = (5)
        }

        /// <summary>
        /// Passed as dwDeviceFlags to GetDevicePower and SetDevicePower to mark pvDevice as a
        /// device name.
        /// </summary>
        public static int POWER_NAME = 1;

        // IOCTL
        public static uint IOCTL_HAL_GET_DEVICE_INFO = 0x01010004;
        public static uint SPI_GETSERIALNO = 298;
        public static uint SPI_GETHWINFO = 299;

        /// <summary>
        /// Char literals widen to int, so BC_OLDTYPE is 49 and BC_NEWTYPE is 50, the character
        /// codes of '1' and '2'.
        /// </summary>
        public static int BC_OLDTYPE = '1';
        public static int BC_NEWTYPE = '2';

        // EV-W1
        // defines from ndispwr.h
        public static uint IOCTL_NDIS_BIND_ADAPTER = 0x170032;
        /// <summary>
        /// These are uint to match the dwIoControlCode parameter of DeviceIoControl.
        /// </summary>
        public static uint IOCTL_NDIS_UNBIND_ADAPTER = 0x170036;
        public static uint IOCTL_NPW_SAVE_POWER_STATE = 0x120800;
        /// <summary>
        /// A stream device name ending in a colon, the form CreateFile accepts for a driver device.
        /// </summary>
        public static string NDISPWR_DEVICE_NAME = "NPW1:";

        /// <summary>
        /// Holds a pointer to the adapter name, not the string, so the caller allocates native
        /// string memory, for example with Marshal.StringToHGlobalUni. That memory must be kept
        /// until the control call returns and freed afterwards.
        /// </summary>
        public struct NDISPWR_SAVEPOWERSTATE
        {
            public IntPtr pwcAdapterName;
            public CEDEVICE_POWER_STATE CePowerState;
        };

        /// <summary>
        /// The current state comes back through the ref argument, separate from the int return
        /// value.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int GetDevicePower(string pvDevice, int dwDeviceFlags, ref CEDEVICE_POWER_STATE pDeviceState);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int SetDevicePower(string pvDevice, int dwDeviceFlags, CEDEVICE_POWER_STATE DeviceState);

        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern bool KernelIoControl(uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, IntPtr lpBytesReturned);

        #endregion
    }
}
