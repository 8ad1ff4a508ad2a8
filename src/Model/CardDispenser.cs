using System;
using System.Runtime.InteropServices;

namespace DalviTix.Model
{
	/// <summary>
	/// This drives the reader over COM1 through the framed protocol built in DrvIccIoControl. All
	/// calls share temp, temp1 and the status fields, so calls must not overlap.
	/// </summary>
	class CardDispenser
	{
		public enum ResultCard { CorrectCard = 0, NoValidCard = 1, UnrecognizedCard = 2, ErrorRead = 3,  ConnectionError = 4, NoCardInStack = 5, CorrectWifi = 6, ICanNotCreateWifiAccess = 7 };		
		public bool Started;							// Started
		public Card CurrentCard;						// Current Card

		// Registry data
		int m_iIccSlotIdx;								// Index of SmartCard Slot to use
		String m_bCCID;									// Type of SmartCard
		byte m_bSeq;									// Current Slot sequence

		// Functions control Card
		public const uint ICC_FIRMWARE_VERSION = 0;
		public const uint ICC_POWER_UP = 1;
		public const uint ICC_POWER_DOWN = 2;
		public const uint ICC_DEFINE_MAIN_CARD_TYPE = 3;
		public const uint ICC_DEFINE_AUXILIARY_CARD_TYPE = 4;
		public const uint ICC_SET_OPERATING_MODE = 5;
		public const uint ICC_CHANGE_CARD_PARAMETERS = 6;
		public const uint ICC_ISO_OUTPUT = 7;
		public const uint ICC_ISO_INPUT = 8;
		public const uint ICC_EXCHANGE_APDU = 9;							// Exchange of Application Protocol Data Units
		public const uint ICC_CARD_STATUS = 10;
		public const uint ICC_DIRECTORY = 11;
		public const uint ICC_ISO_OUTPUT_LE = 12;
		public const uint ICC_RESTART = 13;									// Restart the smart card resource manager
		public const uint ICC_HALTMODE = 14;
		public const uint SC_OK = 0x9000;									// OK statement sent by the reader
		public const uint SC_PENDING = 159;

		// Variables
		byte SW1;															// Status statement, for response from ReadData
		byte SW2;															// Status statement, for response from ReadData
		int Status;															// Status of reader
		uint iLen;											
		int dwLength;		
		int i;
		int code;															// Error code

		// Handlers
		IntPtr m_idIccDev;													// Handler of smart card
		public byte CardStatusMemo;											// Byte status of card

		int m_iDetail = 1;

		// Struct con el estado de los errores inetrnos
		public struct SMARTCARD_ERR_T
		{
			public int error_code;
			public String description;
			public SMARTCARD_ERR_T(int p1, String p2) { error_code = p1; description = p2; }
		}

		// Variable de tipo struct
		SMARTCARD_ERR_T[] SMARTCARD_ERR = new SMARTCARD_ERR_T[]
		{
			new SMARTCARD_ERR_T(0x00, "Command successful."),
			new SMARTCARD_ERR_T(0x01, "Unknown driver or command."),
			new SMARTCARD_ERR_T(0x02, "Operation impossible with this driver."),
			new SMARTCARD_ERR_T(0x03, "Incorrect number of arguments."),
			new SMARTCARD_ERR_T(0x04, "Reader command unknown."),
			new SMARTCARD_ERR_T(0x05, "Response too long for the buffer."),
			new SMARTCARD_ERR_T(0x10, "Response error at the card reset."),
			new SMARTCARD_ERR_T(0x12, "Message too long."),
			new SMARTCARD_ERR_T(0x13, "Byte reading error returned by an asynchronous card."),
			new SMARTCARD_ERR_T(0x15, "Card powered down."),
			new SMARTCARD_ERR_T(0x1B, "A command has been sent with an incorrect number of parameters."),
			new SMARTCARD_ERR_T(0x1D, "The TCK check byte is incorrect in a microprocessor card Answer To Reset."),
			new SMARTCARD_ERR_T(0xA0, "Error in the card reset response, such as unknown exchange protocol, or TA1 byte not recognized."),
			new SMARTCARD_ERR_T(0xA1, "Card protocol error (T=0/T=1)."),
			new SMARTCARD_ERR_T(0xA2, "Card malfunction."),
			new SMARTCARD_ERR_T(0xA3, "Parity error during a microprocessor exchange. This error only occurs after several unsuccessful attempts to resend."),
			new SMARTCARD_ERR_T(0xA4, "Card has aborted chaining (T=1)."),
			new SMARTCARD_ERR_T(0xA5, "Reader has aborted chaining (T=1)."),
			new SMARTCARD_ERR_T(0xA6, "RESYNCH successfully performed by GemCore."),
			new SMARTCARD_ERR_T(0xA7, "Protocol Parameter Selection (PPS) error."),
			new SMARTCARD_ERR_T(0xA8, "Card already powered up."),
			new SMARTCARD_ERR_T(0xB0, "PC-Link command not supported."),
			new SMARTCARD_ERR_T(0xE4, "The card has just sent an invalid \"Procedure Byte\" (see ISO 7816-3)."),
			new SMARTCARD_ERR_T(0xE5, "The card has interrupted an exchange (the card sends an SW1 byte but more data remains to be sent or received)."),
			new SMARTCARD_ERR_T(0xE7, "Error returned by the card. The SW1 and SW2 bytes returned by the card are different than 90h 00h."),
			new SMARTCARD_ERR_T(0xF7, "Card removed."),
			new SMARTCARD_ERR_T(0xF8, "The card is consuming too much electricity or is short-circuiting."),
			new SMARTCARD_ERR_T(0xFB, "Card missing. There is no card in the smart card interface."),
			new SMARTCARD_ERR_T(-1, "")																			// end of table
		};

