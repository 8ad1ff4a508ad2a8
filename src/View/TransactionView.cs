/*
 * Shows the ticket chosen by Model.Tickets.SelectedTicket from the first table of
 * Model.Tickets.DataTickets in a dialog that can reprint it, mail it or close. On load, the
 * address box gets a default address. One of two builders, picked by Configuration.WithRooms, then
 * fills the detail list; the room builder adds room numbers and a room-change case. The
 * InputPanel's Enabled flag doubles as the edit mode of the address box: MailOption_Click and the
 * Enter and Escape keys switch it. While it is on, typed characters are added to the box by the
 * form's KeyPress handler. Sending builds a pipe-separated summary with a matching builder and
 * passes it, with the address, to Transactions.SendMail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using DalviTix.Model;

namespace DalviTix.View
{
    public partial class TransactionView : Form
    {
        public TransactionView()
        {
            InitializeComponent();
        }

        private void TransactionView_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles edit mode for the address. Turning it on clears the box, shows the soft keyboard
        /// and marks the box yellow. Turning it off keeps whatever was typed and restores white.
        /// The box is disabled in the designer, so its text is changed by TransactionView_KeyPress
        /// rather than by typing into it directly.
        /// </summary>
        private void MailOption_Click(object sender, EventArgs e)
        {
            if (inputPanel.Enabled == true )
            {
                inputPanel.Enabled = false;
                mailInput.BackColor = Color.White;
            }
            else
            {
                mailInput.Text = "";
                inputPanel.Enabled = true;
                mailInput.AcceptsReturn = true;
                mailInput.BackColor = Color.Yellow;
            }
        }

        /// <summary>
        /// Serves as the keyboard handler for the whole dialog, using the InputPanel's Enabled flag
        /// to tell address editing apart from plain dialog commands.
        /// </summary>
        private void TransactionView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter (13) while editing only confirms the typed address. Otherwise it reprints the
            // ticket and closes the form, as PrintOption_Click does.
            if (e.KeyChar == 13)
            {
                if (inputPanel.Enabled == true)
                {
                    inputPanel.Enabled = false;
                    mailInput.BackColor = Color.White;
                }
                else
                {
                    Printer printer = new Printer();
                    printer.PrintOldTicket();
                    inputPanel.Enabled = false;
                    mailInput.BackColor = Color.White;
                    this.Close();
                }
            }
            // Escape (27) while editing discards the typed text by restoring the default address,
            // using the same fallback as TransactionView_Load. Otherwise it closes without
            // printing or sending.
            if (e.KeyChar == 27)
            {
                if (inputPanel.Enabled == true)
                {
                    inputPanel.Enabled = false;
                    mailInput.BackColor = Color.White;
                    if (Configuration.Custom.Emails == null)
                        mailInput.Text = Configuration.Company.Mail;   
                    else
                    {
                        // The last stored address is the default; with two stored addresses, the
                        // one at index 1 is used. An empty list falls back to the company address,
                        // the same as a null one.
                        if (Configuration.Custom.Emails.Count > 0)
                            mailInput.Text = Configuration.Custom.Emails[Configuration.Custom.Emails.Count-1].ToString();   
                        else
                            mailInput.Text = Configuration.Company.Mail;
                    }
                }
                else
                {
                    inputPanel.Enabled = false;
                    mailInput.BackColor = Color.White;
                    this.Close();
                }
            }
            // Backspace (8) removes the final character only in edit mode and only when the box is
            // not empty, so Remove is never given a negative index.
            if (e.KeyChar == 8)
                if (inputPanel.Enabled == true && mailInput.Text.Length > 0)
                    mailInput.Text = mailInput.Text.Remove(mailInput.Text.Length - 1, 1);


            // Codes above 32 are appended in edit mode. Enter, Escape and Backspace are all below
            // 32, so they never reach the box, and a space (32) is not appended either.
            if (e.KeyChar > 32)
                if (inputPanel.Enabled == true)
                    mailInput.Text += e.KeyChar.ToString();
        }

        /// <summary>
        /// Fills the default address and the detail list when the form loads. Clearing the list
        /// first means the builders always start from an empty list.
        /// </summary>
        private void TransactionView_Load(object sender, EventArgs e)
        {
            if (Configuration.Custom.Emails == null)
                mailInput.Text = Configuration.Company.Mail;
            else
            {
                if (Configuration.Custom.Emails.Count > 0)
                    mailInput.Text = Configuration.Custom.Emails[Configuration.Custom.Emails.Count - 1].ToString();
                else
                    mailInput.Text = Configuration.Company.Mail;
            }
            operationDetail.Items.Clear();

            // Zero selects the plain layout; any other value selects the room layout.
            if (Configuration.WithRooms == 0)
                this.TransactionViewWithoutRoom(sender, e);
            else
                this.TransactionViewWithRoom(sender, e);
        }


        /// <summary>
        /// Sets the title and detail lines from the selected row according to its TransactionType.
        /// Each field is read with a direct cast, so a field holding DBNull or another type throws
        /// InvalidCastException, and an out-of-range SelectedTicket throws on the Rows lookup. An
        /// unknown type shows only the title "Error" with an empty list.
        /// </summary>
        private void TransactionViewWithoutRoom(object sender, EventArgs e)
        {
            DataRow selectedRow = Model.Tickets.DataTickets.Tables[0].Rows[Model.Tickets.SelectedTicket];
            int opType = (int)selectedRow["TransactionType"];
            switch (opType)
            {
                case (int)TicketTypes.BuyCard:
                    operationTitle.Text = "Compra de tarjeta";
                    operationDetail.Items.Add(String.Format("Tícket: {0}",(string)selectedRow["Transaction"]));
                    operationDetail.Items.Add(String.Format("Fecha: {0}", (DateTime)selectedRow["Date"]));
                    operationDetail.Items.Add(String.Format("Oferta: {0}", (string)selectedRow["TransactionName"]));
                    operationDetail.Items.Add(String.Format("Días: {0}", (int)selectedRow["OfferDays"]));
                    operationDetail.Items.Add(String.Format("Importe a cobrar: {0}", (Decimal)selectedRow["OfferPrice"]));
                    break;
                case (int)TicketTypes.RechargeCard:
                    operationTitle.Text = "Recarga de días";
                    operationDetail.Items.Add(String.Format("Tícket: {0}", (string)selectedRow["Transaction"]));
                    operationDetail.Items.Add(String.Format("Fecha: {0}", (DateTime)selectedRow["Date"]));
                    operationDetail.Items.Add(String.Format("Oferta: {0}", (string)selectedRow["TransactionName"]));
                    operationDetail.Items.Add(String.Format("Días: {0}", (int)selectedRow["OfferDays"]));
                    operationDetail.Items.Add(String.Format("Importe a cobrar: {0}", (Decimal)selectedRow["OfferPrice"]));
                    break;
                case (int)TicketTypes.ReturnCard:
                    operationTitle.Text = "Devolución de la tarjeta";
                    operationDetail.Items.Add(String.Format("Tícket: {0}", (string)selectedRow["Transaction"]));
                    operationDetail.Items.Add(String.Format("Fecha: {0}", (DateTime)selectedRow["Date"]));
                    operationDetail.Items.Add(String.Format("La tarjeta ha sido anulada"));
                    break;
                default:
                    operationTitle.Text = "Error";
                    break;
            }
        }
        /// <summary>
        /// Works like TransactionViewWithoutRoom, but each card case also lists RoomId. It also
        /// recognises ChangeRoom, which shows the previous room from OldRoom read as a string and
        /// the new room from RoomId read as an int.
        /// </summary>
        private void TransactionViewWithRoom(object sender, EventArgs e)
        {
            DataRow selectedRow = Model.Tickets.DataTickets.Tables[0].Rows[Model.Tickets.SelectedTicket];
            int opType = (int)selectedRow["TransactionType"];
            switch (opType)
            {
                case (int)TicketTypes.BuyCard:
                    operationTitle.Text = "Compra de tarjeta";
                    operationDetail.Items.Add(String.Format("Tícket: {0}", (string)selectedRow["Transaction"]));
                    operationDetail.Items.Add(String.Format("Fecha: {0}", (DateTime)selectedRow["Date"]));
                    operationDetail.Items.Add(String.Format("Oferta: {0}", (string)selectedRow["TransactionName"]));
                    operationDetail.Items.Add(String.Format("Días: {0}", (int)selectedRow["OfferDays"]));
                    operationDetail.Items.Add(String.Format("Habitación: {0}", (int)selectedRow["RoomId"]));
                    operationDetail.Items.Add(String.Format("Importe a cobrar: {0}", (Decimal)selectedRow["OfferPrice"]));
                    break;
                case (int)TicketTypes.RechargeCard:
                    operationTitle.Text = "Recarga de días";
                    operationDetail.Items.Add(String.Format("Tícket: {0}", (string)selectedRow["Transaction"]));
                    operationDetail.Items.Add(String.Format("Fecha: {0}", (DateTime)selectedRow["Date"]));
                    operationDetail.Items.Add(String.Format("Oferta: {0}", (string)selectedRow["TransactionName"]));
                    operationDetail.Items.Add(String.Format("Días: {0}", (int)selectedRow["OfferDays"]));
                    operationDetail.Items.Add(String.Format("Habitación: {0}", (int)selectedRow["RoomId"]));
                    operationDetail.Items.Add(String.Format("Importe a cobrar: {0}", (Decimal)selectedRow["OfferPrice"]));
                    break;
                case (int)TicketTypes.ReturnCard:
                    operationTitle.Text = "Devolución de la tarjeta";
                    operationDetail.Items.Add(String.Format("Tícket: {0}", (string)selectedRow["Transaction"]));
                    operationDetail.Items.Add(String.Format("Fecha: {0}", (DateTime)selectedRow["Date"]));
                    operationDetail.Items.Add(String.Format("Habitación: {0}", (int)selectedRow["RoomId"]));
                    operationDetail.Items.Add(String.Format("La tarjeta ha sido anulada"));
                    break;
                case (int)TicketTypes.ChangeRoom:
                    operationTitle.Text = "Cambio de habitación";
                    operationDetail.Items.Add(String.Format("Tícket: {0}", (string)selectedRow["Transaction"]));
                    operationDetail.Items.Add(String.Format("Fecha: {0}", (DateTime)selectedRow["Date"]));
                    operationDetail.Items.Add(String.Format("Habitación anterior: {0}", (string)selectedRow["OldRoom"]));
                    operationDetail.Items.Add(String.Format("Nueva habitación: {0}", (int)selectedRow["RoomId"]));
                    break;
                default:
                    operationTitle.Text = "Error";
                    break;
            }

        }

        /// <summary>
        /// Hides the soft keyboard and closes, with no printing or sending.
        /// </summary>
        private void CancelOption_Click(object sender, EventArgs e)
        {
            inputPanel.Enabled = false;
            this.Close();
        }

        /// <summary>
        /// Reprints through Printer.PrintOldTicket, then hides the keyboard and closes. Nothing
        /// from this form is passed to the printer.
        /// </summary>
        private void PrintOption_Click(object sender, EventArgs e)
        {

            Printer printer = new Printer();
            printer.PrintOldTicket();
            
            inputPanel.Enabled = false;
            this.Close();
        }

        /// <summary>
        /// Builds the summary with the builder that matches Configuration.WithRooms. It then hands
        /// the current address to Transactions.SetCustomData under CustomVar.MailTo and sends one
        /// string joining the address and the summary with '#' separators, then closes.
        /// </summary>
        private void SendOption_Click(object sender, EventArgs e)
        {
            string mes ;
            if (Configuration.WithRooms == 0)
                mes = this.SendOptionWithoutRoom();
            else
                mes = this.SendOptionWithRoom();

            Transactions.SetCustomData(CustomVar.MailTo, mailInput.Text);


            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            //Convert the string into a byte[] 
            //Decode the byte[] back to a string 
            String content = string.Format("{0}#TICKET SERVICIO TV#{1}", mailInput.Text, mes);
            
            byte[] encodedBytes = encoding.GetBytes(content);
            content = encoding.GetString(encodedBytes, 0, encodedBytes.Count());


            // SendMail receives a single string; the address travels inside it, ahead of the first
            // '#'.
            Transactions.SendMail(content);
            inputPanel.Enabled = false;
            this.Close();
        }
        /// <summary>
        /// Returns the mail summary for the selected row: a heading followed by fields that each
        /// start with '|'. The date field also ends with '|', so a purchase gives "...|FECHA:
        /// &lt;date&gt;||OFERTA: ..." with an empty field between date and offer. Date and amount
        /// are formatted by String.Format with the current culture. Unlike the on-screen list, the
        /// return case includes the amount.
        /// </summary>
        private string SendOptionWithoutRoom()
        {
            string mes = string.Empty;
            DataRow selectedRow = Model.Tickets.DataTickets.Tables[0].Rows[Model.Tickets.SelectedTicket];
            int opType = (int)selectedRow["TransactionType"];
            switch (opType)
            {
                case (int)TicketTypes.BuyCard:
                    mes = "Compra de tarjeta";
                    mes += String.Format("|TICKET: {0}", (string)selectedRow["Transaction"]);
                    mes += String.Format("|FECHA: {0}|", (DateTime)selectedRow["Date"]);
                    mes += String.Format("|OFERTA: {0}", (string)selectedRow["TransactionName"]);
                    mes += String.Format("|DIAS: {0}", (int)selectedRow["OfferDays"]);
                    mes += String.Format("|IMPORTE: {0}", (Decimal)selectedRow["OfferPrice"]);
                    break;
                case (int)TicketTypes.RechargeCard:
                    mes = "RECARGA DE DIAS";
                    mes += String.Format("|TICKET: {0}", (string)selectedRow["Transaction"]);
                    mes += String.Format("|FECHA: {0}|", (DateTime)selectedRow["Date"]);
                    mes += String.Format("|OFERTA: {0}", (string)selectedRow["TransactionName"]);
                    mes += String.Format("|DIAS: {0}", (int)selectedRow["OfferDays"]);
                    mes += String.Format("|IMPORTE: {0}", (Decimal)selectedRow["OfferPrice"]);
                    break;
                case (int)TicketTypes.ReturnCard:
                    mes = "DEVOLUCION DE TARJETA";
                    mes += String.Format("|TICKET: {0}", (string)selectedRow["Transaction"]);
                    mes += String.Format("|FECHA: {0}|", (DateTime)selectedRow["Date"]);
                    mes += String.Format("|IMPORTE: {0}", (Decimal)selectedRow["OfferPrice"]);
                    break;
                // An unknown type gives just "ERROR", which is still sent.
                default:
                    mes = "ERROR";
                    break;
            }
            return mes;
        }
        /// <summary>
        /// Room version of the summary. The card cases add a HABITACION field from RoomId before
        /// the amount. ChangeRoom gives only the new room, without the previous room that the
        /// screen shows.
        /// </summary>
        private string SendOptionWithRoom()
        {
            string mes = string.Empty;
            DataRow selectedRow = Model.Tickets.DataTickets.Tables[0].Rows[Model.Tickets.SelectedTicket];
            int opType = (int)selectedRow["TransactionType"];
            switch (opType)
            {
                case (int)TicketTypes.BuyCard:
                    mes = "Compra de tarjeta";
                    mes += String.Format("|TICKET: {0}", (string)selectedRow["Transaction"]);
                    mes += String.Format("|FECHA: {0}|", (DateTime)selectedRow["Date"]);
                    mes += String.Format("|OFERTA: {0}", (string)selectedRow["TransactionName"]);
                    mes += String.Format("|DIAS: {0}", (int)selectedRow["OfferDays"]);
                    mes += String.Format("|HABITACION: {0}", (int)selectedRow["RoomId"]);
                    mes += String.Format("|IMPORTE: {0}", (Decimal)selectedRow["OfferPrice"]);
                    break;
                case (int)TicketTypes.RechargeCard:
                    mes = "RECARGA DE DIAS";
                    mes += String.Format("|TICKET: {0}", (string)selectedRow["Transaction"]);
                    mes += String.Format("|FECHA: {0}|", (DateTime)selectedRow["Date"]);
                    mes += String.Format("|OFERTA: {0}", (string)selectedRow["TransactionName"]);
                    mes += String.Format("|DIAS: {0}", (int)selectedRow["OfferDays"]);
                    mes += String.Format("|HABITACION: {0}", (int)selectedRow["RoomId"]);
                    mes += String.Format("|IMPORTE: {0}", (Decimal)selectedRow["OfferPrice"]);
                    break;
                case (int)TicketTypes.ReturnCard:
                    mes = "DEVOLUCION DE TARJETA";
                    mes += String.Format("|TICKET: {0}", (string)selectedRow["Transaction"]);
                    mes += String.Format("|FECHA: {0}|", (DateTime)selectedRow["Date"]);
                    mes += String.Format("|HABITACION: {0}", (int)selectedRow["RoomId"]);
                    mes += String.Format("|IMPORTE: {0}", (Decimal)selectedRow["OfferPrice"]);
                    break;
                case (int)TicketTypes.ChangeRoom:
                    mes = "CAMBIO DE HABITACION";
                    mes += String.Format("|TICKET: {0}", (string)selectedRow["Transaction"]);
                    mes += String.Format("|FECHA: {0}|", (DateTime)selectedRow["Date"]);
                    mes += String.Format("|NUEVA HABITACION: {0}", (int)selectedRow["RoomId"]);
                    break;
                default:
                    mes = "ERROR";
                    break;
            }
            return mes;
        }
    }
}
