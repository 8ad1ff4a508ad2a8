/*
 * Checks three pieces of kiosk logic away from the card flow: how offers are split into pages, how
 * a saved ticket reads back with its column types, and what the Mersenne Twister generator
 * produces. The tests share one Kiosk fixture through the "kiosk" collection, and the constructor
 * resets it before every test.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DalviTix.Model;
using RalvonoFour.Data;
using Xunit;

namespace DalviTix.Tests
{
    /// <summary>
    /// Classes in the "kiosk" collection share the Kiosk fixture, and xUnit runs them one after
    /// another rather than in parallel.
    /// </summary>
    [Collection("kiosk")]
    public class BuildTests
    {
        private readonly Kiosk kiosk;

        public BuildTests(Kiosk kiosk)
        {
            this.kiosk = kiosk;
            // xUnit builds a new instance for each test method, so this reset runs once per test.
            kiosk.Reset();
        }

        // CreatePages: up to 9 offers fit one page; beyond that the first and last pages hold
        // up to 8 offers and the middle ones 7, with "- anterior" and "+ siguiente" panels.
        [Theory]
        [InlineData(9, "9")]
        [InlineData(10, "8>|<2")]
        [InlineData(18, "8>|<7>|<3")]
        public void OffersArePagedByTheRuleOfCreatePages(int offers, string expected)
        {
            DataSet data = new DataSet();
            DataTable table = data.Tables.Add("offer");
            // Columns are added without a type, so each value is stored as a string, and the
            // values in each row below must follow this column order.
            foreach (string column in new[] { "name", "duration", "price", "offerId", "packId", "packName", "description", "position", "packType" })
                table.Columns.Add(column);
            for (int i = 1; i <= offers; i++)
                table.Rows.Add("Oferta " + i, i.ToString(), "1.50", i.ToString(), "7", "Cine", "", i.ToString(), "7");
            // The controller built below reads Offers.DataOffers, so this replaces the offers
            // loaded by the fixture.
            Offers.DataOffers = data;

            string pages = kiosk.Ui(delegate
            {
                // Every row uses pack 7, so Single asserts that exactly one pack control is built.
                PacksControl pack = new PacksControler().Packs.Single();
                return string.Join("|", pack.Pages.Select(page =>
                {
                    string[] names = page.Controls.Cast<Control>().Select(c => c.Name).ToArray();
                    // Each page becomes a token: "<" when it has a back control, then its number
                    // of offer controls, then ">" when it has a forward control. For example, 10
                    // offers give "8>" and "<2", joined as "8>|<2".
                    return (names.Contains("back") ? "<" : "") + names.Count(n => n.StartsWith("offer.")) + (names.Contains("forward") ? ">" : "");
                }));
            });

            Assert.Equal(expected, pages);
        }

        [Fact]
        public void SavedTicketSurvivesAReloadWithItsTypes()
        {
            PaymentObjectModel payment = new PaymentObjectModel
            {
                Code = "0A0B", RoomId = 101, Transaction = 42, OfferName = "Cine 3 días", OfferDays = 3, OfferId = 5, OfferPrice = 9.5m
            };

            Tickets.SaveTicket((int)TicketTypes.RechargeCard, true, payment);
            // Kiosk.Call invokes Load on Tickets by name, and the first row of the returned set is
            // the ticket SaveTicket just wrote.
            DataRow row = ((DataSet)Kiosk.Call(typeof(Tickets), "Load")).Tables[0].Rows[0];

            Assert.Equal(12, row.Table.Columns.Count);
            Assert.Equal(1, (int)row["TransactionType"]);
            // Transaction 42 comes back as an eight-digit zero-padded string, while RoomId,
            // OfferDays and OfferPrice keep their int and decimal types.
            Assert.Equal("00000042", (string)row["Transaction"]);
            Assert.Equal("Cine 3 días", (string)row["Description"]);
            Assert.Equal(101, (int)row["RoomId"]);
            Assert.Equal(3, (int)row["OfferDays"]);
            Assert.Equal(9.5m, (decimal)row["OfferPrice"]);
            // OldRoom was never set on the payment, and it reads back as an empty string.
            Assert.Equal(string.Empty, (string)row["OldRoom"]);
            // Only the date part is compared, because the time of day of the save is not known to
            // the test.
            Assert.Equal(DateTime.Today, ((DateTime)row["Date"]).Date);
        }

        [Fact]
        public void MersenneTwisterGivesTheMT19937Sequence()
        {
            // MT19937 seeded with 5489 starts 3499211612, 581869302, 3890346734, 3586334585, 545404204.
            MersenneTwister generator = new MersenneTwister(5489);

            // Each expected byte equals the top eight bits of the matching listed output, for
            // example 3499211612 >> 24 = 208 and 581869302 >> 24 = 34.
            int[] bytes = Enumerable.Range(0, 5).Select(i => generator.Next(256)).ToArray();

            Assert.Equal(new[] { 208, 34, 231, 213, 32 }, bytes);
        }
    }
}
