/*
 * Loads the device's settings into static state that the rest of the program reads. GetIniData
 * reads ini.xml next to the executable to get the service URL, device number, customer key and
 * last-change stamp. The other loaders use WebServiceUrl and Customer, so GetIniData has to run
 * first. GetConfigData, GetCompanyData and GetPaymentTypes each download an XML document from the
 * web service when the network answers, cache it in a file beside the executable, and fall back to
 * that file when offline or when the call fails. custom.xml holds local preferences, and
 * CheckLastChange polls the service to decide whether to reload.
 */
namespace DalviTix.Model
{
    using System;
    using System.Linq;
    using DalviTix.WebReference;
    using System.Data.SqlClient;
    using System.Xml;
    using System.IO;
    using System.Globalization;

    public static class Configuration
    {
        /// <summary>
        /// Filled by GetCompanyData; the instance is created once and its fields are overwritten on
        /// each reload.
        /// </summary>
        public static CompanyModel Company = new CompanyModel();
        public static ConfigModel Config = new ConfigModel();
        /// <summary>
        /// Preferences from custom.xml; GetCustomData and SetCustomData add emails through
        /// InsertEmail on this same instance rather than replacing it.
        /// </summary>
        public static CustomModel Custom = new CustomModel();
        /// <summary>
        /// Null until GetPaymentTypes gets data; each successful call replaces the whole array.
        /// </summary>
        public static PaymentTypeModel[] Payment;
        /// <summary>
        /// Stays empty unless ini.xml contains a serial element.
        /// </summary>
        public static string serialMD5 = "";

        /// <summary>
        /// Shared scratch flag: each method recomputes it for its own file before relying on it, so
        /// after a call it only describes the last file checked.
        /// </summary>
        private static bool fileExist = false;

        /// <summary>
        /// Written by the loaders, PingTest and SendMail, so it reflects only the most recent
        /// network or service step.
        /// </summary>
        public static bool Connected = false;
        public static int DeviceNumber { get; set; }

        public static string WebServiceUrl { get; set; }
        /// <summary>
        /// Expected as two integers separated by a colon, which GetCorporateClient splits into
        /// Corporate and Client.
        /// </summary>
        public static string Customer { get; set; }
        public static int Corporate { get; set; }
        public static int Client { get; set; }
        /// <summary>
        /// Zero skips room loading in ChargeData and CheckLastChange; it defaults to 1 when ini.xml
        /// lacks roomRequired and to 0 when ini.xml cannot be read at all.
        /// </summary>
        public static int WithRooms { get; set; }
        /// <summary>
        /// Compared with the server's stamp in CheckLastChange; the default DateTime value sorts
        /// before any real date, so any non-empty server stamp counts as newer.
        /// </summary>
        public static DateTime LastChange { get; set; }

        public static bool GetIniData()
        {
            // Becomes false only when lastChange is empty, so a readable ini.xml without a stamp
            // returns false while Connected ends up true.
            bool update = true;
            string path = System.IO.Path.GetDirectoryName(
               System.Reflection.Assembly.GetExecutingAssembly().Location);

            string file_ini = System.IO.Path.Combine(path, "ini.xml");
            fileExist = System.IO.File.Exists(file_ini);

            try
            {
                XmlDocument oDocument = new XmlDocument();

                // Throws when the file is missing or malformed; the outer catch then resets every
                // field and returns false.
                oDocument.Load(file_ini);

                // webservice, lastChange and device are required: a missing element yields a null
                // node, and the resulting exception sends control to the outer catch.
                WebServiceUrl = oDocument.GetElementsByTagName("webservice")[0].InnerText;
                if (oDocument.SelectSingleNode("//serial") != null)
                    serialMD5 = oDocument.GetElementsByTagName("serial")[0].InnerText;
                                                
                String last = oDocument.GetElementsByTagName("lastChange")[0].InnerText;
                DeviceNumber = System.Convert.ToInt32(oDocument.GetElementsByTagName("device")[0].InnerText);
                if (last == "")
                {
                    LastChange = new DateTime();
                    update = false;
                }
                else
                    LastChange = System.Convert.ToDateTime(last);
                
                // Customer is optional: if the element is missing or its text does not split into
                // two integers, the three customer fields fall back to empty and zero without
                // failing the whole load.
                try
                {
                    Customer = oDocument.GetElementsByTagName("customer")[0].InnerText;
                    GetCorporateClient();
                }
                catch 
                {
                    // Reset here as well, because Customer may already hold the raw text when
                    // GetCorporateClient throws.
                    Customer = "";
                    Corporate = 0;
                    Client = 0;
                }

                try
                {
                    // roomRequired is optional; without it rooms stay enabled (1).
                    WithRooms = System.Convert.ToInt32(oDocument.GetElementsByTagName("roomRequired")[0].InnerText);
                }
                catch 
                {
                    WithRooms = 1;
                }
                // Reached even when lastChange was empty; only the return value tells whether a
                // stamp was found.
                Connected = true;
            }
            catch (Exception ex)
            {
                DeviceNumber = 0;
                LastChange = new DateTime();
                Customer = "";
                Corporate = 0;
                Client = 0;
                WithRooms = 0;
                Connected = false;
                return false;
            }
           
            return update;
        }

