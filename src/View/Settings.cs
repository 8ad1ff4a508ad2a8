/*
 * A settings dialog for a Windows CE device that finds the wireless adapter, lists nearby access
 * points, connects to one and shows the resulting IP and MAC. It also toggles the persisted Wi-Fi
 * and printer flags and starts master-card generation after a password check. Settings_Load must
 * run first: it locates the adapter through SearchAdapter and creates the timer that CloseMe and
 * GenMasterCard use. Master-card progress is shared with Shell through its static fields and read
 * back by polling on the timer.
 */
using OpenNETCF.Net.NetworkInformation;
using System;
using System.Drawing;
using System.Windows.Forms;
using DalviTix.Model;
namespace DalviTix.View
{
    public partial class Settings : Form
    {
        public bool WifiEnabled;

        /// <summary>
        /// Starts true, so an empty-password connect keeps reporting connected unless Settings_Load
        /// or the ping test sets it false.
        /// </summary>
        private bool wifiConected = true;
        readonly WiFiService wifi = new WiFiService();
        /// <summary>
        /// Holds 16 null slots until Search replaces it, so WifiList_SelectedIndexChanged must skip
        /// null entries.
        /// </summary>
        AccessPoint[] DetectedWifi = new AccessPoint[16];
        private int currentWifi;
        private AccessPoint CurrentAccessPoint;
        private INetworkInterface CurrentNetworkInterface;
        public Settings()
        {
            this.InitializeComponent();
            Cursor.Hide();
        }

        private void FindWifiButton_Click(object sender, EventArgs e)
        {
            panelInfo.Visible = false;
            Search();
        }

        private void WifiList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (WifiList.SelectedIndex == -1) return;
            // WifiList and DetectedWifi share indexes only after a successful Search. After a
            // failed scan the list holds one message row at index 0 while the array can be empty,
            // so this check drops that selection.
            if (WifiList.SelectedIndex >= DetectedWifi.Length || DetectedWifi[WifiList.SelectedIndex] == null) return;
            // Enables the on-screen keyboard so a password can be typed into textPassword.
            this.inputPanel.Enabled = true;
            currentWifi = WifiList.SelectedIndex;
            WifiNameLabel.Text = DetectedWifi[currentWifi].Name;
            this.panelWifi.Visible = true;
            textPassword.Focus();
        }

        private void ConnectWifiButton_Click(object sender, EventArgs e)
        {
            panelInfo.Visible = false;
            // Typing exactly this text closes both this form and the open form named "Shell",
            // without connecting.
            if (textPassword.Text.Equals("00000"))
            {
                this.CloseMe();
                ((Shell)Application.OpenForms["Shell"]).Close();
                return;
            }
            // An empty password skips Connect and only renews the DHCP lease, leaving wifiConected
            // as it was.
            if (!textPassword.Text.Equals(""))
            {
                wifiConected = this.Connect();
            }
            else
            {
                CurrentNetworkInterface.DhcpRenew();
            }

            // Reachability decides the result. A failed ping forces the disconnected display even
            // if Connect returned true.
            if (!DalviTix.Model.Transactions.PingTest())
            {
                CurrentIP.Text = "0.0.0.0";
                CurrentMac.Text = "";
                wifiConected = false;
            }
            else
            {
                try
                {
                    CurrentNetworkInterface.DhcpRenew();
                    // With the ping passing but wifiConected false (Connect failed), the address
                    // is still shown as 0.0.0.0.
                    CurrentIP.Text = wifiConected ? CurrentNetworkInterface.CurrentIpAddress.ToString() : "0.0.0.0";
                    CurrentMac.Text = wifiConected ? CurrentNetworkInterface.GetPhysicalAddress().ToString() : "";
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    CurrentIP.Text = "0.0.0.0";
                    CurrentMac.Text = "";
                }
            }
            WifiConnected.BackColor = (wifiConected) ? Color.LawnGreen : Color.Red;
            this.panelWifi.Visible = false;
            this.inputPanel.Enabled = false;
            // The dialog closes after every connect attempt, whatever the outcome.
            CloseMe();
        }

        private void ButtonWifiOff_Click(object sender, EventArgs e)
        {
            panelInfo.Visible = false;
            // Flips the stored Wi-Fi flag: 1 becomes 0 and anything else becomes 1. The in-memory
            // value and the persisted custom setting are updated together.
            if (Configuration.Custom.WifiOn == 1)
            {
                this.ButtonWifiOff.BackColor = Color.Gold;
                this.label5.Text = "WIFI OFF";
                Configuration.Custom.WifiOn = 0;
                Configuration.SetCustomData(CustomVar.TypeWifiOn, "0");
            }
            else
            {
                this.ButtonWifiOff.BackColor = Color.LawnGreen;
                this.label5.Text = "WIFI ON";
                Configuration.Custom.WifiOn = 1;
                Configuration.SetCustomData(CustomVar.TypeWifiOn, "1");
            }
        }