		public bool ConexionStatus = true;		// Connection status of reader

		// Buffers class
		byte[] temp = new byte[512];
		byte[] temp1 = new byte[512];
		
		public CardDispenser()
		{
		}

		public void Start()
		{
			m_iIccSlotIdx = 0;
			// ConexionStatus is false when the returned handle is -1, the invalid-handle value.
			m_idIccDev = BTAPI.CreateFile("COM1:", BTAPI.GENERIC_READ | BTAPI.GENERIC_WRITE, 0, IntPtr.Zero, BTAPI.OPEN_EXISTING, BTAPI.FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);
			ConexionStatus = (m_idIccDev != (IntPtr)(-1));
			// CurrentCard is created once and kept across Stop and Start.
			if (CurrentCard == null)
				CurrentCard = new Card();
			Started = ConexionStatus;
		}

		public void Stop()
		{
			Started = false;								
			BTAPI.CloseHandle(m_idIccDev);					// close the handle
			// Setting the handle to -1 makes DrvIccIoControl refuse any later exchange.
			m_idIccDev = (IntPtr)(-1);
		}

		public bool CardStatus()
		{

			Array.Clear(temp1, 0, temp1.Length);
			Array.Clear(temp, 0, temp.Length);

			iLen = 0;
			temp1[iLen++] = (byte)m_iIccSlotIdx;
			ConexionStatus = DrvIccIoControl( m_idIccDev, ICC_CARD_STATUS, temp1, iLen, temp, (uint)temp.Length, ref dwLength);

			// temp was cleared before the exchange, so a failed exchange leaves temp[1] at 0 and
			// reports no card. The card-present bit is 0x04.
			byte b = CardStatusMemo = temp[1];
			if ((b & 0x04) == 0)												// statement 00000100b
				return false;																// Return false if bit is not set
			
			return true;																// Return true if bit is set
		}

		public bool CardActivate()
		{
			bool b = false;

			// Buffer to card
			iLen = 0;
			temp1[iLen++] = (byte)m_iIccSlotIdx;

			b = DrvIccIoControl(m_idIccDev, ICC_POWER_UP, temp1, iLen, temp, (uint)temp.Length, ref dwLength);
			if (!b)
				return false;

			code = temp[0];
			// A one-byte reply is only the reader status code, and nonzero means failure. A longer
			// reply carries the ATR after that byte.
			if (dwLength == 1)
			{
				if (code != 0)
				{
					for (i = 0; SMARTCARD_ERR[i].error_code != -1; ++i)
						if (SMARTCARD_ERR[i].error_code == code)
							break;

					return false;
				}
			}
			else
			{
				// CurrentCard must be non-null here, which Start ensures.
				b = CurrentCard.CheckATR(temp);
			}

			return b;
		}
		public bool CardDeactivate()
		{
			bool b = false;

			// Buffer to card
			iLen = 0;
			temp1[iLen++] = (byte)m_iIccSlotIdx;

			b = DrvIccIoControl(m_idIccDev, ICC_POWER_DOWN, temp1, iLen, temp, (uint)temp.Length, ref dwLength);
			if (!b)
				return false;

			code = temp[0];
			if (dwLength == 1)
			{
				if (code != 0)
				{
					for (i = 0; SMARTCARD_ERR[i].error_code != -1; ++i)
						if (SMARTCARD_ERR[i].error_code == code)
							break;

					return false;
				}
			}
			else { b = true;  }

			return b;
		}

