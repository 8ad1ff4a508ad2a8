namespace DalviTix.Model
{
    /// <summary>
    /// Fuentes de usuario de la impresora. El dibujo de las fuentes no se conserva:
    /// son marcadores en blanco.
    /// </summary>
    public static class PrtFont
    {
        /// <summary>
        /// These empty arrays are passed to PrinterIoControl as they are, so loading a slot sends
        /// no font data.
        /// </summary>
        public static byte[] PRTFUSER_8x16 = new byte[0];
        public static byte[] PRTFUSER_9x18 = new byte[0];
        public static byte[] PRTFUSER_9x18B = new byte[0];
        public static byte[] PRTFUSER_9x20 = new byte[0];
    }
}
