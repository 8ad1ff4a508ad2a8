/*
 * Sends card sales, recharges and returns for the card held in CurrentPaymentObject to the
 * Teltador web service, and queues them in the local register when the service can't be used.
 * ExistCard runs first: it replaces CurrentPaymentObject with the service's view of the card (id,
 * status, balances, room), and BuyCard and ReturnCard then read that shared object. Each operation
 * calls the service only when Transactions.PingTest passes and the wifi setting is 1. On a service
 * failure, or when that check fails, the operation is written to the register with a money type
 * code so Register.UpdateRegisters can replay it later. Connected and Configuration.Connected are
 * updated together after every attempt.
 */
using System;
using System.Xml;
using DalviTix.WebReference;

namespace DalviTix.Model
{
    public static class PaymentObjects
    {
        /// <summary>
        /// Replaced by a new object on every ExistCard call, including the calls
        /// Register.UpdateRegisters makes while replaying the queue.
        /// </summary>
        public static PaymentObjectModel CurrentPaymentObject;
        public static bool Connected;
        /// <summary>
        /// Returns true when the service call succeeds, or when the operation was queued and a ping
        /// then succeeds. It returns false otherwise, including after a service exception, even
        /// though the operation has been queued by then.
        /// </summary>
        public static bool BuyCard()
        {
            string transResult = string.Empty;
            XmlDocument paymentObject = new XmlDocument();
            if (Transactions.PingTest() && Configuration.Custom.WifiOn == 1)
            {
                WSDLTeltadorService teltadorService = new WSDLTeltadorService();
                try
                {
                    teltadorService.Url = Configuration.WebServiceUrl;
                    teltadorService.Timeout = 60000;
                    // A card the service does not know (Id 0), or a known card whose status is
                    // zero, is sold as new. A known card with a nonzero status is recharged
                    // instead.
                    if (CurrentPaymentObject.Id == 0 || (CurrentPaymentObject.Id != 0 && !CurrentPaymentObject.Status))
                    {

                        transResult = teltadorService.BuyCard(Configuration.Customer, CurrentPaymentObject.Code, "0",
                            CurrentPaymentObject.OfferDays.ToString(),
                            CurrentPaymentObject.OfferId.ToString(),
                            (float)CurrentPaymentObject.OfferPrice,
                            CurrentPaymentObject.RoomId.ToString(), "1",
                            (float)Configuration.Config.Deposit, 0, "1");
                    }
                    else
                    {
                        // The recharge sends the new absolute day total, not the added days:
                        // TotalBalance 10 and OfferDays 30 send "40".
                        int newDaysBalance = CurrentPaymentObject.TotalBalance +
                                             CurrentPaymentObject.OfferDays;
                        // The last argument is 0 for an active card and 1 for a card that
                        // ExistCard marked inactive, such as one with no room when rooms are
                        // required.
                        transResult = teltadorService.RechargeCard(Configuration.Customer, 
                            CurrentPaymentObject.Code, "0",
                            newDaysBalance.ToString(),
                            CurrentPaymentObject.OfferId.ToString(),
                            (float)CurrentPaymentObject.OfferPrice,
                            CurrentPaymentObject.RoomId.ToString(), 1,
                            (float)Configuration.Config.Deposit, 0, 1,
                            CurrentPaymentObject.Active ? 0 : 1);
                    }
                    teltadorService.Dispose();
                    paymentObject.LoadXml(transResult);
                    // The reply is XML. Its result element becomes the transaction number, and an
                    // empty result is read as 0.
                    CurrentPaymentObject.Transaction =
                        Convert.ToInt32(extractValue("result", paymentObject, true));
                    Connected = true;
                    Configuration.Connected = true;
                    return true;
                }
                catch
                {
                    teltadorService.Dispose();
                    Configuration.Connected = false;
                    Connected = false;
                    // Money type 0 marks the recharge case and 1 the sale case, the same test as
                    // the branch above. The result of queuing is ignored here and false is
                    // returned.
                    RegisterTransaction((CurrentPaymentObject.Id != 0 && CurrentPaymentObject.Status) ? 0 : 1);
                    return false;
                }
            }
            // Reached when the ping fails or wifi is off, so the operation is only queued. A
            // second ping decides the result: with wifi off but the network reachable, a
            // successful queue returns true.
            bool queued = RegisterTransaction((CurrentPaymentObject.Id != 0 && CurrentPaymentObject.Status) ? 0 : 1);
            if (Transactions.PingTest())
            {
                Connected = true;
                Configuration.Connected = true;
                return queued;
            }
            Configuration.Connected = false;
            Connected = false;
            return false;
        }
        /// <summary>
        /// Appends one row built from CurrentPaymentObject and the device configuration, and
        /// returns false if writing the register fails. Session and PaymentObjectId are stored as 0
        /// here.
        /// </summary>
        private static bool RegisterTransaction(int type)
        {
            return Register.SaveExceptionToRegister(new RegisterRow
            {
                DeviceNumber = Configuration.DeviceNumber,
                PaymentObjectCode = CurrentPaymentObject.Code,
                Date = DateTime.Now,
                OfferDays = CurrentPaymentObject.OfferDays,
                OfferId = CurrentPaymentObject.OfferId,
                OfferPrice = CurrentPaymentObject.OfferPrice,
                RoomId = CurrentPaymentObject.RoomId,
                User = 1,
                Deposit = Configuration.Config.Deposit,
                MoneyTypeId = type,//0 para credito, 1 para venta, 2 para devolver
                Session = 0,
                PaymentObjectId = 0
            });
        }