        /// <summary>
        /// Refreshes Config, caching the service reply in ConfigApp.xml. Returns false only when no
        /// data is available (no network or a failing call, and no cached file). A reply or cached
        /// file lacking a required element throws out of this method instead.
        /// </summary>
        public static bool GetConfigData()
        {
            string path = System.IO.Path.GetDirectoryName(
         System.Reflection.Assembly.GetExecutingAssembly().Location);

            string file_ini = System.IO.Path.Combine(path, "ConfigApp.xml");
            fileExist = System.IO.File.Exists(file_ini);
            XmlDocument xmlDoc = new XmlDocument();

            // PingTest sets Connected, but the branches below overwrite it with the outcome of the
            // actual service call.
            if (Transactions.PingTest())
            {
                DalviTix.WebReference.WSDLTeltadorService ws = new DalviTix.WebReference.WSDLTeltadorService();
                ws.Url = WebServiceUrl;
                ws.Timeout = 60000;
                try
                {
                    fileExist = System.IO.File.Exists(file_ini);
                    // Saved only after LoadXml has parsed the reply, so an unparseable reply never
                    // overwrites the cached copy.
                    xmlDoc.LoadXml(ws.GetConfig(Customer));
                    xmlDoc.Save(file_ini);
                    Connected = true;
                }
                catch (Exception ex) 
                {
                    Connected = false;
                    if (!fileExist)
                    {
                        ws.Dispose();
                        return false;
                    }
                    else
                    {
                        // Falls back to the copy cached by an earlier successful call; Connected
                        // stays false.
                        xmlDoc.Load(file_ini);
                    }
                }
                ws.Dispose();
            }
            else
            {
                Connected = false;
               if (!fileExist)
               {
                    return false;
               }
               else
               {
                   xmlDoc.Load(file_ini);
               }
            }

            // Both sources are parsed the same way from here: every element is required, and
            // Convert.ToInt32 throws on empty text.
            Config.Model = Convert.ToInt32(xmlDoc.GetElementsByTagName("model")[0].InnerText);
            Config.CardModel = Convert.ToInt32(xmlDoc.GetElementsByTagName("cardModel")[0].InnerText);
            Config.Expiration = Convert.ToInt32(xmlDoc.GetElementsByTagName("expiration")[0].InnerText);
            NumberFormatInfo numberInfo = new NumberFormatInfo();
            numberInfo.NumberDecimalSeparator = ",";
            // Dots become commas and the text is parsed with a comma decimal separator, so 12.50
            // and 12,50 are read the same way; empty text gives 0.
            Config.Deposit = xmlDoc.GetElementsByTagName("deposit")[0].InnerText != "" ? Decimal.Parse(xmlDoc.GetElementsByTagName("deposit")[0].InnerText.Replace('.', ','), numberInfo) : 0;
            Config.TimeOffset = Convert.ToInt32(xmlDoc.GetElementsByTagName("timeOffset")[0].InnerText);
            // Convert.ToDateTime parses with the current culture, so the text must match the
            // device's regional format.
            Config.DateTimeUtcNow = Convert.ToDateTime(
                xmlDoc.GetElementsByTagName("dateTimeUtcNow")[0].InnerText);
            int balanceReturn = Convert.ToInt32(xmlDoc.GetElementsByTagName("balanceReturn")[0].InnerText);
            // Any nonzero value counts as true, so 2 enables it just as 1 does.
            Config.BalanceReturn = balanceReturn == 0 ? false : true;
            
            return true;
        }

