using System;
using System.Windows.Forms;

namespace CampaignGenerator
{
    public static class Program
    {
        /// <summary>
        /// This method is the entry point for the program and establishes the code to run when program is started
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both settings must be applied before the first window is created.
            // SetCompatibleTextRenderingDefault throws once any window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the main form closes.
            Application.Run(new frmMain());
        }
    }
}
