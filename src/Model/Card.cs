namespace DalviTix.Model
{
        using System;
        using System.Linq;
        using System.Text;


        public class Card
        {
            #region Atributos
            private String Query; //Objeto complejo que almacena un query dinamico a usar para el programa
            public String CardATR { get; set; } //Tipo:Texto Default: <vacío> Validacion: No El código ATR de la tarjeta
            public UInt32 CardIdentifier { get; set; } //Tipo: 32b Default: 0x91 0x10 0x13 0xA2 Validacion: 0x91 0x10 0x13 0xA2 Es el indentificador de tarjeta.
            public UInt16 AppProvider { get; set; } //Tipo: 16b Default: 0x41 0x58 Validacion: 0x41 0x58 Es el proveedor de la tarjeta 0x41 0x58 = RALVONO 
            public Byte DontCare1 { get; set; } //DataType: Byte, Default: 0x81 Validation:  (Depende de la version del ATR)
            public Byte DontCare2 { get; set; } //DataType: Byte, Default: 0x15 Validation:  (Depende de la version del ATR)
            public String IcIdentifierS { get; set; }
            /// <summary>
            /// Occupies offsets 8 to 23 of the 64-byte image. ReadData copies into this array, so
            /// it must hold 16 bytes.
            /// </summary>
            public Byte[] IcIdentifier = new Byte[16]; //Tipo: Byte[16] Default <Vacioo> Validacion: No Es el identificador del PSC  
            public Byte DontCare3 { get; set; } //DataType: Byte, Default: 0x00 Validation:  (Depende de la version del ATR). Antes se relacionaba con el ultimo bit del "PackMask"
            public Byte DontCare4 { get; set; } //DataType: Byte, Default: 0x04 Validation:  (Depende de la version del ATR). Antes se relacionaba con el ultimo bit del "PackMask"
            public Byte DontCare5 { get; set; } //DataType: Byte, Default: 0x00 Validation:  (Depende de la version del ATR). Antes se relacionaba con el ultimo bit del "PackMask"
            public Byte DataTotalSize { get; set; } //Tipo: 8b Default: 60 Validacion: 60  Es el tamaño total de la informacion
            public UInt16 AppClient { get; set; } //Tipo: 16b Validacion: (Depende de la version del ATR). Es el ID del cliente
            public UInt16 AppCorporate { get; set; } //Tipo: 16b Validacion: (Depende de la version del ATR). Es el ID de la corporacion
            public UInt16 SetupCounter { get; set; } //Tipo: 16b Default: 0x01 Validacion: 0x01 (Depende de la Versión del ATR)
            public UInt16 RechargeCounter { get; set; } //Tipo: 16b Default: 0x01 Validacion: 0x01 (Depende de la Versión del ATR)
            public Byte SRIdentifier { get; set; } //Tipo: 8b Default: 0x01 Validacion: 0x01 (Depende de la Versión del ATR)
            public UInt16 CurrentBalance { get; set; } //Tipo: 16b Default: 0x00 0x00 Validacion: (Depende de la Versión del ATR).
            public UInt32 TotalBalance { get; set; } //Tipo: 32b Default: 0x00 0x00 0x00 0x00 Validacion: (Depende de la Versión del ATR).
            public UInt16 ResidualBalance { get; set; } //Tipo: 16b Default: 0x00 0x00 Validacion: (Depende de la Versión del ATR).
            public Byte UserType { get; set; } //Tipo: 8b Default: 0x00 Validacion: (Depende de la Versión del ATR).
            public UInt16 ClientDeposit { get; set; } //Tipo: 16b Validacion: (Depende de la Versión del ATR).
            public UInt16 PersonalId { get; set; } //Tipo: 16b Default: 0x00 0x00 Validacion: (Depende de la Versión del ATR).
            public Byte PackTypeAt { get; set; } //Tipo: 8b Validacion: (Depende de la Versión del ATR).
            public Byte OperationModeAt { get; set; } //Tipo: 8b Default: 0x02 Validacion: (Depende de la Versión del ATR).
            public UInt16 MemorySchemaVersion { get; set; } //Tipo: 16b Default: 0x00 Validacion: 0x00 (Depende de la Versión del ATR)
            public UInt16 RoomId { get; set; } //Tipo: 16b Validacion: (Depende de la Versión del ATR)
            public UInt32 ExpirationDate { get; set; } //Tipo: 32b Validacion: (Depende de la Versión del ATR). Fectcha de expiración de la tarjeta
            public Byte PackMask { get; set; } //Tipo: 8b Validacion: (Depende de la Versión del ATR). Es un conjunto de mascaras que indican bits 
            public String _ATR = "A2131091"; //Tipo: Texto Validacion: Se compara siempre este ATR: "A2 13 10 91"
            /// <summary>
            /// Always 3 bytes. CalculatePSC and CalculateBlankPSC replace the array, and VerifyPSC
            /// and CardWritePSC send it.
            /// </summary>
            public byte[] pbPSC = new Byte[3];
            Encoding encoding = Encoding.UTF8;

            #endregion Atributos

            #region Métodos

            /// <summary>
            /// Método vacio - no funcional!
            /// </summary>
            public Card() { }
            /// <summary>
            /// Método para llenar el ATR de la tarjeta con leer los bytes 10 al 13 de la respuesta
            /// </summary>
            public Card(Byte[] _data)
            {
                // This reads 4 bytes from offset 10, so _data needs at least 14 bytes. Unlike
                // ReadData, the result keeps the dashes, as in "A2-13-10-91".
                CardATR = BitConverter.ToString(_data, 10, 4);
                

            }
            /// <summary>
            /// Acomoda los valores iniciales de la tarjeta en sus variables correspondientes.
            /// </summary>
            public void InitializeCardData()
            {
                // ToBytes writes this value with BitConverter in little-endian order, so the card
                // gets A2 13 10 91. Those are the bytes CheckATR expects and the text of _ATR.
                CardIdentifier = 0x911013A2;
                AppProvider = 0x4158;
                DontCare1 = 0x81;
                DontCare2 = 0x15;
                DontCare3 = 0x00;
                DontCare4 = 0x04;
                DontCare5 = 0x00;
                // 0x3C is 60.
                DataTotalSize = 0x3C;
                SetupCounter = 0x01;
                RechargeCounter = 0x01;
                SRIdentifier = 0x01;
                CurrentBalance = 0x00;
                TotalBalance = 0x00;
                ResidualBalance = 0x00;
                UserType = 0x00;
                // Deposit must fit in 0 to 65535 to be kept whole in the 16-bit field.
                ClientDeposit = ((UInt16)Configuration.Config.Deposit);
                PersonalId = 0x00;
                OperationModeAt = 0x02;
                MemorySchemaVersion = 0x00;
                // SetSerial must run before CalculatePSC, because the PSC is derived from the
                // IcIdentifier bytes that SetSerial fills.
                SetSerial();
                CalculatePSC();

            }

            /// <summary>
            /// Acomoda los bytes obtenidos de la tarjeta en sus variables correspondientes. El procesamiento se encuentra en la función Input al inicio del programa. 
            /// </summary>
            /// <param name="RxData">Arreglo de bytes de respuesta de la tarjeta. En crudo!</param>
            public Boolean ReadData(Byte[] RxData)
            {
                // RxData needs at least 61 bytes, or BitConverter and the indexing throw. These
                // are the same four bytes as CardIdentifier, as upper-case hex with no dashes,
                // e.g. A2 13 10 91 gives "A2131091".
                CardATR = BitConverter.ToString(RxData, 0, 4).Replace("-", string.Empty);
                CardIdentifier = BitConverter.ToUInt32(RxData, 0);
                AppProvider = BitConverter.ToUInt16(RxData, 4);
                DontCare1 = RxData[6];
                DontCare2 = RxData[7];
                Array.Copy(RxData, 8, IcIdentifier, 0, 16);
                // This gives 32 upper-case hex digits. IsNewCard compares against it, and ToBytes
                // turns it back into bytes.
                IcIdentifierS = BitConverter.ToString(RxData, 8, 16).Replace("-", string.Empty);
                DontCare3 = RxData[24];
                DontCare4 = RxData[25];
                DontCare5 = RxData[26];
                DataTotalSize = RxData[27];
                AppClient = BitConverter.ToUInt16(RxData, 28);
                AppCorporate = BitConverter.ToUInt16(RxData, 30);
                SetupCounter = BitConverter.ToUInt16(RxData, 32);
                RechargeCounter = BitConverter.ToUInt16(RxData, 34);
                SRIdentifier = RxData[36];
                CurrentBalance = BitConverter.ToUInt16(RxData, 37);
                TotalBalance = BitConverter.ToUInt32(RxData, 39);
                ResidualBalance = BitConverter.ToUInt16(RxData, 43);
                UserType = RxData[45];
                ClientDeposit = BitConverter.ToUInt16(RxData, 46);
                PersonalId = BitConverter.ToUInt16(RxData, 48);
                PackTypeAt = RxData[50];
                OperationModeAt = RxData[51];
                MemorySchemaVersion = BitConverter.ToUInt16(RxData, 52);
                RoomId = BitConverter.ToUInt16(RxData, 54);
                ExpirationDate = BitConverter.ToUInt32(RxData, 56);
                PackMask = RxData[60];
                // IsNewCard tests IcIdentifierS, so the string must be set above before this
                // branch runs.
                if (IsNewCard()) //Verifica una tarjeta en blanco
                {
                    CalculateBlankPSC(); //Si no esta inicializada se copian los datos en blanco del PSC
                }
                else
                {
                    CalculatePSC(); //Si no, se calcula el PSC en base a la serie de la tarjeta
                }
                // By this point every field and pbPSC has already been overwritten, even when the
                // method returns false.
                if (!IsCorrectCard()) //Si no es una tarjeta correcta se indica al usuario el mensaje de error
                {
                    return false;
                }
                return true; //Regresese True
            }

            /// <summary>
            /// Método que genera el Timestamp en base a las unidades de tiempo que se desea agregar. 
            /// </summary>
            /// <param name="units">Unidades de tiempo a aumentar (días)</param>
            /// <returns>Valor UInt32 del timestamp</returns>
            public UInt32 ConvertToTimestamp(int units)
            {
                DateTime ts = DateTime.UtcNow.AddDays(units);
                // The year is moved back 100 years before counting seconds from 1970-01-01. For
                // example, 2071-01-01 00:00:00 becomes 1971-01-01 and gives 31536000 s before the
                // offset. Sub-second parts are dropped. On 29 February the shifted year must also
                // be a leap year, or the DateTime constructor throws.
                TimeSpan span = new DateTime((ts.Year - 100), ts.Month, ts.Day, ts.Hour, ts.Minute, ts.Second) - new DateTime(1970, 1, 1);
                // TimeOffset is in minutes and is turned into seconds here. For example, -360
                // subtracts 21600.
                uint val = ((UInt32)(long)(span.TotalSeconds + Configuration.Config.TimeOffset * 60));
                return val;
            }

            /// <summary>
            /// Método que agrega unidades de tiempo a un valor de timestamp existente. 
            /// </summary>
            /// <param name="units">Unidades de tiempo a aumentar (días)</param>
            /// <param name="curentBalance">Valor original en segundos</param>
            /// <returns>Valor UInt32 del timestamp</returns>
            public UInt32 ConvertToTimestamp(int units, UInt32 curentBalance)
            {
                // Only whole days are added, at 86400 s each, to a value already on the timestamp
                // scale. No year shift or TimeOffset is applied again. For example, units = 30
                // adds 2592000.
                TimeSpan delta = new TimeSpan(units, 0, 0, 0);
                uint val = ((UInt32)(curentBalance + delta.TotalSeconds));
                return val;
            }

            /// <summary>
            /// This uses the same 100-year shift and TimeOffset as ConvertToTimestamp, so both give
            /// values on one scale. Change them together.
            /// </summary>
            public UInt32 ConvertTimeFromDB(DateTime workingUtcTimeStamp)
            {
                TimeSpan span = new DateTime((workingUtcTimeStamp.Year - 100), workingUtcTimeStamp.Month, workingUtcTimeStamp.Day, workingUtcTimeStamp.Hour, workingUtcTimeStamp.Minute, workingUtcTimeStamp.Second) - new DateTime(1970, 1, 1);
                UInt32 val = ((UInt32)(long)(span.TotalSeconds + Configuration.Config.TimeOffset * 60));
                return val;
            }

            /// <summary>
            /// Obtiene un número de serie, lo convierte a arreglo de bytes y lo copia en la variable correspondiente.
            /// </summary>
            public void SetSerial()
            {
                SerialType serial = new SerialType();
                IcIdentifierS = serial.Text;
                // serial.Text must be an even-length hex string. ToBytes and the PSC expect 32
                // digits, which make 16 bytes.
                IcIdentifier = StringToByteArray(IcIdentifierS);
            }

            /// <summary>
            /// Obtiene los bytes de la clase directa. 
            /// </summary>
            /// <returns>Los bytes listos para enviar a la tarjeta.</returns>
            public Byte[] ToBytes()
            {
                // This is the 64-byte card image. The offsets must match ReadData field for field,
                // and bytes 61 to 63 are always zero.
                byte[] tmp = new Byte[64];
                Array.Copy(BitConverter.GetBytes((UInt32)CardIdentifier), 0, tmp, 0, 4);
                Array.Copy(BitConverter.GetBytes((UInt16)AppProvider), 0, tmp, 4, 2);
                // BitConverter.GetBytes on a short yields two bytes and only the first is copied,
                // which holds the low byte only on a little-endian host. The same holds for every
                // one-byte field below.
                Array.Copy(BitConverter.GetBytes((short)DontCare1), 0, tmp, 6, 1);
                Array.Copy(BitConverter.GetBytes((short)DontCare2), 0, tmp, 7, 1);
                // IcIdentifier is rebuilt from IcIdentifierS on every call, so the string is what
                // gets written. It must be 32 hex digits to fill the 16 bytes copied next, and
                // null throws.
                IcIdentifier = StringToByteArray(IcIdentifierS);
                Array.Copy(IcIdentifier, 0, tmp, 8, 16);
                Array.Copy(BitConverter.GetBytes((short)DontCare3), 0, tmp, 24, 1);
                Array.Copy(BitConverter.GetBytes((short)DontCare4), 0, tmp, 25, 1);
                Array.Copy(BitConverter.GetBytes((short)DontCare5), 0, tmp, 26, 1);
                Array.Copy(BitConverter.GetBytes((short)DataTotalSize), 0, tmp, 27, 1);
                Array.Copy(BitConverter.GetBytes((UInt16)AppClient), 0, tmp, 28, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)AppCorporate), 0, tmp, 30, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SetupCounter), 0, tmp, 32, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)RechargeCounter), 0, tmp, 34, 2);
                Array.Copy(BitConverter.GetBytes((short)SRIdentifier), 0, tmp, 36, 1);
                Array.Copy(BitConverter.GetBytes((UInt16)CurrentBalance), 0, tmp, 37, 2);
                Array.Copy(BitConverter.GetBytes((UInt32)TotalBalance), 0, tmp, 39, 4);
                Array.Copy(BitConverter.GetBytes((UInt16)ResidualBalance), 0, tmp, 43, 2);
                Array.Copy(BitConverter.GetBytes((short)UserType), 0, tmp, 45, 1);
                Array.Copy(BitConverter.GetBytes((UInt16)ClientDeposit), 0, tmp, 46, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)PersonalId), 0, tmp, 48, 2);
                Array.Copy(BitConverter.GetBytes((short)PackTypeAt), 0, tmp, 50, 1);
                Array.Copy(BitConverter.GetBytes((short)OperationModeAt), 0, tmp, 51, 1);
                Array.Copy(BitConverter.GetBytes((UInt16)MemorySchemaVersion), 0, tmp, 52, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)RoomId), 0, tmp, 54, 2);
                Array.Copy(BitConverter.GetBytes((UInt32)ExpirationDate), 0, tmp, 56, 4);
                Array.Copy(BitConverter.GetBytes((short)PackMask), 0, tmp, 60, 1);
                return (tmp);
            }

      

            /// <summary>
            /// Calcula el PSC de datos de encriptación.
            /// </summary>
            /// <returns>Regresa true si se realizó correctamente</returns>
            public Boolean CalculatePSC()
            {
                // The PSC is the XOR of every IcIdentifier byte, then a weighted sum with weights
                // 8, 9, ... stored low byte first. For 16 bytes the weights total 248, so the sum
                // is at most 255 * 248 = 63240 and fits in UInt16. With sixteen 0x01 bytes the XOR
                // is 0 and the sum is 248, giving PSC 00 F8 00.
                pbPSC = new byte[3];
                byte xor = 0;
                UInt16 sum = 0;
                for (int i = 0; i < IcIdentifier.Count<byte>(); i++)
                {
                    xor ^= IcIdentifier[i];
                    sum += ((UInt16)(IcIdentifier[i] * (8 + i)));
                }

                pbPSC[0] = xor;
                pbPSC[1] = (byte)sum;
                pbPSC[2] = (byte)(sum >> 8);
                return (true);
            }

            /// <summary>
            /// Calcula el PSC de datos de desencriptación cuando las tarjetas son nueva
            /// </summary>
            /// <returns>Regresea true si se realizó correctamente</returns>
            public Boolean CalculateBlankPSC()
            {
                // Cards whose identifier matches the blank pattern use FF FF FF as their PSC.
                pbPSC = new byte[3];
                pbPSC[0] = 0xFF;
                pbPSC[1] = 0xFF;
                pbPSC[2] = 0xFF;
                return (true);
            }

            /// <summary>
            /// Computa si la tarjeta es la correcta:
            /// </summary>
            /// <returns></returns>
            public Boolean IsCorrectCard()
            {
                // Besides the provider value, blank memory of all zeros or all ones is accepted.
                return ((AppProvider == 0x4158) || (AppProvider == 0x0000) || (AppProvider == 0xFFFF));
            }

            /// <summary>
            /// Computa si la tarjeta es nueva o tiene valores en blanco en la variable de inicio.
            /// </summary>
            /// <returns>True si la tarjeta es nueva y no esta inicializada con la información</returns>
            public Boolean IsNewCard()
            {
                // The comparison is exact and case-sensitive. BitConverter.ToString produces
                // upper-case digits, which this literal uses.
                return (IcIdentifierS == "FFFFFFFFFFFFFFFFFFFFFFFFFFD27600");
            }

            /// <summary>
            /// Verifica que la tarjeta sea ralvono
            /// </summary>
            /// <returns></returns>
            public Boolean CheckATR(byte[] input)
            {
                // Index 0 of the reader response is its status byte, so the ATR starts at index 1.
                // The input must hold at least 5 bytes.
                return ((input[1] == 0xA2 && input[2] == 0x13 && input[3] == 0x10 && input[4] == 0x91));
            }

            /// <summary>
            /// Convierte una cadena hexagonal en un arreglo de bits
            /// </summary>
            /// <param name="hex">Cadena hexagonal</param>
            /// <returns>Arreglo de bytes con los valores de la cadena hexagonal</returns>
            public byte[] StringToByteArray(string hex)
            {
                // Each pair of hex digits becomes one byte, e.g. "0A1B" gives 0A 1B. An empty
                // string gives an empty array, an odd length throws on the last Substring, and
                // null throws.
                return Enumerable.Range(0, hex.Length)
                         .Where(x => x % 2 == 0)
                         .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                         .ToArray();
            }
        }
        #endregion métodos
    }
