namespace DalviTix.View
{
    partial class TransactionView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label2 = new System.Windows.Forms.Label();
            this.operationTitle = new System.Windows.Forms.Label();
            this.PrintOption = new System.Windows.Forms.Panel();
            this.ChangeRoomLabel = new System.Windows.Forms.Label();
            this.CancelOption = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.operationDetail = new System.Windows.Forms.ListBox();
            this.SendOption = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.mailInput = new System.Windows.Forms.TextBox();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.MailOption = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.PrintOption.SuspendLayout();
            this.CancelOption.SuspendLayout();
            this.SendOption.SuspendLayout();
            this.MailOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(10, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(220, 20);
            this.label2.Text = "Imprimir / Enviar tícket";
            // 
            // operationTitle
            // 
            this.operationTitle.ForeColor = System.Drawing.Color.Black;
            this.operationTitle.Location = new System.Drawing.Point(10, 49);
            this.operationTitle.Name = "operationTitle";
            this.operationTitle.Size = new System.Drawing.Size(220, 16);
            this.operationTitle.Text = "Comprar";
            // 
            // PrintOption
            // 
            this.PrintOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PrintOption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(214)))), ((int)(((byte)(41)))));
            this.PrintOption.Controls.Add(this.ChangeRoomLabel);
            this.PrintOption.Location = new System.Drawing.Point(86, 209);
            this.PrintOption.Name = "PrintOption";
            this.PrintOption.Size = new System.Drawing.Size(72, 50);
            this.PrintOption.Click += new System.EventHandler(this.PrintOption_Click);
            // 
            // ChangeRoomLabel
            // 
            this.ChangeRoomLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(214)))), ((int)(((byte)(41)))));
            this.ChangeRoomLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ChangeRoomLabel.ForeColor = System.Drawing.Color.Black;
            this.ChangeRoomLabel.Location = new System.Drawing.Point(3, 5);
            this.ChangeRoomLabel.Name = "ChangeRoomLabel";
            this.ChangeRoomLabel.Size = new System.Drawing.Size(66, 15);
            this.ChangeRoomLabel.Text = "Imprimir";
            this.ChangeRoomLabel.Click += new System.EventHandler(this.PrintOption_Click);
            // 
            // CancelOption
            // 
            this.CancelOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelOption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(76)))), ((int)(((byte)(60)))));
            this.CancelOption.Controls.Add(this.label4);
            this.CancelOption.Location = new System.Drawing.Point(11, 209);
            this.CancelOption.Name = "CancelOption";
            this.CancelOption.Size = new System.Drawing.Size(72, 50);
            this.CancelOption.Click += new System.EventHandler(this.CancelOption_Click);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(76)))), ((int)(((byte)(60)))));
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(5, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 15);
            this.label4.Text = "Cancelar";
            this.label4.Click += new System.EventHandler(this.CancelOption_Click);
            // 
            // operationDetail
            // 
            this.operationDetail.BackColor = System.Drawing.Color.White;
            this.operationDetail.Enabled = false;
            this.operationDetail.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.operationDetail.Location = new System.Drawing.Point(10, 122);
            this.operationDetail.Name = "operationDetail";
            this.operationDetail.Size = new System.Drawing.Size(220, 80);
            this.operationDetail.TabIndex = 5;
            // 
            // SendOption
            // 
            this.SendOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SendOption.BackColor = System.Drawing.Color.MediumTurquoise;
            this.SendOption.Controls.Add(this.label1);
            this.SendOption.Location = new System.Drawing.Point(161, 209);
            this.SendOption.Name = "SendOption";
            this.SendOption.Size = new System.Drawing.Size(72, 50);
            this.SendOption.Click += new System.EventHandler(this.SendOption_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.MediumTurquoise;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 15);
            this.label1.Text = "Enviar";
            this.label1.Click += new System.EventHandler(this.SendOption_Click);
            // 
            // mailInput
            // 
            this.mailInput.Enabled = false;
            this.mailInput.Location = new System.Drawing.Point(9, 93);
            this.mailInput.Name = "mailInput";
            this.mailInput.Size = new System.Drawing.Size(145, 23);
            this.mailInput.TabIndex = 10;
            // 
            // MailOption
            // 
            this.MailOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MailOption.BackColor = System.Drawing.Color.MediumTurquoise;
            this.MailOption.Controls.Add(this.label3);
            this.MailOption.Location = new System.Drawing.Point(159, 67);
            this.MailOption.Name = "MailOption";
            this.MailOption.Size = new System.Drawing.Size(72, 50);
            this.MailOption.Click += new System.EventHandler(this.MailOption_Click);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.MediumTurquoise;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(3, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 35);
            this.label3.Text = "Cambiar correo";
            this.label3.Click += new System.EventHandler(this.MailOption_Click);
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Silver;
            this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(10, 72);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(150, 15);
            this.label5.Text = "Correo de envío del tícket";
            // 
            // TransactionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(242, 324);
            this.ControlBox = false;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.MailOption);
            this.Controls.Add(this.mailInput);
            this.Controls.Add(this.SendOption);
            this.Controls.Add(this.operationDetail);
            this.Controls.Add(this.PrintOption);
            this.Controls.Add(this.CancelOption);
            this.Controls.Add(this.operationTitle);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(-1, -1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TransactionView";
            this.Text = "Options";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.TransactionView_Load);
            this.Closed += new System.EventHandler(this.TransactionView_Closed);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TransactionView_KeyPress);
            this.PrintOption.ResumeLayout(false);
            this.CancelOption.ResumeLayout(false);
            this.SendOption.ResumeLayout(false);
            this.MailOption.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label operationTitle;
        private System.Windows.Forms.Panel PrintOption;
        private System.Windows.Forms.Label ChangeRoomLabel;
        private System.Windows.Forms.Panel CancelOption;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox operationDetail;
        private System.Windows.Forms.Panel SendOption;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox mailInput;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.Panel MailOption;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
    }
}
