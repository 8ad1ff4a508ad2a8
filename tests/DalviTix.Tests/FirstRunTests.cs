/*
 * Covers kiosk start-up: fetching the setup for a device, writing ini.xml, and loading offers,
 * rooms, configuration and company data. It also checks the cases where the device is unknown, the
 * ini belongs to another device, or the service is down. A test either starts the whole kiosk with
 * StartKiosk, or resets the fixture to a given serial, opens the Shell and ticks its timer, then
 * inspects the SetupView form and private Shell fields.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DalviTix.Model;
using DalviTix.View;
using Xunit;

namespace DalviTix.Tests
{
    [Collection("kiosk")]
    public class FirstRunTests
    {
        private readonly Kiosk kiosk;

        public FirstRunTests(Kiosk kiosk)
        {
            this.kiosk = kiosk;
        }

        private SetupView OpenSetupView()
        {
            // LastOrDefault gives null when no SetupView is open, which is what a successful start
            // must leave.
            return kiosk.Ui(() => Application.OpenForms.OfType<SetupView>().LastOrDefault());
        }

        [Fact]
        public void FirstRunFetchesTheSetupAndOpensTheMainScreen()
        {
            Shell shell = kiosk.StartKiosk();

            XmlDocument ini = new XmlDocument();
            ini.Load(Path.Combine(Kiosk.Bin, "ini.xml"));
            // ini.xml stores the serial hashed with Setup.GetMd5Hash, not as plain text.
            Assert.Equal(Setup.GetMd5Hash("BIP1300-000001"), ini.GetElementsByTagName("serial")[0].InnerText);
            Assert.Equal("2:1", ini.GetElementsByTagName("customer")[0].InnerText);
            Assert.Null(OpenSetupView());
            Assert.True(Kiosk.Field<bool>(shell, "DataLoaded"));
            Assert.Equal(3, Kiosk.Field<PacksControler>(shell, "PacksControler").PacksNumber);
            Assert.Equal("Introduzca una tarjeta", kiosk.Ui(() => Kiosk.Text(shell, "RoomInCard")));
        }

        [Fact]
        public void UnknownDeviceStaysPendingConfiguration()
        {
            // The service does not know this serial, so after three ticks the setup view stays on
            // pending and no data is loaded.
            kiosk.Reset("BIP1300-999999");
            Shell shell = kiosk.OpenShell();
            kiosk.Tick(shell, 3);

            SetupView setup = OpenSetupView();
            Assert.NotNull(setup);
            Assert.Equal("Pendiente de configuración", kiosk.Ui(() => Kiosk.Text(setup, "label1")));
            Assert.False(Kiosk.Field<bool>(shell, "DataLoaded"));
        }

        [Fact]
        public void IniOfAnotherDeviceIsRefused()
        {
            kiosk.StartKiosk();
            // ini.xml was written for the first device, so after the serial changes,
            // CheckChangeDevice fails and the setup view reports the mismatch.
            File.WriteAllText(Path.Combine(kiosk.Device, "serial"), "BIP1300-000002");

            Shell shell = kiosk.OpenShell();
            kiosk.Tick(shell, 2);

            Assert.False(shell.CheckChangeDevice());
            SetupView setup = OpenSetupView();
            Assert.NotNull(setup);
            Assert.Equal("La tarjeta no corresponde", kiosk.Ui(() => Kiosk.Text(setup, "label3")));
            Assert.False(Kiosk.Field<bool>(shell, "DataLoaded"));
        }

        [Fact]
        public void ChargeDataLoadsOffersRoomsConfigAndCompany()
        {
            // This device's data holds 5 offers, rooms 101 and 202, a room number requirement and
            // a deposit of 2.00.
            kiosk.StartKiosk("BIP1300-000002");

            Assert.Equal(5, Offers.DataOffers.Tables[0].Rows.Count);
            Assert.Equal("101", Rooms.ExistRoom("101"));
            Assert.Null(Rooms.ExistRoom("999"));
            Assert.True(Rooms.RoomNumberRequired);
            Assert.Equal(2.00m, Configuration.Config.Deposit);
            Assert.Equal("Hotel Dravavio Playa", Configuration.Company.Center);
        }

        [Fact]
        public void WithTheServiceGoneTheCachedFilesAreUsed()
        {
            kiosk.StartKiosk("BIP1300-000002");
            // Clearing the offers and the center name means the asserts can pass only if
            // ChargeData reloads them without the service.
            Offers.DataOffers = new DataSet();
            Configuration.Company.Center = "";
            kiosk.Service.Stop();
            try
            {
                Transactions.ChargeData();
            }
            finally
            {
                kiosk.StartService();
            }

            // Connected stays false because ChargeData could not reach the service.
            Assert.False(Configuration.Connected);
            Assert.Equal(5, Offers.DataOffers.Tables[0].Rows.Count);
            Assert.Equal("202", Rooms.ExistRoom("202"));
            Assert.Equal("Hotel Dravavio Playa", Configuration.Company.Center);
        }
    }
}
