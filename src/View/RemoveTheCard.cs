/*
 * A full-screen black form showing one message; it has no handler that closes it, so other code
 * must do so.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DalviTix.View
{
    /// <summary>
    /// Aviso para retirar la tarjeta; Shell lo cierra cuando la tarjeta sale del lector.
    /// </summary>
    public class RemoveTheCard : Form
    {
        private Label message;

        public RemoveTheCard()
        {
            this.InitializeComponent();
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
            this.message.Text = "Retire la tarjeta del lector";
            this.message.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // RemoveTheCard
            // 
            this.BackColor = Color.Black;
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.message);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Location = new Point(0, 0);
            this.Name = "RemoveTheCard";
            this.Text = "Retire la tarjeta";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