		public bool CardRead()
		{
			byte[] exCard;

			// Reset Status
			dwLength = 0;
			// buffer clean
			Array.Clear(temp1, 0, temp1.Length);
			Array.Clear(temp, 0, temp.Length);

			// Buffer to card
			iLen = 0;
			temp1[iLen++] = (byte)m_iIccSlotIdx;
			// 0x05 is the count of APDU bytes that follow. 00 B0 00 00 40 is READ BINARY of 64
			// bytes from offset 0.
			temp1[iLen++] = 0x05;
			temp1[iLen++] = 0;
			temp1[iLen++] = 0xB0;					// Version es la primera byte dentro del mapa de la tarjeta
			temp1[iLen++] = 0;
			temp1[iLen++] = 0;
			temp1[iLen++] = 0x40;							// leemos 64 bytes	

			// The return value is not checked. dwLength was reset to 0, so a failed exchange falls
			// through to false.
			DrvIccIoControl(m_idIccDev, ICC_EXCHANGE_APDU, temp1, iLen, temp, 64, ref dwLength);
			if (dwLength >= 3)
			{
				// SW1 and SW2 are the last two reply bytes. 90 00 gives 0x9000, which is SC_OK.
				SW1 = temp[dwLength - 2];
				SW2 = temp[dwLength - 1];

				Status = (SW1 << 8 | SW2);

				if (Status == SC_OK)					// statement OK
				{
					// Attention!!! Start on index 1
					// copy to external class
					exCard = new byte[64];
					// The reply has one status byte ahead of the 64 data bytes and SW1 SW2 after
					// them.
					Array.Copy(temp, 1, exCard, 0, 64);

					// The provider check inside ReadData does not affect this result. Only the
					// status word does.
					CurrentCard.ReadData(exCard);
					return true;
				}
				else
					return false;
			}
			else
				return false;
		}

		public bool CardWrite()
		{
			// Reset Status
			dwLength = 0;
			// buffer clean
			Array.Clear(temp1, 0, temp1.Length);
			Array.Clear(temp, 0, temp.Length);

			// Buffer to card
			iLen = 0;
			// The ISO_INPUT layout is slot, then CLA INS P1 P2 Lc at [1..5], then the data from
			// [6]. DrvIccIoControl takes the data count from [5].
			temp1[iLen++] = (byte)m_iIccSlotIdx;
			temp1[iLen++] = 0x00;
			temp1[iLen++] = 0xD0;					// Version es la primera byte dentro del mapa de la tarjeta
			temp1[iLen++] = 0;
			temp1[iLen++] = 0;
			temp1[iLen++] = 0x40;							// Escribimos 64 bytes	

			// First six bytes [1..6] iso command 
			// Copy the card image (64 bytes) to bytes [7..70];
			// 64 bytes in this case equals 0x40 in temp1[6]
			Array.Copy(CurrentCard.ToBytes(), 0, temp1, 6, 64);			// ToBytes -> transform Card to buffer

			// After modify the temp1[6]
			// The length of command change from 6 to total (64 + 6 = 70)
			iLen = 6 + 64;
			// The reply still lands in temp even though the output size passed is 0.
			DrvIccIoControl(m_idIccDev, ICC_ISO_INPUT, temp1, iLen, temp, 0, ref dwLength);
			if (dwLength >= 3)
			{
				SW1 = temp[dwLength - 2];
				SW2 = temp[dwLength - 1];

				Status = (SW1 << 8 | SW2);

				if (Status == SC_OK)					// statement OK
				{
					return true;
				}
				else
					return false;
			}
			else
				return false;
		}