        System.Windows.Forms.Timer oClock;

        private OpenNETCF.Net.NetworkInformation.IPInterfaceProperties CurrentIPInterface;

        private void Settings_Load(object sender, EventArgs e)
        {
            SearchAdapter();
            // Polls the master-card outcome every 5 seconds. It stays disabled until GenMasterCard
            // enables it, and CloseMe relies on it existing.
            oClock = new System.Windows.Forms.Timer();
            oClock.Interval = 5000;
            oClock.Enabled = false;
            oClock.Tick += new System.EventHandler(this.oClock_Tick);
            panelMaster.Visible = false;
            panelInfo.Visible = false;

            // Master-card generation is blocked while ConnectView.Connecting is set. CloseMe
            // clears that flag on exit.
            if (ConnectView.Connecting == true)
            {
                OptionGenMasterCard.Enabled = false;
            }
            else
            {
                OptionGenMasterCard.Enabled = true;
            }

            if (Configuration.Custom.WifiOn == 1)
            {
                this.ButtonWifiOff.BackColor = Color.LawnGreen;
                this.label5.Text = "WIFI ON";
            }
            else
            {
                this.ButtonWifiOff.BackColor = Color.Gold;
                this.label5.Text = "WIFI OFF";
            }

            if (Configuration.Custom.PrinterOn == 1)
            {
                this.PrintOnOff.BackColor = Color.LawnGreen;
                this.printStatus.Text = "PRINT ON";
            }
            else
            {
                this.PrintOnOff.BackColor = Color.Gold;
                this.printStatus.Text = "PRINT OFF";
            }
            PrintOnOff.Visible = true;
            printStatus.Visible = true;
            // Null means SearchAdapter found no Wireless Zero Config adapter. The warning panel is
            // shown instead and scanning is disabled.
            if (CurrentNetworkInterface != null)
            {
                WarningSettings.Visible = false;
                FindWifiButton.Enabled = true;
                try
                {
                    // Only an interface whose status is Up shows its IP and MAC. Any exception
                    // while reading them falls back to the disconnected display.
                    wifiConected = CurrentNetworkInterface.OperationalStatus == OperationalStatus.Up;
                    CurrentIP.Text = wifiConected ? CurrentNetworkInterface.CurrentIpAddress.ToString() : "0.0.0.0";
                    CurrentMac.Text = wifiConected ? CurrentNetworkInterface.GetPhysicalAddress().ToString() : "";
                    WifiConnected.BackColor = (wifiConected) ? Color.LawnGreen : Color.Red;
                }
                catch
                {
                    wifiConected = false;
                    CurrentIP.Text = "0.0.0.0";
                    CurrentMac.Text = "";
                    WifiConnected.BackColor = (wifiConected) ? Color.LawnGreen : Color.Red;
                }
            }
            else
            {
                WarningSettings.Visible = true;
                FindWifiButton.Enabled = false;
            }

        }

