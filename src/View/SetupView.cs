/*
 * Full-screen notice form. When the form loads, the static check flag picks which text its three
 * labels show: a warning that the card does not belong to this device, or a request to switch off
 * the device and configure it.
 */
using System;
using System.Windows.Forms;
using DalviTix.Model;
using System.Security.Cryptography.X509Certificates;

namespace DalviTix.View
{
    public partial class SetupView : Form
    {
        /// <summary>
        /// Must be set before the form loads; true selects the card-mismatch text.
        /// </summary>
        public static bool check = false;


        [System.Runtime.InteropServices.DllImport("CoreDll.dll")]
        public static extern void MessageBeep(int code);

        public SetupView()
        {
            InitializeComponent();

           
        }

        private void SetupView_Load(object sender, EventArgs e)
        {
            if (check)
            {
                this.label1.Text = "Atención";
                this.label3.Text = "La tarjeta no corresponde";
                this.label4.Text = "a este dispositivo";
            }
            else
            {
                this.label1.Text = "Pendiente de configuración";
                this.label3.Text = "Apague el dispositivo";
                this.label4.Text = "y configúrelo en su Panel de Control.";
            }
        }

      
        
    }
}
