namespace DalviTix.View
{
    partial class Settings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox WifiList;
        private System.Windows.Forms.Panel FindWifiButton;
        private System.Windows.Forms.Label FindWifiLabel;
        private System.Windows.Forms.Panel panelWifi;
        private System.Windows.Forms.Label ConnectWifiLabel;
        private System.Windows.Forms.Panel ConnectWifiButton;
        private System.Windows.Forms.TextBox textPassword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label WifiNameLabel;
        public Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.Label CurrentIP;
        private System.Windows.Forms.Panel ButtonCancel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel ButtonWifiOff;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label CurrentMac;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel WifiConnected;
        private System.Windows.Forms.Panel WarningSettings;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel PrintOnOff;
        private System.Windows.Forms.Label printStatus;
        private System.Windows.Forms.Panel panelMaster;
        private System.Windows.Forms.TextBox introPasswordMaster;
        private System.Windows.Forms.Label labelPasswordMaster;
        private System.Windows.Forms.Panel OptionGenMasterCard;
        private System.Windows.Forms.Label labelGenMasterCard;
        private System.Windows.Forms.Panel panelInfo;
        private System.Windows.Forms.Label labelInfo;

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
            this.label3 = new System.Windows.Forms.Label();
            this.WifiList = new System.Windows.Forms.ListBox();
            this.FindWifiButton = new System.Windows.Forms.Panel();
            this.FindWifiLabel = new System.Windows.Forms.Label();
            this.panelWifi = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ConnectWifiButton = new System.Windows.Forms.Panel();
            this.ConnectWifiLabel = new System.Windows.Forms.Label();
            this.WifiNameLabel = new System.Windows.Forms.Label();
            this.textPassword = new System.Windows.Forms.TextBox();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.CurrentIP = new System.Windows.Forms.Label();
            this.ButtonCancel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ButtonWifiOff = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.CurrentMac = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.WifiConnected = new System.Windows.Forms.Panel();
            this.WarningSettings = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.PrintOnOff = new System.Windows.Forms.Panel();
            this.printStatus = new System.Windows.Forms.Label();
            this.panelMaster = new System.Windows.Forms.Panel();
            this.introPasswordMaster = new System.Windows.Forms.TextBox();
            this.labelPasswordMaster = new System.Windows.Forms.Label();
            this.OptionGenMasterCard = new System.Windows.Forms.Panel();
            this.labelGenMasterCard = new System.Windows.Forms.Label();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.labelInfo = new System.Windows.Forms.Label();
            this.FindWifiButton.SuspendLayout();
            this.panelWifi.SuspendLayout();
            this.ConnectWifiButton.SuspendLayout();
            this.ButtonCancel.SuspendLayout();
            this.ButtonWifiOff.SuspendLayout();
            this.WarningSettings.SuspendLayout();
            this.PrintOnOff.SuspendLayout();
            this.panelMaster.SuspendLayout();
            this.OptionGenMasterCard.SuspendLayout();
            this.panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(5, 2);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 35);
            this.label3.Text = "wifi";
            // 
            // WifiList
            // 
            this.WifiList.BackColor = System.Drawing.Color.DimGray;
            this.WifiList.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.WifiList.ForeColor = System.Drawing.Color.White;
            this.WifiList.Location = new System.Drawing.Point(5, 80);
            this.WifiList.Name = "WifiList";
            this.WifiList.Size = new System.Drawing.Size(230, 54);
            this.WifiList.TabIndex = 1;
            this.WifiList.SelectedIndexChanged += new System.EventHandler(this.WifiList_SelectedIndexChanged);
            // 
            // FindWifiButton
            // 
            this.FindWifiButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FindWifiButton.BackColor = System.Drawing.Color.CornflowerBlue;
            this.FindWifiButton.Controls.Add(this.FindWifiLabel);
            this.FindWifiButton.Location = new System.Drawing.Point(161, 41);
            this.FindWifiButton.Name = "FindWifiButton";
            this.FindWifiButton.Size = new System.Drawing.Size(75, 35);
            this.FindWifiButton.Click += new System.EventHandler(this.FindWifiButton_Click);
            // 
            // FindWifiLabel
            // 
            this.FindWifiLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.FindWifiLabel.ForeColor = System.Drawing.Color.White;
            this.FindWifiLabel.Location = new System.Drawing.Point(5, 5);
            this.FindWifiLabel.Name = "FindWifiLabel";
            this.FindWifiLabel.Size = new System.Drawing.Size(63, 30);
            this.FindWifiLabel.Text = "BUSCAR REDES";
            this.FindWifiLabel.Click += new System.EventHandler(this.FindWifiButton_Click);
            // 
            // panelWifi
            // 
            this.panelWifi.BackColor = System.Drawing.Color.Black;
            this.panelWifi.Controls.Add(this.label8);
            this.panelWifi.Controls.Add(this.label1);
            this.panelWifi.Controls.Add(this.ConnectWifiButton);
            this.panelWifi.Controls.Add(this.WifiNameLabel);
            this.panelWifi.Controls.Add(this.textPassword);
            this.panelWifi.Location = new System.Drawing.Point(5, 136);
            this.panelWifi.Name = "panelWifi";
            this.panelWifi.Size = new System.Drawing.Size(230, 90);
            this.panelWifi.Visible = false;
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.label8.ForeColor = System.Drawing.Color.White;
            this.label8.Location = new System.Drawing.Point(3, 58);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(220, 12);
            this.label8.Text = "Pulse CONECTAR si la WiFi ya está configurada";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 12);
            this.label1.Text = "Contraseña";
            // 
            // ConnectWifiButton
            // 
            this.ConnectWifiButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConnectWifiButton.BackColor = System.Drawing.Color.CornflowerBlue;
            this.ConnectWifiButton.Controls.Add(this.ConnectWifiLabel);
            this.ConnectWifiButton.Location = new System.Drawing.Point(155, 0);
            this.ConnectWifiButton.Name = "ConnectWifiButton";
            this.ConnectWifiButton.Size = new System.Drawing.Size(74, 49);
            this.ConnectWifiButton.Click += new System.EventHandler(this.ConnectWifiButton_Click);
            // 
            // ConnectWifiLabel
            // 
            this.ConnectWifiLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ConnectWifiLabel.ForeColor = System.Drawing.Color.White;
            this.ConnectWifiLabel.Location = new System.Drawing.Point(5, 5);
            this.ConnectWifiLabel.Name = "ConnectWifiLabel";
            this.ConnectWifiLabel.Size = new System.Drawing.Size(63, 20);
            this.ConnectWifiLabel.Text = "CONECTAR";
            this.ConnectWifiLabel.Click += new System.EventHandler(this.ConnectWifiButton_Click);
            // 
            // WifiNameLabel
            // 
            this.WifiNameLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.WifiNameLabel.ForeColor = System.Drawing.Color.LawnGreen;
            this.WifiNameLabel.Location = new System.Drawing.Point(0, 0);
            this.WifiNameLabel.Name = "WifiNameLabel";
            this.WifiNameLabel.Size = new System.Drawing.Size(127, 14);
            this.WifiNameLabel.Text = "WIFI";
            // 
            // textPassword
            // 
            this.textPassword.Location = new System.Drawing.Point(0, 30);
            this.textPassword.Name = "textPassword";
            this.textPassword.Size = new System.Drawing.Size(125, 23);
            this.textPassword.TabIndex = 0;
            // 
            // CurrentIP
            // 
            this.CurrentIP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.CurrentIP.ForeColor = System.Drawing.Color.White;
            this.CurrentIP.Location = new System.Drawing.Point(139, 9);
            this.CurrentIP.Name = "CurrentIP";
            this.CurrentIP.Size = new System.Drawing.Size(100, 15);
            this.CurrentIP.Text = "0.0.0.0";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonCancel.BackColor = System.Drawing.Color.Crimson;
            this.ButtonCancel.Controls.Add(this.label4);
            this.ButtonCancel.Location = new System.Drawing.Point(83, 41);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(75, 35);
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(5, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(63, 20);
            this.label4.Text = "SALIR";
            this.label4.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(104, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 15);
            this.label2.Text = "IP";
            // 
            // ButtonWifiOff
            // 
            this.ButtonWifiOff.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonWifiOff.BackColor = System.Drawing.Color.Gold;
            this.ButtonWifiOff.Controls.Add(this.label5);
            this.ButtonWifiOff.Location = new System.Drawing.Point(5, 41);
            this.ButtonWifiOff.Name = "ButtonWifiOff";
            this.ButtonWifiOff.Size = new System.Drawing.Size(75, 35);
            this.ButtonWifiOff.Click += new System.EventHandler(this.ButtonWifiOff_Click);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(5, 5);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 20);
            this.label5.Text = "WIFI OFF";
            this.label5.Click += new System.EventHandler(this.ButtonWifiOff_Click);
            // 
            // CurrentMac
            // 
            this.CurrentMac.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.CurrentMac.ForeColor = System.Drawing.Color.White;
            this.CurrentMac.Location = new System.Drawing.Point(139, 23);
            this.CurrentMac.Name = "CurrentMac";
            this.CurrentMac.Size = new System.Drawing.Size(100, 15);
            this.CurrentMac.Text = "FFFFFFFFFFFF";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(104, 23);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(35, 15);
            this.label6.Text = "MAC";
            // 
            // WifiConnected
            // 
            this.WifiConnected.BackColor = System.Drawing.Color.Red;
            this.WifiConnected.Location = new System.Drawing.Point(66, 14);
            this.WifiConnected.Name = "WifiConnected";
            this.WifiConnected.Size = new System.Drawing.Size(10, 20);
            // 
            // WarningSettings
            // 
            this.WarningSettings.BackColor = System.Drawing.Color.Crimson;
            this.WarningSettings.Controls.Add(this.label7);
            this.WarningSettings.Location = new System.Drawing.Point(0, 85);
            this.WarningSettings.Name = "WarningSettings";
            this.WarningSettings.Size = new System.Drawing.Size(240, 120);
            this.WarningSettings.Visible = false;
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(10, 10);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(220, 100);
            this.label7.Text = "El adaptador Wifi está deshabilitado. Debe habilitarlo manualmente";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // PrintOnOff
            // 
            this.PrintOnOff.BackColor = System.Drawing.Color.LawnGreen;
            this.PrintOnOff.Controls.Add(this.printStatus);
            this.PrintOnOff.Location = new System.Drawing.Point(5, 280);
            this.PrintOnOff.Name = "PrintOnOff";
            this.PrintOnOff.Size = new System.Drawing.Size(75, 35);
            this.PrintOnOff.Visible = false;
            this.PrintOnOff.Click += new System.EventHandler(this.PrintOnOff_Click);
            // 
            // printStatus
            // 
            this.printStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.printStatus.ForeColor = System.Drawing.Color.Black;
            this.printStatus.Location = new System.Drawing.Point(2, 3);
            this.printStatus.Name = "printStatus";
            this.printStatus.Size = new System.Drawing.Size(56, 16);
            this.printStatus.Text = "PRINT ON";
            this.printStatus.Click += new System.EventHandler(this.PrintOnOff_Click);
            this.printStatus.Visible = false;
            // 
            // panelMaster
            // 
            this.panelMaster.BackColor = System.Drawing.Color.DarkOrchid;
            this.panelMaster.Controls.Add(this.introPasswordMaster);
            this.panelMaster.Controls.Add(this.labelPasswordMaster);
            this.panelMaster.Location = new System.Drawing.Point(5, 280);
            this.panelMaster.Name = "panelMaster";
            this.panelMaster.Size = new System.Drawing.Size(155, 35);
            this.panelMaster.Visible = false;
            // 
            // introPasswordMaster
            // 
            this.introPasswordMaster.BackColor = System.Drawing.Color.White;
            this.introPasswordMaster.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.introPasswordMaster.ForeColor = System.Drawing.Color.Black;
            this.introPasswordMaster.HideSelection = false;
            this.introPasswordMaster.Location = new System.Drawing.Point(83, 5);
            this.introPasswordMaster.Name = "introPasswordMaster";
            this.introPasswordMaster.Size = new System.Drawing.Size(68, 26);
            this.introPasswordMaster.TabIndex = 24;
            this.introPasswordMaster.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.introPasswordMaster_KeyPress);
            // 
            // labelPasswordMaster
            // 
            this.labelPasswordMaster.Font = new System.Drawing.Font("Arial", 7F, System.Drawing.FontStyle.Regular);
            this.labelPasswordMaster.ForeColor = System.Drawing.Color.White;
            this.labelPasswordMaster.Location = new System.Drawing.Point(6, 7);
            this.labelPasswordMaster.Name = "labelPasswordMaster";
            this.labelPasswordMaster.Size = new System.Drawing.Size(69, 25);
            this.labelPasswordMaster.Text = "Contraseña y pulse ENTER";
            // 
            // OptionGenMasterCard
            // 
            this.OptionGenMasterCard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OptionGenMasterCard.BackColor = System.Drawing.Color.DarkGray;
            this.OptionGenMasterCard.Controls.Add(this.labelGenMasterCard);
            this.OptionGenMasterCard.Location = new System.Drawing.Point(162, 280);
            this.OptionGenMasterCard.Name = "OptionGenMasterCard";
            this.OptionGenMasterCard.Size = new System.Drawing.Size(77, 35);
            this.OptionGenMasterCard.Click += new System.EventHandler(this.OptionGenMasterCard_Click);
            // 
            // labelGenMasterCard
            // 
            this.labelGenMasterCard.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelGenMasterCard.ForeColor = System.Drawing.Color.Black;
            this.labelGenMasterCard.Location = new System.Drawing.Point(5, 5);
            this.labelGenMasterCard.Name = "labelGenMasterCard";
            this.labelGenMasterCard.Size = new System.Drawing.Size(66, 29);
            this.labelGenMasterCard.Text = "Generar MasterCard";
            this.labelGenMasterCard.Click += new System.EventHandler(this.OptionGenMasterCard_Click);
            // 
            // panelInfo
            // 
            this.panelInfo.BackColor = System.Drawing.Color.Black;
            this.panelInfo.Controls.Add(this.labelInfo);
            this.panelInfo.Location = new System.Drawing.Point(0, 226);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(240, 48);
            this.panelInfo.Visible = false;
            // 
            // labelInfo
            // 
            this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelInfo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.labelInfo.ForeColor = System.Drawing.Color.White;
            this.labelInfo.Location = new System.Drawing.Point(5, 21);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(234, 24);
            // 
            // Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.WarningSettings);
            this.Controls.Add(this.panelInfo);
            this.Controls.Add(this.OptionGenMasterCard);
            this.Controls.Add(this.panelMaster);
            this.Controls.Add(this.PrintOnOff);
            this.Controls.Add(this.WifiConnected);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.CurrentMac);
            this.Controls.Add(this.ButtonWifiOff);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.CurrentIP);
            this.Controls.Add(this.panelWifi);
            this.Controls.Add(this.FindWifiButton);
            this.Controls.Add(this.WifiList);
            this.Controls.Add(this.label3);
            this.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(-1, -1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.Text = "Options";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Settings_Load);
            this.Closed += new System.EventHandler(this.Settings_Closed);
            this.FindWifiButton.ResumeLayout(false);
            this.panelWifi.ResumeLayout(false);
            this.ConnectWifiButton.ResumeLayout(false);
            this.ButtonCancel.ResumeLayout(false);
            this.ButtonWifiOff.ResumeLayout(false);
            this.WarningSettings.ResumeLayout(false);
            this.PrintOnOff.ResumeLayout(false);
            this.panelMaster.ResumeLayout(false);
            this.OptionGenMasterCard.ResumeLayout(false);
            this.panelInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
