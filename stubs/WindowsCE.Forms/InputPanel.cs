// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard of Windows CE.
// A desktop has a real keyboard, so the panel only keeps whether it is shown.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// This is only stored here; on Windows CE, setting it shows or hides the soft keyboard.
        /// </summary>
        public bool Enabled { get; set; }
    }
}
