/*
 * Keeps a local queue of card operations that could not be sent to the web service, stored as a
 * DataSet with schema in Register.xml beside the executing assembly. PaymentObjects appends rows
 * through SaveExceptionToRegister, and UpdateRegisters later replays them oldest first, rewriting
 * the file after each row the service accepts. Reads and writes go through the PathRegister
 * getter, which creates an empty twelve-column table on first use. SaveExceptionToRegister and
 * findCardRegistered load their own DataSet copies, while UpdateRegisters works in the shared
 * DataRegister.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using DalviTix.WebReference;

namespace DalviTix.Model
{
    public static class Register
    {
        /// <summary>
        /// Working copy for UpdateRegisters. It is cleared and reloaded from the file at the start
        /// of each replay, and cleared again when a send fails.
        /// </summary>
        public static DataSet DataRegister = new DataSet();

        /// <summary>
        /// Every access checks the file system and creates the register file if it is missing, so
        /// callers get a path to an existing file.
        /// </summary>
        private static string PathRegister
        {
            get
            {
                var registerfilepath = Path.Combine(PathActual, "Register.xml");
                if (!File.Exists(registerfilepath))
                    CreateRegisterFile(registerfilepath);
                return registerfilepath;
            }
        }
        private static string PathActual
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }
        /// <summary>
        /// Column order matters: SaveExceptionToRegister fills rows by index 0 to 11 in the order
        /// the columns are added here. Writing the schema keeps the column types, so reading the
        /// file back yields an empty typed table rather than no table.
        /// </summary>
        private static void CreateRegisterFile(string registerfilepath)
        {
            DataSet dataset = new DataSet();
            DataTable tableregister = new DataTable();
            DataColumn devicenumbercol = new DataColumn("DeviceNumber", Type.GetType("System.Int32"));
            DataColumn pocodecol = new DataColumn("PaymentObjectCode", Type.GetType("System.String"));
            DataColumn datecol = new DataColumn("Date", Type.GetType("System.DateTime"));
            DataColumn offerdayscol = new DataColumn("OfferDays", Type.GetType("System.Int32"));
            DataColumn offeridcol = new DataColumn("OfferId", Type.GetType("System.Int32"));
            DataColumn offerpricecol = new DataColumn("OfferPrice", Type.GetType("System.Decimal"));
            DataColumn roomidcol = new DataColumn("RoomId", Type.GetType("System.Int32"));
            DataColumn usercol = new DataColumn("User", Type.GetType("System.Int32"));
            DataColumn depositcol = new DataColumn("Deposit", Type.GetType("System.Decimal"));
            DataColumn moneytypeidcol = new DataColumn("MoneyTypeId", Type.GetType("System.Int32"));
            DataColumn sessioncol = new DataColumn("Session", Type.GetType("System.Int32"));
            DataColumn paymentobjectidcol = new DataColumn("PaymentObjectId", Type.GetType("System.Int32"));
            tableregister.Columns.Add(devicenumbercol);
            tableregister.Columns.Add(pocodecol);
            tableregister.Columns.Add(datecol);
            tableregister.Columns.Add(offerdayscol);
            tableregister.Columns.Add(offeridcol);
            tableregister.Columns.Add(offerpricecol);
            tableregister.Columns.Add(roomidcol);
            tableregister.Columns.Add(usercol);
            tableregister.Columns.Add(depositcol);
            tableregister.Columns.Add(moneytypeidcol);
            tableregister.Columns.Add(sessioncol);
            tableregister.Columns.Add(paymentobjectidcol);
            dataset.Tables.Add(tableregister);
            dataset.WriteXml(registerfilepath, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Replays queued rows only when the ping passes and wifi is 1. Each row is re-checked
        /// against the card's current state, sent, removed and the file rewritten, so a failure
        /// partway through leaves the unsent rows on disk. Any exception outside the per-row
        /// handling ends the replay silently.
        /// </summary>
        public static void UpdateRegisters()
        {
            XmlDocument paymentObject = new XmlDocument();
            if (Transactions.PingTest() && Configuration.Custom.WifiOn == 1)
            {
                try
                {
                    // A file that fails to parse throws here into the outer catch before
                    // DataRegister is touched.
                    paymentObject.Load(PathRegister);
                    DataRegister.Clear();
                    DataRegister.ReadXml(PathRegister);
                    WSDLTeltadorService teltadorService = new WSDLTeltadorService();
                    teltadorService.Url = Configuration.WebServiceUrl;
                    teltadorService.Timeout = 60000;
                    while (DataRegister.Tables[0].Rows.Count > 0)
                    {
                        // The loop always takes the first row, because each sent row is removed
                        // and the next one moves to index 0.
                        DataRow rowdc = DataRegister.Tables[0].Rows[0];
                        int transType = Convert.ToInt32(rowdc["MoneyTypeId"]);
                        String code = Convert.ToString(rowdc["PaymentObjectCode"]);
                        int offerId = Convert.ToInt32(rowdc["OfferId"]);
                        int offerDays = Convert.ToInt32(rowdc["OfferDays"]);
                        int roomId = Convert.ToInt32(rowdc["RoomId"]);
                        decimal offerPrice = Convert.ToDecimal(rowdc["OfferPrice"]);
                        // ExistCard also replaces PaymentObjects.CurrentPaymentObject, so a replay
                        // changes the card that the rest of the program sees as current.
                        PaymentObjectModel pObj = PaymentObjects.ExistCard(code);    
                        // Sale and recharge rows (0 or 1) are re-decided from the card's state
                        // now, while return rows (2) keep their type. Two queued sales of one card
                        // replay as a sale and then a recharge if the first sale gives the card a
                        // nonzero status.
                        if (transType < 2)
                            transType = (pObj.Id != 0 && pObj.Status) ? 0 : 1;

                        try
                        {                        
                            switch (transType)
                            {
                                case 1:
                                    teltadorService.BuyCard(Configuration.Customer, code, "0",
                                        offerDays.ToString(), offerId.ToString(), (float)offerPrice, 
                                        roomId.ToString(), "1", (float)Configuration.Config.Deposit, 0, "1");
                                    break;
                                case 0:
                                    // This sends the new total, the current balance plus the
                                    // queued days: 5 + 30 sends "35". The final argument is fixed
                                    // at 0 here.
                                    var newDaysBalance = pObj.TotalBalance + offerDays;
                                    teltadorService.RechargeCard(Configuration.Customer, code, "0", 
                                        newDaysBalance.ToString(), offerId.ToString(), (float)offerPrice, 
                                        roomId.ToString(), 1, (float)Configuration.Config.Deposit, 0, 1, 0);
                                    break;
                                case 2:
                                    teltadorService.ReturnCard(Configuration.Customer, code, "0",
                                        0, 0, 1, (float)Configuration.Config.Deposit, 0, 0, pObj.Id);
                                    break;
                            }
                            // The row is removed only after the service call returns without an
                            // exception. Only the table is written, with its schema, so the file
                            // stays readable by ReadXml.
                            DataRegister.Tables[0].Rows.Remove(rowdc);
                            DataRegister.Tables[0].WriteXml(PathRegister, XmlWriteMode.WriteSchema);
                            teltadorService.Dispose();
                            Configuration.Connected = true;
                        }
                        catch (Exception)
                        {
                            // The file is not rewritten on failure, so the failing row and all
                            // rows after it stay queued for the next call.
                            Configuration.Connected = false;
                            DataRegister.Clear();
                            teltadorService.Dispose();
                            break;
                        }
                    }
                }
                catch (Exception)
                { }
            }

        }

        /// <summary>
        /// Appends one row by reading the whole file, adding the row and writing everything back.
        /// It returns false instead of throwing when any step fails.
        /// </summary>
        public static bool SaveExceptionToRegister(RegisterRow row)
        {
            try
            {
                DataSet dataset = new DataSet();
                dataset.ReadXml(PathRegister);
                // Tables[0] depends on the schema written by CreateRegisterFile.
                DataRow register = dataset.Tables[0].NewRow();
                register[0] = row.DeviceNumber;
                register[1] = row.PaymentObjectCode;
                register[2] = row.Date;
                register[3] = row.OfferDays;
                register[4] = row.OfferId;
                register[5] = row.OfferPrice;
                register[6] = row.RoomId;
                register[7] = row.User;
                register[8] = row.Deposit;
                register[9] = row.MoneyTypeId;
                register[10] = row.Session;
                register[11] = row.PaymentObjectId;
                dataset.Tables[0].Rows.Add(register);
                dataset.AcceptChanges();
                dataset.WriteXml(PathRegister, XmlWriteMode.WriteSchema);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reports whether any queued row has this exact card code, and returns false for an empty
        /// register. There is no catch here, so a read failure throws to the caller.
        /// </summary>
        public static bool findCardRegistered(string serial)
        {
            DataSet dataset = new DataSet();
            bool isreg = false;
            dataset.ReadXml(PathRegister);
            DataTable registers = dataset.Tables[0];
            foreach (DataRow row in registers.Rows)
            {
                string paymentObjectCode = Convert.ToString(row["PaymentObjectCode"]);
                if (serial == paymentObjectCode)
                {
                    isreg = true;
                    break;
                }
            }
            return isreg;
        }
    }

    /// <summary>
    /// Carries one queued operation. Its properties are copied into the register by column index in
    /// SaveExceptionToRegister.
    /// </summary>
    [Serializable]
    public class RegisterRow
    {
        public int DeviceNumber { get; set; }
        public string PaymentObjectCode { get; set; }
        public DateTime Date { get; set; }
        public int OfferDays { get; set; }
        public int OfferId { get; set; }
        public decimal OfferPrice { get; set; }
        public int RoomId { get; set; }
        public int User { get; set; }
        public decimal Deposit { get; set; }
        public int MoneyTypeId { get; set; }
        public int Session { get; set; }
        public int PaymentObjectId { get; set; }
    }
}
