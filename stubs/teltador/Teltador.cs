// Stand-in for the "teltador" SOAP web service that keeps the kiosk's cards, offers, rooms
// and sales (the maker's service cannot be had). It answers SOAP 1.1 RPC/encoded POSTs on
// 127.0.0.1, whatever the path or Host (so it also serves as the http_proxy for the
// service's built-in address). Devices, offers, rooms, config, company and money types
// come from teltador.xml, read on every call; the cards and the last transaction number
// are kept in a state file, read at the start and written after each call that changes
// them; mails go to an outbox file. Every call is logged on standard output.
//   Teltador.exe [port] [data file] [outbox file] [state file]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Teltador
{
    public class TeltadorServer
    {
        private class CardState
        {
            public int Id;
            public int Status;
            public int CurrentBalance;
            public int TotalBalance;
            public int RoomId;
            public int NumberOfIssues;
            public DateTime InitDate;
            public DateTime LastIssuedDate;
        }

        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        private readonly int port;
        private readonly string dataFile;
        private readonly string outboxFile;
        private readonly string stateFile;
        private readonly Dictionary<string, CardState> cards = new Dictionary<string, CardState>();
        private TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private int lastTransaction;

        public TeltadorServer(int port, string dataFile, string outboxFile, string stateFile)
        {
            this.port = port;
            this.dataFile = dataFile;
            this.outboxFile = outboxFile;
            this.stateFile = stateFile;
        }

        public static void Main(string[] args)
        {
            string here = Path.GetDirectoryName(typeof(TeltadorServer).Assembly.Location);
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            string data = args.Length > 1 ? args[1] : Path.Combine(here, "teltador.xml");
            string outbox = args.Length > 2 ? args[2] : "outbox.txt";
            string state = args.Length > 3 ? args[3] : "teltador-state.xml";
            new TeltadorServer(port, data, outbox, state).Start();
            Console.WriteLine("teltador stand-in on http://127.0.0.1:{0}/ data {1}", port, data);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            LoadState();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient client in clients)
                    client.Close();
                clients.Clear();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (clients)
                    clients.Add(client);
                ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    while (ServeOne(stream))
                    {
                    }
                }
                catch (Exception)
                {
                }
                lock (clients)
                    clients.Remove(client);
            }
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            return b == -1 && line.Length == 0 ? null : line.ToString();
        }

        private bool ServeOne(Stream stream)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
                return false;

            int length = 0;
            bool close = false;
            bool expectContinue = false;
            string header;
            while (!string.IsNullOrEmpty(header = ReadLine(stream)))
            {
                int colon = header.IndexOf(':');
                if (colon < 0)
                    continue;
                string name = header.Substring(0, colon).Trim().ToLowerInvariant();
                string value = header.Substring(colon + 1).Trim();
                if (name == "content-length")
                    length = int.Parse(value);
                else if (name == "connection" && value.Equals("close", StringComparison.OrdinalIgnoreCase))
                    close = true;
                else if (name == "expect" && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    expectContinue = true;
            }

            if (expectContinue)
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(cont, 0, cont.Length);
            }

            byte[] body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(body, read, length - read);
                if (n <= 0)
                    return false;
                read += n;
            }

            int status = 200;
            string answer;
            try
            {
                answer = Handle(Encoding.UTF8.GetString(body));
            }
            catch (Exception e)
            {
                status = 500;
                answer = Fault(e.Message);
                Console.WriteLine("  fault: {0}", e.Message);
            }

            byte[] content = Encoding.UTF8.GetBytes(answer);
            string head = string.Format(
                "HTTP/1.1 {0} {1}\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {2}\r\nConnection: {3}\r\n\r\n",
                status, status == 200 ? "OK" : "Internal Server Error", content.Length, close ? "close" : "keep-alive");
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
            return !close;
        }

        private string Handle(string request)
        {
            XmlDocument soap = new XmlDocument();
            soap.LoadXml(request);
            XmlElement body = soap.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Cast<XmlElement>().First();
            XmlElement operation = body.ChildNodes.OfType<XmlElement>().First();
            string[] args = operation.ChildNodes.OfType<XmlElement>().Select(e => e.InnerText).ToArray();
            string op = operation.LocalName;

            Console.WriteLine("{0} {1}({2})", DateTime.Now.ToString(DateFormat), op, string.Join(", ", args));
            Console.Out.Flush();

            XmlDocument data = new XmlDocument();
            data.Load(dataFile);

            string result;
            lock (cards)
            {
                int before = lastTransaction;
                result = Operation(op, args, data);
                if (lastTransaction != before)
                    SaveState();
            }
            return Envelope(op, result);
        }

        private string Operation(string op, string[] args, XmlDocument data)
        {
            switch (op)
            {
                case "DeviceInit":
                    return DeviceInit(args[0], data);
                case "GetOffers":
                    return Section(data, args[0], "offers");
                case "GetRooms":
                    return Section(data, args[0], "rooms");
                case "GetConfig":
                    return Section(data, args[0], "config").Replace("{now}", DateTime.UtcNow.ToString(DateFormat));
                case "GetCompany":
                    return Section(data, args[0], "company");
                case "GetMoneyTypes":
                    return Section(data, args[0], "moneyTypes");
                case "LastChange":
                    XmlElement customer = Customer(data, args[0]);
                    return string.Format("<data><lastChange>{0}</lastChange><updateInit>{1}</updateInit></data>",
                        customer.GetAttribute("lastChange"), customer.GetAttribute("updateInit"));
                case "ExistCard":
                    return ExistCard(args[1]);
                case "BuyCard":
                    return BuyCard(args[1], Number(args[3]), Number(args[6]));
                case "RechargeCard":
                    return RechargeCard(args[1], Number(args[3]), Number(args[6]));
                case "ReturnCard":
                    return ReturnCard(args[1]);
                case "ChangeRoom":
                    return ChangeRoom(args[1], Number(args[2]));
                case "SendRalvonoMail":
                    File.AppendAllText(outboxFile, args[0] + Environment.NewLine);
                    return Result(++lastTransaction);
                default:
                    throw new InvalidOperationException("unknown operation " + op);
            }
        }

        private void LoadState()
        {
            cards.Clear();
            lastTransaction = 0;
            if (!File.Exists(stateFile))
                return;
            XmlDocument state = new XmlDocument();
            state.Load(stateFile);
            lastTransaction = int.Parse(state.DocumentElement.GetAttribute("lastTransaction"));
            foreach (XmlElement card in state.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                cards[card.GetAttribute("code")] = new CardState
                {
                    Id = int.Parse(card.GetAttribute("id")),
                    Status = int.Parse(card.GetAttribute("status")),
                    CurrentBalance = int.Parse(card.GetAttribute("currentBalance")),
                    TotalBalance = int.Parse(card.GetAttribute("totalBalance")),
                    RoomId = int.Parse(card.GetAttribute("roomId")),
                    NumberOfIssues = int.Parse(card.GetAttribute("numberOfIssues")),
                    InitDate = DateTime.ParseExact(card.GetAttribute("initDate"), DateFormat, CultureInfo.InvariantCulture),
                    LastIssuedDate = DateTime.ParseExact(card.GetAttribute("lastIssuedDate"), DateFormat, CultureInfo.InvariantCulture)
                };
            }
        }

        private void SaveState()
        {
            XmlDocument state = new XmlDocument();
            XmlElement root = state.CreateElement("state");
            root.SetAttribute("lastTransaction", lastTransaction.ToString());
            foreach (KeyValuePair<string, CardState> entry in cards)
            {
                XmlElement card = state.CreateElement("card");
                card.SetAttribute("code", entry.Key);
                card.SetAttribute("id", entry.Value.Id.ToString());
                card.SetAttribute("status", entry.Value.Status.ToString());
                card.SetAttribute("currentBalance", entry.Value.CurrentBalance.ToString());
                card.SetAttribute("totalBalance", entry.Value.TotalBalance.ToString());
                card.SetAttribute("roomId", entry.Value.RoomId.ToString());
                card.SetAttribute("numberOfIssues", entry.Value.NumberOfIssues.ToString());
                card.SetAttribute("initDate", entry.Value.InitDate.ToString(DateFormat, CultureInfo.InvariantCulture));
                card.SetAttribute("lastIssuedDate", entry.Value.LastIssuedDate.ToString(DateFormat, CultureInfo.InvariantCulture));
                root.AppendChild(card);
            }
            state.AppendChild(root);
            state.Save(stateFile);
        }

        private string DeviceInit(string serial, XmlDocument data)
        {
            XmlElement device = data.SelectNodes("/teltador/device").Cast<XmlElement>().FirstOrDefault(d => d.GetAttribute("serial") == serial);
            string url = string.Format("http://127.0.0.1:{0}/soap/teltador.php", port);
            if (device == null)
                return string.Format("<data><webservice>{0}</webservice><lastChange></lastChange><customer></customer><device>0</device><roomRequired>0</roomRequired></data>", url);

            XmlElement customer = Customer(data, device.GetAttribute("customer"));
            return string.Format("<data><webservice>{0}</webservice><lastChange>{1}</lastChange><customer>{2}</customer><device>{3}</device><roomRequired>{4}</roomRequired></data>",
                url, customer.GetAttribute("lastChange"), device.GetAttribute("customer"), device.GetAttribute("number"), device.GetAttribute("roomRequired"));
        }

        private static XmlElement Customer(XmlDocument data, string id)
        {
            XmlElement customer = data.SelectNodes("/teltador/customer").Cast<XmlElement>().FirstOrDefault(c => c.GetAttribute("id") == id);
            if (customer == null)
                throw new InvalidOperationException("unknown customer " + id);
            return customer;
        }

        private static string Section(XmlDocument data, string customer, string name)
        {
            return Customer(data, customer)[name].OuterXml;
        }

        private string ExistCard(string code)
        {
            CardState card;
            if (!cards.TryGetValue(code, out card))
                return "<card><id>0</id></card>";

            return string.Format(
                "<card><id>{0}</id><initDate>{1}</initDate><endDate>{2}</endDate><lastIssuedDate>{3}</lastIssuedDate><lastReceivedDate>{3}</lastReceivedDate>" +
                "<numberOfIssues>{4}</numberOfIssues><status>{5}</status><currentBalance>{6}</currentBalance><totalBalance>{7}</totalBalance><roomId>{8}</roomId></card>",
                card.Id, card.InitDate.ToString(DateFormat), card.InitDate.AddDays(card.TotalBalance).ToString(DateFormat),
                card.LastIssuedDate.ToString(DateFormat), card.NumberOfIssues, card.Status, card.CurrentBalance, card.TotalBalance, card.RoomId);
        }

        private CardState Card(string code)
        {
            CardState card;
            if (!cards.TryGetValue(code, out card))
            {
                card = new CardState { Id = cards.Count + 1 };
                cards[code] = card;
            }
            return card;
        }

        private string BuyCard(string code, int days, int room)
        {
            CardState card = Card(code);
            card.Status = 1;
            card.CurrentBalance = days;
            card.TotalBalance = days;
            card.RoomId = room;
            card.InitDate = DateTime.Now;
            card.LastIssuedDate = DateTime.Now;
            card.NumberOfIssues++;
            return Result(++lastTransaction);
        }

        private string RechargeCard(string code, int newTotal, int room)
        {
            CardState card = Card(code);
            card.Status = 1;
            card.CurrentBalance += newTotal - card.TotalBalance;
            card.TotalBalance = newTotal;
            card.RoomId = room;
            card.LastIssuedDate = DateTime.Now;
            card.NumberOfIssues++;
            return Result(++lastTransaction);
        }

        private string ReturnCard(string code)
        {
            CardState card = Card(code);
            card.Status = 0;
            card.CurrentBalance = 0;
            card.TotalBalance = 0;
            card.RoomId = 0;
            return Result(++lastTransaction);
        }

        private string ChangeRoom(string code, int room)
        {
            Card(code).RoomId = room;
            return Result(++lastTransaction);
        }

        private static int Number(string value)
        {
            return (int)decimal.Parse(value, CultureInfo.InvariantCulture);
        }

        private static string Result(int transaction)
        {
            return string.Format("<data><result>{0}</result></data>", transaction);
        }

        private static string Envelope(string op, string result)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:SOAP-ENC=\"http://schemas.xmlsoap.org/soap/encoding/\" " +
                "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:ns1=\"urn:WSDLTeltador\" " +
                "SOAP-ENV:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><SOAP-ENV:Body>" +
                string.Format("<ns1:{0}Response><{0}Return xsi:type=\"xsd:string\">{1}</{0}Return></ns1:{0}Response>", op, SecurityElement.Escape(result)) +
                "</SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }

        private static string Fault(string message)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body><SOAP-ENV:Fault>" +
                "<faultcode>SOAP-ENV:Server</faultcode><faultstring>" + SecurityElement.Escape(message) + "</faultstring>" +
                "</SOAP-ENV:Fault></SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }
    }
}
