/*
 * Builds the WinForms controls for browsing offers grouped by pack, all read from the first table
 * of the shared offers data set. The controller's constructor makes one PacksControl per distinct
 * pack row, gives it a selector button and a colour, and calls CreatePages. CreatePages filters
 * that pack's offers and slices them into pages of a three-by-three grid, which CreatePage draws.
 * A back button takes the top-left cell on every page but the first, and a forward button takes
 * the bottom-right cell on every page but the last. Callers then show one page at a time with
 * ViewPagePrevious and ViewPageFollowing, which both depend on CurrentPage.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlClient;

namespace DalviTix
{
    /// <summary>
    /// Packs controller class.
    /// </summary>
    public class PacksControler
    {
        /// <summary>
        /// Holds packs available.
        /// </summary>
        public PacksControl[] Packs;

        /// <summary>
        /// Stores the number of packs available.
        /// </summary>
        public int PacksNumber;

        /// <summary>
        /// Holds the currend pack for offer view
        /// </summary>
        public int CurrentPackNumber;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PacksControler()
        {
            DataView dv = new DataView(DalviTix.Model.Offers.DataOffers.Tables[0]);
            // Keeps distinct combinations of the three columns, so there is one pack per unique
            // type, id and name triple; a type listed under two names yields two packs, and
            // GetPosition finds only the first.
            DataTable dtResult = dv.ToTable(true, "packType", "packId", "packName"); //determine how many pages there are
            PacksNumber = dtResult.Rows.Count;
            Packs = new PacksControl[PacksNumber];
            int i = 0;
            foreach (DataRow dr in dtResult.Rows)
            {
                Packs[i] = new PacksControl();
                Packs[i].Name = dr[2].ToString();
                Packs[i].Number = i;
                // Index 0 and index 1 get their own colours, and every pack from index 2 on shares
                // the third colour, which CreatePage later uses for that pack's offer tiles.
                Packs[i].PackColor = (i == 1 ? System.Drawing.Color.FromArgb(255, 0, 151) : (i == 0 ? System.Drawing.Color.FromArgb(27, 161, 226) : System.Drawing.Color.FromArgb(0, 171, 169)));
                // packType must be an integer string, or Convert throws.
                Packs[i].PackType = Convert.ToInt32(dr[0].ToString());
                Packs[i].PackButton = new System.Windows.Forms.Panel();
                // The button's Name is its array index as text, the same value as Number, so a
                // click handler can recover the pack from the sender.
                Packs[i].PackButton.Name = i.ToString();
                Packs[i].PackButton.Size = new System.Drawing.Size(77, 37);
                // Buttons are 77 px wide with a 4 px gap, so pack i sits at x = 81·i in a single
                // row.
                Packs[i].PackButton.Location = new System.Drawing.Point(i * 81, 0);
                Packs[i].PackButton.BackColor = System.Drawing.Color.DarkGray;
                Label labelOffer = new Label();
                labelOffer.Text = Packs[i].Name;
                labelOffer.Size = new System.Drawing.Size(66, 30);
                labelOffer.Location = new System.Drawing.Point(5, 5);
                labelOffer.ForeColor = System.Drawing.Color.White;
                labelOffer.Font = new Font("Tahoma", 8, FontStyle.Regular);
                Packs[i].PackButton.Controls.Add(labelOffer);
                // PackType must already be set above, because CreatePages filters the offers by
                // it.
                Packs[i].CreatePages();
                i++;
            }
        }

        /// <summary>
        /// Gets the position of the pack
        /// </summary>
        /// <param name="packType">Pack type</param>
        public int GetPosition(int packType)
        {
            foreach (PacksControl pc in Packs)
            {
                if (pc.PackType == packType)
                {
                    return pc.Number;
                }
            }
            // A linear search that returns the pack's index (Number equals its array position), or
            // -1 when no pack has that type.
            return -1;
        }
    }

    public class PacksControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the pack name.
        /// </summary>
        /// <value>The pack name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the pack id.
        /// </summary>
        /// <value>The pack id.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the pack number.
        /// </summary>
        /// <value>The pack number.</value>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets the pack type.
        /// </summary>
        /// <value>The pack type.</value>
        public int PackType { get; set; }

        /// <summary>
        /// Gets or sets the pack color.
        /// </summary>
        /// <value>The pack color.</value>
        public Color PackColor = Color.Green;

        /// <summary>
        /// Holds current number of offers for this pack.
        /// </summary>
        public int OffersNumber { get; set; }

        /// <summary>
        /// Holds current number of pages for this pack.
        /// </summary>
        public int PagesNumber { get; set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Both navigation methods hide the shown page, move CurrentPage by one and show the new
        /// page. The caller must keep CurrentPage within 0..PagesNumber-1: there is no range check,
        /// and a step past either end throws IndexOutOfRangeException after the old page is already
        /// hidden.
        /// </summary>
        public void ViewPagePrevious()
        {
            Pages[CurrentPage].Visible = false;
            CurrentPage--;
            Pages[CurrentPage].Visible = true;
        }
        public void ViewPageFollowing()
        {
            Pages[CurrentPage].Visible = false;
            CurrentPage++;
            Pages[CurrentPage].Visible = true;
        }

        #endregion Public Methods

        #region Private Methods

        public void CreatePages()
        {
            // Rows keep the table's order, and their positions are what CreatePage's from and to
            // index into.
            filteredRows = DalviTix.Model.Offers.DataOffers.Tables[0].Select("packType =" + PackType);
            OffersNumber = filteredRows.Count();
            // Up to nine offers fit on a single page with no navigation buttons; zero offers give
            // zero pages.
            PagesNumber = (OffersNumber > 0 ? 1 : 0);
            if (OffersNumber > 9)
            {
                // Page 0 holds 8 offers plus a forward button, the last page holds a back button
                // plus up to 8, and middle pages hold back, 7 offers and forward. Example: 20
                // offers give 2 + (4 + 6) / 7 = 3 pages, holding 8, 7 and 5 offers.
                PagesNumber = 2 + (Math.Max(OffersNumber - 16, 0) + 6) / 7; // first and last pages hold up to 8 offers, middle pages 7
            }

            int intOffersFrom = 0;
            int intOffersTo = 0;
            bool hasBack = false;
            bool hasForward = false;

            Pages = new Panel[PagesNumber];
            for (int i = 0; i < PagesNumber; i++)
            {
                Pages[i] = new Panel();
                // All pages share one spot 41 px down, just below the pack button row, and none is
                // added to a parent here; visibility decides which one shows.
                Pages[i].Location = new System.Drawing.Point(0, 41);
                Pages[i].Size = new System.Drawing.Size(240, 195);
                Pages[i].BackColor = System.Drawing.Color.Black;

                hasBack = false;
                hasForward = false;

                // Starts from a full nine-cell grid capped at the offer count; to is exclusive.
                intOffersTo = intOffersFrom + 9;
                intOffersTo = (intOffersTo > OffersNumber ? OffersNumber : intOffersTo);

                if (i > 0)
                {
                    // After the first page the back button takes a cell, so a full nine shrinks to
                    // eight.
                    if (intOffersTo - intOffersFrom > 8)
                    {
                        intOffersTo--;
                    }
                    hasBack = true;
                }

                // If offers remain, the last cell goes to the forward button. With 20 offers, page
                // 1 starts at 8, and its end of 17 drops to 16 and then 15, so it shows offers 8
                // to 14.
                if (intOffersTo < OffersNumber)
                {
                    intOffersTo--;
                    hasForward = true;
                }


                CreatePage(i, intOffersFrom, intOffersTo, hasBack, hasForward);

                // The next page starts where this one stopped, so each offer lands on exactly one
                // page.
                intOffersFrom = intOffersTo;
            }
        }

        public void CreatePage(int page, int from, int to, bool back, bool forward)
        {
            int offersH = 0;
            int offersV = 0;

            if (back)
            {
                Panel panelBack = new Panel();
                panelBack.Name = "back";
                panelBack.Size = new System.Drawing.Size(77, 37);
                panelBack.Location = new System.Drawing.Point(0, 0);
                panelBack.BackColor = System.Drawing.Color.Gainsboro;

                Label labelOffer = new Label();
                labelOffer.Text = "- anterior";
                labelOffer.Size = new System.Drawing.Size(65, 20);
                labelOffer.Location = new System.Drawing.Point(5, 5);
                labelOffer.ForeColor = System.Drawing.Color.Black;
                labelOffer.Font = new Font("Tahoma", 16, FontStyle.Regular);

                panelBack.Controls.Add(labelOffer);
                Pages[page].Controls.Add(panelBack);
                // The back button fills the top-left cell, so offers start in the second column.
                offersH++;
            }

            for (int i = from; i < to; i++)
            {
                // Columns are read by position: the fourth goes into the panel name, the second is
                // a day count and the third is a price.
                DataRow dr = filteredRows[i];

                Panel panelOffer = new Panel();
                panelOffer.Name = string.Format("offer.{0}", dr[3]);
                panelOffer.Size = new System.Drawing.Size(77, 37);
                panelOffer.Location = new System.Drawing.Point(offersH * 81, offersV * 41);
                panelOffer.BackColor = PackColor;

                Label labelOffer = new Label();
                int iOfferDesc = Convert.ToInt32(dr[1].ToString());
                labelOffer.Font = new Font("Tahoma", 8, FontStyle.Regular);
                // Only counts above 1 take the plural. The second column must parse as an integer,
                // or Convert throws.
                labelOffer.Text = dr[1].ToString() + (iOfferDesc > 1 ? " días" : " día");
                labelOffer.Size = new System.Drawing.Size(66, 15);
                labelOffer.Location = new System.Drawing.Point(5, 3);
                labelOffer.ForeColor = System.Drawing.Color.White;

                panelOffer.Controls.Add(labelOffer);

                Label labelOfferPrice = new Label();
                labelOfferPrice.Text = string.Format("{0} €", dr[2].ToString());
                labelOfferPrice.Size = new System.Drawing.Size(66, 20);
                labelOfferPrice.Location = new System.Drawing.Point(5, 18);
                labelOfferPrice.ForeColor = System.Drawing.Color.White;
                labelOfferPrice.Font = new Font("Tahoma", 10, FontStyle.Regular);

                panelOffer.Controls.Add(labelOfferPrice);

                Pages[page].Controls.Add(panelOffer);

                offersH++;
                // Three cells per row: after the third cell the layout wraps to the next row, 41
                // px lower.
                if (offersH > 2)
                {
                    offersH = 0;
                    offersV++;
                }
            }

            if (forward)
            {
                Panel panelForward = new Panel();
                panelForward.Name = "forward";
                panelForward.Size = new System.Drawing.Size(77, 37);
                // Fixed at the third column of the third row, the grid's ninth cell, which
                // CreatePages leaves free whenever it passes forward as true.
                panelForward.Location = new System.Drawing.Point(162, 82);
                panelForward.BackColor = System.Drawing.Color.Gainsboro;

                Label labelOffer = new Label();
                labelOffer.Text = "+ siguiente";
                labelOffer.Size = new System.Drawing.Size(65, 20);
                labelOffer.Location = new System.Drawing.Point(5, 5);
                labelOffer.ForeColor = System.Drawing.Color.Black;
                labelOffer.Font = new Font("Tahoma", 16, FontStyle.Regular);

                panelForward.Controls.Add(labelOffer);
                Pages[page].Controls.Add(panelForward);
            }
        }

        #endregion Private Methods

        #region Privates

        /// <summary>
        /// Holds the pack selector button.
        /// </summary>
        public Panel PackButton;
       
        /// <summary>
        /// Holds pages content.
        /// </summary>
        public Panel[] Pages;

        /// <summary>
        /// Holds current displayed page.
        /// </summary>
        public int CurrentPage;

        /// <summary>
        /// Holds all associated rows.
        /// </summary>
        private DataRow[] filteredRows;

        #endregion Privates
    }
}
