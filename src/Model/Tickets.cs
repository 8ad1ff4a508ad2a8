/*
 * Keeps the ticket history in a DataSet in memory and, when asked, writes it to Tickets.xml beside
 * the assembly. The set is loaded once, on first use of the class: from the file if it exists,
 * otherwise built with an empty Ticket table. SaveTicket appends one row per call and rewrites the
 * whole file only when its save flag is true.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;

namespace DalviTix.Model
{
    /// <summary>
    /// Histórico de tíckets, guardado en Tickets.xml junto al programa.
    /// </summary>
    public static class Tickets
    {
        public static DataSet TicketsRegister = Load();

        public static DataSet DataTickets
        {
            get { return TicketsRegister; }
        }

        /// <summary>
        /// Fila del tícket seleccionado; -1 es el último tícket.
        /// </summary>
        public static int SelectedTicket = -1;

        private static string PathTickets
        {
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Tickets.xml"); }
        }

        private static DataSet Load()
        {
            DataSet data = new DataSet("Tickets");
            if (File.Exists(PathTickets))
            {
                // The file is written with its schema, so reading it restores the column types;
                // every later access uses Tables[0], so the ticket table must be the file's first
                // table.
                data.ReadXml(PathTickets);
                return data;
            }

            DataTable table = data.Tables.Add("Ticket");
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("RoomId", typeof(int));
            table.Columns.Add("TransactionType", typeof(int));
            table.Columns.Add("Transaction", typeof(string));
            table.Columns.Add("TransactionName", typeof(string));
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("OfferDays", typeof(int));
            table.Columns.Add("OfferId", typeof(int));
            table.Columns.Add("OldRoom", typeof(string));
            table.Columns.Add("OfferPrice", typeof(decimal));
            table.Columns.Add("Printed", typeof(bool));
            return data;
        }

        public static void SaveTicket(int type, bool save, PaymentObjectModel payment)
        {
            // Values are matched to columns by position, so this list must follow the column order
            // built in Load: the offer name fills both TransactionName and Description, and
            // Printed holds whether PrinterOn is 1 at this moment.
            TicketsRegister.Tables[0].Rows.Add(
                payment.Code ?? string.Empty,
                DateTime.Now,
                payment.RoomId,
                type,
                payment.Transaction.ToString("D8"),
                payment.OfferName ?? string.Empty,
                payment.OfferName ?? string.Empty,
                payment.OfferDays,
                payment.OfferId,
                payment.OldRoom ?? string.Empty,
                payment.OfferPrice,
                Configuration.Custom.PrinterOn == 1);

            // With save false the row exists only in memory until a later saving call writes the
            // whole set.
            if (save)
                TicketsRegister.WriteXml(PathTickets, XmlWriteMode.WriteSchema);
        }
    }
}