        /// <summary>
        /// Follows the same online-then-queue pattern as BuyCard with money type 2. It passes the
        /// card id read by ExistCard as the last service argument.
        /// </summary>
        public static bool ReturnCard()
        {
            string transResult = string.Empty;
            XmlDocument paymentObject = new XmlDocument();
            if (Transactions.PingTest() && Configuration.Custom.WifiOn == 1)
            {
                WSDLTeltadorService teltadorService = new WSDLTeltadorService();
                try
                {
                    teltadorService.Url = Configuration.WebServiceUrl;
                    teltadorService.Timeout = 60000;
                    transResult = teltadorService.ReturnCard(Configuration.Customer, CurrentPaymentObject.Code, "0",
                        0, 0, 1, (float)Configuration.Config.Deposit, 0, 0, CurrentPaymentObject.Id);
                    teltadorService.Dispose();
                    paymentObject.LoadXml(transResult);
                    CurrentPaymentObject.Transaction =
                        Convert.ToInt32(extractValue("result", paymentObject, true));
                    Connected = true;
                    Configuration.Connected = true;
                    return true;
                }
                catch
                {
                    teltadorService.Dispose();
                    RegisterTransaction(2);
                    Connected = false;
                    Configuration.Connected = false;
                    return false;
                }
            }
            bool queued = RegisterTransaction(2);
            if (Transactions.PingTest())
            {
                Configuration.Connected = true;
                Connected = true;
                return queued;
            }
            Configuration.Connected = false;
            Connected = false;
            return false;
        }

