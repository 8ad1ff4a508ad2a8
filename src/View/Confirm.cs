/*
 * Shows a fixed-size, always-on-top dialog that summarises the pending card operation and records
 * whether the user accepts it. On load it fills a title, a read-only detail list and a warning
 * line from the shared Transactions state (CurrentOperation and CurrentPaymentObject). It picks
 * the room-aware or room-less layout from Configuration.WithRooms. Clicking the green or red panel
 * or its text, or pressing Enter or Escape, writes the answer to Transactions.TransacionConfirmed
 * and closes the form. That shared flag is the form's only output.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DalviTix.Model;
namespace DalviTix.View
{
  public class Confirm :  Form
    {
        /// <summary>
        /// The designer code never creates this container, so it stays null and Dispose skips it
        /// unless something else assigns it.
        /// </summary>
        private IContainer components = null;

        private Label operationTitle;
        /// <summary>
        /// Green accept panel; its label is wired to the same click handler, so clicks on the text
        /// and on the panel background both confirm.
        /// </summary>
        private Panel ConfirmOption;
        private Label ConfirmLabel;
        /// <summary>
        /// Red cancel panel; like the accept panel, its label shares the click handler.
        /// </summary>
        private Panel CancelOption;
        private Label CancelLabel;
        /// <summary>
        /// Disabled in the designer, so it only displays the summary lines and cannot be selected.
        /// </summary>
        private ListBox operationDetail;
        /// <summary>
        /// Left empty unless the chosen case sets it; a purchase on an inactive card and the error
        /// case show no warning.
        /// </summary>
        private Label warning;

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

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            operationTitle = new Label();
            ConfirmOption = new Panel();
            ConfirmLabel = new Label();
            CancelOption = new Panel();
            CancelLabel = new Label();
            operationDetail = new ListBox();
            warning = new Label();
            ConfirmOption.SuspendLayout();
            CancelOption.SuspendLayout();
            SuspendLayout();
            // 
            // operationTitle
            // 
            operationTitle.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            operationTitle.ForeColor = Color.Black;
            operationTitle.Location = new Point(10, 5);
            operationTitle.Name = "operationTitle";
            operationTitle.Size = new Size(220, 25);
            operationTitle.Text = "Comprar";
            // 
            // ConfirmOption
            // 
            ConfirmOption.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
                                                    | AnchorStyles.Right));
            ConfirmOption.BackColor = Color.FromArgb(((Int32) (((Byte) (87)))), ((Int32) (((Byte) (214)))),
                                                     ((Int32) (((Byte) (41)))));
            ConfirmOption.Controls.Add(ConfirmLabel);
            ConfirmOption.Location = new Point(130, 141);
            ConfirmOption.Name = "ConfirmOption";
            ConfirmOption.Size = new Size(100, 42);
            ConfirmOption.Click += new EventHandler(ConfirmOption_Click);
            // 
            // ConfirmLabel
            // 
            ConfirmLabel.BackColor = Color.FromArgb(((Int32) (((Byte) (87)))), ((Int32) (((Byte) (214)))),
                                                       ((Int32) (((Byte) (41)))));
            ConfirmLabel.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            ConfirmLabel.ForeColor = Color.Black;
            ConfirmLabel.Location = new Point(5, 5);
            ConfirmLabel.Name = "ConfirmLabel";
            ConfirmLabel.Size = new Size(66, 15);
            ConfirmLabel.Text = "Continuar";
            ConfirmLabel.Click += new EventHandler(ConfirmOption_Click);
            // 
            // CancelOption
            // 
            CancelOption.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
                                                   | AnchorStyles.Right));
            CancelOption.BackColor = Color.FromArgb(((Int32) (((Byte) (231)))), ((Int32) (((Byte) (76)))),
                                                    ((Int32) (((Byte) (60)))));
            CancelOption.Controls.Add(CancelLabel);
            CancelOption.Location = new Point(8, 141);
            CancelOption.Name = "CancelOption";
            CancelOption.Size = new Size(100, 42);
            CancelOption.Click += new EventHandler(CancelOption_Click);
            // 
            // CancelLabel
            // 
            CancelLabel.BackColor = Color.FromArgb(((Int32) (((Byte) (231)))), ((Int32) (((Byte) (76)))),
                                              ((Int32) (((Byte) (60)))));
            CancelLabel.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            CancelLabel.ForeColor = Color.Black;
            CancelLabel.Location = new Point(5, 5);
            CancelLabel.Name = "CancelLabel";
            CancelLabel.Size = new Size(66, 15);
            CancelLabel.Text = "Cancelar";
            CancelLabel.Click += new EventHandler(CancelOption_Click);
            // 
            // operationDetail
            // 
            operationDetail.BackColor = Color.White;
            operationDetail.Enabled = false;
            operationDetail.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            operationDetail.Location = new Point(10, 31);
            operationDetail.Name = "operationDetail";
            operationDetail.Size = new Size(220, 58);
            operationDetail.TabIndex = 5;
            // 
            // warning
            // 
            warning.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            warning.ForeColor = Color.Black;
            warning.Location = new Point(10, 95);
            warning.Name = "warning";
            warning.Size = new Size(220, 40);
            // 
            // Confirm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = Color.White;
            ClientSize = new Size(240, 183);
            ControlBox = false;
            Controls.Add(ConfirmOption);
            Controls.Add(CancelOption);
            Controls.Add(operationDetail);
            Controls.Add(warning);
            Controls.Add(operationTitle);
            ForeColor = Color.Black;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Location = new Point(0, 52);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Confirm";
            Text = "Options";
            TopMost = true;
            Load += new EventHandler(Confirm_Load);
            KeyPress += new KeyPressEventHandler(Confirm_KeyPress);
            ConfirmOption.ResumeLayout(false);
            CancelOption.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private void Confirm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only carriage return and escape act here; any other character falls through the
            // switch and leaves the dialog open.
            switch (e.KeyChar)
            {
                // Enter arrives as '\r', so it counts as accepting, the same as clicking the green
                // panel.
                case '\r':      /* Enter key       */
                    // Resolves to the same Transactions class that the other handlers reach
                    // through the DalviTix.Model using directive.
                    Model.Transactions.TransacionConfirmed = true;
                    this.Close();
                    break;
                case '\x1b':    /* esc key         */
                    Transactions.TransacionConfirmed = false;
                    this.Close();
                    break;
            }
        }

        public Confirm()
        {
            // Builds the controls and wires the Load, KeyPress and click handlers, so every field
            // exists before Confirm_Load runs.
            InitializeComponent();
        }

        private void Confirm_Load(object sender, EventArgs e)
        {
            this.operationDetail.Items.Clear();
            // Only an exact 0 selects the room-less layout; any other value, including a negative
            // one, adds room lines.
            if (Configuration.WithRooms == 0)
            {
                ConfirmWithoutRoom(sender, e);
            }
            else
            {
                ConfirmWithRoom(sender, e);
            }            
        }

        private void ConfirmWithoutRoom(object sender, EventArgs e)
        {
            this.operationDetail.Items.Clear();
            // Each case sets the title and the detail lines; an unknown operation falls to the
            // default branch.
            switch (Transactions.CurrentOperation)
            {
                //Comprar
                case OperationTypes.BuyCard:
                    {
                        // An inactive card gets a plain new-card summary; an active card gets the
                        // same three lines plus a warning about its current balance.
                        if (!Transactions.CurrentPaymentObject.Active)
                        {
                            this.operationTitle.Text = "Compra de tarjeta nueva";
                            this.operationDetail.Items.Add(string.Format("Oferta: {0}", Transactions.CurrentPaymentObject.OfferName));
                            this.operationDetail.Items.Add(string.Format("Días: {0}", Transactions.CurrentPaymentObject.OfferDays));
                            this.operationDetail.Items.Add(string.Format("Importe a cobrar: {0}", Transactions.CurrentPaymentObject.OfferPrice));
                        }
                        else
                        {
                            this.operationDetail.Items.Add(string.Format("Oferta: {0}", Transactions.CurrentPaymentObject.OfferName));
                            this.operationDetail.Items.Add(string.Format("Días: {0}", Transactions.CurrentPaymentObject.OfferDays));
                            this.operationDetail.Items.Add(string.Format("Importe a cobrar: {0}", Transactions.CurrentPaymentObject.OfferPrice));
                            this.operationTitle.Text = "Compra sobre tarjeta activa";
                            // For example, a CurrentBalance of 5 shows "La tarjeta tiene un saldo
                            // de 5 días..." and points the user to the recharge option instead.
                            this.warning.Text = string.Format("La tarjeta tiene un saldo de {0} días. Utilice la opción de Recarga si no desea perder el saldo", Transactions.CurrentPaymentObject.CurrentBalance);
                        }
                    }
                    break;
                //Recargar
                case OperationTypes.RechargeCard:
                    {
                        this.operationTitle.Text = "Recarga de días";
                        this.operationDetail.Items.Add(string.Format("Oferta: {0}", Transactions.CurrentPaymentObject.OfferName));
                        this.operationDetail.Items.Add(string.Format("Días: {0}", Transactions.CurrentPaymentObject.OfferDays));
                        this.operationDetail.Items.Add(string.Format("Importe a cobrar: {0}", Transactions.CurrentPaymentObject.OfferPrice));
                        this.warning.Text = string.Format("La tarjeta ya tiene un saldo de {0} días", Transactions.CurrentPaymentObject.CurrentBalance);
                    }
                    break;
                //Devolución.
                case OperationTypes.ReturnCard:
                    {
                        this.operationTitle.Text = "Devolución de la tarjeta";
                        // A return lists no offer, days or price, only the notice that the card
                        // will be cancelled, with the balance in the warning.
                        this.operationDetail.Items.Add(string.Format("La tarjeta será anulada"));
                        this.warning.Text = string.Format("La tarjeta tiene un saldo de {0} días", Transactions.CurrentPaymentObject.CurrentBalance);
                    }
                    break;
                // Sets only the title to "Error" and leaves the list and warning empty; both
                // choices still work and set the flag as usual.
                default:
                    {
                        this.operationTitle.Text = "Error";
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors ConfirmWithoutRoom but adds a room line taken from RoomId to the new-card
        /// purchase, recharge and return summaries.
        /// </summary>
        private void ConfirmWithRoom(object sender, EventArgs e)
        {
            this.operationDetail.Items.Clear();
            switch (Transactions.CurrentOperation)
            {
                //Comprar
                case OperationTypes.BuyCard:
                    {
                        if (!Transactions.CurrentPaymentObject.Active)
                        {
                            this.operationTitle.Text = "Compra de tarjeta nueva";
                            this.operationDetail.Items.Add(string.Format("Oferta: {0}", Transactions.CurrentPaymentObject.OfferName));
                            this.operationDetail.Items.Add(string.Format("Días: {0}", Transactions.CurrentPaymentObject.OfferDays));
                            // The room line goes between the days and the amount, so the list
                            // holds four entries.
                            this.operationDetail.Items.Add(string.Format("Habitación: {0}", Transactions.CurrentPaymentObject.RoomId));
                            this.operationDetail.Items.Add(string.Format("Importe a cobrar: {0}", Transactions.CurrentPaymentObject.OfferPrice));
                        }
                        else
                        {
                            // The active-card branch adds no room line, so it matches the
                            // room-less version exactly.
                            this.operationDetail.Items.Add(string.Format("Oferta: {0}", Transactions.CurrentPaymentObject.OfferName));
                            this.operationDetail.Items.Add(string.Format("Días: {0}", Transactions.CurrentPaymentObject.OfferDays));
                            this.operationDetail.Items.Add(string.Format("Importe a cobrar: {0}", Transactions.CurrentPaymentObject.OfferPrice));
                            this.operationTitle.Text = "Compra sobre tarjeta activa";
                            this.warning.Text = string.Format("La tarjeta tiene un saldo de {0} días. Utilice la opción de Recarga si no desea perder el saldo", Transactions.CurrentPaymentObject.CurrentBalance);
                        }
                    }
                    break;
                //Recargar
                case OperationTypes.RechargeCard:
                    {
                        this.operationTitle.Text = "Recarga de días";
                        this.operationDetail.Items.Add(string.Format("Oferta: {0}", Transactions.CurrentPaymentObject.OfferName));
                        this.operationDetail.Items.Add(string.Format("Días: {0}", Transactions.CurrentPaymentObject.OfferDays));
                        this.operationDetail.Items.Add(string.Format("Habitación: {0}", Transactions.CurrentPaymentObject.RoomId));
                        this.operationDetail.Items.Add(string.Format("Importe a cobrar: {0}", Transactions.CurrentPaymentObject.OfferPrice));
                        this.warning.Text = string.Format("La tarjeta ya tiene un saldo de {0} días", Transactions.CurrentPaymentObject.CurrentBalance);
                    }
                    break;
                //Devolución.
                case OperationTypes.ReturnCard:
                    {
                        this.operationTitle.Text = "Devolución de la tarjeta";
                        // For a return, the room line comes before the cancellation notice.
                        this.operationDetail.Items.Add(string.Format("Habitación: {0}", Transactions.CurrentPaymentObject.RoomId));
                        this.operationDetail.Items.Add(string.Format("La tarjeta será anulada"));
                        this.warning.Text = string.Format("La tarjeta tiene un saldo de {0} días", Transactions.CurrentPaymentObject.CurrentBalance);
                    }
                    break;
                default:
                    {
                        this.operationTitle.Text = "Error";
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles clicks on both the red panel and its label.
        /// </summary>
        private void CancelOption_Click(object sender, EventArgs e)
        {
            // The flag is written before Close, so whoever reads it after the dialog closes sees
            // the user's answer.
            Transactions.TransacionConfirmed = false;
            this.Close();
        }

        private void ConfirmOption_Click(object sender, EventArgs e)
        {
            // Same order as the cancel path: record acceptance first, then close the form.
            Transactions.TransacionConfirmed = true;
            this.Close();
        }
    }
}