		public bool CardWritePSC()
		{

			// Reset Status
			dwLength = 0;
			// buffer clean
			Array.Clear(temp1, 0, temp1.Length);
			Array.Clear(temp, 0, temp.Length);

			// Buffer to card
			iLen = 0;
			temp1[iLen++] = (byte)m_iIccSlotIdx;
			temp1[iLen++] = 0x00;
			temp1[iLen++] = 0xD0;					// Version es la primera byte dentro del mapa de la tarjeta
			// The three PSC bytes are written at P1 P2 = C0 01, so pbPSC must be computed before
			// this call.
			temp1[iLen++] = 0xC0;
			temp1[iLen++] = 0x01;
			temp1[iLen++] = 0x03;							// Escribimos 3 bytes	

			temp1[iLen++] = CurrentCard.pbPSC[0];
			temp1[iLen++] = CurrentCard.pbPSC[1];
			temp1[iLen++] = CurrentCard.pbPSC[2];

			DrvIccIoControl(m_idIccDev, ICC_ISO_INPUT, temp1, iLen, temp, 0, ref dwLength);
			if (dwLength >= 3)
			{
				SW1 = temp[dwLength - 2];
				SW2 = temp[dwLength - 1];

				Status = (SW1 << 8 | SW2);

				if (Status == SC_OK)					// statement OK
				{
					return true;
				}
				else
					return false;
			}
			else
				return false;

		}

		/// <summary>
		/// The stored MemorySchemaVersion is flipped, written and read back. If the read-back still
		/// shows the old value, the card is reported locked. On a writable card the flipped value
		/// stays on the card. If CardRead fails, CurrentCard keeps the flipped value and the card
		/// is reported as not locked.
		/// </summary>
		public bool CheckCardLocked()
		{
			// Trying to writing card
			// true if locked card
			ushort ver = CurrentCard.MemorySchemaVersion;

			// change version // cambiamos la versión para escribir el dato

			if (ver == 0)
				CurrentCard.MemorySchemaVersion = 1;
			else
				CurrentCard.MemorySchemaVersion = 0;

			// verify PCS
			VerifyPSC();
			// try write
			CardWrite();
			// verify
			CardRead();

			if (CurrentCard.MemorySchemaVersion != ver)		// lo escribió
				return false;
			
			return true;
		}

