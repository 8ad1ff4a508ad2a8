/*
 * A full-screen black form that closes when the form or its label is clicked, or when any key is
 * pressed, since KeyPreview routes keys to the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalviTix.View
{
    /// <summary>
    /// Pantalla de pausa tras la inactividad; se cierra al pulsar la pantalla o una tecla.
    /// </summary>
    public class Pause : Form
    {
        private Label message;

        public Pause()
        {
            this.InitializeComponent();
        }

        private void Pause_Touched(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.message = new Label();
            this.SuspendLayout();
            // 
            // message
            // 
            this.message.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.message.ForeColor = Color.White;
            this.message.Location = new Point(10, 130);
            this.message.Name = "message";
            this.message.Size = new Size(220, 60);
            this.message.Text = "Pulse la pantalla para continuar";
            this.message.TextAlign = ContentAlignment.MiddleCenter;
            this.message.Click += new EventHandler(this.Pause_Touched);
            // 
            // Pause
            // 
            this.BackColor = Color.Black;
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.message);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Location = new Point(0, 0);
            this.Name = "Pause";
            this.Text = "Pausa";
            this.TopMost = true;
            this.Click += new EventHandler(this.Pause_Touched);
            this.KeyPress += new KeyPressEventHandler(this.Pause_Touched);
            this.ResumeLayout(false);
        }
    }
}
