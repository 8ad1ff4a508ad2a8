/*
 * Runs the main form of a card-based ticket terminal. A half-second UI timer works through
 * first-run setup, the device serial check, deferred loading, warning timeouts, inactivity pauses
 * and card-reader polling. When a card arrives, DetectedCard reads and validates it into
 * Transactions.CurrentPaymentObject, and the screen moves to the Alfa step. There the buy,
 * recharge and return buttons, the offer packs and room entry all feed one chain of
 * CheckRequirements, ConfirmTransaction and BuyCardClick or ReturnCardClick, which writes the
 * card, records the payment, prints a ticket and re-reads the card. State is shared through static
 * members of Transactions, PaymentObjects, Configuration and Shell.inactivity, and handlers that
 * use CardReader or PacksControler assume Init has already run.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DalviTix.Model;
using DalviTix.View;

using System.Runtime.InteropServices;

using System.Data.Common;
using System.Reflection;

namespace DalviTix
{
    public partial class Shell : Form
    {
        /// <summary>
        /// Imports MessageBeep from the Windows CE core library; the parameterless overload further
        /// down calls it with -1, which asks for the default simple beep.
        /// </summary>
        [DllImport("CoreDll.dll")]
        public static extern void MessageBeep(int code);

        /// <summary>
        /// Created up front so HidePopUps can test IsDisposed without a null check;
        /// ConfirmTransaction replaces it with a new dialog each time.
        /// </summary>
        private Confirm confirmDialog = new Confirm();
        /// <summary>
        /// Also created up front for HidePopUps; dataGridTickets_Click swaps in a new
        /// TransactionView before showing it.
        /// </summary>
        private TransactionView ticketDialog = new TransactionView();
        /// <summary>
        /// Last step passed to ChangeStep, assigned only after the screen has been updated for it.
        /// </summary>
        public Steps CurrentStep;
        /// <summary>
        /// Created in Init; any handler that touches it before Init has run has no reader to use.
        /// </summary>
        private CardDispenser CardReader;

        /// <summary>
        /// A Windows Forms timer, so every tick runs on the UI thread and shares the fields below
        /// with the event handlers without locking.
        /// </summary>
        private Timer oClock;
        /// <summary>
        /// Counts timer ticks without user or card activity. It is static and reset to 0 by almost
        /// every handler, and once it passes 180 the terminal pauses.
        /// </summary>
        public static int inactivity = 0;

        #region Packs
            /// <summary>
            /// Id of the chosen offer, or -1 when none; DisplaySelectedOffer shows the no-offer
            /// text while it is -1.
            /// </summary>
            public int offerSelected = -1;
            /// <summary>
            /// Card presence seen on the previous poll; oClock_Tick compares it with the new poll
            /// to detect insertion and removal.
            /// </summary>
            public bool InsertedCard = false;
            /// <summary>
            /// Set by DetectedCard for blocked or refused cards; while it is true, BuyCard,
            /// RechargeCard, ReturnCard, ChangeRoom(ushort) and OfferSelectedPrepare do nothing.
            /// </summary>
            public bool LockedCard;
            /// <summary>
            /// When true, the next card read in DetectedCard is overwritten by BuyMasterCard
            /// instead of being processed, and the flag is then cleared.
            /// </summary>
            public static bool isMasterCard = false;
            /// <summary>
            /// Result of the last master card write: 1 on success, 0 on failure; it starts at 2
            /// before any attempt.
            /// </summary>
            public static int successMasterCard = 2;
            private Panel[] OffersPanels;
            /// <summary>
            /// Ticks left before the warning bar hides itself; WarningMessage sets it to 8 whenever
            /// it shows a message.
            /// </summary>
            private int tickHideWarningCounter = 0;
            private DataView firstView;
            /// <summary>
            /// Builds the offer packs and their pages; Init creates it, and oClock_Tick recreates
            /// it after a data update.
            /// </summary>
            private PacksControler PacksControler;
        #endregion

        /// <summary>
        /// Prints the purchase, recharge, return and room-change tickets and reprints the last one.
        /// </summary>
        public Printer printer = new Printer();

        /// <summary>
        /// Set to true by SwitchWifi when it powers the adapter back on.
        /// </summary>
        public bool WifiEnabled = false;
        /// <summary>
        /// False until Init completes; oClock_Tick calls Init on the first tick that passes all
        /// setup checks.
        /// </summary>
        private bool DataLoaded = false;

        /// <summary>
        /// Set when the device serial check fails; while it is true every tick returns at once, so
        /// the terminal waits on the setup view.
        /// </summary>
        private bool waitingForConfig = false;

        /// <summary>
        /// Current remove-the-card form, null until the first completed operation; HidePopUps
        /// closes it if it is still open.
        /// </summary>
        private RemoveTheCard removeTheCard;


        #region autoUpdate
        /// <summary>
        /// Backing field of Paused.
        /// </summary>
        private bool _paused = false;

        /// <summary>
        /// Becomes true once the setup file is found; until then each tick runs only the first-run
        /// branch.
        /// </summary>
        private bool iniChecked = false;
        /// <summary>
        /// Pause screen shown after inactivity; its Closed event unpauses the terminal.
        /// </summary>
        public Pause inPause = new Pause();

        private BindingSource bindingSource = new BindingSource();

        #endregion


        /// <summary>
        /// Builds the designer controls and hides the cursor; all other start-up waits for Load and
        /// the timer.
        /// </summary>
        public Shell()
        {
            InitializeComponent();
            Cursor.Hide();
        }

        /// <summary>
        /// Fills the version label, binds the ticket history grid and starts the 500 ms timer that
        /// drives the rest of start-up.
        /// </summary>
        private void Shell_Load(object sender, EventArgs e)
        {
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();

            AssemblyName assm = thisExe.GetName();

            // The format puts the assembly name, a space and its four-part version, followed by a
            // trailing space.
            CurrentVersion.Text = String.Format("{0} {1} ",assm.Name, assm.Version);

            Cursor.Hide();

            // WithRooms == 0 selects the grid layout without the room column.
            if (Configuration.WithRooms == 0)
                FillGridWithoutRooms();
            else
                FillGrid();

            // The handler is attached while the timer is disabled and the timer is enabled last,
            // so no tick fires before it is fully set up.
            oClock = new Timer();
            oClock.Interval = 500;
            oClock.Enabled = false;
            oClock.Tick += new EventHandler(oClock_Tick);
            oClock.Enabled = true;
        }
        /// <summary>
        /// Binds the history grid to the first ticket table and builds a style that hides the room
        /// column. Widths and headers are taken by column position, so the table must have at most
        /// 12 columns or the array lookup throws; a width of 0 hides that column.
        /// </summary>
        private void FillGridWithoutRooms()
        {
            string[] dataColumnName = new string[12] { "", "Fecha", "", "O", "", "Oferta", "", "", "", "", "", "" };
            int[] dataColumnWith = new int[12] { 0, 60, 0, 15, 0, 100, 0, 0, 0, 0, 30, 0 };
            dataGridTickets.DataSource = Tickets.TicketsRegister.Tables[0];

            
            dataGridTickets.TableStyles.Clear();
            DataGridTableStyle myTableStyle = new DataGridTableStyle();
            // The style only applies when its MappingName equals the name of the bound table.
            myTableStyle.MappingName = Tickets.TicketsRegister.Tables[0].TableName;
            int index = 0;

            // Example: the second column gets width 60 and header Fecha, and the fourth gets width
            // 15 and header O.
            foreach (DataColumn Column in Tickets.TicketsRegister.Tables[0].Columns)
            {
                DataGridTextBoxColumn TextColumn = new DataGridTextBoxColumn();
                TextColumn.Width = dataColumnWith[index];
                TextColumn.MappingName = Column.ColumnName;
                TextColumn.HeaderText = dataColumnName[index++];
                myTableStyle.GridColumnStyles.Add(TextColumn);
            }

            this.dataGridTickets.TableStyles.Add(myTableStyle);
            this.dataGridTickets.BringToFront();

            // index ends as the number of columns, not rows, so the history button is enabled
            // whenever the table has any column.
            this.VoidOption.BackColor = index > 0 ? Color.DarkOrchid : Color.DarkGray;
            this.VoidOption.Enabled = index > 0 ? true : false;
        }
        /// <summary>
        /// Same as FillGridWithoutRooms, but the room column is shown (width 30, header Habit) and
        /// the date column is narrower (50).
        /// </summary>
        public void FillGrid()
        {
            string[] dataColumnName = new string[12] { "", "Fecha", "Habit", "O", "", "Oferta", "", "", "", "", "", "" };
            int[] dataColumnWith = new int[12] { 0, 50, 30, 20, 0, 100, 0, 0, 0, 0, 20, 0 };
            dataGridTickets.DataSource = Tickets.TicketsRegister.Tables[0];

            DataGridTableStyle myTableStyle = new DataGridTableStyle();
            myTableStyle.MappingName = Tickets.TicketsRegister.Tables[0].TableName;

            dataGridTickets.TableStyles.Clear();
            int index = 0;

            foreach (DataColumn Column in Tickets.TicketsRegister.Tables[0].Columns)
            {
                DataGridTextBoxColumn TextColumn = new DataGridTextBoxColumn();
                TextColumn.Width = dataColumnWith[index];
                TextColumn.MappingName = Column.ColumnName;
                TextColumn.HeaderText = dataColumnName[index++];
                myTableStyle.GridColumnStyles.Add(TextColumn);

            }

            this.dataGridTickets.TableStyles.Add(myTableStyle);
            this.dataGridTickets.BringToFront();

            this.VoidOption.BackColor = index > 0 ? Color.DarkOrchid : Color.DarkGray;
            this.VoidOption.Enabled = index > 0 ? true : false;
        }

        /// <summary>
        /// Loads data, checks connectivity, builds the offer packs, starts the reader and then
        /// reveals the main panels. oClock_Tick calls it once; DataLoaded is set before the panels
        /// are shown, so later ticks skip it.
        /// </summary>
        public void Init()
        {
            // Keeps the warning bar above the other panels that share its location.
            this.Warning.BringToFront();

            CardReader = new CardDispenser();

            Transactions.ChargeData();

            // A successful ping sets Connected; a failed ping leaves it unchanged.
            if (Transactions.PingTest()) Configuration.Connected = true;

            // Indicator colours: yellow when not connected, lawn green when connected with WifiOn
            // == 1, red otherwise. oClock_Tick repeats this on every tick.
            switch (Configuration.Connected)
            {
                case false:
                    WifiOnOff.BackColor = Color.Yellow;
                    this.Refresh();
                    break;
                case true:
                    if (Configuration.Custom.WifiOn == 1)
                        WifiOnOff.BackColor = Color.LawnGreen;
                    else
                        WifiOnOff.BackColor = Color.Red;
                    this.Refresh();
                    break;
            }


            // The packs must exist before PrepareDisplayPacks and DisplayPack, which index into
            // them.
            this.PacksControler = new PacksControler();
            PrepareDisplayPacks();
            DisplayPack(0);

            // Polling starts only after the screen and the packs are ready.
            CardReader.Start();
            
            DataLoaded = true;

            panelAlfa.Visible = true;

            // Room changing is only offered when rooms are configured.
            if (Configuration.WithRooms == 0)
                ChangeRoomOption.Visible = false;
            else
                ChangeRoomOption.Visible = true;

            PrintTicketOption.Visible = true;

            VoidOption.Visible = true;
            panelMenu.Visible = true;
            panelCurrentCard.Visible = true;
            panelOfferSelected.Visible = true;
            panelButton.Visible = true;
            WifiOnOff.Visible = true;

            this.Refresh();


        }

        #region autoUpdate
        /// <summary>
        /// Pausing stops the card reader and unpausing restarts it. Only a real change of value
        /// does anything, so assigning the same value again has no effect.
        /// </summary>
        public Boolean Paused
        {
            get { return this._paused; }
            set
            {
                if (this._paused != value)
                {
                    this._paused = value;
                    switch (value)
                    {
                        case false:
                            // Clearing InsertedCard makes the next poll treat a card still in the
                            // reader as newly inserted, so DetectedCard runs again after a pause.
                            this.InsertedCard = false;
                            Shell.inactivity = 0;

                            this.CardReader.Start();

                            break;
                        case true:
                            Shell.inactivity = 0;
                            this.CardReader.Stop();
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs every 500 ms through a fixed order of gates, each of which can return early:
        /// waiting for configuration, first-run setup, setup completion, the device serial check
        /// and the deferred Init. Only after all of them pass does it update the indicator, the
        /// warning countdown, inactivity and card polling.
        /// </summary>
        void oClock_Tick(object sender, EventArgs e)
        {
            ConnectView c;
            SetupView s;

            if (this.waitingForConfig) return;

            // First-run branch. Without a setup file, it shows the connect view when offline and
            // no connection is in progress, and otherwise tries to create the file. This tick
            // always returns, so the next tick checks again.
            if (!this.iniChecked)
            {
                if (!Setup.Exist()) //si no exite el ini
                {
                    if (!Transactions.PingTest() &&
                        !ConnectView.Connecting)
                    {
                        c = new ConnectView();
                        c.BringToFront();
                        c.Show();
                    }
                    else
                    {
                        if (!ConnectView.Connecting)
                        {
                            // A created file marks setup as finished; if creation fails, the setup
                            // view opens with check set to false.
                            if (Setup.CreateInit())
                            {
                                Setup.SetupFinalized = true;
                            }
                            else
                            {
                                s = new SetupView();
                                SetupView.check = false;
                                s.BringToFront();
                                s.Show();
                            }
                        }
                    }
                }
                else
                    this.iniChecked = true;

                return;
            }


            // Nothing further runs until first-run configuration is complete.
            if (!Setup.SetupFinalized) return; //paramos el reloj si no se ha acabado la configuración por primera vez

            // A serial number whose hash does not match the configured one opens the setup view
            // with check set to true and blocks later ticks through waitingForConfig.
            if (!this.CheckChangeDevice())
            {
                s = new SetupView();
                SetupView.check = true;
                this.waitingForConfig = true;

                s.BringToFront();
                s.Show();

                return;

            }

            // Init runs on a tick of its own; card polling starts on the following tick.
            if (!this.DataLoaded)
            {
                this.Init();
                return;
            }


            bool previouslyInTheCard;

            // Repeats the colour scheme from Init, so connectivity changes made elsewhere show on
            // the next tick.
            switch (Configuration.Connected)
            {
                case false:
                    WifiOnOff.BackColor = Color.Yellow;
                    this.Refresh();
                    break;
                case true:
                    if (Configuration.Custom.WifiOn == 1)
                        WifiOnOff.BackColor = Color.LawnGreen;
                    else
                        WifiOnOff.BackColor = Color.Red;
                    this.Refresh();
                    break;
                    
            }

            // --  Warning

            if (--tickHideWarningCounter == 0)
                WarningMessage("", MessageType.Nothing);
            else
                tickHideWarningCounter = tickHideWarningCounter < 0 ? 0 : tickHideWarningCounter;

            // --  Inactivity
            if (!this.Paused)
            {
                // With a 500 ms tick, inactivity reaches 181 after 181 increments, so the pause
                // fires on the 182nd counted tick, about 91 seconds without activity.
                if (Shell.inactivity > 180)
                {
                    // With Wi-Fi on, the form is disabled while registers are uploaded. If
                    // CheckLastChange reports new configuration, the packs are rebuilt and the
                    // first pack is shown.
                    if (Configuration.Custom.WifiOn == 1)
                    {
                        this.Enabled = false;
                        WarningMessage("Actualizando base de datos. Espere, por favor...", MessageType.Warning);
                        this.Refresh();
                        Register.UpdateRegisters();

                        if (Configuration.CheckLastChange())
                        {
                            this.PacksControler = new PacksControler();
                            PrepareDisplayPacks();
                            DisplayPack(0);
                        }

                        this.Enabled = true;
                        this.Refresh();
                    }

                    // Pausing stops the reader; closing the pause form unpauses it again through
                    // inPause_Closed.
                    Shell.inactivity = 0;
                    this.Paused = true;
                    this.inPause = new Pause();
                    this.inPause.Closed += new EventHandler(inPause_Closed);

                    this.inPause.Show();
                }
                else
                    Shell.inactivity++;
            }

            // --  Card

            previouslyInTheCard = InsertedCard;
            // Polls the reader; comparing the result with the previous value detects insertion and
            // removal.
            InsertedCard = CardReader.CardStatus();

            // A lost reader connection pauses the terminal once; tapping the form later restarts
            // the reader through Shell_Click.
            if ((!CardReader.ConexionStatus) &&
                (!this.Paused))
            {
                this.Paused = true;
                return;
            }

            // Example: previous false and now true runs DetectedCard; previous true and now false
            // shows the first pack and returns to the Nothing step.
            if (InsertedCard != previouslyInTheCard)
            {
                Shell.inactivity = 0;
                switch (InsertedCard)
                {
                    case true:
                        LockedCard = false;
                        DetectedCard();
                        break;
                    case false:
                        LockedCard = false;
                        this.DisplayPack(0);
                        ChangeStep(Steps.Nothing);
                        break;
                }
            }


        }
        /// <summary>
        /// Closing the pause form resumes polling; the Paused setter also clears InsertedCard.
        /// </summary>
        void inPause_Closed(object sender, EventArgs e)
        {
            this.Paused = false;
        }


        #region Device check

        /// <summary>
        /// Returns true only when Setup.VerifyMd5Hash accepts the device serial number against
        /// Configuration.serialMD5.
        /// </summary>
        public Boolean CheckChangeDevice()
        {
            Boolean returnValue = false;
            String serialNumber = "";

            serialNumber = Setup.GetSerialNumber();

            if (Setup.VerifyMd5Hash(serialNumber, Configuration.serialMD5))
                returnValue = true;
            else
                returnValue = false;


            return returnValue;
        }
        #endregion



        /// <summary>
        /// Reads the inserted card, decides whether it is usable and then shows either the new-card
        /// or the existing-card screen. Failures stop with an error message and leave the screen as
        /// it was. It is also called after each completed operation to refresh the screen from the
        /// card just written.
        /// </summary>
        public void DetectedCard()
        {
            // The offer selection and the operation are reset first, so every path starts with no
            // offer and no chosen action.
            offerSelected = -1;

            Transactions.CurrentOperation = OperationTypes.Nothing;
            if (!CardReader.CardActivate())
            {
                this.WarningMessage("Tarjeta incorrecta o mal insertada", MessageType.Error);
                return;
            }
            else
            {
                this.WarningMessage("Tarjeta detectada...", MessageType.Warning);
            }

            if (CardReader.CardRead())
            {
                // A pending master card request overwrites this card instead; the result goes to
                // successMasterCard and no screen is shown.
                if (Shell.isMasterCard)
                {
                    if (this.BuyMasterCard())
                        Shell.successMasterCard = 1;
                    else
                        Shell.successMasterCard = 0;

                    Shell.isMasterCard = false;
                    return;
                }

                // A card carrying the identifier that BuyMasterCard writes is locked out of
                // purchases and recharges.
                if (CardReader.CurrentCard.IcIdentifierS.Equals("000102030405060708090A0B0CD27600"))
                {
                    this.LockedCard = true;
                    this.WarningMessage("Tarjeta incorrecta. Con esta tarjeta no pueden realizarse ni compras ni recargas.", MessageType.Error);
                    return;
                }


                // A blank card has its data initialised and its PSC written before the lock check.
                if (CardReader.CurrentCard.IsNewCard())
                {
                    CardReader.VerifyPSC();
                    CardReader.CurrentCard.InitializeCardData();
                    CardReader.CardWritePSC();
                }

                // A locked card starts a new transaction record and stops here; LockedCard then
                // blocks every card write.
                if (CardReader.CheckCardLocked())
                {
                    Transactions.New();
                    this.LockedCard = true;
                    this.WarningMessage("Esta tarjeta está bloqueda. Retírela porque ya no se puede utilizar", MessageType.Error);
                    return;
                }

                // An active record whose balance differs from the card loses WithServiceResponse,
                // which forces the revalidation below; records still flagged with a service
                // response are used as they are.
                Transactions.CurrentPaymentObject = Transactions.ExistCard(CardReader.CurrentCard.IcIdentifierS);

                if (Transactions.CurrentPaymentObject.Active &&
                    Transactions.CurrentPaymentObject.TotalBalance != CardReader.CurrentCard.TotalBalance)
                    Transactions.CurrentPaymentObject.WithServiceResponse = false;

                // Revalidates from the card itself, where each condition must hold in turn:
                // corporate and client match the configuration, the pack type is known, the room
                // exists when rooms are used, the expiration is positive and the balance is
                // non-zero. Example: matching ids, a known pack, no rooms, expiration above 0 and
                // balance 5 give an active card with 5 days. Any exception marks the card
                // inactive.
                if (!Transactions.CurrentPaymentObject.WithServiceResponse)
                {
                    try
                    {
                        Transactions.CurrentPaymentObject.Active = (CardReader.CurrentCard.AppCorporate == (ushort)Configuration.Corporate) && (CardReader.CurrentCard.AppClient == (ushort)Configuration.Client);

                        if (Transactions.CurrentPaymentObject.Active)
                        {
                            Transactions.CurrentPaymentObject.Active = (PacksControler.GetPosition(CardReader.CurrentCard.PackTypeAt) > -1 ? true : false);

                            if (Transactions.CurrentPaymentObject.Active)
                            {
                                if (Configuration.WithRooms == 0)
                                    Transactions.CurrentPaymentObject.Active = ((CardReader.CurrentCard.ExpirationDate > 0) && (CardReader.CurrentCard.TotalBalance != 0));
                                else
                                {
                                    Transactions.CurrentPaymentObject.Active = (Rooms.ExistRoom(CardReader.CurrentCard.RoomId) != null ? true : false);

                                    if (Transactions.CurrentPaymentObject.Active)
                                        Transactions.CurrentPaymentObject.Active = ((CardReader.CurrentCard.ExpirationDate > 0) && (CardReader.CurrentCard.TotalBalance != 0));
                                }
                            }

                            // Only active cards copy room and balances from the card; without
                            // rooms, the default room is used.
                            if (Transactions.CurrentPaymentObject.Active)
                            {
                                if (Configuration.WithRooms == 0)
                                    Transactions.CurrentPaymentObject.RoomId = Rooms.DefaultRoom;
                                else
                                    Transactions.CurrentPaymentObject.RoomId = CardReader.CurrentCard.RoomId;

                                Transactions.CurrentPaymentObject.TotalBalance = (int)CardReader.CurrentCard.TotalBalance;
                                Transactions.CurrentPaymentObject.CurrentBalance = CardReader.CurrentCard.CurrentBalance;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Transactions.CurrentPaymentObject.Active = false;
                    }
                }

                if (!Transactions.CurrentPaymentObject.Active)
                    DisplayNewCard();
                else
                    DisplayExistingCard();
            }
            else
                this.WarningMessage("No se ha podido leer la tarjeta. Sáquela y vuelvar a probar", MessageType.Error);


        }

        /// <summary>
        /// Colours the warning bar and shows or hides it. A non-empty message shows the bar, beeps
        /// and starts an 8-tick countdown (about 4 seconds) that oClock_Tick decrements until the
        /// bar hides.
        /// </summary>
        public void WarningMessage(string message, MessageType type)
        {   
            switch (type)
            {
                case MessageType.Ok:
                    this.Warning.BackColor = Color.FromArgb(87, 214, 141);
                    break;
                case MessageType.Warning:
                    this.Warning.BackColor = Color.FromArgb(241, 196, 15);
                    break;
                case MessageType.Error:
                    this.Warning.BackColor = Color.FromArgb(231, 76, 60);
                    break;
                case MessageType.Nothing:
                    this.Warning.BackColor = Color.Black;
                    break;
                case MessageType.System:
                    this.Warning.BackColor = Color.Red;
                    break;
            }

            // The colour has just been set from type, so an empty message of type System keeps the
            // red bar shown, restarts the countdown and beeps; empty messages of the other listed
            // types hide the bar.
            if ((message == string.Empty) && (this.Warning.BackColor != Color.Red))
            {
                this.WarningText.Text = "";
                this.Warning.Visible = false;
                tickHideWarningCounter = 0;
            }
            else
            {
                this.WarningText.Text = message;
                this.Warning.Visible = true;
                tickHideWarningCounter = 8;
                Shell.MessageBeep();
            }

            this.Refresh();
        }

        /// <summary>
        /// Plays the default system beep.
        /// </summary>
        public static void MessageBeep()
        {
            MessageBeep(-1);
        }

    #region Gestion oferta y tarjetas

        /// <summary>
        /// Nothing returns to the idle screen and clears the offer; Alfa shows the card's days, its
        /// room and the enabled menu. Both refresh the offer label before the step is recorded.
        /// </summary>
        public void ChangeStep(Steps step)
        {
            switch (step)
            {
                case Steps.Nothing:
                    HidePopUps();
                    DisplayMenu(false);
                    this.DaysInCard.Text = "Dravavio Hotels";
                    this.RoomInCard.Text = "Introduzca una tarjeta";
                    offerSelected = -1;
                    break;
                case Steps.Alfa:
                    // The saved reprint record is dropped when a different card is now in use, so
                    // the reprint button only offers this card's ticket.
                    if ((Transactions.OldPaymentObject != null) &&
                        (Transactions.CurrentPaymentObject.Code != Transactions.OldPaymentObject.Code))
                        Transactions.OldPaymentObject = null;

                    HidePopUps();
                    DisplayMenu(true);
                    DisplayDaysInCard();
                    if (Configuration.WithRooms == 0)
                        RoomInCard.Text = "";
                    else
                        DisplayRoomInCard();
                    break;
            }

            DisplaySelectedOffer();
            CurrentStep = step;
        }
        /// <summary>
        /// For a card that is not active: shows the first pack, enters Alfa and presets the BuyCard
        /// operation, and with rooms it also opens the room panel. The buy button that DisplayMenu
        /// just enabled is greyed again; the purchase goes on through offer selection or Enter.
        /// </summary>
        private void DisplayNewCard()
        {
            Transactions.TransacionConfirmed = false;

            DisplayPack(0);
            ChangeStep(Steps.Alfa);

            Transactions.CurrentOperation = OperationTypes.BuyCard;

            if (Configuration.WithRooms != 0)
                this.MessageSelectRoom();

            BuyCardOption.Enabled = false;
            BuyCardOption.BackColor = Color.DarkGray;
        }
        /// <summary>
        /// For an active card: shows the pack that matches the card's pack type.
        /// </summary>
        private void DisplayExistingCard()
        {
            Transactions.TransacionConfirmed = false;

            int p = PacksControler.GetPosition(CardReader.CurrentCard.PackTypeAt);

            DisplayPack(p);
            ChangeStep(Steps.Alfa);
        }

        /// <summary>
        /// A room id of 0 or below shows the no-room text.
        /// </summary>
        private void DisplayRoomInCard()
        {
            this.RoomInCard.Text =
                Transactions.CurrentPaymentObject.RoomId > 0 ?
                    string.Format("Para la habitación {0}", Transactions.CurrentPaymentObject.RoomId) :
                    string.Format("Habitación: ninguna");
        }
        /// <summary>
        /// The days shown are TotalBalance.
        /// </summary>
        private void DisplayDaysInCard()
        {
            this.DaysInCard.Text =
                Transactions.CurrentPaymentObject.Active ?
                    string.Format("Tiene {0} días", Transactions.CurrentPaymentObject.TotalBalance) :
                    string.Format("Tarjeta nueva");
        }
        /// <summary>
        /// Reads name and price from PaymentObjects.CurrentPaymentObject and shows the no-offer
        /// text while offerSelected is -1.
        /// </summary>
        private void DisplaySelectedOffer()
        {
            this.OfferDescription.Text =
                (offerSelected == -1) ?
                    "Sin oferta seleccionada" :
                    string.Format("{0}: {1} €",
                        PaymentObjects.CurrentPaymentObject.OfferName,
                        PaymentObjects.CurrentPaymentObject.OfferPrice);
        }

    #endregion

    #region Mostar menu
        /// <summary>
        /// false greys out every operation button and hides the default markers. true enables buy,
        /// and for active cards also recharge and return, marking the current operation. In both
        /// cases the reprint button follows whether OldPaymentObject is set.
        /// </summary>
        private void DisplayMenu(bool activate)
        {
            switch (activate)
            {
                case false:
                    BuyCardOption.Enabled = false;
                    BuyCardOption.BackColor = Color.DarkGray;

                    RechargeCardOption.Enabled = false;
                    RechargeCardOption.BackColor = Color.DarkGray;

                    ReturnCardOption.Enabled = false;
                    ReturnCardOption.BackColor = Color.DarkGray;

                    if (Configuration.WithRooms != 0)
                    {
                        ChangeRoomOption.Enabled = false;
                        ChangeRoomOption.BackColor = Color.DarkGray;
                    }

                    defaultBuyCard.Visible = false;
                    defaultRechargeCard.Visible = false;
                    defaultReturnCard.Visible = false;

                    break;
                case true:
                    switch (Transactions.CurrentPaymentObject.Active)
                    {
                        case false:
                            BuyCardOption.Enabled = true;
                            BuyCardOption.BackColor = Color.DarkOrchid;
                            break;
                        case true:
                            BuyCardOption.Enabled = true;
                            BuyCardOption.BackColor = Color.DarkOrchid;

                            RechargeCardOption.Enabled = true;
                            RechargeCardOption.BackColor = Color.DarkOrchid;

                            ReturnCardOption.Enabled = true;
                            ReturnCardOption.BackColor = Color.DarkOrchid;

                            defaultRechargeCard.Visible = Transactions.CurrentOperation == OperationTypes.RechargeCard ? true : false;
                            defaultBuyCard.Visible = Transactions.CurrentOperation == OperationTypes.BuyCard ? true : false;
                            defaultReturnCard.Visible = Transactions.CurrentOperation == OperationTypes.ReturnCard ? true : false;
                            break;


                    }

                    if (Configuration.WithRooms != 0)
                    {
                        ChangeRoomOption.Enabled = true;
                        ChangeRoomOption.BackColor = Color.Green;
                    }
                    else
                        ChangeRoomOption.Enabled = false;


                    break;
            }

            PrintTicketOption.Enabled = (Transactions.OldPaymentObject == null) ? false : true;
            PrintTicketOption.BackColor = (Transactions.OldPaymentObject == null) ? Color.DarkGray : Color.DarkOrchid;
        }
        /// <summary>
        /// Marks the button of the current operation; any other operation leaves the markers as
        /// they are.
        /// </summary>
        private void DisplayDefault()
        {

            switch (Transactions.CurrentOperation)
            {
                case OperationTypes.BuyCard:
                    defaultBuyCard.Visible = true;
                    defaultRechargeCard.Visible = false;
                    defaultReturnCard.Visible = false;
                    break;
                case OperationTypes.RechargeCard:
                    defaultBuyCard.Visible = false;
                    defaultRechargeCard.Visible = true;
                    defaultReturnCard.Visible = false;
                    break;
                case OperationTypes.ReturnCard:
                    defaultBuyCard.Visible = false;
                    defaultRechargeCard.Visible = false;
                    defaultReturnCard.Visible = true;
                    break;
            }

        }
        /// <summary>
        /// Enables and colours the reprint button, or greys it out.
        /// </summary>
        private void DisplayMenuTicket(bool activate)
        {
            switch (activate)
            {
                case false:
                    PrintTicketOption.Enabled = false;
                    PrintTicketOption.BackColor = Color.DarkGray;
                    break;
                case true:
                    PrintTicketOption.Enabled = true;
                    PrintTicketOption.BackColor = Color.DarkOrchid;
                    break;
            }
        }
        /// <summary>
        /// Clears the warning, hides room entry and the history grid, re-enables the offers panel
        /// and closes any open confirm, ticket or remove-card form. Close is only called on forms
        /// that are not yet disposed.
        /// </summary>
        private void HidePopUps()
        {
            WarningMessage("", MessageType.Nothing);

            this.panelRoom.Visible = false;
            this.dataGridTickets.Visible = false;
            this.panelAlfa.Enabled = true;


            if (! this.confirmDialog.IsDisposed)
                this.confirmDialog.Close();

            if (this.dataGridTickets.Visible)
                this.dataGridTickets.Visible = false;

            if (!this.ticketDialog.IsDisposed)
                this.ticketDialog.Close();

            if (this.removeTheCard != null &&
                !this.removeTheCard.IsDisposed)
                this.removeTheCard.Close();
        }

        /// <summary>
        /// Switches the shown pack. Pack buttons are named with their position, so Name parses as
        /// the pack index. For an active card outside a purchase, moving away from the card's own
        /// known pack is refused.
        /// </summary>
        public void ChangePack_Click(Object sender, EventArgs e)
        {
            Shell.inactivity = 0;

            Panel pack = (Panel)sender;

            if (InsertedCard && Transactions.CurrentPaymentObject.Active)
            {
                if ((this.PacksControler.GetPosition(CardReader.CurrentCard.PackTypeAt).ToString() != pack.Name) &&
                    (Transactions.CurrentOperation != OperationTypes.BuyCard) &&
                    (this.PacksControler.GetPosition(CardReader.CurrentCard.PackTypeAt) != -1))
                {
                    WarningMessage("No se puede cambiar el paquete de ofertas", MessageType.Warning);
                    return;
                }
            }

            DisplayPack(Convert.ToInt32(pack.Name));
        }
        /// <summary>
        /// Rebuilds the menu panel from PacksControler by adding each pack button and page and
        /// attaching their handlers. Page children named back and forward page through the pack,
        /// every other child selects an offer, and clicks on their inner controls are forwarded to
        /// them. Each page child must be a Panel, since the foreach casts every one.
        /// </summary>
        private void PrepareDisplayPacks()
        {
            this.panelMenu.Controls.Clear();
            int i2;

            for (int i = 0; i < this.PacksControler.PacksNumber; i++)
            {
                this.PacksControler.Packs[i].PackButton.Click += new EventHandler(ChangePack_Click);
                this.PacksControler.Packs[i].PackButton.Controls[0].Click += new EventHandler(OptionText_Click);
                this.panelMenu.Controls.Add(this.PacksControler.Packs[i].PackButton);

                for (i2 = 0; i2 < this.PacksControler.Packs[i].Pages.Count(); i2++)
                {
                    this.PacksControler.Packs[i].Pages[i2].Visible = false;
                    this.panelMenu.Controls.Add(this.PacksControler.Packs[i].Pages[i2]);

                    foreach (Panel control in this.PacksControler.Packs[i].Pages[i2].Controls)
                    {
                        switch (control.Name)
                        {
                            case "back":
                                control.Click += new EventHandler(PageBack_Click);
                                break;
                            case "forward":
                                control.Click += new EventHandler(PageForward_Click);
                                break;
                            default:
                                control.Click += new EventHandler(this.SelectOption_Click);
                                break;
                        }
                        foreach (Control text in control.Controls)
                            text.Click += new EventHandler(OptionText_Click);
                        
                    }
                }
            }
        }
        /// <summary>
        /// Shows page 0 of one pack and resets every pack to its first page. For an inserted card
        /// outside a purchase, an active card's own pack overrides the request, and an inactive
        /// card that changes pack loses its selected offer. Example: card pack at position 2 and a
        /// request for 0 while recharging shows pack 2.
        /// </summary>
        private void DisplayPack(int pack)
        {

            // -1, the not-found position, falls back to the first pack.
            if (pack == -1)
                pack = 0;

            if ((InsertedCard) && (Transactions.CurrentOperation != OperationTypes.BuyCard))
            {
                if (Transactions.CurrentPaymentObject.Active)
                {
                    int p = PacksControler.GetPosition(CardReader.CurrentCard.PackTypeAt);

                    if (p != -1)
                        pack = p;
                }
                else
                {
                    if (this.PacksControler.CurrentPackNumber != pack)
                    {
                        this.offerSelected = -1;
                        Transactions.CurrentPaymentObject.OfferId = 0;
                    }
                }
            }

            for (int i = 0; i < this.PacksControler.PacksNumber; i++)
            {
                this.PacksControler.Packs[i].Pages[0].Visible = (i == pack) ? true : false;
                this.PacksControler.Packs[i].CurrentPage = 0;
                this.PacksControler.Packs[i].PackButton.BackColor = (i == pack) ? Color.DarkGray : Color.DimGray;
            }

            this.PacksControler.CurrentPackNumber = pack;

            DisplaySelectedOffer();
        }

        /// <summary>
        /// Forwards a click on an inner label to its parent panel, so the whole area reacts the
        /// same way.
        /// </summary>
        private void OptionText_Click(Object sender, EventArgs e)
        {
            this.InvokeOnClick(((Control)sender).Parent, e);
        }
        /// <summary>
        /// Pages back within the pack that is currently shown.
        /// </summary>
        public void PageBack_Click(Object sender, EventArgs e)
        {
            Shell.inactivity = 0;

            this.PacksControler.Packs[this.PacksControler.CurrentPackNumber].ViewPagePrevious();
        }
        /// <summary>
        /// Pages forward within the pack that is currently shown.
        /// </summary>
        public void PageForward_Click(Object sender, EventArgs e)
        {
            Shell.inactivity = 0;

            this.PacksControler.Packs[this.PacksControler.CurrentPackNumber].ViewPageFollowing();
        }

        /// <summary>
        /// Returns true when no offer row has the card's pack type. Column 8 is taken as packType,
        /// and a string column needs the value quoted in the filter.
        /// </summary>
        private bool ErrorPackType()
        {
            string expresion;

            if (Offers.DataOffers.Tables[0].Columns[8].DataType == Type.GetType("System.String"))
                expresion = "packType = '" + CardReader.CurrentCard.PackTypeAt.ToString() + "'";
            else
                expresion = "packType = " + CardReader.CurrentCard.PackTypeAt.ToString();

            DataRow[] p = Offers.DataOffers.Tables[0].Select(expresion);

            return (p.Count() == 0);
        }

        /// <summary>
        /// Selects the clicked offer. Offer panels carry the offer id as the second dot-separated
        /// part of their name, so a name ending in .17 gives id 17, and a name without a dot
        /// throws. An active card with no operation chosen only gets a prompt to choose one.
        /// </summary>
        public void SelectOption_Click(Object sender, EventArgs e)
        {
            if ((PaymentObjects.CurrentPaymentObject != null) &&
                (Transactions.CurrentOperation == OperationTypes.Nothing) &&
                (PaymentObjects.CurrentPaymentObject.Active))
            {
                MessageBalanceInCard();
                return;
            }

            Panel offer = (Panel)sender;
            string[] tokens = offer.Name.Split('.');

            int OfferId = Convert.ToInt32(tokens[1]);

            this.OfferSelectedPrepare(OfferId);
            this.DisplaySelectedOffer();
        }
        /// <summary>
        /// Loads the offer row into PaymentObjects.CurrentPaymentObject and, when buying or
        /// recharging, goes straight on to the requirement check and the transaction. With no card,
        /// or a locked one, nothing changes. An id with no matching row throws when p[0] is read.
        /// </summary>
        private void OfferSelectedPrepare(int offerId)
        {
            if (!InsertedCard || LockedCard)
                return;

            offerSelected = offerId;

            string expresion;

            // Column 3 is taken as offerId, and the quoting follows its type.
            if (Offers.DataOffers.Tables[0].Columns[3].DataType == Type.GetType("System.String"))
                expresion = "offerId = '" + offerId.ToString() + "'";
            else
                expresion = "offerId = " + offerId.ToString();

            DataRow[] p = Offers.DataOffers.Tables[0].Select(expresion);

            PaymentObjects.CurrentPaymentObject.OfferName = p[0]["name"].ToString();
            PaymentObjects.CurrentPaymentObject.OfferDays = Convert.ToInt32(p[0]["duration"].ToString());

            // Dots become commas and the comma is the decimal separator, so both "12.50" and
            // "12,50" parse as 12.50 whatever the device culture.
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            provider.NumberDecimalSeparator = ",";

            PaymentObjects.CurrentPaymentObject.OfferPrice = decimal.Parse(p[0]["price"].ToString().Replace('.', ','), provider);
            PaymentObjects.CurrentPaymentObject.OfferId = Convert.ToInt32(p[0]["offerId"].ToString());
            PaymentObjects.CurrentPaymentObject.PackTypeAT = Convert.ToInt32(p[0]["packType"].ToString());

            // Other operations only keep the offer; the transaction then waits for a button or
            // Enter.
            switch (Transactions.CurrentOperation)
            {
                case OperationTypes.BuyCard:
                    Shell.inactivity = 0;
                    Transactions.CurrentOperation = OperationTypes.BuyCard;

                    if (!this.CheckRequirements())
                        return;

                    DisplayDefault();
                    BuyCardClick();


                    break;
                case OperationTypes.RechargeCard:
                    Shell.inactivity = 0;
                    Transactions.CurrentOperation = OperationTypes.RechargeCard;

                    this.defaultRechargeCard.Visible = true;

                    if (!this.CheckRequirements())
                        return;

                    DisplayDefault();
                    BuyCardClick();

                    break;
            }
        }

        private void ChangeRoomOption_Click(Object sender, EventArgs e)
        {
            this.ChangeRoom();
        }
        /// <summary>
        /// Works in two stages: the first call opens the room panel with empty text, a later call
        /// with empty text closes it, and a call with text validates the room and applies it.
        /// </summary>
        private void ChangeRoom()
        {
            Shell.inactivity = 0;

            if (!this.panelRoom.Visible)
            {
                panelRoom.Visible = true;
                this.NewRoomNumber.Text = "";
            }
            else
            {
                if (this.NewRoomNumber.Text == string.Empty)
                {
                    this.panelRoom.Visible = false;
                    return;
                }

            }

            // The exact text 1234567890 closes the main form instead of setting a room.
            if (this.NewRoomNumber.Text == "1234567890")
            {
                this.Close();
                return;
            }

            if (this.NewRoomNumber.Text != string.Empty)
            {
                // An unknown room is rejected and the text cleared, while the panel stays open.
                if (Transactions.ExistRoom(this.NewRoomNumber.Text) == null)
                {
                    WarningMessage("La habitación no existe", MessageType.Warning);
                    this.NewRoomNumber.Text = "";

                    return;

                }

                this.panelRoom.Visible = false;

                // The payment record and the card image both take the new room; the card itself is
                // only written in the active branch.
                Transactions.CurrentPaymentObject.OldRoom = Transactions.CurrentPaymentObject.RoomId.ToString();
                Transactions.CurrentPaymentObject.RoomId = Convert.ToInt32(this.NewRoomNumber.Text);
                CardReader.CurrentCard.RoomId = (ushort)Transactions.CurrentPaymentObject.RoomId;

                // Active card outside a purchase: writes the room to the card, prints the change
                // ticket and asks for the card to be removed.
                if ((Transactions.CurrentPaymentObject.Active) && (Transactions.CurrentOperation != OperationTypes.BuyCard))
                {
                    Transactions.LastOperation = OperationTypes.ChangeRoom;
                    ChangeRoom((ushort)Convert.ToInt32(this.NewRoomNumber.Text));
                    DisplayRoomInCard();
                    removeTheCard = new RemoveTheCard();
                    removeTheCard.Show();
                    removeTheCard.BringToFront();

                    return;
                    
                }
                else
                {
                    // Otherwise the room belongs to a pending purchase or recharge, so the display
                    // is refreshed and that operation continues if its requirements are met.
                    this.panelRoom.Visible = false;

                    this.DisplayRoomInCard();
                    DisplayMenu(true);
                    this.NewRoomNumber.Text = String.Empty;
                    this.panelRoom.Visible = false;

                    switch (Transactions.CurrentOperation)
                    {
                        case OperationTypes.BuyCard:
                            Shell.inactivity = 0;
                            Transactions.CurrentOperation = OperationTypes.BuyCard;

                            if (!this.CheckRequirements())
                                return;

                            DisplayDefault();
                            BuyCardClick();

                            break;
                        case OperationTypes.RechargeCard:
                            Shell.inactivity = 0;
                            Transactions.CurrentOperation = OperationTypes.RechargeCard;

                            this.defaultRechargeCard.Visible = true;

                            if (!this.CheckRequirements())
                                return;

                            DisplayDefault();
                            BuyCardClick();

                            break;

                    }

                }
            }


        }
        /// <summary>
        /// Restarts card polling.
        /// </summary>
        public void EnableCardReader()
        {
            CardReader.Start();
        }


    #endregion

    #region simular comunicacion con tarjeta


    // === CARD ================================================
        private bool BuyCard()
        {
            // Writes a fresh balance in which both balances equal the offer days (a 7-day offer
            // gives 7 and 7), with the expiration computed from the days. It then verifies the
            // PSC, writes, deactivates, records the sale and prints, and a print failure only
            // warns. Returns false only with no card or a locked one.
            if (!InsertedCard || LockedCard)
                return false;

            Shell.inactivity = 0;

            CardReader.CurrentCard.CurrentBalance = (ushort)PaymentObjects.CurrentPaymentObject.OfferDays;
            CardReader.CurrentCard.TotalBalance = (ushort)PaymentObjects.CurrentPaymentObject.OfferDays;
            CardReader.CurrentCard.ExpirationDate = CardReader.CurrentCard.ConvertToTimestamp(PaymentObjects.CurrentPaymentObject.OfferDays);
            CardReader.CurrentCard.UserType = 0;
            CardReader.CurrentCard.PersonalId = 0;


            // Without rooms the default room is used; with rooms the card keeps its room only when
            // a room number is required.
            if (Configuration.WithRooms == 0)
                CardReader.CurrentCard.RoomId = (ushort)Rooms.DefaultRoom;
            else
                CardReader.CurrentCard.RoomId = (Rooms.RoomNumberRequired) ? CardReader.CurrentCard.RoomId : (ushort)Rooms.DefaultRoom;

            CardReader.CurrentCard.AppCorporate = (ushort)Configuration.Corporate;
            CardReader.CurrentCard.AppClient = (ushort)Configuration.Client;
            CardReader.CurrentCard.PackTypeAt = (byte)PaymentObjects.CurrentPaymentObject.PackTypeAT;
            // The PSC is verified before the data write.
            CardReader.VerifyPSC();
            CardReader.CardWrite();
            CardReader.CardDeactivate();

            PaymentObjects.BuyCard();


            if (!printer.PrintTicket((int)TicketTypes.BuyCard))
                MessageOutOfPaper();

            return true;

        }
        /// <summary>
        /// Overwrites the whole card image with a fixed master layout: zero balances and
        /// expiration, user type 1, the configured client and corporate, and the default room.
        /// </summary>
        private bool BuyMasterCard()
        {
            if (!InsertedCard || LockedCard)
                return false;

            Shell.inactivity = 0;

            CardReader.VerifyPSC();

            CardReader.CurrentCard.CardIdentifier = 2433749922;
            CardReader.CurrentCard.AppProvider = 16728;
            CardReader.CurrentCard.DontCare1 = 129; //0x81
            CardReader.CurrentCard.DontCare2 = 21;//0x15;
            CardReader.CurrentCard.IcIdentifier[0] = 0x0;
            CardReader.CurrentCard.IcIdentifier[1] = 0x1;
            CardReader.CurrentCard.IcIdentifier[2] = 0x2;
            CardReader.CurrentCard.IcIdentifier[3] = 0x3;
            CardReader.CurrentCard.IcIdentifier[4] = 0x4;
            CardReader.CurrentCard.IcIdentifier[5] = 0x5;
            CardReader.CurrentCard.IcIdentifier[6] = 0x6;
            CardReader.CurrentCard.IcIdentifier[7] = 0x7;
            CardReader.CurrentCard.IcIdentifier[8] = 0x8;
            CardReader.CurrentCard.IcIdentifier[9] = 0x9;
            CardReader.CurrentCard.IcIdentifier[10] = 0xA;
            CardReader.CurrentCard.IcIdentifier[11] = 0xB;
            CardReader.CurrentCard.IcIdentifier[12] = 0xC;
            CardReader.CurrentCard.IcIdentifier[13] = 0xD2;
            CardReader.CurrentCard.IcIdentifier[14] = 0x76; //no cumple standard 4bytes fijo y 4bytes dravavio + 4 bytes padding
            CardReader.CurrentCard.IcIdentifier[15] = 0x00; //no cumple standard            
            CardReader.CurrentCard.IcIdentifierS = "000102030405060708090A0B0CD27600";
            CardReader.CurrentCard.DontCare3 = 0;
            CardReader.CurrentCard.DontCare4 = 0x04;
            CardReader.CurrentCard.DontCare5 = 0;
            CardReader.CurrentCard.DataTotalSize = 60;
            CardReader.CurrentCard.AppClient = (ushort)Configuration.Client;
            CardReader.CurrentCard.AppCorporate = (ushort)Configuration.Corporate;
            CardReader.CurrentCard.SetupCounter = 1;
            CardReader.CurrentCard.RechargeCounter = 1;//compras
            CardReader.CurrentCard.SRIdentifier = 0x4;
            CardReader.CurrentCard.CurrentBalance = 0;
            CardReader.CurrentCard.TotalBalance = 0;
            CardReader.CurrentCard.ResidualBalance = 0;
            CardReader.CurrentCard.UserType = 1;
            CardReader.CurrentCard.ClientDeposit = 0;
            CardReader.CurrentCard.PersonalId = 0;
            CardReader.CurrentCard.PackTypeAt = 2;
            CardReader.CurrentCard.OperationModeAt = 2;
            CardReader.CurrentCard.MemorySchemaVersion = 1;
            CardReader.CurrentCard.RoomId = (ushort)Rooms.DefaultRoom;
            CardReader.CurrentCard.ExpirationDate = 0;


            // The PSC is computed from the new image and written before the verification and the
            // data write.
            CardReader.CurrentCard.CalculatePSC();

            CardReader.CardWritePSC();

            CardReader.VerifyPSC();
            CardReader.CardWrite();
            CardReader.CardDeactivate();

            return true;

        }
        /// <summary>
        /// Adds the offer days to both balances and extends the expiration. The balances are
        /// ushort, so a sum above 65535 wraps; for example 65530 + 10 gives 4.
        /// </summary>
        private bool RechargeCard()
        {
            if (!InsertedCard || LockedCard)
                return false;

            ushort newDays = (ushort)PaymentObjects.CurrentPaymentObject.OfferDays;


            CardReader.CurrentCard.CurrentBalance += newDays;
            CardReader.CurrentCard.TotalBalance += newDays;

            // The two-argument conversion starts from the expiration date already on the card.
            CardReader.CurrentCard.ExpirationDate = 
                CardReader.CurrentCard.ConvertToTimestamp(
                PaymentObjects.CurrentPaymentObject.OfferDays,
                CardReader.CurrentCard.ExpirationDate);

            CardReader.CurrentCard.UserType = 0;
            CardReader.CurrentCard.PersonalId = 0;

            if (Configuration.WithRooms == 0)
                CardReader.CurrentCard.RoomId = (ushort)Rooms.DefaultRoom;
            else
                CardReader.CurrentCard.RoomId = (Rooms.RoomNumberRequired) ? CardReader.CurrentCard.RoomId : (ushort)Rooms.DefaultRoom;

            CardReader.CurrentCard.AppCorporate = (ushort)Configuration.Corporate;
            CardReader.CurrentCard.AppClient = (ushort)Configuration.Client;
            CardReader.CurrentCard.PackTypeAt = (byte)PaymentObjects.CurrentPaymentObject.PackTypeAT;
            CardReader.VerifyPSC();
            CardReader.CardWrite();
            CardReader.CardDeactivate();

            // A recharge is recorded through the same PaymentObjects.BuyCard call as a purchase.
            PaymentObjects.BuyCard();

            if (!printer.PrintTicket((int)TicketTypes.RechargeCard))
                MessageOutOfPaper();

            this.NewRoomNumber.Text = "";
            Shell.inactivity = 0;

            return true;
        }
        private bool ReturnCard()
        {
            // Clears balances, expiration, pack type, room and deposit on the card, records the
            // return and prints a ticket only when a deposit is configured.
            if (!InsertedCard || LockedCard)
                return false;

            CardReader.CurrentCard.CurrentBalance = 0;
            CardReader.CurrentCard.TotalBalance = 0;
            CardReader.CurrentCard.ExpirationDate = 0;
            CardReader.CurrentCard.UserType = 0;
            CardReader.CurrentCard.PersonalId = 0;
            CardReader.CurrentCard.PackTypeAt = 0;
            CardReader.CurrentCard.RoomId = 0;
            CardReader.CurrentCard.ClientDeposit = 0;
            CardReader.VerifyPSC();
            CardReader.CardWrite();
            CardReader.CardDeactivate();

            PaymentObjects.ReturnCard();

            if (Configuration.Config.Deposit > 0)
                if (!printer.PrintTicket((int)TicketTypes.ReturnCard))
                    MessageOutOfPaper();

            Shell.inactivity = 0;
            this.NewRoomNumber.Text = "";

            return true;
        }
        private bool ChangeRoom(ushort newRoom)
        {
            // Writes only the new room to the card, records the change and prints its ticket.
            if (!InsertedCard || LockedCard)
                return false;

            CardReader.CurrentCard.RoomId = newRoom;

            CardReader.VerifyPSC();
            CardReader.CardWrite();
            CardReader.CardDeactivate();

            Rooms.ChangeRoom(newRoom.ToString());

            if (!printer.PrintTicket((int)TicketTypes.ChangeRoom))
                MessageOutOfPaper();

            this.NewRoomNumber.Text = "";


            return true;
        }

    // === Botones menu operaciones ============================
        private void BuyCardOption_Click(object sender, EventArgs e)
        {
            // Buy button: chooses BuyCard, checks room and offer, marks the button and runs the
            // transaction.
            Shell.inactivity = 0;
            Transactions.CurrentOperation = OperationTypes.BuyCard;

            if (!this.CheckRequirements())
                return;

            DisplayDefault();
            BuyCardClick();
        }

    #endregion

    #region "Mensajes de error controlados"
        /// <summary>
        /// Also opens the room panel, so typed digits go to the room number.
        /// </summary>
        private void MessageSelectRoom()
        {
            this.WarningMessage("Indique el número de habitación", MessageType.Ok);
            panelRoom.Visible = true;
        }
        private void MessageSelectOffer()
        {
            this.WarningMessage("Seleccione una oferta", MessageType.Ok);
        }
        private void MessageOutOfPaper()
        {
            this.WarningMessage("Impresora sin papel. No se ha podido imprimir el tícket", MessageType.Error);
        }
        private void MessageBalanceInCard()
        {
            this.WarningMessage("Tarjeta con saldo. Seleccione primero la acción que desea realizar: Comprar, Recargar o Devolver", MessageType.Ok);
        }
    #endregion
        /// <summary>
        /// Returns false with a prompt when a required room is missing, when the typed room text
        /// names an unknown room, or when no offer is chosen. Example: rooms on, a room number
        /// required and RoomId 0 give the room prompt.
        /// </summary>
        private bool CheckRequirements()
        {
            if (Configuration.WithRooms != 0)
            {
                if (Rooms.RoomNumberRequired && Transactions.CurrentPaymentObject.RoomId == 0)
                {
                    this.MessageSelectRoom();
                    return false;
                }

                if (this.NewRoomNumber.Text != string.Empty)
                {

                    if (Transactions.ExistRoom(this.NewRoomNumber.Text) == null)
                    {
                        WarningMessage("La habitación no existe", MessageType.Warning);
                        this.NewRoomNumber.Text = "";
                        return false;
                    }
                }
            }

            if (Transactions.CurrentPaymentObject.OfferId < 1)
            {
                this.MessageSelectOffer();
                return false;
            }


            return true;
        }

    #region transacciones

        /// <summary>
        /// Runs a purchase or recharge after confirmation. Buying on a card that is still active
        /// first returns it through ReturnCardClickConfirmed and stops here. Buttons are disabled
        /// while processing; afterwards the record is saved for reprinting, the card is re-read and
        /// the removal form is shown.
        /// </summary>
        private void BuyCardClick()
        {
            if (!Transactions.TransacionConfirmed)
            {
                if (!this.ConfirmTransaction())
                    return;

                // An active card is returned before a purchase; ReturnCardClickConfirmed
                // re-detects it and reapplies the offer.
                if ((Transactions.CurrentPaymentObject.Active)
                    && (Transactions.CurrentOperation == OperationTypes.BuyCard))
                {
                    ReturnCardClickConfirmed();
                    return;
                }
            }

            Shell.inactivity = 0;

            BuyCardOption.Enabled = false;
            RechargeCardOption.Enabled = false;
            ReturnCardOption.Enabled = false;

            this.WarningMessage("Procesando. Un momento...", MessageType.Warning);
            this.Refresh();

            switch (Transactions.CurrentOperation)
            {
                case OperationTypes.BuyCard:
                    this.BuyCard();
                    this.WarningMessage("Tarjeta creada. Retírela del lector", MessageType.Ok);
                    break;
                case OperationTypes.RechargeCard:
                    this.RechargeCard();
                    this.WarningMessage("Tarjeta recargada. Retírela del lector", MessageType.Ok);
                    break;
            }

            // Keeps this record for the reprint button.
            Transactions.OldPaymentObject = Transactions.CurrentPaymentObject;
            Transactions.LastOperation = Transactions.CurrentOperation;

            // Re-reading the card refreshes the screen with the new balance.
            DetectedCard();

            removeTheCard = new RemoveTheCard();
            removeTheCard.Show();
            removeTheCard.BringToFront();
        }

        /// <summary>
        /// Recharge button: clears the offer so one must be chosen from the card's pack. Because
        /// OfferId is then 0, CheckRequirements always returns false here with a prompt, and the
        /// recharge goes ahead once an offer is picked, through OfferSelectedPrepare.
        /// </summary>
        private void RechargeCardOption_Click(object sender, EventArgs e)
        {
            Shell.inactivity = 0;

            Transactions.CurrentOperation = OperationTypes.RechargeCard;
            this.defaultRechargeCard.Visible = true;

            Transactions.CurrentPaymentObject.OfferId = 0;
            // Passes the pack type; DisplayPack replaces it with the card's pack position when the
            // card is active.
            this.DisplayPack(CardReader.CurrentCard.PackTypeAt);


            if (!this.CheckRequirements())
                return;

            DisplayDefault();
            BuyCardClick();
        }
        private void ReturnCardOption_Click(object sender, EventArgs e)
        {
            Shell.inactivity = 0;

            Transactions.CurrentOperation = OperationTypes.ReturnCard;
            DisplayDefault();
            ReturnCardClick();
        }
        /// <summary>
        /// Asks for confirmation, clears the card and then resets to the Nothing step before
        /// showing the result, because ChangeStep clears the warning bar through HidePopUps. It
        /// then saves the record, re-reads the card and asks for removal.
        /// </summary>
        private void ReturnCardClick()
        {
            if (!this.ConfirmTransaction())
                return;

            if (Configuration.Custom.WifiOn == 1)
                this.WarningMessage("Conectando con el servicio de datos...", MessageType.Warning);

            Shell.inactivity = 0;
            this.ReturnCard();

            this.ChangeStep(Steps.Nothing);
            this.WarningMessage("Devolución realizada. Retire la tarjeta", MessageType.Ok);
            this.DisplayPack(0);

            Transactions.OldPaymentObject = Transactions.CurrentPaymentObject;
            Transactions.LastOperation = Transactions.CurrentOperation;

            DetectedCard();

            removeTheCard = new RemoveTheCard();
            removeTheCard.Show();
            removeTheCard.BringToFront();
        }
        /// <summary>
        /// Returns an active card ahead of a new purchase without asking to confirm the return.
        /// DetectedCard resets the offer, so the saved offer id is restored and
        /// OfferSelectedPrepare carries on with whatever operation DetectedCard left.
        /// </summary>
        private void ReturnCardClickConfirmed()
        {
            int offerId = Transactions.CurrentPaymentObject.OfferId;

            this.WarningMessage("Conectando con el servicio de datos...", MessageType.Warning);

            Shell.inactivity = 0;
            this.ReturnCard();

            this.ChangeStep(Steps.Nothing);

            DetectedCard();

            Transactions.CurrentPaymentObject.OfferId = offerId;
            this.OfferSelectedPrepare(offerId);
        }

        /// <summary>
        /// Reprints the last saved ticket by making its record current again.
        /// </summary>
        private void PrintTicketOption_Click(object sender, EventArgs e)
        {
            Shell.inactivity = 0;

            if(Transactions.OldPaymentObject == null)
            {
                this.WarningMessage("No hay ningún tícket para volver a imprimir", MessageType.Warning);
                return;
            }

            Transactions.CurrentPaymentObject = Transactions.OldPaymentObject;


            this.printer.PrintOldTicket();
        }
        /// <summary>
        /// Toggles the history grid; the offers panel is disabled while the grid is visible.
        /// </summary>
        private void VoidOption_Click(object sender, EventArgs e)
        {
            Shell.inactivity = 0;

            this.dataGridTickets.Visible = !this.dataGridTickets.Visible;
            this.panelAlfa.Enabled = !this.dataGridTickets.Visible;
        }
        /// <summary>
        /// A row click opens the ticket view for that row index; with no current row the selection
        /// is cleared to -1.
        /// </summary>
        private void dataGridTickets_Click(object sender, EventArgs e)
        {
            if (dataGridTickets.CurrentRowIndex < 0)
            {
                Tickets.SelectedTicket = -1;
                return;
            }

            this.dataGridTickets.Visible = false;
            Tickets.SelectedTicket = dataGridTickets.CurrentRowIndex;

            this.ticketDialog = new TransactionView();
            this.panelAlfa.Enabled = true;
            this.ticketDialog.Show();
        }
    #endregion

        /// <summary>
        /// Tapping the warning bar dismisses it.
        /// </summary>
        private void Warning_Click(object sender, EventArgs e)
        {
            WarningMessage("", MessageType.Nothing);
            Shell.inactivity = 0;

        }
        /// <summary>
        /// Any tap on the form clears the warning, resets inactivity and restarts a disconnected
        /// reader.
        /// </summary>
        private void Shell_Click(object sender, EventArgs e)
        {
            WarningMessage("", MessageType.Nothing);
            Shell.inactivity = 0;

            if (!CardReader.ConexionStatus)
                CardReader.Start();

            this.Refresh();
        }
        /// <summary>
        /// With the room panel open, Enter applies the room and may start a pending purchase,
        /// Escape clears the text, and printable ASCII 32 to 126 is appended, e.g. '5' (53), while
        /// backspace (8) is ignored. Otherwise Escape closes the history grid, and Enter with a
        /// card inserted chooses the action.
        /// </summary>
        private void Shell_KeyPress(object sender, KeyPressEventArgs e)
        {
            Shell.inactivity = 0;

            if (this.panelRoom.Visible) //si esta visible el numero de habitación
            {
                switch (e.KeyChar)
                {
                    case '\r': //enter
                        this.ChangeRoom();
                        this.panelRoom.Visible = false;

                        // Only a pending purchase continues; CheckRequirements shows its own
                        // prompt when it fails.
                        if ((this.CheckRequirements()) && (Transactions.CurrentOperation == OperationTypes.BuyCard))
                            this.BuyCardClick();

                        break;
                    case (char)27: //escape
                        this.NewRoomNumber.Text = string.Empty;
                        break;
                    default:
                        int k = Convert.ToInt32(e.KeyChar);

                        if ((k > 31) && (k < 127))
                            this.NewRoomNumber.Text += e.KeyChar.ToString();

                        break;
                }
            }
            else
            {
                if ((e.KeyChar == 27) &&    //Si se pulsa el scape y
                    (this.dataGridTickets.Visible))    //El panel de tickets está activo
                {
                    this.dataGridTickets.Visible = false;  //cerramos el panel de tickets
                    this.panelAlfa.Enabled = true;         //y reactivamos el panel de las ofertas
                }

                // On Enter, an active card with no operation shows a prompt, an active card with
                // an offer is recharged, an active card without an offer is returned, and an
                // inactive card is bought.
                if (InsertedCard)
                {
                    if (e.KeyChar == 13) //enter
                    {
                        if ((Transactions.CurrentOperation == OperationTypes.Nothing) &&
                            (PaymentObjects.CurrentPaymentObject.Active))
                        {
                            MessageBalanceInCard();
                            return;
                        }

                        if (Transactions.CurrentPaymentObject.Active)
                        {
                            if (Transactions.CurrentPaymentObject.OfferId > 0)
                            {

                                Shell.inactivity = 0;

                                Transactions.CurrentOperation = OperationTypes.RechargeCard;
                                this.defaultRechargeCard.Visible = true;

                                if (!this.CheckRequirements())
                                    return;

                                DisplayDefault();
                                BuyCardClick();
                            }
                            else
                            {
                                Shell.inactivity = 0;

                                Transactions.CurrentOperation = OperationTypes.ReturnCard;
                                DisplayDefault();
                                ReturnCardClick();

                            }
                        }
                        else
                        {
                            Shell.inactivity = 0;

                            Transactions.CurrentOperation = OperationTypes.BuyCard;

                            if (!this.CheckRequirements())
                                return;

                            DisplayDefault();
                            BuyCardClick();
                        }

                    }
                }
            }

        }
        #region WIFI
        /// <summary>
        /// Toggles power of the SDIO86861 network adapter, with the current power state deciding
        /// the direction. From D4 (off) it requests D0, chooses the bind IOCTL and sets
        /// WifiEnabled; otherwise it stores D4 as the saved state. Pinned buffers are freed after
        /// each DeviceIoControl call and handles are closed.
        /// </summary>
        private void SwitchWifi()
        {
            int DataSize = 0;
            uint OperationMode = 0;

            IntPtr hDrvDevice;
            char[] InterfaceName = ("SDIO86861").ToCharArray();
            IntPtr hDevice = new IntPtr(0);
            IntPtr dataBuffer = new IntPtr(0);

            #region Power
            IntPtr hPwrDevice;
            BTAPI.NDISPWR_SAVEPOWERSTATE PwrSaveState;
            BTAPI.CEDEVICE_POWER_STATE previousPowerState = BTAPI.CEDEVICE_POWER_STATE.PwrDeviceUnspecified;
            GCHandle PwrhDataBufferHandle;
            IntPtr PwrdataBufferIntPtr;

            IntPtr buffer;
            GCHandle bufferHandle;

            #endregion

            BTAPI.GetDevicePower("{98C5250D-C29A-4985-AE5F-AFE5367E5006}\\SDIO86861", BTAPI.POWER_NAME, ref previousPowerState);

            hPwrDevice = BTAPI.CreateFile(BTAPI.NDISPWR_DEVICE_NAME,
                                             0x0,
                                             0x0,
                                             IntPtr.Zero,
                                             BTAPI.OPEN_EXISTING,
                                             BTAPI.FILE_ATTRIBUTE_NORMAL,
                                             IntPtr.Zero);

            // -1 is INVALID_HANDLE_VALUE; the power-save step is skipped if the device cannot be
            // opened.
            if (hPwrDevice != new IntPtr(-1))
            {
                PwrSaveState.pwcAdapterName = Marshal.StringToBSTR("SDIO86861");

                if (previousPowerState != BTAPI.CEDEVICE_POWER_STATE.D4)
                    PwrSaveState.CePowerState = BTAPI.CEDEVICE_POWER_STATE.D4;
                else
                    PwrSaveState.CePowerState = BTAPI.CEDEVICE_POWER_STATE.PwrDeviceUnspecified;

                PwrhDataBufferHandle = GCHandle.Alloc(PwrSaveState, GCHandleType.Pinned);
                PwrdataBufferIntPtr = PwrhDataBufferHandle.AddrOfPinnedObject();

                BTAPI.DeviceIoControl(hPwrDevice,
                                         BTAPI.IOCTL_NPW_SAVE_POWER_STATE,
                                         PwrdataBufferIntPtr,
                                         8,
                                         IntPtr.Zero,
                                         0,
                                         IntPtr.Zero,
                                         IntPtr.Zero);

                PwrhDataBufferHandle.Free();

                BTAPI.CloseHandle(hPwrDevice);
            }


            // OperationMode stays 0 unless the adapter was in D4.
            if (previousPowerState == BTAPI.CEDEVICE_POWER_STATE.D4)
            {
                BTAPI.SetDevicePower("{98C5250D-C29A-4985-AE5F-AFE5367E5006}\\SDIO86861", BTAPI.POWER_NAME, BTAPI.CEDEVICE_POWER_STATE.D0);
                OperationMode = BTAPI.IOCTL_NDIS_BIND_ADAPTER;
                this.WifiEnabled = true;
            }

            hDrvDevice = BTAPI.CreateFile("NDS0:",
                                        BTAPI.GENERIC_READ | BTAPI.GENERIC_WRITE,
                                        0x0,
                                        IntPtr.Zero,
                                        BTAPI.OPEN_EXISTING,
                                        BTAPI.FILE_ATTRIBUTE_NORMAL,
                                        IntPtr.Zero);
            hDevice = hDrvDevice;
            if (hDevice == new IntPtr(-1))
                return;

            // Pinned so the native call sees a fixed address; both handles are freed right after
            // the call.
            bufferHandle = GCHandle.Alloc(InterfaceName, GCHandleType.Pinned);
            buffer = bufferHandle.AddrOfPinnedObject();

            GCHandle dataBufferHandle = GCHandle.Alloc(DataSize, GCHandleType.Pinned);
            dataBuffer = dataBufferHandle.AddrOfPinnedObject();

            // The input size counts the name plus one more UTF-16 character: (9 + 1) * 2 = 20
            // bytes.
            BTAPI.DeviceIoControl(hDevice,
                                    OperationMode,
                                    buffer,
                                    (uint)((InterfaceName.Length + 1) * 2),
                                    IntPtr.Zero,
                                    0,
                                    dataBuffer,
                                    new IntPtr(0));
            bufferHandle.Free();
            dataBufferHandle.Free();

            BTAPI.CloseHandle(hDevice);
        }
        #endregion

    #region "Dialogs"
        /// <summary>
        /// Shows the confirm dialog modally; the answer is read from
        /// Transactions.TransacionConfirmed, not from the dialog's result.
        /// </summary>
        public bool ConfirmTransaction()
        {
            Shell.inactivity = 0;
            this.confirmDialog = new Confirm();
            this.confirmDialog.ShowDialog();
            this.confirmDialog.Close();


            return Transactions.TransacionConfirmed;
        }
    #endregion

        /// <summary>
        /// Opens the help form without blocking.
        /// </summary>
        private void help_Click(object sender, EventArgs e)
        {
            Shell.inactivity = 0;
            HelpRalvono help = new HelpRalvono();
            help.Show();
        }
        /// <summary>
        /// Hides the connection indicator while the settings form opens; Show returns at once, so
        /// the indicator reappears immediately afterwards.
        /// </summary>
        private void SettingOptions_Click(object sender, EventArgs e)
        {
            this.WarningMessage("Un momento. Accediendo a Configuración de Redes Wifi", MessageType.Ok);
            Shell.inactivity = 0;

            this.WifiOnOff.Visible = false;
            this.Refresh();

            Settings settings = new Settings();
            settings.Show();

            this.WifiOnOff.Visible = true;

        }
    }
}
