/*
 * Exercises the settings screen through the shared Kiosk fixture: Wi-Fi search and connection, the
 * Wi-Fi and print switches kept in custom.xml, writing a master card behind a password, the
 * connect prompt when the network is unreachable, and the service password. Helpers open Settings
 * from the shell and call its handlers by name on the UI thread. ConnectTo runs one full
 * connection attempt and reports the indicator color. One test uses WiFiService and the wireless
 * adapter directly without the UI, and several tests change files before the shell opens so the
 * program reads them at start.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DalviTix.Model;
using DalviTix.View;
using OpenNETCF.Net.NetworkInformation;
using Xunit;

namespace DalviTix.Tests
{
    [Collection("kiosk")]
    public class SettingsTests
    {
        private readonly Kiosk kiosk;
        private Shell shell;

        public SettingsTests(Kiosk kiosk)
        {
            this.kiosk = kiosk;
        }

        // "Configuración" on the main screen.
        private Settings OpenSettings()
        {
            kiosk.Ui(delegate { Kiosk.Call(shell, "SettingOptions_Click", shell, EventArgs.Empty); });
            // Last picks the newest Settings form, since earlier ones may still be listed in
            // OpenForms.
            return kiosk.Ui(() => Application.OpenForms.OfType<Settings>().Last());
        }

        private void Click(Form form, string handler)
        {
            kiosk.Ui(delegate { Kiosk.Call(form, handler, form, EventArgs.Empty); });
        }

        private T Control<T>(Form form, string name) where T : Control
        {
            return kiosk.Ui(() => (T)form.Controls.Find(name, true)[0]);
        }

        private bool ConnectTo(string accessPoint, string key)
        {
            Settings settings = OpenSettings();
            Click(settings, "FindWifiButton_Click");
            ListBox list = Control<ListBox>(settings, "WifiList");
            // List items read like "Name: 1", so the entry is found by its name followed by a
            // colon; FindIndex gives -1 when the name is absent.
            kiosk.Ui(delegate { list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(i => i.StartsWith(accessPoint + ":")); });
            Assert.Equal(accessPoint, kiosk.Ui(() => Kiosk.Text(settings, "WifiNameLabel")));
            kiosk.Ui(delegate { Control<TextBox>(settings, "textPassword").Text = key; });
            // The panel is captured before connecting because either outcome hides the form; a
            // LawnGreen background counts as connected.
            Panel connected = Control<Panel>(settings, "WifiConnected");

            Click(settings, "ConnectWifiButton_Click");

            Assert.False(kiosk.Ui(() => settings.Visible));
            return kiosk.Ui(() => connected.BackColor == Color.LawnGreen);
        }

        [Fact]
        public void WifiSearchListsTheAccessPointsAndConnectsWithTheRightKey()
        {
            shell = kiosk.StartKiosk();

            // On the same access point, a wrong key must fail before the right key succeeds.
            Assert.False(ConnectTo("HotelRecepcion", "wrong"));
            Assert.True(ConnectTo("HotelRecepcion", "recepcion2026"));

            Settings again = OpenSettings();
            Assert.Equal(Color.LawnGreen, kiosk.Ui(() => Control<Panel>(again, "WifiConnected").BackColor));
            // Once connected, the form must show an address other than 0.0.0.0.
            Assert.NotEqual("0.0.0.0", kiosk.Ui(() => Kiosk.Text(again, "CurrentIP")));

            string file = Path.Combine(Path.GetDirectoryName(typeof(AccessPoint).Assembly.Location), "accesspoints.txt");
            string[] inTheAir = File.ReadAllLines(file);
            // The access point list comes from a text file beside the network library's assembly;
            // sixteen open entries are appended to check that the last one still shows, and
            // finally restores the file for other tests.
            File.AppendAllLines(file, Enumerable.Range(1, 16).Select(i => "Planta" + i + ";1;Open;"));
            try
            {
                Click(again, "FindWifiButton_Click");
                Assert.Equal("Planta16: 1", kiosk.Ui(() => Control<ListBox>(again, "WifiList").Items.Cast<string>().Last()));
            }
            finally
            {
                File.WriteAllLines(file, inTheAir);
            }
        }

        [Fact]
        public void WiFiServiceOpensProtectedNetworksOnlyWithTheirKey()
        {
            // Single requires exactly one wireless adapter, exactly one open access point and
            // exactly one WPA2-PSK access point, or it throws.
            WirelessZeroConfigNetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().OfType<WirelessZeroConfigNetworkInterface>().Single();
            AccessPoint open = adapter.NearbyAccessPoints.Single(a => a.AuthenticationMode == AuthenticationMode.Open);
            AccessPoint protectedPoint = adapter.NearbyAccessPoints.Single(a => a.AuthenticationMode == AuthenticationMode.WPA2PSK);
            WiFiService wifi = new WiFiService(adapter);

            Assert.True(wifi.ConnectToOpenNetwork(open));
            Assert.False(wifi.ConnectToWPANetwork(protectedPoint, "recepcion"));
            Assert.True(wifi.ConnectToWPANetwork(protectedPoint, "recepcion2026"));
            // A WiFiService built without an adapter must not connect, even to an open network.
            Assert.False(new WiFiService().ConnectToOpenNetwork(open));
        }

        [Fact]
        public void WifiAndPrintingSwitchesAreKeptInCustomXml()
        {
            shell = kiosk.StartKiosk();
            Settings settings = OpenSettings();

            // Both switches flip from on to off; the labels, custom.xml and a fresh reload through
            // GetCustomData must all read off.
            Click(settings, "ButtonWifiOff_Click");
            Click(settings, "PrintOnOff_Click");

            Assert.Equal("WIFI OFF", kiosk.Ui(() => Kiosk.Text(settings, "label5")));
            Assert.Equal("PRINT OFF", kiosk.Ui(() => Kiosk.Text(settings, "printStatus")));
            XmlDocument custom = new XmlDocument();
            custom.Load(Path.Combine(Kiosk.Bin, "custom.xml"));
            Assert.Equal("0", custom.SelectSingleNode("/root/wifi").InnerText);
            Assert.Equal("0", custom.SelectSingleNode("/root/print").InnerText);

            Configuration.Custom = new CustomModel();
            Configuration.GetCustomData();
            Assert.Equal(0, Configuration.Custom.WifiOn);
            Assert.Equal(0, Configuration.Custom.PrinterOn);

            // With both switches off, a purchase must still add one row to Register.xml, but it
            // must print nothing and make no BuyCard call to the service.
            kiosk.InsertBlankCard(shell);
            kiosk.Ui(delegate { shell.SelectOption_Click(shell.Controls.Find("offer.2", true)[0], EventArgs.Empty); });
            Assert.Equal(string.Empty, kiosk.Printed);
            Assert.DoesNotContain("BuyCard(", kiosk.ServiceLog);
            DataSetHasOneRow(Path.Combine(Kiosk.Bin, "Register.xml"));
        }

        private static void DataSetHasOneRow(string file)
        {
            // Reads a DataSet saved as XML and checks the row count of its first table; this
            // throws when the file holds no table.
            System.Data.DataSet data = new System.Data.DataSet();
            data.ReadXml(file);
            Assert.Equal(1, data.Tables[0].Rows.Count);
        }

        [Fact]
        public void MasterCardIsWrittenOnTheNextCardAfterThePassword()
        {
            kiosk.Reset();
            // The master password is placed in custom.xml before the shell starts, so the program
            // reads it at start.
            File.WriteAllText(Path.Combine(Kiosk.Bin, "custom.xml"), "<root><master>2468</master></root>");
            shell = kiosk.OpenShell();
            kiosk.Tick(shell, 3);
            Settings settings = OpenSettings();
            TextBox password = Control<TextBox>(settings, "introPasswordMaster");

            Click(settings, "OptionGenMasterCard_Click");
            // The text is set on the box directly, and Enter is sent to its KeyPress handler with
            // the box as sender.
            kiosk.Ui(delegate { password.Text = "1234567890"; Kiosk.Call(settings, "introPasswordMaster_KeyPress", password, new KeyPressEventArgs('\r')); });
            Assert.Equal("La contraseña es incorrecta", kiosk.Ui(() => Kiosk.Text(settings, "labelInfo")));

            Click(settings, "OptionGenMasterCard_Click");
            kiosk.Ui(delegate { password.Text = "2468"; Kiosk.Call(settings, "introPasswordMaster_KeyPress", password, new KeyPressEventArgs('\r')); });
            // The blank card goes in after the right password, and the settings clock tick writes
            // the master card onto it.
            kiosk.InsertBlankCard(shell);
            Click(settings, "oClock_Tick");

            Assert.Equal("Tarjeta generada. Retírela del lector.", kiosk.Ui(() => Kiosk.Text(settings, "labelInfo")));
            // Bytes 8 to 23 of the written card must equal this sequence.
            Assert.Equal("000102030405060708090A0B0CD27600", BitConverter.ToString(File.ReadAllBytes(kiosk.CardFile), 8, 16).Replace("-", ""));

            // The same master card bytes are inserted into the shell again; buying must be
            // refused, leave the card unchanged and send no BuyCard call.
            byte[] master = File.ReadAllBytes(kiosk.CardFile);
            kiosk.RemoveCard(shell);
            File.WriteAllBytes(kiosk.CardFile, master);
            kiosk.Tick(shell);
            kiosk.Ui(delegate { shell.SelectOption_Click(shell.Controls.Find("offer.2", true)[0], EventArgs.Empty); });
            Assert.StartsWith("Tarjeta incorrecta.", kiosk.Ui(() => Kiosk.Text(shell, "WarningText")));
            Assert.DoesNotContain("BuyCard(", kiosk.ServiceLog);
            Assert.Equal(master, File.ReadAllBytes(kiosk.CardFile));

            // A third attempt with the master card still in the reader must ask for a card instead
            // of writing again.
            Click(settings, "OptionGenMasterCard_Click");
            kiosk.Ui(delegate { password.Text = "2468"; Kiosk.Call(settings, "introPasswordMaster_KeyPress", password, new KeyPressEventArgs('\r')); });
            Click(settings, "oClock_Tick");
            Assert.Equal("Introduzca una tarjeta en el lector", kiosk.Ui(() => Kiosk.Text(settings, "labelInfo")));
        }

        [Fact]
        public void WithoutNetworkTheFirstRunAsksToConnect()
        {
            kiosk.Reset();
            // An unresolvable host makes the ping fail, so after two ticks the first run shows
            // ConnectView; its button must hide it and show Settings.
            Environment.SetEnvironmentVariable("DALVITIX_PING_HOST", "offline.invalid");
            shell = kiosk.OpenShell();
            kiosk.Tick(shell, 2);

            ConnectView connect = kiosk.Ui(() => Application.OpenForms.OfType<ConnectView>().Single(f => f.Visible));
            Assert.Equal("Conéctese a una red wifi", kiosk.Ui(() => Kiosk.Text(connect, "label2")));
            Click(connect, "button1_Click");

            Assert.True(kiosk.Ui(() => Application.OpenForms.OfType<Settings>().Single().Visible));
            Assert.False(kiosk.Ui(() => connect.Visible));
        }

        [Fact]
        public void TheServicePasswordClosesTheMainWindow()
        {
            shell = kiosk.StartKiosk();
            Settings settings = OpenSettings();
            // The service password entered in the Wi-Fi password box, followed by connect, must
            // close or hide the main window.
            kiosk.Ui(delegate { Control<TextBox>(settings, "textPassword").Text = "00000"; });

            Click(settings, "ConnectWifiButton_Click");

            Assert.True(kiosk.Ui(() => shell.IsDisposed || !shell.Visible));
        }
    }
}
