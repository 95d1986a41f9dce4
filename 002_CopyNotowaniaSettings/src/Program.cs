namespace CopyNotowaniaSettings
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Punkt startowy programu.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Uruchomienie głównego formularza.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
