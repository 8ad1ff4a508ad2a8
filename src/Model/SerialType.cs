using System;
using RalvonoFour.Data;

namespace DalviTix.Model
{
    /// <summary>
    /// Clase utilizada para la generación de números de IdENT de tarjeta ralvono
    /// </summary>
    public class SerialType
    {
        public String Text; //Número de serie de forma texto
        public Byte[] Data = new Byte[16]; //Número de serie de forma array de bytes

        /// <summary>
        /// Constructor, crear nueva serie.
        /// </summary>
        public SerialType()
        {
            Random rn = new Random();
            int nonce = rn.Next();
            MersenneTwister PRNG = new MersenneTwister(nonce);
            // Only the first 12 bytes are random; bytes 12 to 15 are a fixed suffix shared by
            // every serial.
            for (var b = 0; b < 12; b++)
            {
                Data[b] = Convert.ToByte((uint)PRNG.Next(255));
            }

            Data[12] = 0x0C;
            Data[13] = 0xD2;
            Data[14] = 0x76;
            Data[15] = 0x00;
            // 16 bytes give 32 uppercase hex digits with no dashes, always ending in "0CD27600".
            Text = BitConverter.ToString(Data).Replace("-", "").ToUpper();
            
        }
    }
}