        /// <summary>
        /// Same fetch, cache and fallback flow as GetConfigData, using GetCompany and Company.xml;
        /// all seven company elements are required.
        /// </summary>
        public static bool GetCompanyData()
        {
            string path = System.IO.Path.GetDirectoryName(
         System.Reflection.Assembly.GetExecutingAssembly().Location);

            string file_ini = System.IO.Path.Combine(path, "Company.xml");
            fileExist = System.IO.File.Exists(file_ini);
            XmlDocument xmlDoc = new XmlDocument();

            if (Transactions.PingTest())
            {
                DalviTix.WebReference.WSDLTeltadorService ws = new DalviTix.WebReference.WSDLTeltadorService();
                ws.Url = WebServiceUrl;
                ws.Timeout = 60000;
                try
                {
                    xmlDoc.LoadXml(ws.GetCompany(Customer));
                    xmlDoc.Save(file_ini);
                    Connected = true;
                }
                catch (Exception ex) 
                {
                    Connected = false;
                    if (!fileExist)
                    {
                        ws.Dispose();
                        return false;
                    }
                    else
                    {
                        xmlDoc.Load(file_ini);
                    }
                }
                ws.Dispose();
            }
            else
            {
                Connected = false;
                if (!fileExist)
                {
                    return false;
                }
                else
                {
                    xmlDoc.Load(file_ini);
                }
            }

            Company.Center = xmlDoc.GetElementsByTagName("center")[0].InnerText;
            Company.Name = xmlDoc.GetElementsByTagName("name")[0].InnerText;
            Company.Phone = xmlDoc.GetElementsByTagName("phone")[0].InnerText;
            Company.Street = xmlDoc.GetElementsByTagName("street")[0].InnerText;
            Company.City = xmlDoc.GetElementsByTagName("city")[0].InnerText;
            Company.Vatnumber = xmlDoc.GetElementsByTagName("vatnumber")[0].InnerText;
            Company.Mail = xmlDoc.GetElementsByTagName("mail")[0].InnerText;

            return true;
        }

        /// <summary>
        /// Same fetch, cache and fallback flow, using GetMoneyTypes and Payment.xml, then rebuilds
        /// Payment from the document.
        /// </summary>
        public static bool GetPaymentTypes() 
        {
            string path = System.IO.Path.GetDirectoryName(
        System.Reflection.Assembly.GetExecutingAssembly().Location);

            string file_ini = System.IO.Path.Combine(path, "Payment.xml");
            fileExist = System.IO.File.Exists(file_ini);
            XmlDocument xmlDoc = new XmlDocument();

            if (Transactions.PingTest())
            {
                DalviTix.WebReference.WSDLTeltadorService ws = new DalviTix.WebReference.WSDLTeltadorService();
                ws.Url = WebServiceUrl;
                ws.Timeout = 60000;
                try
                {
                    xmlDoc.LoadXml(ws.GetMoneyTypes(Customer));
                    xmlDoc.Save(file_ini);
                    Connected = true;
                }
                catch (Exception ex) 
                {
                    Connected = false;
                    if (!fileExist)
                    {
                        ws.Dispose();
                        return false;
                    }
                    else
                    {
                        xmlDoc.Load(file_ini);
                    }
                }
                ws.Dispose();
            }
            else
            {
                Connected = false;
                if (!fileExist)
                {
                    return false;
                }
                else
                {
                    xmlDoc.Load(file_ini);
                }
            }
            
            
            // The array size is the number of id elements, and the i-th id is paired with the i-th
            // name element in document order. With no ids, Payment becomes an empty array.
            int count = xmlDoc.GetElementsByTagName("id").Count;
            Payment = new PaymentTypeModel[count];

            
            for (int i = 0; i < count; i++)
            {
                Payment[i] = new PaymentTypeModel();
                String id = xmlDoc.GetElementsByTagName("id")[i].InnerText;
                // An empty id becomes 0 instead of throwing.
                Payment[i].Id = id == "" ? 0 : Convert.ToInt32(id);
                
                Payment[i].Name = xmlDoc.GetElementsByTagName("name")[i].InnerText;
                
            }

            return true;
        }

