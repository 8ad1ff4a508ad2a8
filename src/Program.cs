using System;
using System.Windows.Forms;

namespace DalviTix
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada: abre la ventana principal del kiosco.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Blocks until the Shell window closes, then the process exits.
            Application.Run(new Shell());
        }
    }
}
