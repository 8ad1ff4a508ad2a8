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
        private readonly List<string> messages = new List<string>();
        private Shell shell;

        public CardJobTests(Kiosk kiosk)
        {
            this.kiosk = kiosk;
        }

        private void Start(string serial = null)
        {
            shell = kiosk.StartKiosk(serial);
            kiosk.Ui(delegate
            {
                Control warning = shell.Controls.Find("WarningText", true)[0];
                warning.TextChanged += delegate { if (warning.Text != "") messages.Add(warning.Text); };
            });
        }

        private string Screen(string control)
        {
            return kiosk.Ui(() => Kiosk.Text(shell, control));
        }

        private void Click(string handler)
        {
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
            return kiosk.Ui(() => Application.OpenForms.OfType<RemoveTheCard>().Any(f => f.Visible));
        }

        private DataTable Queue()
        {
            DataSet register = new DataSet();
            register.ReadXml(Path.Combine(Kiosk.Bin, "Register.xml"));
            return register.Tables[0];
        }

        private void BuyOnNewCard(int offerId)
        {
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
            card[65] ^= 0xFF;
            File.WriteAllBytes(kiosk.CardFile, card);
            int printed = kiosk.Printed.Length;

            kiosk.Tick(shell);
            PickOffer(1);

            Assert.Contains("Esta tarjeta está bloqueda. Retírela porque ya no se puede utilizar", messages);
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
            Assert.Contains("BuyCard(2:1, ", kiosk.ServiceLog);
            Assert.Contains("COMPRA TARJETA", kiosk.Printed);
            Assert.Contains("Basico 3 dias", kiosk.Printed);
            DataRow ticket = Tickets.TicketsRegister.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(0, (int)ticket["TransactionType"]);
            Assert.Equal(3, (int)ticket["OfferDays"]);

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
    }
}
