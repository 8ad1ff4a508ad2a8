/*
 * Holds the hotel's room list, checks room numbers against it and changes the room of the current
 * card through the service. GetData loads the list through Offers.LoadCached, which asks the
 * service and saves Rooms.xml when online, and otherwise falls back to the saved file. Until a
 * load succeeds the set has no tables, so ExistRoom finds nothing. ChangeRoom bypasses the list
 * and stores the transaction number the service returns.
 */
using System;
using System.Data;
using System.Xml;
using DalviTix.WebReference;

namespace DalviTix.Model
{
    /// <summary>
    /// Habitaciones del hotel, cuando el dispositivo las pide (roomRequired).
    /// </summary>
    public static class Rooms
    {
        public static int DefaultRoom = 0;

        private static DataSet DataRooms = new DataSet();

        public static bool RoomNumberRequired
        {
            get { return Configuration.WithRooms != 0; }
        }

        public static bool GetData()
        {
            DataSet data = Offers.LoadCached("Rooms.xml", delegate(WSDLTeltadorService ws) { return ws.GetRooms(Configuration.Customer); });
            if (data == null)
                return false;

            DataRooms = data;
            return true;
        }

        /// <summary>
        /// Devuelve el número de la habitación si existe, o null.
        /// </summary>
        public static string ExistRoom(string room)
        {
            if (DataRooms.Tables.Count == 0)
                return null;

            foreach (DataRow row in DataRooms.Tables[0].Rows)
            {
                // Both sides are trimmed, so " 12 " matches a stored "12", but the stored text is
                // returned untrimmed.
                if (row["number"].ToString().Trim() == room.Trim())
                    return row["number"].ToString();
            }
            return null;
        }

        public static string ExistRoom(int room)
        {
            return ExistRoom(room.ToString());
        }

        public static bool ChangeRoom(string room)
        {
            // Without a ping answer, or with WifiOn other than 1, it returns false and leaves
            // Connected as it was.
            if (!Transactions.PingTest() || Configuration.Custom.WifiOn != 1)
                return false;

            WSDLTeltadorService ws = new WSDLTeltadorService();
            ws.Url = Configuration.WebServiceUrl;
            ws.Timeout = 60000;
            try
            {
                XmlDocument result = new XmlDocument();
                result.LoadXml(ws.ChangeRoom(Configuration.Customer, Transactions.CurrentPaymentObject.Code, room));
                Transactions.CurrentPaymentObject.Transaction = Convert.ToInt32(result.GetElementsByTagName("result")[0].InnerText);
                Configuration.Connected = true;
            }
            catch (Exception)
            {
                Configuration.Connected = false;
            }
            ws.Dispose();
            // Connected becomes true only after the result element was parsed; a missing element
            // or a non-numeric value throws inside the try and leaves it false.
            return Configuration.Connected;
        }
    }
}
