using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using DalviTix.WebReference;

namespace DalviTix.Model
{
    /// <summary>
    /// Ofertas del cliente: columnas 1 duración, 2 precio, 3 offerId, 8 packType, además de name, packId y packName.
    /// </summary>
    public static class Offers
    {
        public static DataSet DataOffers = new DataSet();

        public static bool GetData()
        {
            // LoadCached returns null only when no Offers.xml could be read; in that case
            // DataOffers keeps its previous contents and false is returned.
            DataSet data = LoadCached("Offers.xml", delegate(WSDLTeltadorService ws) { return ws.GetOffers(Configuration.Customer); });
            if (data == null)
                return false;

            DataOffers = data;
            return true;
        }

        /// <summary>
        /// Pide los datos al servicio cuando hay conexión y los guarda junto al programa;
        /// sin conexión, o si el servicio falla, usa el fichero guardado.
        /// </summary>
        internal static DataSet LoadCached(string fileName, Func<WSDLTeltadorService, string> ask)
        {
            string file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
            XmlDocument xmlDoc = new XmlDocument();

            // Without a ping the service is skipped, Configuration.Connected is left as it was,
            // and the saved file is used.
            if (Transactions.PingTest())
            {
                WSDLTeltadorService ws = new WSDLTeltadorService();
                ws.Url = Configuration.WebServiceUrl;
                ws.Timeout = 60000;
                try
                {
                    // Save runs only after LoadXml has parsed the reply, so a failed call or
                    // malformed reply leaves the previous file on disk to be read below.
                    xmlDoc.LoadXml(ask(ws));
                    xmlDoc.Save(file);
                    Configuration.Connected = true;
                }
                catch (Exception)
                {
                    Configuration.Connected = false;
                }
                ws.Dispose();
            }

            if (!File.Exists(file))
                return null;

            DataSet data = new DataSet();
            data.ReadXml(file);
            return data;
        }
    }
}