		public bool VerifyPSC()
		{
			// Reset Status
			dwLength = 0;
			// buffer clean
			Array.Clear(temp1, 0, temp1.Length);
			Array.Clear(temp, 0, temp.Length);

			iLen = 0;
			temp1[iLen++] = (byte)m_iIccSlotIdx;
			// 0x08 counts the APDU bytes: 00 20 00 00 03 plus the 3 PSC bytes.
			temp1[iLen++] = 0x08;
			temp1[iLen++] = 0x00;
			temp1[iLen++] = 0x20;					// Version
			temp1[iLen++] = 0x00;
			temp1[iLen++] = 0x00;
			temp1[iLen++] = 0x03;							// 3 bytes

			temp1[iLen++] = CurrentCard.pbPSC[0];
			temp1[iLen++] = CurrentCard.pbPSC[1];
			temp1[iLen++] = CurrentCard.pbPSC[2];

			DrvIccIoControl(m_idIccDev, ICC_EXCHANGE_APDU, temp1, iLen, temp, (byte)temp.Length, ref dwLength);
			if (dwLength >= 3)
			{
				SW1 = temp[dwLength - 2];
				SW2 = temp[dwLength - 1];

				Status = (SW1 << 8 | SW2);

				if (Status == SC_OK)					// statement OK
				{
					return true;
				}
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// A frame is 0x42 (66), then the sequence byte, the LEN byte, the data, and a checksum
		/// that XORs every byte before it. For POWER_UP on slot 0 with sequence 0, 42 00 01 12
		/// gives checksum 0x51. The reply starts at 0x24, followed by a status byte, a length byte
		/// and the data.
		/// </summary>
		private bool DrvIccIoControl(IntPtr Handle, uint dwIoControlCode,
		byte[] pInBuf, uint nInBufSize, byte[] pOutBuf,
		uint nOutBufSize, ref int pBytesReturned)
		{
			byte[] buff = new byte[280];
			byte[] Buff = new byte[280];
			int nBytesWritten = 0;
			int ltemp = 0;
			int nBytesToWrite;
			int nBytesAvailable;
			int iStartTime, iTicks;
			int nBytesRead;
			int ii, jj, kk;
			int index, length = 0;
			int total_len, saved_total_len;
			int checksum;
			bool bRet_write_file;
			String strDiagnoseMessage;
			System.Text.ASCIIEncoding Ascii = new System.Text.ASCIIEncoding();

			// With no open handle the call fails before any frame is built, so m_bSeq is left
			// unchanged.
			if (Handle == (IntPtr)(-1))
				return (false);

			// The whole exchange is rebuilt and resent while bit 4 of the reply status byte is
			// set. Each rebuild flips m_bSeq again.
			do
			{
				total_len = 0;
				nBytesRead = 0;
				switch (dwIoControlCode)
				{
					case ICC_FIRMWARE_VERSION:
						buff[total_len++] = 66;													// SYN Syncronization char
						// The sequence byte alternates between two values by XOR with 0x40 each
						// time a frame is built.
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 5;													// LEN Length of data

						Array.Copy(new byte[] { 0x22, 0x05, 0x3F, 0xE0, 0x10 }, 0, buff, total_len, 5);		// Data

						total_len += 5;

						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_POWER_UP:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 1;													// LEN Length of data
						// Slot 0 uses one command byte and any other slot uses the same byte with
						// 0x08 set. The pairs are 12/1A, 11/19, 13/1B, 14/1C, 15/1D and 17/1F.
						buff[total_len++] = (byte)(pInBuf[0] == 0 ? 0x12 : 0x1A);				// DATA [0] Smart Card Identifier
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_POWER_DOWN:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 1;													// LEN Length of data
						buff[total_len++] = (byte)(pInBuf[0] == 0 ? 0x11 : 0x19);				// DATA [0] Smart Card Identifier
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_DEFINE_MAIN_CARD_TYPE:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 3;													// LEN Length of data
						buff[total_len++] = 0x17;												// DATA [0] Smart Card definition command
						buff[total_len++] = pInBuf[0];											// DATA [1] Smart Card Number
						buff[total_len++] = pInBuf[1];											// DATA [2] Smart Card Protocol
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_DEFINE_AUXILIARY_CARD_TYPE:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 3;													// LEN Length of data
						buff[total_len++] = 0x1F;												// DATA [0] Auxiliary Smart Card definition command
						buff[total_len++] = pInBuf[0];											// DATA [1] Va
						buff[total_len++] = pInBuf[1];											// DATA [2] Vb
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_SET_OPERATING_MODE:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 3;													// LEN Length of data
						buff[total_len++] = 0x17;												// DATA [0] Smart Card definition command
						buff[total_len++] = 0;													// DATA [1] Smart Card Number
						buff[total_len++] = pInBuf[0];											// DATA [2] Smart Card Protocol
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_CHANGE_CARD_PARAMETERS:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 6;													// LEN Length of data
						buff[total_len++] = (byte)(pInBuf[0] == 0 ? 0x12 : 0x1A);				// DATA [0] Smart Card Identifier
						for (ii = 0; ii < 5; ii++)													// DATA [ 1 .. 5] Copy flags, I/O mode, Fi, D and TCCK
							buff[total_len++] = pInBuf[ii + 1];									//
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_ISO_OUTPUT:
					case ICC_ISO_OUTPUT_LE:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = (byte)(dwIoControlCode == ICC_ISO_OUTPUT_LE ? 7 : 6);	// LEN Length of data
						//
						buff[total_len++] = (byte)(pInBuf[0] == 0 ? 0x13 : 0x1B);				// DATA [0] Smart Card Identifier
						for (ii = 0; ii < 5; ii++)													// DATA [ 1 .. 5] CLA, INS, P1, P2 and Lc 
							buff[total_len++] = pInBuf[ii + 1];									//
						if (dwIoControlCode == ICC_ISO_OUTPUT_LE)									// If WRITEPROTECT then 
							buff[total_len++] = pInBuf[ii + 1];									// DATA [6] is Le
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_ISO_INPUT:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence

						nBytesAvailable = pInBuf[5];											// Save number of data bytes
						// LEN counts the command byte, the 5 header bytes and the data.
						// CardWrite's 64 data bytes give 70.
						buff[total_len++] = (byte)(nBytesAvailable + 6);						// Add them to Len

						buff[total_len++] = (byte)(pInBuf[0] == 0 ? 0x14 : 0x1C);				//
						for (ii = 0; ii < 5; ii++)													// Add [ 0 .. 4] CLA, INS, P1, P2 and Le
							buff[total_len++] = pInBuf[ii + 1];									//
						for (ii = 0; ii < nBytesAvailable; ii++)									// Add the rest of the buffer
							buff[total_len++] = pInBuf[ii + 6];									//

						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_EXCHANGE_APDU:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence

						nBytesAvailable = pInBuf[1];											// Save number of data bytes
						// pInBuf[1] is the APDU byte count, and LEN adds the command byte.
						// CardRead's 5 APDU bytes give LEN 6.
						buff[total_len++] = (byte)(nBytesAvailable + 1);						// Add them to Len

						buff[total_len++] = (byte)(pInBuf[0] == 0 ? 0x15 : 0x1D);				//
						for (ii = 0; ii < nBytesAvailable; ii++)									// Add the rest of the buffer
							buff[total_len++] = pInBuf[ii + 2];									//

						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_CARD_STATUS:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 1;													// LEN Length of data
						buff[total_len++] = (byte)(pInBuf[0] == 0 ? 0x17 : 0x1F);				// DATA [0] Smart Card Identifier
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_DIRECTORY:
						buff[total_len++] = 66;													// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 2;													// LEN Length of data
						buff[total_len++] = 0x17;
						buff[total_len++] = 0;
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					case ICC_RESTART:
						buff[total_len++] = 0x42;												// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 0x04;													// LEN Length of data
						Array.Copy(Ascii.GetBytes("\x0C\x00\x00"), 0, buff, total_len, 3);
						total_len += 3;
						buff[total_len++] = pInBuf[0];
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;

						break;
					case ICC_HALTMODE:
						buff[total_len++] = 66;												// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 4;													// LEN Length of data

						Array.Copy(Ascii.GetBytes("\x0E\x00\x00\x00"), 0, buff, total_len, 4);
						total_len += 4;

						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;
						//
						nBytesToWrite += 1;

						break;

					case 222:
						buff[total_len++] = 66;												// SYN Syncronization char
						buff[total_len++] = m_bSeq; m_bSeq ^= 64;							// Sequence
						buff[total_len++] = 2;													// LEN Length of data
						buff[total_len++] = 0x17;
						buff[total_len++] = 0;
						//
						nBytesToWrite = total_len;
						// checksum
						for (ii = 0, checksum = 0; ii < nBytesToWrite; ii++)
							checksum ^= buff[ii];
						buff[total_len++] = (byte)checksum;										// Checksum
						//
						nBytesToWrite += 1;
						break;
					default:
						// For an unknown code nothing is sent, nBytesWritten stays 0, and the
						// method returns true without reading any reply.
						nBytesToWrite = 0;
						break;
				}
				bRet_write_file = false;
				saved_total_len = total_len;
				total_len = 0;
				nBytesWritten = 0;
				while (nBytesToWrite != 0)
				{
					GCHandle hbuff = GCHandle.Alloc(buff, GCHandleType.Pinned);
					IntPtr ptrbuff = hbuff.AddrOfPinnedObject();

					// The pinned box, not ltemp, receives the written count, so the count is read
					// back from that address. ltemp itself stays 0.
					GCHandle hltemp = GCHandle.Alloc(ltemp, GCHandleType.Pinned);
					IntPtr ptrltemp = hltemp.AddrOfPinnedObject();

					// Partial writes resume from the offset already sent.
					IntPtr ptr = new IntPtr(ptrbuff.ToInt64() + total_len);

					bRet_write_file = BTAPI.WriteFile(Handle, ptr, (uint)nBytesToWrite, ptrltemp, IntPtr.Zero);
					//
					nBytesWritten = System.Runtime.InteropServices.Marshal.ReadInt32(ptrltemp);

					hbuff.Free();
					hltemp.Free();

					if (m_iDetail == 1)
					{
						strDiagnoseMessage = "TX: ";
						for (ii = 0; ii < saved_total_len; ii++)
						{
							strDiagnoseMessage += buff[ii].ToString("X2");
							strDiagnoseMessage += " ";
						}
						strDiagnoseMessage += "\r\n";
					}

					// A zero-byte write is retried when WriteFile reported success or no error is
					// set. Otherwise the exchange fails.
					if ((nBytesWritten == 0) && (bRet_write_file || (BTAPI.GetLastError() == 0)))
						continue;
					if (nBytesWritten == 0)
					{
						return false;
					}
					nBytesToWrite -= nBytesWritten;
					total_len += nBytesWritten;
				}
				if (nBytesWritten == 0)
				{
					return true;
				}

				// A read asks for up to 256 bytes into the 280-byte Buff.
				nBytesToWrite = 256;
				index = 0;
				// 20060420 Be ready to receive the response as soon as possible
				//
				iStartTime = System.Environment.TickCount;
				// Reads repeat until more than 2 bytes arrive, within 1000 ms measured by
				// TickCount. Each read refills Buff from index 0, so the reply must arrive in a
				// single read.
				do
				{
					iTicks = System.Environment.TickCount - iStartTime;
					if (iTicks >= 1000)
					{
						return false;
					}

					GCHandle hBuff = GCHandle.Alloc(Buff, GCHandleType.Pinned);
					IntPtr ptrBuff = hBuff.AddrOfPinnedObject();

					GCHandle hLength = GCHandle.Alloc(length, GCHandleType.Pinned);
					IntPtr ptrLength = hLength.AddrOfPinnedObject();

					BTAPI.ReadFile(Handle, ptrBuff, (uint)nBytesToWrite, ptrLength, IntPtr.Zero);

					length = System.Runtime.InteropServices.Marshal.ReadInt32(ptrLength);
					System.Runtime.InteropServices.Marshal.Copy(ptrBuff, Buff, 0, length);
					hBuff.Free();
					hLength.Free();


					if (m_iDetail == 1)
					{
						strDiagnoseMessage = "RX: ";
						for (ii = 0; ii < length; ii++)
						{
							strDiagnoseMessage += Buff[ii].ToString("X2");
							strDiagnoseMessage += " ";
						}
						strDiagnoseMessage += "\r\n";
					}

				} while (length <= 2);
				{
					// This scans for the 0x24 start byte. If none is found, index stays 0 and the
					// check below fails unless Buff[0] is 0x24.
					for (ii = 0; ii < length; ii++)
					{
						if (Buff[ii] == 0x24)
						{
							index = ii;
							break;
						}
					}
					for (checksum = 0; ii < length - 1; ii++)
						checksum ^= Buff[ii];
				}
				if (Buff[index] != 0x24)
				{
					return false;
				}
				// Bit 0 of the status byte marks a failed exchange. Bit 1 is checked after the
				// resend loop.
				if ((Buff[index + 1] & (1 << 0)) != 0)
				{
					return false;
				}
			} while ((Buff[index + 1] & (1 << 4)) != 0);
			if ((Buff[index + 1] & (1 << 1)) != 0)
			{
				return false;
			}

			// A length byte of 0 means the data size is taken from the frame, minus the 0x24,
			// status, length and checksum bytes. A 10-byte reply at index 0 then carries 6 data
			// bytes.
			if (Buff[index + 2] == 0)
				kk = length - index - 4;
			else
				kk = Buff[index + 2];
			pBytesReturned = kk;
			// pOutBuf must hold kk bytes, whatever nOutBufSize says.
			Array.Copy(Buff, index + 3, pOutBuf, 0, kk);

			return true;

		}

		// Funcion GetResponseData copiada del original
		private int GetResponseData(IntPtr id, int len, byte[] stream, ref int outLen)
		{
			byte bSW1, bSW2;
			byte[] exCard;
			int dwLength = 0;
			exCard = new byte[280];
			int res;

			int ix = 0;
			exCard[ix++] = (byte)m_iIccSlotIdx;
			exCard[ix++] = 0xA0;
			exCard[ix++] = 0xC0;
			exCard[ix++] = 0x00;
			exCard[ix++] = 0x00;
			exCard[ix++] = (byte)(len);		// Longitud

			DrvIccIoControl(id, ICC_ISO_OUTPUT, exCard, (uint)ix, stream, (uint)stream.Length, ref dwLength);

			// This needs dwLength to be at least 2. A failed exchange leaves it 0, and the indexes
			// would go negative.
			bSW1 = stream[dwLength - 2];
			bSW2 = stream[dwLength - 1];

			res = (bSW1 << 8 | bSW2);

			outLen = dwLength;
			return res;
		}

	}
}