        /// <summary>
        /// Reads local preferences only and never calls the service. When custom.xml is absent it
        /// returns false and leaves Custom untouched.
        /// </summary>
        public static bool GetCustomData()
        {
            string path = System.IO.Path.GetDirectoryName(
                        System.Reflection.Assembly.GetExecutingAssembly().Location);

            string file_ini = System.IO.Path.Combine(path, "custom.xml");
            fileExist = System.IO.File.Exists(file_ini);
            if (fileExist)
            {
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.Load(file_ini);
                String email;
                String preferred = "";
                XmlNodeList emails = xmlDoc.GetElementsByTagName("email");
                for (int i = 0; i < emails.Count; i++)
                {
                    email = emails[i].InnerText;
                    // Each email element needs at least one attribute; the first is taken as the
                    // preferred flag and must be exactly "true".
                    if (emails[i].Attributes[0].Value == "true")
                        preferred = email;
                    else
                        Custom.InsertEmail(email);
                }
                // The preferred address is inserted after all the others. If several are flagged,
                // only the last flagged one is inserted, and the earlier flagged ones are skipped
                // entirely.
                if (preferred != "")
                    Custom.InsertEmail(preferred);

                // Without a print element the node is null and printing defaults to on (1).
                XmlNode print = xmlDoc.GetElementsByTagName("print")[0];
                if (print != null)
                {
                    Custom.PrinterOn = Convert.ToInt32(print.InnerText);
                }
                else
                {
                    Custom.PrinterOn = 1;
                }
                
                XmlNode wifi = xmlDoc.GetElementsByTagName("wifi")[0];
                // Without a wifi element WifiOn keeps its previous value, which CheckLastChange
                // and SendMail test.
                if(wifi != null)
                    Custom.WifiOn = Convert.ToInt32(wifi.InnerText);

                XmlNode master = xmlDoc.GetElementsByTagName("master")[0];
                // Without a master element MasterPassword keeps its previous value.
                if (master != null)
                    Custom.MasterPassword = master.InnerText;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one preference into custom.xml, first creating the file with an empty root if
        /// needed, then reloading it in each case. Returns true for every var, including values the
        /// switch ignores; file errors throw to the caller.
        /// </summary>
        public static bool SetCustomData(CustomVar var, String data)
        {
            string path = System.IO.Path.GetDirectoryName(
                       System.Reflection.Assembly.GetExecutingAssembly().Location);

            string file_ini = System.IO.Path.Combine(path, "custom.xml");
            fileExist = System.IO.File.Exists(file_ini);
            bool status = true;
            bool create = false;
            XmlDocument xmlDoc = new XmlDocument();
            
            if (!fileExist)
            {
                string xmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                "<root></root>";
                xmlDoc.LoadXml(xmlString);
                xmlDoc.Save(file_ini);
                
            }
            switch (var)
            {
                case CustomVar.MailTo:
                    xmlDoc.Load(file_ini);
                    // selecciona el elemento raiz xmlDoc
                    XmlNode root = xmlDoc.DocumentElement;
                    // Known address: the first attribute of every email element is rewritten so
                    // that only elements with matching text are true.
                    if (Custom.Emails.Contains(data))
                    {  
                        foreach (XmlNode elemento in xmlDoc.SelectNodes("/root/email"))
                        {
                            if (elemento.InnerText == data)
                            {
                                elemento.Attributes[0].Value = "true";
                            }
                            else
                            {
                                elemento.Attributes[0].Value = "false";
                            }
                        }
                        // guardamos el documento XML
                        xmlDoc.Save(file_ini);
                        Custom.InsertEmail(data);
                    }
                    else
                    {
                        // New address: any current preferred flag is cleared, then the address is
                        // appended as a new email element with preferred="true".
                        foreach (XmlNode elemento in xmlDoc.SelectNodes("/root/email"))
                        {
                            if (elemento.Attributes[0].Value == "true")
                            {
                                elemento.Attributes[0].Value = "false";
                            }
                        }
                        XmlElement elem = xmlDoc.CreateElement("email");
                        elem.InnerText = data;

                        XmlAttribute mail = xmlDoc.CreateAttribute("preferred");
                        mail.Value = "true";
                        elem.Attributes.Append(mail);
                        root.AppendChild(elem);
                        xmlDoc.AppendChild(root);
                        // guardamos el documento XML
                        xmlDoc.Save(file_ini);
                        Custom.InsertEmail(data);
                        status = true;
                    }
                    break;
                case CustomVar.Print:
                    xmlDoc.Load(file_ini);
                    // selecciona el elemento raiz xmlDoc
                    root = xmlDoc.DocumentElement;
                    // Every existing print element is overwritten, and create records that one was
                    // found; a new element is appended only when none existed.
                    foreach (XmlNode elemento in xmlDoc.SelectNodes("/root/print"))
                    {
                        elemento.InnerText = data;
                        create = true;
                    }
                    // guardamos el documento XML
                    if (!create)
                    {
                        XmlElement elemento = xmlDoc.CreateElement("print");
                        elemento.InnerText = data;
                        root.AppendChild(elemento);
                        xmlDoc.AppendChild(root);
                    }
                    xmlDoc.Save(file_ini);
                    status = true;
                    break;
                case CustomVar.TypeWifiOn:
                    xmlDoc.Load(file_ini);
                    // selecciona el elemento raiz xmlDoc
                    root = xmlDoc.DocumentElement;
                    // Same update-or-append step for the wifi element.
                    foreach (XmlNode elemento in xmlDoc.SelectNodes("/root/wifi"))
                    {
                        elemento.InnerText = data;
                        create = true;
                    }
                    // guardamos el documento XML
                    if (!create)
                    {
                        XmlElement elemento = xmlDoc.CreateElement("wifi");
                        elemento.InnerText = data;
                        root.AppendChild(elemento);
                        xmlDoc.AppendChild(root);
                    }
                    xmlDoc.Save(file_ini);
                    status = true;
                    break;
                
                // Other values change nothing and still report true.
                default:
                    break;
            }
            return status;


        }

        /// <summary>
        /// Splits Customer on the colon, so "12:345" gives Corporate 12 and Client 345. Throws when
        /// a part is missing or not an integer, which GetIniData catches.
        /// </summary>
        public static void GetCorporateClient()
        {
            char[] chars = { ':' };
            String[] split = Customer.Split(chars);
            Corporate = System.Convert.ToInt32(split[0]);
            Client = System.Convert.ToInt32(split[1]);
        }

        /// <summary>
        /// Asks the service whether its data is newer than LastChange and, if so, reloads offers,
        /// rooms, config and company. Returns false without any call when offline or when WifiOn is
        /// not 1; returns true only when that reload ran.
        /// </summary>
        public static bool CheckLastChange()
        {
            String path = System.IO.Path.GetDirectoryName(
                        System.Reflection.Assembly.GetExecutingAssembly().Location);

            
            String file_ini = System.IO.Path.Combine(path, "lastchange.xml");
            String result = String.Empty;
            fileExist = System.IO.File.Exists(file_ini);
            bool status = false;
            if (Transactions.PingTest())
            {
                if (Custom.WifiOn == 1)
                {
                    DalviTix.WebReference.WSDLTeltadorService ws = new DalviTix.WebReference.WSDLTeltadorService();
                    try
                    {
                        ws.Url = WebServiceUrl;
                        ws.Timeout = 60000;
                        result = ws.LastChange(Customer);
                        ws.Dispose();

                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(result);
                        String last = xmlDoc.GetElementsByTagName("lastChange")[0].InnerText;
                        DateTime lastU = new DateTime();
                        if (last != "")
                        {
                            lastU = System.Convert.ToDateTime(last);
                        }
                        int updateInit = System.Convert.ToInt32(xmlDoc.GetElementsByTagName("updateInit")[0].InnerText);
                        
                        // Computed before the ini reload below, so the comparison uses the stamp
                        // held when the check started.
                        int compare = DateTime.Compare(LastChange, lastU);

                        // updateInit 1 rebuilds the ini file through Setup.CreateInit and rereads
                        // it, so LastChange, WebServiceUrl and Customer are refreshed before the
                        // reloads below.
                        if (updateInit == 1)
                        {
                            Setup.CreateInit();
                            GetIniData();
                            
                        }
                        if (compare < 0) 
                        {
                            Offers.GetData();
                            if (WithRooms != 0)
                            {
                                Rooms.GetData();
                            }
                            
                            GetConfigData();
                            GetCompanyData();
                            // The new stamp is set in memory only; this method saves just the raw
                            // response, to lastchange.xml.
                            LastChange = lastU;
                            
                            status = true;
                        }
                        // The response is stored even when no reload was needed.
                        xmlDoc.Save(file_ini);
                        Connected = true;

                    }
                    catch (Exception ex)
                    {
                        // Any failure, including one inside the reloads, leaves status false and
                        // is only written to the console.
                        ws.Dispose();
                        Connected = false;
                        Console.WriteLine(ex);
                    }
                }
            }
            
            return status;
        }
    }
}