        /// <summary>
        /// Takes the first Wireless Zero Config interface and caches its IP properties. It returns
        /// false when none exists or enumeration throws, and in that case leaves the previous
        /// fields untouched.
        /// </summary>
        public bool SearchAdapter()
        {
            try
            {
                foreach (INetworkInterface iface in OpenNETCF.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (iface is OpenNETCF.Net.NetworkInformation.WirelessZeroConfigNetworkInterface)
                    {
                        CurrentNetworkInterface = iface;
                        this.CurrentIPInterface = this.CurrentNetworkInterface.GetIPProperties();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
        private void Search()
        {
            try
            {
                WifiList.Items.Clear();
                // Empties the array and grows it by one per access point, so item i in WifiList
                // always describes DetectedWifi[i]. For example, three access points give a length
                // of 3 and rows shaped as "name: channel".
                DetectedWifi = new AccessPoint[0];
                FindWifiButton.Enabled = false;
                // Repaints before the scan so the disabled button shows while enumeration blocks.
                this.Refresh();
                int x = 0;
                foreach (AccessPoint ap in ((OpenNETCF.Net.NetworkInformation.WirelessZeroConfigNetworkInterface)CurrentNetworkInterface).NearbyAccessPoints)
                {
                    Array.Resize(ref DetectedWifi, x + 1);
                    DetectedWifi[x++] = ap;
                    // After the loop this holds the last access point listed.
                    CurrentAccessPoint = ap;
                    WifiList.Items.Add(ap.Name + ": " + ap.Channel);
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing adapter, leaves only this message row, which
                // WifiList_SelectedIndexChanged ignores.
                WifiList.Items.Add("El adaptador Wifi está desconectado");
            }
            FindWifiButton.Enabled = true;
        }
        /// <summary>
        /// Open networks connect without a key. Every other authentication mode, including the
        /// default branch, goes through the WPA call with the typed password. Any exception yields
        /// false.
        /// </summary>
        private bool Connect()
        {
            bool result = false;
            try
            {
                WiFiService tempWifi = new WiFiService((WirelessZeroConfigNetworkInterface)CurrentNetworkInterface);
                switch (DetectedWifi[currentWifi].AuthenticationMode)
                {
                    case AuthenticationMode.Open:
                        result = tempWifi.ConnectToOpenNetwork(DetectedWifi[currentWifi]);
                        break;
                    case AuthenticationMode.WPA:
                    case AuthenticationMode.WPAPSK:
                    case AuthenticationMode.WPA2:
                    case AuthenticationMode.WPA2PSK:
                        result = tempWifi.ConnectToWPANetwork(DetectedWifi[currentWifi], textPassword.Text);
                        break;
                    default:
                        result = tempWifi.ConnectToWPANetwork(DetectedWifi[currentWifi], textPassword.Text);
                        break;
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Resets state shared with other forms, ConnectView.Connecting and Shell.isMasterCard, so
        /// leaving the dialog also ends any pending master-card mode.
        /// </summary>
        private void CloseMe()
        {
            this.inputPanel.Enabled = false;
            panelInfo.Visible = false;
            panelMaster.Visible = false;
            ConnectView.Connecting = false;
            Shell.isMasterCard = false;
            oClock.Enabled = false;
            this.Close();
        }

        private void Settings_Closed(object sender, EventArgs e)
        {
            this.inputPanel.Enabled = false;
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            CloseMe();
        }

        private void PrintOnOff_Click(object sender, EventArgs e)
        {
            panelInfo.Visible = false;
            if (Configuration.Custom.PrinterOn == 1)
            {
                this.PrintOnOff.BackColor = Color.Gold;
                this.printStatus.Text = "PRINT OFF";
                Configuration.Custom.PrinterOn = 0;
                Configuration.SetCustomData(CustomVar.Print, "0");
            }
            else
            {
                this.PrintOnOff.BackColor = Color.LawnGreen;
                this.printStatus.Text = "PRINT ON";
                Configuration.Custom.PrinterOn = 1;
                Configuration.SetCustomData(CustomVar.Print, "1");
            }
            this.Refresh();
        }

        private void OptionGenMasterCard_Click(object sender, EventArgs e)
        {
            // Resets the shared inactivity counter on each click.
            Shell.inactivity = 0;
            labelInfo.Text = "";
            // The first click reveals the password entry. A later click hides it again only when
            // nothing has been typed.
            if (!panelMaster.Visible)
            {
                panelMaster.Visible = true;
                panelInfo.Visible = true;
                introPasswordMaster.Text = "";
                introPasswordMaster.Focus();
            }
            else
            {
                if (introPasswordMaster.Text == string.Empty)
                {
                    panelMaster.Visible = false;
                    panelInfo.Visible = false;
                }
            }
        }

        /// <summary>
        /// Runs from the Enter key. An empty entry does nothing. A wrong password only shows a
        /// message.
        /// </summary>
        private void GenMasterCard()
        {
            if (introPasswordMaster.Text != string.Empty)
            {
                string userPassword = introPasswordMaster.Text;
                string masterPass = Configuration.Custom.MasterPassword;

                if (userPassword != masterPass)
                {
                    labelInfo.Text = "La contraseña es incorrecta";
                }
                else
                {
                    labelInfo.Text = "Introduzca una tarjeta en el lector";
                    Shell.isMasterCard = true;
                    // Value 2 marks a pending attempt. oClock_Tick keeps polling until the value
                    // becomes 1 or 0.
                    Shell.successMasterCard = 2;
                    oClock.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Stops polling on 1 (card written) or 0 (failure). Any other value, such as the pending
        /// 2, keeps the timer running.
        /// </summary>
        private void oClock_Tick(object sender, EventArgs e)
        {
            if (Shell.successMasterCard == 1)
            {
                labelInfo.Text = "Tarjeta generada. Retírela del lector.";
                oClock.Enabled = false;
            }
            else if (Shell.successMasterCard == 0)
            {
                labelInfo.Text = "Error generando la tarjeta";
                oClock.Enabled = false;
            }
        }

        private void introPasswordMaster_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys are handled only while the master panel is shown.
            if (panelMaster.Visible)
            {
                switch (e.KeyChar)
                {
                    case '\r':
                        GenMasterCard();
                        // Hides the entry after Enter. panelInfo stays visible so the result
                        // message from GenMasterCard and the timer remains readable.
                        panelMaster.Visible = false;
                        break;
                    // Escape clears the typed password without hiding the panel.
                    case '\x1b':
                        introPasswordMaster.Text = string.Empty;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
