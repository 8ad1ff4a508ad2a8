/*
 * Drives the kiosk's main Shell screen through whole card transactions (insert, buy, recharge,
 * return, change room, reprint and offline queueing). Each test checks the screen texts, the bytes
 * of the simulated card file, the service call log and the printer output. Start opens the shell
 * and records every non-empty text set on WarningText into messages, so a warning can still be
 * asserted after a later one has replaced it. The helpers send each UI action through kiosk.Ui and
 * call private handlers by name through Kiosk.Call. Unlike the other classes, the constructor does
 * not reset the fixture; every test calls Start first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalviTix.Model;
using DalviTix.View;
using Xunit;

namespace DalviTix.Tests
{
    [Collection("kiosk")]
    public class CardJobTests
    {
        private readonly Kiosk kiosk;
        /// <summary>
        /// xUnit creates a new instance for each test, so this list starts empty in every test.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private Shell shell;

        public CardJobTests(Kiosk kiosk)
        {
            this.kiosk = kiosk;
        }

        private void Start(string serial = null)
        {
            // Passing "BIP1300-000002" gives a setup whose service calls log customer 2:2 and
            // which asks for a room number before a purchase.
            shell = kiosk.StartKiosk(serial);
            kiosk.Ui(delegate
            {
                Control warning = shell.Controls.Find("WarningText", true)[0];
                // Empty texts are skipped, so clearing the warning adds nothing. The handler is
                // attached before any card is inserted, so messages raised during card detection
                // are caught too.
                warning.TextChanged += delegate { if (warning.Text != "") messages.Add(warning.Text); };
            });
        }

        private string Screen(string control)
        {
            return kiosk.Ui(() => Kiosk.Text(shell, control));
        }

        private void Click(string handler)
        {
            // Handlers receive the shell as sender and empty event args, the same shape as a
            // WinForms click handler call.
            kiosk.Ui(delegate { Kiosk.Call(shell, handler, shell, EventArgs.Empty); });
        }

        private void PickOffer(int offerId)
        {
            kiosk.Ui(delegate
            {
                Control offer = shell.Controls.Find("offer." + offerId, true)[0];
                shell.SelectOption_Click(offer, EventArgs.Empty);
            });
        }

        private void Type(string keys)
        {
            foreach (char key in keys)
                kiosk.Ui(delegate { Kiosk.Call(shell, "Shell_KeyPress", shell, new KeyPressEventArgs(key)); });
        }

        private bool RemoveTheCardShown()
        {
            // The prompt to remove the card counts as shown only when a RemoveTheCard form is open
            // and visible.
            return kiosk.Ui(() => Application.OpenForms.OfType<RemoveTheCard>().Any(f => f.Visible));
        }

        private DataTable Queue()
        {
            DataSet register = new DataSet();
            // The file is read from disk on every call, so the count reflects what the kiosk
            // saved, not its in-memory copy.
            register.ReadXml(Path.Combine(Kiosk.Bin, "Register.xml"));
            return register.Tables[0];
        }

        private void BuyOnNewCard(int offerId)
        {
            // With the default setup, offer 2 gives a card 3 days and offer 3 adds 7, as the
            // asserts in the tests below show.
            kiosk.InsertBlankCard(shell);
            PickOffer(offerId);
        }

        [Fact]
        public void InsertedCardIsReadAndRemovingItResetsTheScreen()
        {
            Start();

            kiosk.InsertBlankCard(shell);

            Assert.Contains("Tarjeta detectada...", messages);
            Assert.Equal("Tarjeta nueva", Screen("DaysInCard"));
            Assert.Equal("Sin oferta seleccionada", Screen("OfferDescription"));

            kiosk.RemoveCard(shell);
            Assert.Equal("Introduzca una tarjeta", Screen("RoomInCard"));
        }

        [Fact]
        public void CardWithAChangedPscIsRefused()
        {
            Start();
            BuyOnNewCard(2);
            byte[] card = File.ReadAllBytes(kiosk.CardFile);
            kiosk.RemoveCard(shell);
            // Byte 65 lies in the PSC area at bytes 64 to 66, so inverting it makes the card's
            // stored PSC no longer match.
            card[65] ^= 0xFF;
            File.WriteAllBytes(kiosk.CardFile, card);
            int printed = kiosk.Printed.Length;

            // One tick lets the shell detect the reinserted card before an offer is picked.
            kiosk.Tick(shell);
            PickOffer(1);

            Assert.Contains("Esta tarjeta está bloqueda. Retírela porque ya no se puede utilizar", messages);
            // A blocked card is left byte for byte as it was, and nothing more is printed.
            Assert.Equal(card, File.ReadAllBytes(kiosk.CardFile));
            Assert.Equal(printed, kiosk.Printed.Length);
        }

        [Fact]
        public void BuyingWritesTheCardSellsPrintsAndKeepsTheTicket()
        {
            Start();

            BuyOnNewCard(2);

            Assert.Contains("Tarjeta creada. Retírela del lector", messages);
            Assert.True(RemoveTheCardShown());
            Assert.Equal("Tiene 3 días", Screen("DaysInCard"));
            // "2:1" is the customer written to ini.xml on the first run with the default device.
            Assert.Contains("BuyCard(2:1, ", kiosk.ServiceLog);
            Assert.Contains("COMPRA TARJETA", kiosk.Printed);
            Assert.Contains("Basico 3 dias", kiosk.Printed);
            DataRow ticket = Tickets.TicketsRegister.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(0, (int)ticket["TransactionType"]);
            Assert.Equal(3, (int)ticket["OfferDays"]);

            // A separate reader reads the card file itself, so these asserts check what was
            // written to the card and not what the screen shows.
            CardDispenser reader = new CardDispenser();
            reader.Start();
            reader.CardActivate();
            reader.CardRead();
            Assert.Equal(3u, reader.CurrentCard.TotalBalance);
            Assert.Equal((byte)1, reader.CurrentCard.PackTypeAt);
            Assert.Equal(2, reader.CurrentCard.AppCorporate);
            Assert.Equal(1, reader.CurrentCard.AppClient);
            Assert.True(reader.CurrentCard.ExpirationDate > 0);
        }
        [Fact]
        public void RechargeAddsTheOfferToTheCard()
        {
            Start();
            Configuration.Config.TimeOffset = 60;
            BuyOnNewCard(2);
            // The four bytes at offset 56 hold the expiry tracked here; a 7-day recharge must move
            // it by 7 * 86400 = 604800 seconds.
            uint expiry = BitConverter.ToUInt32(File.ReadAllBytes(kiosk.CardFile), 56);

            Click("RechargeCardOption_Click");
            Assert.Equal("Seleccione una oferta", messages.Last());
            PickOffer(3);

            Assert.Contains("Tarjeta recargada. Retírela del lector", messages);
            Assert.Equal("Tiene 10 días", Screen("DaysInCard"));
            Assert.Contains("RechargeCard(2:1, ", kiosk.ServiceLog);
            Assert.Contains("RECARGA TARJETA", kiosk.Printed);
            // The register keeps both tickets in order: the purchase (type 0), then the recharge
            // (type 1).
            Assert.Equal(new[] { 0, 1 }, Tickets.TicketsRegister.Tables[0].Rows.Cast<DataRow>().Select(r => (int)r["TransactionType"]));
            Assert.Equal(expiry + 7 * 86400, BitConverter.ToUInt32(File.ReadAllBytes(kiosk.CardFile), 56));
        }

        [Fact]
        public void ReturnZeroesTheCardAndPrintsTheDeposit()
        {
            Start();
            BuyOnNewCard(2);

            Click("ReturnCardOption_Click");

            Assert.Contains("Devolución realizada. Retire la tarjeta", messages);
            Assert.Equal("Tarjeta nueva", Screen("DaysInCard"));
            Assert.Contains("ReturnCard(2:1, ", kiosk.ServiceLog);
            Assert.Contains("DEVOLUCION FIANZA : 2", kiosk.Printed);
            byte[] card = File.ReadAllBytes(kiosk.CardFile);
            // After a purchase, the value at offset 39 is 3 (see the offline test below); a return
            // sets it and the expiry at 56 back to zero.
            Assert.Equal(0u, BitConverter.ToUInt32(card, 39));
            Assert.Equal(0u, BitConverter.ToUInt32(card, 56));
        }

        [Fact]
        public void PurchaseOnAnActiveCardFirstReturnsIt()
        {
            Start();
            BuyOnNewCard(2);

            Click("BuyCardOption_Click");
            PickOffer(3);

            string log = kiosk.ServiceLog;
            // The ReturnCard call must come before the last BuyCard. Only 7 days remain
            // afterwards, so the old 3 days were not carried over.
            Assert.True(log.IndexOf("ReturnCard(") < log.LastIndexOf("BuyCard("));
            Assert.Equal("Tiene 7 días", Screen("DaysInCard"));
        }

        [Fact]
        public void CancelledSaleLeavesTheCardAlone()
        {
            Start();
            kiosk.InsertBlankCard(shell);
            byte[] before = File.ReadAllBytes(kiosk.CardFile);
            // With ConfirmAnswer false, the fixture answers no to the confirmation, so no part of
            // the sale may run.
            kiosk.ConfirmAnswer = false;

            PickOffer(2);

            Assert.Equal(before, File.ReadAllBytes(kiosk.CardFile));
            Assert.DoesNotContain("BuyCard(", kiosk.ServiceLog);
            Assert.Equal(0, Tickets.TicketsRegister.Tables[0].Rows.Count);
        }

        [Fact]
        public void RoomIsAskedBeforeAPurchaseAndCanBeChanged()
        {
            Start("BIP1300-000002");
            kiosk.InsertBlankCard(shell);
            // messages.Last checks that the room prompt is the latest warning, not just one seen
            // earlier.
            Assert.Equal("Indique el número de habitación", messages.Last());

            Type("101\r");
            // With this setup the offer ids differ, and 102 is picked after room 101 was typed.
            PickOffer(102);
            Assert.Equal("Para la habitación 101", Screen("RoomInCard"));
            Assert.Contains("BuyCard(2:2, ", kiosk.ServiceLog);

            Click("ChangeRoomOption_Click");
            Type("999\r");
            Assert.Contains("La habitación no existe", messages);
            // A room missing from the loaded rooms is refused, and the card keeps room 101.
            Assert.Equal("Para la habitación 101", Screen("RoomInCard"));

            Click("ChangeRoomOption_Click");
            Type("202\r");
            Assert.Equal("Para la habitación 202", Screen("RoomInCard"));
            Assert.Contains("ChangeRoom(2:2, ", kiosk.ServiceLog);
            Assert.Contains("NUEVA HABITACION    : 202", kiosk.Printed);
            // The room is stored on the card as a 16-bit value at offset 54.
            Assert.Equal(202, BitConverter.ToUInt16(File.ReadAllBytes(kiosk.CardFile), 54));
            Assert.True(RemoveTheCardShown());
        }

        [Fact]
        public void LastTicketIsPrintedAgain()
        {
            Start();
            kiosk.InsertBlankCard(shell);
            Click("PrintTicketOption_Click");
            Assert.Equal("No hay ningún tícket para volver a imprimir", messages.Last());

            PickOffer(2);
            // Deleting the printer output means the next assert can only see what the reprint
            // wrote.
            File.Delete(Path.Combine(kiosk.Device, "printer.txt"));
            Click("PrintTicketOption_Click");

            Assert.Contains("COMPRA TARJETA", kiosk.Printed);
            // Commas become dots so the price check does not depend on the culture's decimal
            // separator.
            Assert.Contains("PRECIO : 9.00 euros", kiosk.Printed.Replace(',', '.'));
        }

        [Fact]
        public void OfflineSaleIsQueuedAndSentAfterInactivity()
        {
            Start();
            // The service is down only during the purchase; the finally block restarts it even if
            // the purchase throws, so later steps and tests find it running.
            kiosk.Service.Stop();
            try
            {
                BuyOnNewCard(2);
            }
            finally
            {
                kiosk.StartService();
            }
            // The sale is queued and the card still gets its 3 days, but no BuyCard call reached
            // the service.
            Assert.Equal(1, Queue().Rows.Count);
            Assert.Equal(3u, BitConverter.ToUInt32(File.ReadAllBytes(kiosk.CardFile), 39));
            Assert.DoesNotContain("BuyCard(", kiosk.ServiceLog);
            // Rewrites a timestamp in the data file served by the fixture before the queued sale
            // is replayed.
            File.WriteAllText(kiosk.DataFile, File.ReadAllText(kiosk.DataFile).Replace("2026-12-01 10:00:00", "2026-12-09 10:00:00"));

            // The in-memory register is reloaded from the queue file before the shell replays it.
            Register.DataRegister.ReadXml(Path.Combine(Kiosk.Bin, "Register.xml"));
            // Setting inactivity to 181 and ticking once makes the shell send the queue, fetch
            // offers again and show the Pause form, as the asserts below show.
            Shell.inactivity = 181;
            kiosk.Tick(shell);

            // The queued purchase is sent exactly once, and as a purchase rather than a recharge.
            Assert.Equal(1, kiosk.ServiceLog.Split('\n').Count(l => l.Contains("BuyCard(")));
            Assert.DoesNotContain("RechargeCard(", kiosk.ServiceLog);
            Assert.Equal(0, Queue().Rows.Count);
            // A second GetOffers call shows that offers were fetched again after the inactivity.
            Assert.Equal(2, kiosk.ServiceLog.Split('\n').Count(l => l.Contains("GetOffers(")));
            Pause pause = kiosk.Ui(() => Application.OpenForms.OfType<Pause>().Single(f => f.Visible));
            Assert.True(shell.Paused);

            // Touching the Pause form must resume the shell and leave its card reader started.
            kiosk.Ui(delegate { Kiosk.Call(pause, "Pause_Touched", pause, EventArgs.Empty); });
            Assert.False(shell.Paused);
            Assert.True(Kiosk.Field<CardDispenser>(shell, "CardReader").Started);
        }

        [Fact]
        public void OutOfPaperIsReported()
        {
            Start();
            // While a "nopaper" file exists in the device folder, the printer reports that it is
            // out of paper.
            File.WriteAllText(Path.Combine(kiosk.Device, "nopaper"), "");

            BuyOnNewCard(2);

            Assert.Contains("Impresora sin papel. No se ha podido imprimir el tícket", messages);
            Assert.Equal(string.Empty, kiosk.Printed);

            File.Delete(Path.Combine(kiosk.Device, "nopaper"));
            // Once the paper is back, the next transaction prints its ticket.
            Click("RechargeCardOption_Click");
            PickOffer(3);
            Assert.Contains("RECARGA TARJETA", kiosk.Printed);
        }

        [Fact]
        public void SaleThatCannotBeQueuedIsNotReportedAsDone()
        {
            Start();
            kiosk.InsertBlankCard(shell);
            Configuration.Custom.WifiOn = 0;
            // With wifi off and a Register.xml whose root element is never closed, a sale can
            // neither reach the service nor be queued, so both calls must return false.
            File.WriteAllText(Path.Combine(Kiosk.Bin, "Register.xml"), "<NewDataSet>");

            Assert.False(PaymentObjects.BuyCard());
            Assert.False(PaymentObjects.ReturnCard());
        }

        [Fact]
        public void TappingTheTextOfAnOptionChoosesIt()
        {
            Start();
            kiosk.InsertBlankCard(shell);

            // Clicking the first child control of offer 2, its text, must act like clicking the
            // option itself.
            kiosk.Ui(delegate { Kiosk.Call(shell.Controls.Find("offer.2", true)[0].Controls[0], "OnClick", EventArgs.Empty); });
            Assert.Contains("BuyCard(2:1, ", kiosk.ServiceLog);

            foreach (string text in new[] { "ConfirmLabel", "CancelLabel" })
            {
                bool answer = text == "ConfirmLabel";
                Assert.True(kiosk.Ui(delegate
                {
                    Confirm dialog = new Confirm();
                    dialog.Show();
                    // The flag is first set to the opposite answer, so the assert shows the label
                    // click set it; the dialog must also be disposed.
                    Transactions.TransacionConfirmed = !answer;
                    Kiosk.Call(dialog.Controls.Find(text, true)[0], "OnClick", EventArgs.Empty);
                    return dialog.IsDisposed && Transactions.TransacionConfirmed == answer;
                }));
            }
        }

        [Fact]
        public void ActiveCardWarnsOnlyWhenAnotherPackIsPicked()
        {
            Start();
            BuyOnNewCard(2);

            // Control "0" is taken as the pack already on the card, so picking it must raise no
            // warning, while "1" is another pack.
            kiosk.Ui(delegate { shell.ChangePack_Click(shell.Controls.Find("0", true)[0], EventArgs.Empty); });
            Assert.DoesNotContain("No se puede cambiar el paquete de ofertas", messages);

            kiosk.Ui(delegate { shell.ChangePack_Click(shell.Controls.Find("1", true)[0], EventArgs.Empty); });
            Assert.Equal("No se puede cambiar el paquete de ofertas", messages.Last());
        }
        [Fact]
        public void TouchingTheScreenClearsTheWarningAndRestartsALostReader()
        {
            Start();
            CardDispenser reader = Kiosk.Field<CardDispenser>(shell, "CardReader");
            kiosk.Ui(delegate { shell.WarningMessage("Seleccione una oferta", MessageType.Ok); });
            Control warning = kiosk.Ui(() => shell.Controls.Find("Warning", true)[0]);

            kiosk.Ui(delegate { Kiosk.Call(warning, "OnClick", EventArgs.Empty); });
            // Clicking the warning hides it.
            Assert.False(kiosk.Ui(() => warning.Visible));

            reader.Stop();
            reader.ConexionStatus = false;
            // With the reader stopped and marked as disconnected, a touch on the shell must start
            // it again and restore ConexionStatus.
            kiosk.Ui(delegate { Kiosk.Call(shell, "OnClick", EventArgs.Empty); });
            Assert.True(reader.Started);
            Assert.True(reader.ConexionStatus);
        }
    }
}
