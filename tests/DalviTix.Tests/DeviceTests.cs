/*
 * Exercises the CardDispenser reader, the Printer and Setup's serial lookup directly against the
 * fixture's simulated device files, without opening the Shell. The card is a byte file whose
 * serial occupies bytes 8 to 23 and whose PSC occupies bytes 64 to 66. InsertAndInitialise turns
 * an empty card file into an initialised card, and most card tests start from its result or from
 * no card file at all.
 */
using System;
using System.IO;
using System.Linq;
using DalviTix.Model;
using Xunit;

namespace DalviTix.Tests
{
    [Collection("kiosk")]
    public class DeviceTests
    {
        private readonly Kiosk kiosk;

        public DeviceTests(Kiosk kiosk)
        {
            this.kiosk = kiosk;
            kiosk.Reset();
        }

        // What Shell.DetectedCard does with a card that it finds new.
        private CardDispenser InsertAndInitialise()
        {
            // An empty card file stands for a blank card in the slot, which the reader reports as
            // new.
            File.WriteAllBytes(kiosk.CardFile, new byte[0]);
            CardDispenser reader = new CardDispenser();
            reader.Start();
            Assert.True(reader.CardStatus());
            Assert.True(reader.CardActivate());
            Assert.True(reader.CardRead());
            Assert.True(reader.CurrentCard.IsNewCard());
            reader.VerifyPSC();
            reader.CurrentCard.InitializeCardData();
            reader.CardWritePSC();
            Assert.False(reader.CheckCardLocked());
            return reader;
        }

        [Fact]
        public void BlankCardGetsANewSerialAndItsPsc()
        {
            CardDispenser reader = InsertAndInitialise();

            byte[] card = File.ReadAllBytes(kiosk.CardFile);
            Assert.Equal(reader.CurrentCard.IcIdentifierS, BitConverter.ToString(card, 8, 16).Replace("-", ""));
            Assert.EndsWith("0CD27600", reader.CurrentCard.IcIdentifierS);
            // The PSC the reader holds must be the three bytes written at offset 64.
            Assert.Equal(reader.CurrentCard.pbPSC, card.Skip(64).Take(3).ToArray());
            Assert.NotEqual(new byte[] { 0xFF, 0xFF, 0xFF }, reader.CurrentCard.pbPSC);
        }

        [Fact]
        public void WrittenBalanceIsReadBack()
        {
            CardDispenser reader = InsertAndInitialise();
            reader.CurrentCard.TotalBalance = 7;
            reader.CurrentCard.CurrentBalance = 7;
            // The PSC is verified again before CardWrite, in the same order the initialisation
            // uses.
            reader.VerifyPSC();
            Assert.True(reader.CardWrite());

            // A second reader reads the file afresh, so the balance comes from the card and not
            // from the first reader's memory.
            CardDispenser again = new CardDispenser();
            again.Start();
            again.CardActivate();
            Assert.True(again.CardRead());
            Assert.Equal(7u, again.CurrentCard.TotalBalance);
            Assert.False(again.CurrentCard.IsNewCard());
        }

        [Fact]
        public void CardWhosePscWasChangedIsLocked()
        {
            InsertAndInitialise();
            byte[] card = File.ReadAllBytes(kiosk.CardFile);
            // XOR with 0x55 changes the first PSC byte, so the stored PSC no longer matches and
            // the card is reported as locked.
            card[64] ^= 0x55;
            File.WriteAllBytes(kiosk.CardFile, card);

            CardDispenser reader = new CardDispenser();
            reader.Start();
            reader.CardActivate();
            reader.CardRead();

            Assert.True(reader.CheckCardLocked());
        }

        [Fact]
        public void NoCardInTheSlot()
        {
            CardDispenser reader = new CardDispenser();
            reader.Start();

            // No card file is written here, so both the status and the activation report no card.
            Assert.False(reader.CardStatus());
            Assert.False(reader.CardActivate());
        }

        [Fact]
        public void ClosedReaderFailsToPowerTheCardUpOrDown()
        {
            File.WriteAllBytes(kiosk.CardFile, new byte[0]);
            CardDispenser reader = new CardDispenser();
            reader.Start();
            Assert.True(reader.CardActivate());
            // After Stop, powering the card up and down both fail, even though a card is still in
            // the slot.
            reader.Stop();

            Assert.False(reader.CardActivate());
            Assert.False(reader.CardDeactivate());
        }

        [Fact]
        public void ReceiptIsPrintedUnlessThePaperIsOut()
        {
            Configuration.Company.Center = "Hotel Dravavio Centro";
            // The current payment is set on both Transactions and PaymentObjects before printing.
            Transactions.CurrentPaymentObject = PaymentObjects.CurrentPaymentObject =
                new PaymentObjectModel { Code = "AB", OfferName = "Cine 3 días", OfferDays = 3, OfferPrice = 9m, Transaction = 12 };

            Assert.True(new Printer().PrintTicket((int)TicketTypes.BuyCard));
            string[] lines = kiosk.Printed.Split('\n');
            Assert.Contains("COMPRA TARJETA", lines);
            // Transaction 12 is printed zero-padded to eight digits.
            Assert.Contains("NUM.   : 00000012", lines);
            // The offer name prints without its accent: "días" becomes "dias".
            Assert.Contains("Cine 3 dias", lines);
            Assert.Contains("DIAS   : 3", lines);
            Assert.Contains("Hotel Dravavio Centro", lines);

            File.WriteAllText(Path.Combine(kiosk.Device, "nopaper"), "");
            // Removing the earlier output means Printed shows only what the second print wrote,
            // which must be nothing.
            File.Delete(Path.Combine(kiosk.Device, "printer.txt"));
            Assert.False(new Printer().PrintTicket((int)TicketTypes.BuyCard));
            Assert.Equal(string.Empty, kiosk.Printed);
        }

        [Fact]
        public void SerialNumberComesFromTheDevice()
        {
            // The device reports BIP1300-000001 until the serial file is rewritten; the trailing
            // newline written below is not part of the returned serial.
            Assert.Equal("BIP1300-000001", Setup.GetSerialNumber());

            File.WriteAllText(Path.Combine(kiosk.Device, "serial"), "BIP1300-000777\n");
            Assert.Equal("BIP1300-000777", Setup.GetSerialNumber());
        }
    }
}
