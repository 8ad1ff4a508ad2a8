/*
 * Holds the state of the transaction in progress and passes device-level actions to the model
 * classes. ChargeData performs the full startup load and runs Configuration.GetIniData first,
 * because the later loaders use its service URL and customer key. PingTest is the shared
 * connectivity check: the network methods here and in Configuration call it before using the
 * service, and it sets the Connected flags of both Configuration and PaymentObjects.
 */
namespace DalviTix.Model
{
    using System;
    using System.Xml;

    public static class Transactions
    {
        public static OperationTypes LastOperation { get; set; }

        public static OperationTypes CurrentOperation
        {
            get { return _currentOperation; }
            set
            {
                if (value == _currentOperation) return;
                _currentOperation = value;
            }
        }

        public static PaymentObjectModel CurrentPaymentObject;

        public static PaymentObjectModel OldPaymentObject;

        private static OperationTypes _currentOperation = OperationTypes.Nothing;

        /// <summary>
        /// Starts a fresh payment object and drops the reference to the previous one.
        /// </summary>
        public static void New()
        {
            CurrentPaymentObject = new PaymentObjectModel();
            OldPaymentObject = null;
        }

        /// <summary>
        /// Order matters: ini data first, then offers, rooms only when WithRooms is nonzero, then
        /// config and company from the service, then local preferences.
        /// </summary>
        public static void ChargeData()
        {
            Configuration.GetIniData();
            Offers.GetData();
            if (Configuration.WithRooms != 0)
            {
                Rooms.GetData();
            }
            
            
            Configuration.GetConfigData();
            Configuration.GetCompanyData();
            Configuration.GetCustomData();

        }

        public static PaymentObjectModel ExistCard(String serial)
        {
            // When Register finds the card, UpdateRegisters runs before PaymentObjects.ExistCard
            // does the lookup.
            if (Register.findCardRegistered(serial))
            {
                Register.UpdateRegisters();
            }
            return PaymentObjects.ExistCard(serial);
        }

        public static String ExistRoom(String room)
        {
            return Rooms.ExistRoom(room);
        }

        public static void SetCustomData(CustomVar var, string mail)
        {
            Configuration.SetCustomData(var, mail);
        }

        /// <summary>
        /// Calls the service only when the network answers and WifiOn is nonzero, and returns
        /// Configuration.Connected. With WifiOn 0 it reports true without sending anything;
        /// WithServiceResponse records whether the service actually replied.
        /// </summary>
        public static bool SendMail(string message)
        {
            if (!PingTest())
            {
                PaymentObjects.Connected = false;
                Configuration.Connected = false;
                if (CurrentPaymentObject == null)
                {
                    CurrentPaymentObject = new PaymentObjectModel();
                }
                CurrentPaymentObject.WithServiceResponse = false;
                return Configuration.Connected;
            }
            if (Configuration.Custom.WifiOn == 0)
            {
                PaymentObjects.Connected = true;
                Configuration.Connected = true;
                CurrentPaymentObject.WithServiceResponse = false;
                return Configuration.Connected;
            }

            XmlDocument result;
            result = new XmlDocument();
            DalviTix.WebReference.WSDLTeltadorService ws = new DalviTix.WebReference.WSDLTeltadorService();
            ws.Url = Configuration.WebServiceUrl;
            ws.Timeout = 60000;
            try
            {
                result.LoadXml(ws.SendRalvonoMail(message));
                PaymentObjects.Connected = true;
                Configuration.Connected = true;
                CurrentPaymentObject.WithServiceResponse = true;
            }
            catch 
            {
                Configuration.Connected = false;
                PaymentObjects.Connected = false;
                if (CurrentPaymentObject == null)
                {
                    CurrentPaymentObject = new PaymentObjectModel();
                }
                CurrentPaymentObject.WithServiceResponse = false;
            }
            
            ws.Dispose();
            return Configuration.Connected;
        }

        public static bool TransacionConfirmed = false;

        /// <summary>
        /// Pings the host named by DALVITIX_PING_HOST, or the built-in address when that variable
        /// is unset, and waits up to 1000 ms. A non-success reply or an exception counts as
        /// offline, and both Connected flags are set to match.
        /// </summary>
        public static bool PingTest()
        {
            OpenNETCF.Net.NetworkInformation.Ping ping = null;
            try
            {
                ping = new OpenNETCF.Net.NetworkInformation.Ping();
                OpenNETCF.Net.NetworkInformation.PingReply reply = ping.Send(Environment.GetEnvironmentVariable("DALVITIX_PING_HOST") ?? "208.69.34.231", 1000);
                if (reply.Status == OpenNETCF.Net.NetworkInformation.IPStatus.Success)
                {
                    PaymentObjects.Connected = true;
                    Configuration.Connected = true;
                    ping.Dispose();
                    return true;
                }
                else
                {
                    
                    PaymentObjects.Connected = false;
                    Configuration.Connected = false;
                    ping.Dispose(); 
                    return false;
                }
            }
            catch (Exception ex)
            {
                
                PaymentObjects.Connected = false;
                Configuration.Connected = false;
                ping.Dispose();
                return false;
            }
        }
    }
}
