/*
 * Shows a paged help manual read from an XML file in the executable's folder; helpRooms.xml is
 * used when Configuration.WithRooms is 1, and help.xml otherwise. On load it reads the rows and
 * displays page 0, each row filling the section, title and detail labels. Back and forward clicks
 * move one page within the range and reset Shell.inactivity, and Escape closes the form.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Data;
using System.Windows.Forms;
using DalviTix.Model;
using System.Drawing;
using System.Reflection;

namespace DalviTix.View
{
    public class HelpRalvono : Form
    {
        public int CurrentPage;
        public int NumPages;
        /// <summary>
        /// This field is static, so the manual is shared by every instance and is replaced only by
        /// a successful read.
        /// </summary>
        public static DataSet DataManual = new DataSet();
        private Label exitLabel;
        private Label helpDetail;
        private Label helpSection;
        private static bool fileExist = false;
        private IContainer components;
        private Label helpTitle;
        private Panel ForwardHelp;
        private Label forwardText;
        private Panel BackHelp;
        private Label backText;
        private Label warning;

        public HelpRalvono()
        {
            this.InitializeComponent();
        }

        private void Help_Load(object sender, EventArgs e)
        {
            this.GetData();
            this.CurrentPage = 0;
            this.createPage();
        }

        private void BackHelp_Click(object sender, EventArgs e)
        {
            Shell.inactivity = 0;
            if (this.CurrentPage <= 0)
                return;
            --this.CurrentPage;
            this.createPage();
        }

        private void ForwardHelp_Click(object sender, EventArgs e)
        {
            Shell.inactivity = 0;
            // The page index is capped at NumPages - 1; with 5 rows, forward stops at page 4. When
            // no file was read, NumPages is 0 and forward never moves.
            if (this.CurrentPage >= this.NumPages - 1)
                return;
            ++this.CurrentPage;
            this.createPage();
        }

        private void createPage()
        {
            // Columns 0, 1 and 2 of each row fill the section, title and detail labels, in that
            // order.
            this.helpSection.Text = DataManual.Tables[0].Rows[this.CurrentPage][0].ToString();
            this.helpTitle.Text = DataManual.Tables[0].Rows[this.CurrentPage][1].ToString();
            this.helpDetail.Text = DataManual.Tables[0].Rows[this.CurrentPage][2].ToString();
        }

        private bool GetData()
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fileWithRooms = Path.Combine(path, "helpRooms.xml");
            string fileWithoutRooms = Path.Combine(path, "help.xml");
            string fileHelp = Configuration.WithRooms == 1 ? fileWithRooms : fileWithoutRooms;
			      fileExist = File.Exists(fileHelp);
            // If the file is missing or unreadable, NumPages stays 0 and DataManual keeps earlier
            // content. createPage then throws if no table was ever loaded.
            if (fileExist)
            {
                try
                {
                    DataManual = new DataSet();
                    DataManual.ReadXml(fileHelp);
                    this.NumPages = DataManual.Tables[0].Rows.Count;
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    return false;
                }
            }
            return false;
        }

        private void DispalyHelpPage()
        {
            this.helpTitle.Text = "Página " + this.CurrentPage.ToString();
        }

        private void Help_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape, and it is the only key that closes the form.
            if (e.KeyChar != (char)27)
                return;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.helpTitle = new Label();
            this.ForwardHelp = new Panel();
            this.forwardText = new Label();
            this.BackHelp = new Panel();
            this.backText = new Label();
            this.warning = new Label();
            this.helpSection = new Label();
            this.helpDetail = new Label();
            this.exitLabel = new Label();
            this.ForwardHelp.SuspendLayout();
            this.BackHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // helpTitle
            // 
            this.helpTitle.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.helpTitle.ForeColor = Color.Black;
            this.helpTitle.Location = new Point(8, 32);
            this.helpTitle.Name = "helpTitle";
            this.helpTitle.Size = new Size(220, 34);
            this.helpTitle.Text = "Título";
            // 
            // ForwardHelp
            // 
            this.ForwardHelp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ForwardHelp.BackColor = Color.FromArgb(87, 214, 41);
            this.ForwardHelp.Controls.Add(this.forwardText);
            this.ForwardHelp.Location = new Point(135, 280);
            this.ForwardHelp.Name = "ForwardHelp";
            this.ForwardHelp.Size = new Size(93, 38);
            this.ForwardHelp.Click += new EventHandler(this.ForwardHelp_Click);
            // 
            // forwardText
            // 
            this.forwardText.BackColor = Color.FromArgb(87, 214, 41);
            this.forwardText.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.forwardText.ForeColor = Color.Black;
            this.forwardText.Location = new Point(5, 5);
            this.forwardText.Name = "forwardText";
            this.forwardText.Size = new Size(66, 15);
            this.forwardText.Text = "Adelante";
            this.forwardText.Click += new EventHandler(this.ForwardHelp_Click);
            // 
            // BackHelp
            // 
            this.BackHelp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.BackHelp.BackColor = Color.FromArgb(231, 76, 60);
            this.BackHelp.Controls.Add(this.backText);
            this.BackHelp.Location = new Point(13, 279);
            this.BackHelp.Name = "BackHelp";
            this.BackHelp.Size = new Size(95, 38);
            this.BackHelp.Click += new EventHandler(this.BackHelp_Click);
            // 
            // backText
            // 
            this.backText.BackColor = Color.FromArgb(231, 76, 60);
            this.backText.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.backText.ForeColor = Color.Black;
            this.backText.Location = new Point(5, 5);
            this.backText.Name = "backText";
            this.backText.Size = new Size(66, 15);
            this.backText.Text = "Atrás";
            this.backText.Click += new EventHandler(this.BackHelp_Click);
            // 
            // warning
            // 
            this.warning.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.warning.ForeColor = Color.Black;
            this.warning.Location = new Point(10, 95);
            this.warning.Name = "warning";
            this.warning.Size = new Size(220, 40);
            // 
            // helpSection
            // 
            this.helpSection.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.helpSection.ForeColor = Color.Black;
            this.helpSection.Location = new Point(10, 7);
            this.helpSection.Name = "helpSection";
            this.helpSection.Size = new Size(220, 16);
            this.helpSection.Text = "Sección";
            // 
            // helpDetail
            // 
            this.helpDetail.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.helpDetail.Location = new Point(13, 66);
            this.helpDetail.Name = "helpDetail";
            this.helpDetail.Size = new Size(217, 191);
            this.helpDetail.Text = "helpDetail";
            // 
            // exitLabel
            // 
            this.exitLabel.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.exitLabel.Location = new Point(10, 258);
            this.exitLabel.Name = "exitLabel";
            this.exitLabel.Size = new Size(220, 20);
            this.exitLabel.Text = "Para salir pulse la tecla CANCEL";
            // 
            // HelpRalvono
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.WhiteSmoke;
            this.ClientSize = new Size(245, 324);
            this.ControlBox = false;
            this.Controls.Add(this.exitLabel);
            this.Controls.Add(this.helpDetail);
            this.Controls.Add(this.helpSection);
            this.Controls.Add(this.ForwardHelp);
            this.Controls.Add(this.BackHelp);
            this.Controls.Add(this.warning);
            this.Controls.Add(this.helpTitle);
            this.ForeColor = Color.Black;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Location = new Point(-1, -1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpRalvono";
            this.Text = "Options";
            this.TopMost = true;
            this.Load += new EventHandler(this.Help_Load);
            this.KeyPress += new KeyPressEventHandler(this.Help_KeyPress);
            this.ForwardHelp.ResumeLayout(false);
            this.BackHelp.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
