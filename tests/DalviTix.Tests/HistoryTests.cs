/*
 * Drives the kiosk's ticket history and help screens end to end through the shared Kiosk fixture,
 * calling form event handlers by name on its UI thread instead of sending real input. Each test
 * first brings the program to its main screen with StartKiosk, or with Reset plus OpenShell, and
 * then performs operations that produce tickets. It then reopens those tickets one by one through
 * OpenTicket and reads what TransactionView shows. The shell field holds the Shell of the current
 * test, and the helpers rely on it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DalviTix.View;
using Xunit;

namespace DalviTix.Tests
{
    /// <summary>
    /// Joining the "kiosk" collection makes xUnit give every class in it the same Kiosk instance
    /// and run those classes one after another, which matters because the program keeps state in
    /// statics and in files beside the test binaries.
    /// </summary>
    [Collection("kiosk")]
    public class HistoryTests
    {
        private readonly Kiosk kiosk;
        /// <summary>
        /// Each test assigns this before calling PickOffer or OpenTicket, which both read it.
        /// </summary>
        private Shell shell;

        public HistoryTests(Kiosk kiosk)
        {
            this.kiosk = kiosk;
        }

        /// <summary>
        /// Invokes the named handler with target as sender and empty arguments, as a button click
        /// would; it runs on the UI thread because the forms were created there.
        /// </summary>
        private void Click(object target, string handler)
        {
            kiosk.Ui(delegate { Kiosk.Call(target, handler, target, EventArgs.Empty); });
        }

        /// <summary>
        /// Each character becomes its own KeyPress event in a separate UI-thread call, so "101\r"
        /// reaches the handler as four presses ending with Enter.
        /// </summary>
        private void Press(Form form, string handler, string keys)
        {
            foreach (char key in keys)
                kiosk.Ui(delegate { Kiosk.Call(form, handler, form, new KeyPressEventArgs(key)); });
        }

        private void PickOffer(int offerId)
        {
            // Controls.Find searches the whole control tree for the button named "offer.<id>" and
            // passes it as sender; indexing [0] throws when no such offer is shown.
            kiosk.Ui(delegate { shell.SelectOption_Click(shell.Controls.Find("offer." + offerId, true)[0], EventArgs.Empty); });
        }

        // "Histórico de tíckets", then a row of the grid.
        private TransactionView OpenTicket(int row)
        {
            Click(shell, "VoidOption_Click");
            DataGrid grid = kiosk.Ui(() => (DataGrid)shell.Controls.Find("dataGridTickets", true)[0]);
            Assert.True(kiosk.Ui(() => grid.Visible));
            // The current row is set before the click handler runs, so the click happens with that
            // row selected.
            kiosk.Ui(delegate { grid.CurrentRowIndex = row; });
            Click(shell, "dataGridTickets_Click");
            // Single with Visible expects exactly one shown TransactionView, since hidden ones
            // from earlier openings may remain in OpenForms; it throws if none or several are
            // visible.
            return kiosk.Ui(() => Application.OpenForms.OfType<TransactionView>().Single(f => f.Visible));
        }

        private string Details(TransactionView view)
        {
            // The title and every detail line are joined into one string such as "Title: a; b", so
            // the asserts can check both content and order with StartsWith and Contains.
            return kiosk.Ui(() => Kiosk.Text(view, "operationTitle") + ": " +
                string.Join("; ", ((ListBox)view.Controls.Find("operationDetail", true)[0]).Items.Cast<string>()));
        }

        [Fact]
        public void HistoryShowsEachOperationOfTheTickets()
        {
            // The serial given here is passed to Reset, which writes it into the device folder
            // before the first run; typing 101 and then picking offer 101 buys a card whose ticket
            // shows room 101.
            shell = kiosk.StartKiosk("BIP1300-000002");
            kiosk.InsertBlankCard(shell);
            Press(shell, "Shell_KeyPress", "101\r");
            PickOffer(101);
            Click(shell, "RechargeCardOption_Click");
            PickOffer(102);
            Click(shell, "ChangeRoomOption_Click");
            Press(shell, "Shell_KeyPress", "203\r");
            Click(shell, "ReturnCardOption_Click");

            // Each of the four rows is opened, read and closed with Escape before the next one,
            // because OpenTicket expects no other TransactionView to be visible.
            string[] details = Enumerable.Range(0, 4).Select(row =>
            {
                TransactionView view = OpenTicket(row);
                string shown = Details(view);
                Press(view, "TransactionView_KeyPress", "\x1b");
                Assert.False(kiosk.Ui(() => view.Visible));
                return shown;
            }).ToArray();

            Assert.StartsWith("Compra de tarjeta: Tícket: 0000", details[0]);
            Assert.Contains("Oferta: Básico 1 día; Días: 1; Habitación: 101", details[0]);
            Assert.StartsWith("Recarga de días: ", details[1]);
            Assert.Contains("Días: 2", details[1]);
            Assert.StartsWith("Cambio de habitación: ", details[2]);
            Assert.Contains("Habitación anterior: 101; Nueva habitación: 203", details[2]);
            Assert.StartsWith("Devolución de la tarjeta: ", details[3]);
            Assert.Contains("La tarjeta ha sido anulada", details[3]);
        }

        [Fact]
        public void TicketIsPrintedAndMailedToTheChosenAddress()
        {
            kiosk.Reset();
            // This custom.xml is the only settings file beside the exe after Reset, and with print
            // set to 1 the ticket below is expected on the printer.
            File.WriteAllText(Path.Combine(Kiosk.Bin, "custom.xml"), "<root><print>1</print></root>");
            shell = kiosk.OpenShell();
            // Three clock ticks take the fresh program to its main screen, the same count
            // StartKiosk uses.
            kiosk.Tick(shell, 3);
            kiosk.InsertBlankCard(shell);
            PickOffer(2);
            // The printer file is removed after the purchase, so Printed afterward holds only what
            // PrintOption_Click writes.
            File.Delete(Path.Combine(kiosk.Device, "printer.txt"));

            TransactionView view = OpenTicket(0);
            Assert.Equal("recepcion@hotel.example", kiosk.Ui(() => Kiosk.Text(view, "mailInput")));
            Click(view, "PrintOption_Click");
            Assert.Contains("Basico 3 dias", kiosk.Printed);
            Assert.False(kiosk.Ui(() => view.Visible));

            view = OpenTicket(0);
            // The assert after it checks that a backspace sent before MailOption_Click leaves the
            // prefilled address unchanged.
            Press(view, "TransactionView_KeyPress", "\b");
            Assert.Equal("recepcion@hotel.example", kiosk.Ui(() => Kiosk.Text(view, "mailInput")));
            Click(view, "MailOption_Click");
            Press(view, "TransactionView_KeyPress", "huesped@example.org\r");
            Assert.Equal("huesped@example.org", kiosk.Ui(() => Kiosk.Text(view, "mailInput")));
            // After sending, custom.xml must mark the new address as preferred, and the next
            // opening of the ticket must prefill it.
            Click(view, "SendOption_Click");

            string outbox = File.ReadAllText(kiosk.Outbox);
            // These checks match fixed fragments of the text that the local service appends to its
            // outbox file.
            Assert.Contains("huesped@example.org#TICKET SERVICIO TV#Compra de tarjeta|TICKET: 0000", outbox);
            Assert.Contains("|OFERTA: Básico 3 días|DIAS: 3", outbox);
            XmlDocument custom = new XmlDocument();
            custom.Load(Path.Combine(Kiosk.Bin, "custom.xml"));
            Assert.Equal("true", custom.SelectSingleNode("/root/email[.='huesped@example.org']/@preferred").Value);
            view = OpenTicket(0);
            Assert.Equal("huesped@example.org", kiosk.Ui(() => Kiosk.Text(view, "mailInput")));
        }

        [Fact]
        public void HelpPagesGoForwardAndBackAndOpenTheSameEachTime()
        {
            shell = kiosk.StartKiosk();

            // Opening the help twice checks that each opening starts again on the first page and
            // title, rather than where the previous one was left.
            for (int opening = 0; opening < 2; opening++)
            {
                Click(shell, "help_Click");
                HelpRalvono help = kiosk.Ui(() => Application.OpenForms.OfType<HelpRalvono>().Single(f => f.Visible));
                Assert.Equal(6, help.NumPages);
                Assert.Equal("Tarjetas de TV de pago", kiosk.Ui(() => Kiosk.Text(help, "helpTitle")));

                // Back on page 0 must stay at 0, and eight forwards over six pages must stop at
                // the last index, 5, so both ends clamp.
                Click(help, "BackHelp_Click");
                Assert.Equal(0, help.CurrentPage);
                for (int i = 0; i < 8; i++)
                    Click(help, "ForwardHelp_Click");
                Assert.Equal(5, help.CurrentPage);
                Assert.Equal("Redes wifi e impresora", kiosk.Ui(() => Kiosk.Text(help, "helpTitle")));
                // One step back from index 5 lands on index 4, whose section text is checked.
                Click(help, "BackHelp_Click");
                Assert.Equal("Tíckets", kiosk.Ui(() => Kiosk.Text(help, "helpSection")));

                Press(help, "Help_KeyPress", "\x1b");
                Assert.False(kiosk.Ui(() => help.Visible));
            }
        }
    }
}
