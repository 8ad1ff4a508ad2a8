/*
 * Prints receipts for card operations through BTAPI printer calls, and reprints receipts that were
 * stored earlier. PrintTicket saves the current transaction with Tickets.SaveTicket and, when
 * printing is switched on, enables the printer, registers fonts and prints a common header. It
 * then hands the body to PrintTicketWithRoom or PrintTicketWithoutRoom according to
 * Configuration.WithRooms, prints the center footer and disables the printer. PrintOldTicket runs
 * the same sequence but reads every transaction field from a row of Tickets.DataTickets instead of
 * the live payment objects.
 */
using System;
using System.Text;
using OpenNETCF.Net;
using System.Net.Sockets;

namespace DalviTix.Model
{
    public class Printer
    {
        /// <summary>
        /// Reset to true at the start of each PrintTicket attempt and set to false when
        /// PRINTER_ENABLE returns 0. It is read only inside PrintTicket.
        /// </summary>
        private bool printerAvailable=true;

        public Printer()
        {
        }

        /// <summary>
        /// Returns the printer control call's result unchanged; tamBuf receives the output size,
        /// which is then ignored.
        /// </summary>
        public bool CheckPrinterAvailable()
        {
            int tamBuf = 0;

            // BitConverter packs the int 200 into a 4-byte array in the platform's byte order.
            byte[] inData = BitConverter.GetBytes(200);
            
            
            bool result = BTAPI.PrinterIoControl(2, inData, 1, null, 0, ref tamBuf );
            
            //Si el valor devuelto por el metodo PrinterIoControl es 'false' => la impresora no esta disponible
            return result;
        }