        /// <summary>
        /// Rebuilds CurrentPaymentObject from the service's description of the card with code name
        /// and returns it. Without a usable reply only Code is set, Id stays 0 and the card is
        /// inactive. WithServiceResponse tells callers which case applied.
        /// </summary>
        public static PaymentObjectModel ExistCard(string name)
        {
            CurrentPaymentObject = new PaymentObjectModel();
            XmlDocument paymentObject = new XmlDocument();
            if (Transactions.PingTest() && Configuration.Custom.WifiOn == 1)
            {
                WSDLTeltadorService teltadorService = new WSDLTeltadorService();
                teltadorService.Url = Configuration.WebServiceUrl;
                teltadorService.Timeout = 60000;
                try
                {
                    // The service call, LoadXml and the id lookup share one try, so a call or
                    // parse failure falls back to Id 0, as in the offline case.
                    paymentObject.LoadXml(teltadorService.ExistCard(Configuration.Customer, name));
                    CurrentPaymentObject.Code = name;
                    CurrentPaymentObject.Id = Convert.ToInt32(extractValue("id", paymentObject,
                        true));
                    Connected = true;
                    Configuration.Connected = true;
                    CurrentPaymentObject.WithServiceResponse = true;
                }
                catch
                {
                    CurrentPaymentObject.Code = name;
                    CurrentPaymentObject.Id = 0;
                    Configuration.Connected = false;
                    Connected = false;
                    CurrentPaymentObject.WithServiceResponse = false;
                }
                teltadorService.Dispose();
            }
            else
            {
                CurrentPaymentObject.Code = name;
                CurrentPaymentObject.Id = 0;
                // The offline path still pings, because wifi may be switched off while the network
                // is reachable.
                if (Transactions.PingTest())
                {
                    Configuration.Connected = true;
                    Connected = true;
                }
                else
                {
                    Configuration.Connected = false;
                    Connected = false;
                }
                CurrentPaymentObject.WithServiceResponse = false;
            }
            // Id 0 covers both an unknown card and every failure above. The remaining fields keep
            // their defaults.
            if (CurrentPaymentObject.Id == 0)
            {
                CurrentPaymentObject.Active = false;
                return CurrentPaymentObject;
            }
            CurrentPaymentObject.InitDate = Convert.ToDateTime(extractValue("initDate", paymentObject, false));
            CurrentPaymentObject.EndDate = Convert.ToDateTime(extractValue("endDate", paymentObject, false));
            CurrentPaymentObject.LastIssuedDate =
                Convert.ToDateTime(extractValue("lastIssuedDate", paymentObject, false));
            CurrentPaymentObject.LastReceivedDate =
                Convert.ToDateTime(extractValue("lastReceivedDate", paymentObject, false));
            CurrentPaymentObject.NumberOfIssues =
                Convert.ToInt32(extractValue("numberOfIssues", paymentObject,
                    true));
            // The service's status number becomes a flag: any nonzero value counts as true.
            CurrentPaymentObject.Status = Convert.ToInt32(extractValue("status", paymentObject, true)) != 0;
            CurrentPaymentObject.Active = CurrentPaymentObject.Id != 0 && CurrentPaymentObject.Status;

            // Balances and room are read only for active cards, so an inactive card keeps
            // TotalBalance 0.
            if (CurrentPaymentObject.Active)
            {
                CurrentPaymentObject.CurrentBalance =
                    Convert.ToInt32(extractValue("currentBalance", paymentObject, true));
                CurrentPaymentObject.TotalBalance =
                    Convert.ToInt32(extractValue("totalBalance", paymentObject, true));
                CurrentPaymentObject.RoomId = Convert.ToInt32(extractValue("roomId", paymentObject, true));
                // When rooms are required, a card without a room is demoted to inactive after its
                // balances are read. Status stays true, so BuyCard still recharges it, passing 1
                // as the last argument.
                if (Rooms.RoomNumberRequired && CurrentPaymentObject.RoomId == 0)
                    CurrentPaymentObject.Active = false;
            }
            return CurrentPaymentObject;
        }

        /// <summary>
        /// Returns the inner text of the first element with this tag. For numbers, empty text
        /// becomes "0" and other text is parsed as an int and formatted again, so "007" gives "7"
        /// and non-integer text throws FormatException.
        /// </summary>
        private static string extractValue(string name, XmlDocument payObj, bool isNumber)
        {
            var element = payObj.GetElementsByTagName(name);
            if (!isNumber)
                return element == null ? String.Empty : element[0].InnerText;
            if (element == null) return "0";
            return element[0].InnerText == string.Empty ? "0" : int.Parse(element[0].InnerText).ToString();
        }
    }
}
