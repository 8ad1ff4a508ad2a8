/*
 * Holds per-device settings: printer and wifi flags that start at 1 (the wifi flag is tested as
 * WifiOn == 1 elsewhere), a master password and a list of email addresses.
 */
using System.Collections;

namespace DalviTix.Model
{
    public class CustomModel
    {
        public CustomModel()
        {
            PrinterOn = 1;
            WifiOn = 1;
            MasterPassword = "1234567890";
        }
        public ArrayList Emails = new ArrayList();
        public int PrinterOn { get; set; }
        public int WifiOn { get; set; }
        public string MasterPassword { get; set; }
        /// <summary>
        /// Re-inserting an existing address moves it to the end instead of adding a duplicate. The
        /// method always returns true.
        /// </summary>
        public bool InsertEmail(string mail)
        {
            if (Emails.Contains(mail))
            {
                Emails.Remove(mail);
                Emails.Add(mail);
            }
            else
            {
                Emails.Add(mail);
            }
            return true;
        }
    }
}