        /// <summary>
        /// Returns false only when the printer cannot be enabled. It returns true when the ticket
        /// printed and also when PrinterOn is not 1, because result is never changed. The operation
        /// value must be 0 to 3, or Operations[operation] throws IndexOutOfRangeException.
        /// </summary>
        public bool PrintTicket(int operation)
        {
            bool result=true;
            int tamBuf = 0;
            string[] Operations = { "COMPRA TARJETA", "RECARGA TARJETA", "DEVOLUCION TARJETA","CAMBIO HABITACION" };

            // The ticket is saved before the PrinterOn check. It is therefore stored even when
            // printing is off or the printer fails to enable.
            Tickets.SaveTicket(operation, true, Transactions.CurrentPaymentObject);

            // Only the exact value 1 enables printing here, whereas PrintOldTicket treats any
            // value other than 0 as on.
            if (DalviTix.Model.Configuration.Custom.PrinterOn == 1)
            {

                printerAvailable = true;
                // A 0 from PRINTER_ENABLE means the printer could not be enabled. The method
                // returns before any font or text call, so PRINTER_DISABLE is not needed on this
                // path.
                if (BTAPI.PRINTER_ENABLE() == 0)
                {
                    printerAvailable=false;
                    return false;
                }
                else
                {
                    if (printerAvailable == false)
                    {
                        BTAPI.PRINTER_DISABLE();
                        return false;
                    }

                }

                ASCIIEncoding asciiEncoding = new ASCIIEncoding();

                // The four font tables are passed with indices 0 to 3 under the same control code
                // before PrtSelectFont(0). PrintOldTicket repeats this exact sequence, so any
                // change must be made in both places.
                BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_8x16, 0, null, 0, ref tamBuf);
                BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_9x18, 1, null, 0, ref tamBuf);
                BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_9x18B, 2, null, 0, ref tamBuf);
                BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_9x20, 3, null, 0, ref tamBuf);
                BTAPI.PrtSelectFont(0);
                // Vamos a imprimir un ticket sencillo, con la cabecera de la empresa, y los datos del
                // servicio contratado

                BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(""));
                BTAPI.Pprtstr(1, 0, BTAPI.PRT_DOUBLE, asciiEncoding.GetBytes("SERVICIO TV"));
                BTAPI.Pprtstr(7, 0, 0, asciiEncoding.GetBytes(Operations[operation]));
                BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("********************************"));
                // The transaction number line is printed only for ticket types whose value is
                // below TicketTypes.ChangeRoom.
                if (operation < (int)TicketTypes.ChangeRoom)
                {
                    // D8 left-pads the number with zeros to eight digits, so transaction 42 prints
                    // as "NUM.   : 00000042".
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("NUM.   : " + Transactions.CurrentPaymentObject.Transaction.ToString("D8")));
                }

                // A new ticket carries the time of printing, while a reprint shows the date stored
                // in its row.
                BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("FECHA  : " + System.DateTime.Now.ToString()));
                BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("********************************"));

                //Cuerpo dependiendo del tipo de operacion
                if (DalviTix.Model.Configuration.WithRooms == 0)
                {
                    PrintTicketWithoutRoom(operation);
                }
                else
                {
                    PrintTicketWithRoom(operation);
                }
               
                BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("********************************"));
                BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(DalviTix.Model.Configuration.Company.Center));

                BTAPI.Pprtstr(0, 5, BTAPI.PRT_YOFF, asciiEncoding.GetBytes("")); ;//dejar espacios al final
                // Disabling the printer closes the sequence that PRINTER_ENABLE opened above.
                BTAPI.PRINTER_DISABLE();
            }
            return result;
        }

        /// <summary>
        /// Writes the body lines for setups without rooms. ChangeRoom has no case here, so its body
        /// is empty between the separators.
        /// </summary>
        private void PrintTicketWithoutRoom(int operation)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();

            switch (operation)
            {

                // Servicio
                case (int)TicketTypes.BuyCard:

                    // If an older payment object exists and the current offer name is empty, the
                    // older object's offer name is printed instead. The name check reads
                    // PaymentObjects.CurrentPaymentObject, while the price and days lines read
                    // Transactions.CurrentPaymentObject.
                    if (Transactions.OldPaymentObject != null && PaymentObjects.CurrentPaymentObject.OfferName == string.Empty)
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Transactions.OldPaymentObject.OfferName)));
                    else
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Model.PaymentObjects.CurrentPaymentObject.OfferName)));

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + Transactions.CurrentPaymentObject.OfferDays));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + Transactions.CurrentPaymentObject.OfferPrice + " euros"));
                    
                    // The deposit and total lines appear only for a positive deposit. With a
                    // deposit of 0, only the price is shown.
                    if(Configuration.Config.Deposit > 0)
                    {
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("FIANZA : " + Configuration.Config.Deposit + " euros"));    
                        // The total is the offer price plus the configured deposit; for example, a
                        // price of 10 with a deposit of 5 prints "TOTAL  : 15 euros".
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("TOTAL  : " + (Transactions.CurrentPaymentObject.OfferPrice + Configuration.Config.Deposit) + " euros"));
                    }
                    
                    break;

                // Recarga
                case (int)TicketTypes.RechargeCard:

                    // Uses the same offer-name fallback as the BuyCard case. A recharge ticket
                    // never shows a deposit or total, whatever the deposit setting.
                    if (Transactions.OldPaymentObject != null && PaymentObjects.CurrentPaymentObject.OfferName == string.Empty)
                        
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Transactions.OldPaymentObject.OfferName)));
                    else
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Model.PaymentObjects.CurrentPaymentObject.OfferName)));

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + Transactions.CurrentPaymentObject.OfferDays));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + Transactions.CurrentPaymentObject.OfferPrice + " euros"));
                    break;
                    
                    // Devolucion de la fianza
                case (int)TicketTypes.ReturnCard:

                    // The refunded amount is the currently configured deposit, not a value stored
                    // with the transaction.
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DEVOLUCION FIANZA : " + Configuration.Config.Deposit + " euros"));
                    break;

            }        
        
         }

        /// <summary>
        /// Writes the same lines as PrintTicketWithoutRoom, adds the room number to each case, and
        /// also handles ChangeRoom.
        /// </summary>
        private void PrintTicketWithRoom(int operation)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();

            switch (operation)
            {

                // Servicio
                case (int)TicketTypes.BuyCard:

                    if (Transactions.OldPaymentObject != null && PaymentObjects.CurrentPaymentObject.OfferName == string.Empty)
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Transactions.OldPaymentObject.OfferName)));
                    else
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Model.PaymentObjects.CurrentPaymentObject.OfferName)));

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + Transactions.CurrentPaymentObject.OfferDays));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + Transactions.CurrentPaymentObject.OfferPrice + " euros"));

                    if (Configuration.Config.Deposit > 0)
                    {
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("FIANZA : " + Configuration.Config.Deposit + " euros"));
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("TOTAL  : " + (Transactions.CurrentPaymentObject.OfferPrice + Configuration.Config.Deposit) + " euros"));                
                    }
                    // The room line follows the deposit block, so it prints whether or not a
                    // deposit applies.
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION " + Transactions.CurrentPaymentObject.RoomId.ToString()));
                    break;

                // Recarga
                case (int)TicketTypes.RechargeCard:

                    if (Transactions.OldPaymentObject != null && PaymentObjects.CurrentPaymentObject.OfferName == string.Empty)
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Transactions.OldPaymentObject.OfferName)));
                    else
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText(Model.PaymentObjects.CurrentPaymentObject.OfferName)));

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + Transactions.CurrentPaymentObject.OfferDays));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + Transactions.CurrentPaymentObject.OfferPrice + " euros"));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION " + Transactions.CurrentPaymentObject.RoomId.ToString()));
                    break;

                // Devolucion de la fianza
                case (int)TicketTypes.ReturnCard:

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DEVOLUCION FIANZA : " + Configuration.Config.Deposit + " euros"));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION " + Transactions.CurrentPaymentObject.RoomId.ToString()));
                    break;
                
                //CAMBIO DE HABITACION
                case (int)TicketTypes.ChangeRoom:

                    // OldRoom is concatenated as it stands, while the new room goes through
                    // RoomId.ToString().
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION ANTERIOR : " + Transactions.CurrentPaymentObject.OldRoom));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("NUEVA HABITACION    : " + Transactions.CurrentPaymentObject.RoomId.ToString()));

                    break;

            }

        }



        /// <summary>
        /// Reprints the ticket at index Tickets.SelectedTicket, or the last ticket when that index
        /// is -1. Returns true when printing is off, false when the printer cannot be enabled, and
        /// otherwise the body printer's result, which is always true.
        /// </summary>
        public bool PrintOldTicket()
        {
            int tamBuf = 0;
            string[] Operations = {"COMPRA TARJETA", "RECARGA TARJETA", "DEVOLUCION TARJETA","CAMBIO HABITACION" };
            bool Result = true;
            System.Data.DataRow tRow;

            // The row is read before the PrinterOn check. On an empty table with no selection,
            // Count - 1 is -1 and the row indexer throws.
            if (Tickets.SelectedTicket == -1)
                tRow = Tickets.DataTickets.Tables[0].Rows[Tickets.DataTickets.Tables[0].Rows.Count - 1];
            else
                tRow = Tickets.DataTickets.Tables[0].Rows[Tickets.SelectedTicket];

            // TransactionType must hold a boxed int from 0 to 3, otherwise the cast or
            // Operations[operation] throws.
            int operation = (int)tRow["TransactionType"];
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();

            if (DalviTix.Model.Configuration.Custom.PrinterOn == 0)
                return true;
            else
            {
                if (BTAPI.PRINTER_ENABLE() == 0)
                    return false;
             }

            BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_8x16, 0, null, 0, ref tamBuf);
            BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_9x18, 1, null, 0, ref tamBuf);
            BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_9x18B, 2, null, 0, ref tamBuf);
            BTAPI.PrinterIoControl(7, PrtFont.PRTFUSER_9x20, 3, null, 0, ref tamBuf);
            
            BTAPI.PrtSelectFont(0);
            //Cabecera
            // Vamos a imprimir un ticket sencillo, con la cabecera de la empresa, y los datos del
            // servicio contratado

            BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(""));
            BTAPI.Pprtstr(1, 0, BTAPI.PRT_DOUBLE, asciiEncoding.GetBytes("SERVICIO TV"));
            BTAPI.Pprtstr(7, 0, 0, asciiEncoding.GetBytes(Operations[operation]));
            BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("********************************"));
            if (operation < (int)TicketTypes.ChangeRoom)
            {
                // The stored Transaction value is cast to string and printed as stored, without
                // the D8 padding used for new tickets.
                BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("NUM.   : " + ((string)tRow["Transaction"])));
            }

            BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("FECHA  : " + ((DateTime)tRow["Date"]).ToString()));
            BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("********************************"));

            //Cuerpo dependiendo de la operacion

            if (Configuration.WithRooms == 0)
            {
                Result=PrintOldTicketWithoutRoom(operation, tRow);
            }
            else
            {
                Result=PrintOldTicketWithRoom(operation, tRow);            
            }
            
            BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("********************************"));
            BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(DalviTix.Model.Configuration.Company.Center));

            BTAPI.Pprtstr(0, 5, BTAPI.PRT_YOFF, asciiEncoding.GetBytes("")); ;//dejar espacios al final                        
            BTAPI.PRINTER_DISABLE();                       
            return Result;
        }

        /// <summary>
        /// Mirrors PrintTicketWithoutRoom, but reads Description, OfferDays and OfferPrice from the
        /// row. The casts require those columns to hold string, int and decimal; a DBNull value
        /// throws InvalidCastException.
        /// </summary>
        private bool PrintOldTicketWithoutRoom(int option, System.Data.DataRow row)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();

            switch (option)
            {
                // Servicio
                case (int)TicketTypes.BuyCard:

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes( ParseText((string) row["Description"])));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + (int) row["OfferDays"]));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + (decimal)row["OfferPrice"] + " euros"));
                    
                    // The deposit comes from the current configuration, not from the row. A
                    // reprint therefore shows whatever deposit is configured now, and the total is
                    // computed from that value.
                    if (Configuration.Config.Deposit > 0)
                    {
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("FIANZA : " + Configuration.Config.Deposit.ToString() + " euros"));
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("TOTAL  : " + ((decimal)row["OfferPrice"] + Configuration.Config.Deposit) + " euros"));
                    }
                    
                    break;

                // Recarga
                case (int)TicketTypes.RechargeCard:

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes( ParseText((string)row["Description"])));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + (int)row["OfferDays"]));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + (decimal)row["OfferPrice"] + " euros"));
                    
                    break;

                // Devolucion de la fianza
                case (int)TicketTypes.ReturnCard:

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DEVOLUCION FIANZA : " + Configuration.Config.Deposit + " euros"));
                    break;

            }
            return true;
        }

        /// <summary>
        /// Mirrors PrintTicketWithRoom using row data, and adds a RoomId column read as int for
        /// every case.
        /// </summary>
        private bool PrintOldTicketWithRoom(int option, System.Data.DataRow row)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();

            switch (option)
            {
                // Servicio
                case (int)TicketTypes.BuyCard:

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes(ParseText((string)row["Description"])));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + (int)row["OfferDays"]));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + (decimal)row["OfferPrice"] + " euros"));
                    
                    if (Configuration.Config.Deposit > 0)
                    {
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("FIANZA : " + Configuration.Config.Deposit + " euros"));
                        BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("TOTAL  : " + ((decimal)row["OfferPrice"] + Configuration.Config.Deposit) + " euros"));
                    }
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION " + (int)row["RoomId"]));
                    break;

                // Recarga
                case (int)TicketTypes.RechargeCard:

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes( ParseText((string)row["Description"])));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DIAS   : " + (int) row["OfferDays"]));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("PRECIO : " + (decimal) row["OfferPrice"] + " euros"));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION " + (int)row["RoomId"]));
                    break;

                // Devolucion de la fianza
                case (int)TicketTypes.ReturnCard:

                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("DEVOLUCION FIANZA : " + Configuration.Config.Deposit + " euros"));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION " + (int)row["RoomId"]));
                    break;
                
                // Cambio de habitacion
                case (int)TicketTypes.ChangeRoom:

                    // OldRoom is stored as a string column, while RoomId is an int.
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("HABITACION ANTERIOR : " + (string)row["OldRoom"]));
                    BTAPI.Pprtstr(0, 0, 0, asciiEncoding.GetBytes("NUEVA HABITACION    : " + (int)row["RoomId"]));

                    break;

            }
            return true;
        }

        /// <summary>
        /// Replaces accented Spanish vowels, ñ and ç with their plain letters by position. For
        /// example, "Pensión Niño" becomes "Pension Nino". ASCIIEncoding would otherwise turn each
        /// of these characters into '?' on the ticket.
        /// </summary>
        private string ParseText(string textIn)
        {
            string textOut=textIn;
            //Pulimos los caracteres incorrectos
                string from = "áàäéèëíìïóòöúùüñÁÀÄÉÈËÍÌÏÓÒÖÚÙÜÑçÇ";
                string to = "aaaeeeiiiooouuunAAAEEEIIIOOOUUUNcC";
                int cont;
                // The from and to strings must stay the same length and in matching order, because
                // index cont pairs each character with its replacement.
                for (cont = 0; cont<to.Length; cont++)
                {
                   textOut = textOut.Replace(from.Substring(cont,1), to.Substring(cont,1));
                }
                return textOut;
        }

    }

}
