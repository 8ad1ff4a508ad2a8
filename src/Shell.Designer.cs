using System;
using System.Windows.Forms;
using DalviTix.Model;

namespace DalviTix
{
    partial class Shell
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DaysInCard = new System.Windows.Forms.Label();
            this.RoomInCard = new System.Windows.Forms.Label();
            this.WifiOnOff = new System.Windows.Forms.Panel();
            this.panelAlfa = new System.Windows.Forms.Panel();
            this.RechargeCardOption = new System.Windows.Forms.Panel();
            this.defaultRechargeCard = new System.Windows.Forms.Panel();
            this.RechargeCardLabel = new System.Windows.Forms.Label();
            this.BuyCardOption = new System.Windows.Forms.Panel();
            this.defaultBuyCard = new System.Windows.Forms.Panel();
            this.BuyCardLabel = new System.Windows.Forms.Label();
            this.ReturnCardOption = new System.Windows.Forms.Panel();
            this.defaultReturnCard = new System.Windows.Forms.Panel();
            this.ReturnCardLabel = new System.Windows.Forms.Label();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.CurrentVersion = new System.Windows.Forms.Label();
            this.Warning = new System.Windows.Forms.Panel();
            this.WarningText = new System.Windows.Forms.Label();
            this.panelRoom = new System.Windows.Forms.Panel();
            this.NewRoomNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.PrintTicketOption = new System.Windows.Forms.Panel();
            this.PrintTicketLabel = new System.Windows.Forms.Label();
            this.ChangeRoomOption = new System.Windows.Forms.Panel();
            this.ChangeRoomLabel = new System.Windows.Forms.Label();
            this.VoidOption = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.panelOfferSelected = new System.Windows.Forms.Panel();
            this.helpOption = new System.Windows.Forms.Panel();
            this.helpLabel = new System.Windows.Forms.Label();
            this.OfferDescription = new System.Windows.Forms.Label();
            this.panelCurrentCard = new System.Windows.Forms.Panel();
            this.offersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridTickets = new System.Windows.Forms.DataGrid();
            this.panelButton = new System.Windows.Forms.Panel();
            this.SettingOptions = new System.Windows.Forms.Panel();
            this.ConfigurationLabel = new System.Windows.Forms.Label();
            this.panelAlfa.SuspendLayout();
            this.RechargeCardOption.SuspendLayout();
            this.BuyCardOption.SuspendLayout();
            this.ReturnCardOption.SuspendLayout();
            this.Warning.SuspendLayout();
            this.panelRoom.SuspendLayout();
            this.PrintTicketOption.SuspendLayout();
            this.ChangeRoomOption.SuspendLayout();
            this.VoidOption.SuspendLayout();
            this.panelOfferSelected.SuspendLayout();
            this.helpOption.SuspendLayout();
            this.panelCurrentCard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.offersBindingSource)).BeginInit();
            this.panelButton.SuspendLayout();
            this.SettingOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // DaysInCard
            // 
            this.DaysInCard.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.DaysInCard.ForeColor = System.Drawing.Color.LightGreen;
            this.DaysInCard.Location = new System.Drawing.Point(4, 5);
            this.DaysInCard.Name = "DaysInCard";
            this.DaysInCard.Size = new System.Drawing.Size(90, 16);
            this.DaysInCard.Text = "Dravavio Hotels";
            // 
            // RoomInCard
            // 
            this.RoomInCard.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.RoomInCard.ForeColor = System.Drawing.Color.White;
            this.RoomInCard.Location = new System.Drawing.Point(112, 5);
            this.RoomInCard.Name = "RoomInCard";
            this.RoomInCard.Size = new System.Drawing.Size(120, 16);
            this.RoomInCard.Text = "Introduzca una tarjeta";
            this.RoomInCard.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // WifiOnOff
            // 
            this.WifiOnOff.BackColor = System.Drawing.Color.Red;
            this.WifiOnOff.Location = new System.Drawing.Point(230, 2);
            this.WifiOnOff.Name = "WifiOnOff";
            this.WifiOnOff.Size = new System.Drawing.Size(8, 20);
            this.WifiOnOff.Visible = false;
            // 
            // panelAlfa
            // 
            this.panelAlfa.BackColor = System.Drawing.Color.Black;
            this.panelAlfa.Controls.Add(this.RechargeCardOption);
            this.panelAlfa.Controls.Add(this.BuyCardOption);
            this.panelAlfa.Controls.Add(this.ReturnCardOption);
            this.panelAlfa.Location = new System.Drawing.Point(0, 0);
            this.panelAlfa.Name = "panelAlfa";
            this.panelAlfa.Size = new System.Drawing.Size(240, 50);
            this.panelAlfa.Visible = false;
            // 
            // RechargeCardOption
            // 
            this.RechargeCardOption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RechargeCardOption.BackColor = System.Drawing.Color.DarkGray;
            this.RechargeCardOption.Controls.Add(this.defaultRechargeCard);
            this.RechargeCardOption.Controls.Add(this.RechargeCardLabel);
            this.RechargeCardOption.Enabled = false;
            this.RechargeCardOption.Location = new System.Drawing.Point(81, 0);
            this.RechargeCardOption.Name = "RechargeCardOption";
            this.RechargeCardOption.Size = new System.Drawing.Size(77, 49);
            this.RechargeCardOption.Click += new System.EventHandler(this.RechargeCardOption_Click);
            // 
            // defaultRechargeCard
            // 
            this.defaultRechargeCard.BackColor = System.Drawing.Color.LightGreen;
            this.defaultRechargeCard.Location = new System.Drawing.Point(5, 30);
            this.defaultRechargeCard.Name = "defaultRechargeCard";
            this.defaultRechargeCard.Size = new System.Drawing.Size(12, 12);
            this.defaultRechargeCard.Visible = false;
            // 
            // RechargeCardLabel
            // 
            this.RechargeCardLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.RechargeCardLabel.ForeColor = System.Drawing.Color.White;
            this.RechargeCardLabel.Location = new System.Drawing.Point(5, 5);
            this.RechargeCardLabel.Name = "RechargeCardLabel";
            this.RechargeCardLabel.Size = new System.Drawing.Size(63, 20);
            this.RechargeCardLabel.Text = "RECARGAR";
            this.RechargeCardLabel.Click += new System.EventHandler(this.RechargeCardOption_Click);
            // 
            // BuyCardOption
            // 
            this.BuyCardOption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BuyCardOption.BackColor = System.Drawing.Color.DarkGray;
            this.BuyCardOption.Controls.Add(this.defaultBuyCard);
            this.BuyCardOption.Controls.Add(this.BuyCardLabel);
            this.BuyCardOption.Enabled = false;
            this.BuyCardOption.Location = new System.Drawing.Point(0, 0);
            this.BuyCardOption.Name = "BuyCardOption";
            this.BuyCardOption.Size = new System.Drawing.Size(77, 49);
            this.BuyCardOption.Click += new System.EventHandler(this.BuyCardOption_Click);
            // 
            // defaultBuyCard
            // 
            this.defaultBuyCard.BackColor = System.Drawing.Color.LightGreen;
            this.defaultBuyCard.Location = new System.Drawing.Point(5, 30);
            this.defaultBuyCard.Name = "defaultBuyCard";
            this.defaultBuyCard.Size = new System.Drawing.Size(12, 12);
            this.defaultBuyCard.Visible = false;
            // 
            // BuyCardLabel
            // 
            this.BuyCardLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.BuyCardLabel.ForeColor = System.Drawing.Color.White;
            this.BuyCardLabel.Location = new System.Drawing.Point(5, 5);
            this.BuyCardLabel.Name = "BuyCardLabel";
            this.BuyCardLabel.Size = new System.Drawing.Size(63, 20);
            this.BuyCardLabel.Text = "COMPRAR";
            this.BuyCardLabel.Click += new System.EventHandler(this.BuyCardOption_Click);
            // 
            // ReturnCardOption
            // 
            this.ReturnCardOption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReturnCardOption.BackColor = System.Drawing.Color.DarkGray;
            this.ReturnCardOption.Controls.Add(this.defaultReturnCard);
            this.ReturnCardOption.Controls.Add(this.ReturnCardLabel);
            this.ReturnCardOption.Enabled = false;
            this.ReturnCardOption.Location = new System.Drawing.Point(162, 0);
            this.ReturnCardOption.Name = "ReturnCardOption";
            this.ReturnCardOption.Size = new System.Drawing.Size(78, 49);
            this.ReturnCardOption.Click += new System.EventHandler(this.ReturnCardOption_Click);
            // 
            // defaultReturnCard
            // 
            this.defaultReturnCard.BackColor = System.Drawing.Color.LightGreen;
            this.defaultReturnCard.Location = new System.Drawing.Point(5, 30);
            this.defaultReturnCard.Name = "defaultReturnCard";
            this.defaultReturnCard.Size = new System.Drawing.Size(12, 12);
            this.defaultReturnCard.Visible = false;
            // 
            // ReturnCardLabel
            // 
            this.ReturnCardLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ReturnCardLabel.ForeColor = System.Drawing.Color.White;
            this.ReturnCardLabel.Location = new System.Drawing.Point(5, 5);
            this.ReturnCardLabel.Name = "ReturnCardLabel";
            this.ReturnCardLabel.Size = new System.Drawing.Size(63, 20);
            this.ReturnCardLabel.Text = "DEVOLVER";
            this.ReturnCardLabel.Click += new System.EventHandler(this.ReturnCardOption_Click);
            // 
            // panelMenu
            // 
            this.panelMenu.BackColor = System.Drawing.Color.Black;
            this.panelMenu.Location = new System.Drawing.Point(0, 100);
            this.panelMenu.Name = "panelMenu";
            this.panelMenu.Size = new System.Drawing.Size(240, 158);
            this.panelMenu.Visible = false;
            // 
            // CurrentVersion
            // 
            this.CurrentVersion.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.CurrentVersion.ForeColor = System.Drawing.Color.DarkGray;
            this.CurrentVersion.Location = new System.Drawing.Point(129, 10);
            this.CurrentVersion.Name = "CurrentVersion";
            this.CurrentVersion.Size = new System.Drawing.Size(96, 14);
            this.CurrentVersion.Text = "Versión";
            this.CurrentVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // Warning
            // 
            this.Warning.BackColor = System.Drawing.Color.Black;
            this.Warning.Controls.Add(this.WarningText);
            this.Warning.Location = new System.Drawing.Point(0, 52);
            this.Warning.Name = "Warning";
            this.Warning.Click += new System.EventHandler(this.Warning_Click);
            this.Warning.Size = new System.Drawing.Size(240, 46);
            this.Warning.Visible = false;
            // 
            // WarningText
            // 
            this.WarningText.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.WarningText.ForeColor = System.Drawing.Color.Black;
            this.WarningText.Location = new System.Drawing.Point(5, 5);
            this.WarningText.Name = "WarningText";
            this.WarningText.Size = new System.Drawing.Size(230, 40);
            this.WarningText.Text = "Atención";
            this.WarningText.Click += new System.EventHandler(this.Warning_Click);
            this.WarningText.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelRoom
            // 
            this.panelRoom.BackColor = System.Drawing.Color.DarkOrchid;
            this.panelRoom.Controls.Add(this.NewRoomNumber);
            this.panelRoom.Controls.Add(this.label1);
            this.panelRoom.Location = new System.Drawing.Point(0, 261);
            this.panelRoom.Name = "panelRoom";
            this.panelRoom.Size = new System.Drawing.Size(158, 35);
            this.panelRoom.Visible = false;
            // 
            // NewRoomNumber
            // 
            this.NewRoomNumber.BackColor = System.Drawing.Color.White;
            this.NewRoomNumber.Enabled = false;
            this.NewRoomNumber.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.NewRoomNumber.ForeColor = System.Drawing.Color.Black;
            this.NewRoomNumber.HideSelection = false;
            this.NewRoomNumber.Location = new System.Drawing.Point(87, 3);
            this.NewRoomNumber.Name = "NewRoomNumber";
            this.NewRoomNumber.Size = new System.Drawing.Size(68, 29);
            this.NewRoomNumber.TabIndex = 24;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 7F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(7, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 25);
            this.label1.Text = "Nº habitación y pulse ENTER";
            // 
            // PrintTicketOption
            // 
            this.PrintTicketOption.BackColor = System.Drawing.Color.DarkGray;
            this.PrintTicketOption.Controls.Add(this.PrintTicketLabel);
            this.PrintTicketOption.Enabled = false;
            this.PrintTicketOption.Location = new System.Drawing.Point(0, 261);
            this.PrintTicketOption.Name = "PrintTicketOption";
            this.PrintTicketOption.Size = new System.Drawing.Size(76, 35);
            this.PrintTicketOption.Visible = false;
            this.PrintTicketOption.Click += new System.EventHandler(this.PrintTicketOption_Click);
            // 
            // PrintTicketLabel
            // 
            this.PrintTicketLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.PrintTicketLabel.ForeColor = System.Drawing.Color.White;
            this.PrintTicketLabel.Location = new System.Drawing.Point(4, 3);
            this.PrintTicketLabel.Name = "PrintTicketLabel";
            this.PrintTicketLabel.Size = new System.Drawing.Size(68, 29);
            this.PrintTicketLabel.Text = "Impresión último tícket";
            this.PrintTicketLabel.Click += new System.EventHandler(this.PrintTicketOption_Click);
            // 
            // ChangeRoomOption
            // 
            this.ChangeRoomOption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ChangeRoomOption.BackColor = System.Drawing.Color.DarkGray;
            this.ChangeRoomOption.Controls.Add(this.ChangeRoomLabel);
            this.ChangeRoomOption.Enabled = false;
            this.ChangeRoomOption.Location = new System.Drawing.Point(161, 261);
            this.ChangeRoomOption.Name = "ChangeRoomOption";
            this.ChangeRoomOption.Size = new System.Drawing.Size(77, 35);
            this.ChangeRoomOption.Visible = false;
            this.ChangeRoomOption.Click += new System.EventHandler(this.ChangeRoomOption_Click);
            // 
            // ChangeRoomLabel
            // 
            this.ChangeRoomLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ChangeRoomLabel.ForeColor = System.Drawing.Color.White;
            this.ChangeRoomLabel.Location = new System.Drawing.Point(5, 5);
            this.ChangeRoomLabel.Name = "ChangeRoomLabel";
            this.ChangeRoomLabel.Size = new System.Drawing.Size(66, 29);
            this.ChangeRoomLabel.Text = "Cambiar habitación";
            this.ChangeRoomLabel.Click += new System.EventHandler(this.ChangeRoomOption_Click);
            // 
            // VoidOption
            // 
            this.VoidOption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.VoidOption.BackColor = System.Drawing.Color.DarkGray;
            this.VoidOption.Controls.Add(this.label2);
            this.VoidOption.Location = new System.Drawing.Point(81, 261);
            this.VoidOption.Name = "VoidOption";
            this.VoidOption.Size = new System.Drawing.Size(76, 35);
            this.VoidOption.Visible = false;
            this.VoidOption.Click += new System.EventHandler(this.VoidOption_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(5, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 24);
            this.label2.Text = "Histórico de tíckets";
            this.label2.Click += new System.EventHandler(this.VoidOption_Click);
            // 
            // panelOfferSelected
            // 
            this.panelOfferSelected.BackColor = System.Drawing.Color.Black;
            this.panelOfferSelected.Controls.Add(this.helpOption);
            this.panelOfferSelected.Controls.Add(this.OfferDescription);
            this.panelOfferSelected.Location = new System.Drawing.Point(0, 77);
            this.panelOfferSelected.Name = "panelOfferSelected";
            this.panelOfferSelected.Size = new System.Drawing.Size(240, 20);
            this.panelOfferSelected.Visible = false;
            // 
            // helpOption
            // 
            this.helpOption.BackColor = System.Drawing.Color.Gray;
            this.helpOption.Controls.Add(this.helpLabel);
            this.helpOption.Location = new System.Drawing.Point(207, -3);
            this.helpOption.Name = "helpOption";
            this.helpOption.Size = new System.Drawing.Size(31, 24);
            this.helpOption.Click += new System.EventHandler(this.help_Click);
            // 
            // helpLabel
            // 
            this.helpLabel.Location = new System.Drawing.Point(7, 4);
            this.helpLabel.Name = "helpLabel";
            this.helpLabel.Size = new System.Drawing.Size(18, 20);
            this.helpLabel.Text = "?";
            this.helpLabel.Click += new System.EventHandler(this.help_Click);
            this.helpLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // OfferDescription
            // 
            this.OfferDescription.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.OfferDescription.ForeColor = System.Drawing.Color.White;
            this.OfferDescription.Location = new System.Drawing.Point(5, 3);
            this.OfferDescription.Name = "OfferDescription";
            this.OfferDescription.Size = new System.Drawing.Size(203, 18);
            this.OfferDescription.Text = "Sin oferta seleccionada";
            // 
            // panelCurrentCard
            // 
            this.panelCurrentCard.BackColor = System.Drawing.Color.Black;
            this.panelCurrentCard.Controls.Add(this.DaysInCard);
            this.panelCurrentCard.Controls.Add(this.RoomInCard);
            this.panelCurrentCard.Location = new System.Drawing.Point(0, 52);
            this.panelCurrentCard.Name = "panelCurrentCard";
            this.panelCurrentCard.Size = new System.Drawing.Size(240, 30);
            this.panelCurrentCard.Visible = false;
            // 
            // offersBindingSource
            // 
            this.offersBindingSource.DataSource = typeof(DalviTix.Model.Offers);
            // 
            // dataGridTickets
            // 
            this.dataGridTickets.BackgroundColor = System.Drawing.Color.DimGray;
            this.dataGridTickets.DataSource = this.offersBindingSource;
            this.dataGridTickets.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.dataGridTickets.ForeColor = System.Drawing.Color.Black;
            this.dataGridTickets.GridLineColor = System.Drawing.Color.DarkOrchid;
            this.dataGridTickets.HeaderBackColor = System.Drawing.Color.White;
            this.dataGridTickets.HeaderForeColor = System.Drawing.Color.Black;
            
            this.dataGridTickets.Location = new System.Drawing.Point(0, 52);
            this.dataGridTickets.Name = "dataGridTickets";
            this.dataGridTickets.SelectionBackColor = System.Drawing.Color.DarkOrchid;
            this.dataGridTickets.SelectionForeColor = System.Drawing.Color.White;
            this.dataGridTickets.Size = new System.Drawing.Size(240, 206);
            this.dataGridTickets.TabIndex = 1;
            this.dataGridTickets.Visible = false;
            this.dataGridTickets.Click += new System.EventHandler(this.dataGridTickets_Click);

            // 
            // panelButton
            // 
            this.panelButton.BackColor = System.Drawing.Color.Black;
            this.panelButton.Controls.Add(this.SettingOptions);
            this.panelButton.Controls.Add(this.CurrentVersion);
            this.panelButton.Controls.Add(this.WifiOnOff);
            this.panelButton.Location = new System.Drawing.Point(0, 298);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(240, 24);
            this.panelButton.Visible = false;
            // 
            // SettingOptions
            // 
            this.SettingOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SettingOptions.BackColor = System.Drawing.Color.Black;
            this.SettingOptions.Controls.Add(this.ConfigurationLabel);
            this.SettingOptions.Location = new System.Drawing.Point(0, 0);
            this.SettingOptions.Name = "SettingOptions";
            this.SettingOptions.Size = new System.Drawing.Size(123, 24);
            this.SettingOptions.Click += new System.EventHandler(this.SettingOptions_Click);
            // 
            // ConfigurationLabel
            // 
            this.ConfigurationLabel.BackColor = System.Drawing.Color.Black;
            this.ConfigurationLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.ConfigurationLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.ConfigurationLabel.Location = new System.Drawing.Point(3, 10);
            this.ConfigurationLabel.Name = "ConfigurationLabel";
            this.ConfigurationLabel.Size = new System.Drawing.Size(65, 12);
            this.ConfigurationLabel.Text = "Configuración";
            this.ConfigurationLabel.Click += new System.EventHandler(this.SettingOptions_Click);
            // 
            // Shell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.panelRoom);
            this.Controls.Add(this.PrintTicketOption);
            this.Controls.Add(this.panelOfferSelected);
            this.Controls.Add(this.panelCurrentCard);
            this.Controls.Add(this.VoidOption);
            this.Controls.Add(this.ChangeRoomOption);
            this.Controls.Add(this.panelAlfa);
            this.Controls.Add(this.panelMenu);
            this.Controls.Add(this.dataGridTickets);
            this.Controls.Add(this.Warning);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Shell";
            this.Text = "Dravavio Hotels";
            this.Load += new System.EventHandler(this.Shell_Load);
            this.Click += new System.EventHandler(this.Shell_Click);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Shell_KeyPress);
            this.panelAlfa.ResumeLayout(false);
            this.RechargeCardOption.ResumeLayout(false);
            this.BuyCardOption.ResumeLayout(false);
            this.ReturnCardOption.ResumeLayout(false);
            this.Warning.ResumeLayout(false);
            this.panelRoom.ResumeLayout(false);
            this.PrintTicketOption.ResumeLayout(false);
            this.ChangeRoomOption.ResumeLayout(false);
            this.VoidOption.ResumeLayout(false);
            this.panelOfferSelected.ResumeLayout(false);
            this.helpOption.ResumeLayout(false);
            this.panelCurrentCard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.offersBindingSource)).EndInit();
            this.panelButton.ResumeLayout(false);
            this.SettingOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public Panel panelAlfa;
        private Panel ReturnCardOption;
        private Label ReturnCardLabel;
        private Label BuyCardLabel;
        private Panel panelMenu;
        private Panel RechargeCardOption;
        private Label RechargeCardLabel;
        private Panel Warning;
        private Label WarningText;
        private Panel panelRoom;
        private TextBox NewRoomNumber;
        private Panel BuyCardOption;
        private Panel WifiOnOff;
        private Panel PrintTicketOption;
        private Label PrintTicketLabel;
        private Panel ChangeRoomOption;
        private Label ChangeRoomLabel;
        private Panel VoidOption;
        private Panel panelOfferSelected;
        private Label OfferDescription;
        private Label DaysInCard;
        private Label RoomInCard;
        private Panel panelCurrentCard;
        private Label label1;
        private Panel defaultRechargeCard;
        private Panel defaultBuyCard;
        private DataGrid dataGridTickets;
        private System.Windows.Forms.BindingSource offersBindingSource;
        private Label label2;
        private Panel defaultReturnCard;
        private Label CurrentVersion;
        private Panel helpOption;
        private Label helpLabel;
        private Panel panelButton;
        private Panel SettingOptions;
        private Label ConfigurationLabel;

    }
}
