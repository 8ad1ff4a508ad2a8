/*
 * Shows a black, topmost prompt asking the user to join a wifi network. On load it runs a ping
 * test and closes itself at once if the test succeeds; otherwise it stays open until its button
 * opens the Settings form and closes this one.
 */
using System;
using System.Windows.Forms;
using System.Web.Services;
namespace DalviTix.View
{
    public class ConnectView : Form
    {
        /// <summary>
        /// Static, so other code can read it; set on load and cleared only when the load-time ping
        /// succeeds.
        /// </summary>
        public static bool Connecting = false;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Panel panel1;
        private Button button1;
        private Label label2;

        public ConnectView()
        {      
            InitializeComponent();

        }

        private void button1_Click(object sender, EventArgs e)
        {
            Settings sett = new Settings();
            sett.Show();
            this.Close();
        }

        private void ConnectView_Load(object sender, EventArgs e)
        {
             Connecting = true;
            if (Model.Transactions.PingTest())
            {
                Connecting = false;
                this.Close();
            }
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectView));
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(65, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 20);
            this.label1.Text = "Configuración";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Location = new System.Drawing.Point(31, 99);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(181, 100);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(23, 49);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(134, 36);
            this.button1.TabIndex = 2;
            this.button1.Text = "Conectar";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(11, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(158, 20);
            this.label2.Text = "Conéctese a una red wifi";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ConnectView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(243, 299);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.Color.White;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(-1, -1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectView";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ConnectView_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
    }
