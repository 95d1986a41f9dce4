/*
 * Lets a support user pick an installed edition of the quotes application and zip two of its
 * folders into <chosen folder>\<description text>: the edition's settings folder under the roaming
 * application data, and its cache subfolder under the common documents folder. It also saves PNG
 * screenshots of every monitor and deletes selected cached data. The chosen edition name is the
 * shared state: it is restored from a per-user registry value, written back on every selection,
 * and every path is built from it. Copying and deleting run on BackgroundWorker instances; each
 * click handler disables both action buttons first and the matching completion handler re-enables
 * them.
 */
namespace CopyNotowaniaSettings
{
    using Ionic.Zip;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Główny formularz.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Ścieżka klucza podstawowego.
        /// </summary>
        private readonly string mainSubKeyName = @"Software\Tornera\N4 Admin Tool";

        /// <summary>
        /// Nazwa wartości ostatniej wybranej wersji notowań w rejestrze.
        /// </summary>
        private readonly string lastVersionValue = "LastVersion";

        /// <summary>
        /// Nazwa podkatalogu z plikami pamięci podręcznej danych historycznych.
        /// </summary>
        private readonly string torneraOnline = "Tornera OnLine";

        /// <summary>
        /// Rozszerzenie pliku zip.
        /// </summary>
        private readonly string zipExtension = ".zip";

        /// <summary>
        /// Lista wersji notowań.
        /// </summary>
        private readonly string[] notowaniaVersions = new string[] 
        { 
            "cyletraTornera4",
            "cyletraTornera4E",
            "dbNotowania 4 MAX",
            "BRAVOLIO Tornera 4",
            "mTornera 4",
            "Notowania 4",
            "Notowania 4 MAX",
            "Notowania 4 MAX ING",
            "Notow@niaPlus",
            "Notow@niaPlusE",
            "Tornera lanvoLia 4",
        };

        /// <summary>
        /// Wersja notowań.
        /// </summary>
        private string m_currentVersion;

        /// <summary>
        /// Numer sprawy.
        /// </summary>
        private string m_caseNumber;

        /// <summary>
        /// Klucz rejestru ustawień.
        /// </summary>
        private RegistryKey m_copyNotowaniaSettingsKey;

        /// <summary>
        /// Inicjalizacja formularza.
        /// </summary>
        public MainForm()
        {
            // InitializeComponent must run first, because InitNotowaniaVersion fills and selects
            // items in the combo box it creates.
            InitializeComponent();

            // The registry key must be ready before the list is filled: setting SelectedIndex
            // raises SelectedIndexChanged, which writes the selection back through this key.
            InitializeRegistry();
            InitNotowaniaVersion();
        }

        /// <summary>
        /// Inicjalizacja wpisu w rejestrze.
        /// </summary>
        private void InitializeRegistry()
        {
            // Opened writable because the selection handler later writes the last chosen edition
            // into it.
            m_copyNotowaniaSettingsKey = Registry.CurrentUser.OpenSubKey(this.mainSubKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (m_copyNotowaniaSettingsKey == null)
            {
                // CreateSubKey also opens the key writable, so both branches leave a key that
                // SetValue can use.
                m_copyNotowaniaSettingsKey = Registry.CurrentUser.CreateSubKey(this.mainSubKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
        }

        /// <summary>
        /// Inicjalizacja listy wersji notowań.
        /// </summary>
        private void InitNotowaniaVersion()
        {
            // With no key, or no saved value, control falls through to the plain fill below and
            // the first edition is selected.
            if (m_copyNotowaniaSettingsKey != null)
            {
                // The "as string" cast yields null if the value is missing or is not a string,
                // which sends control to the plain fill as well.
                m_currentVersion = m_copyNotowaniaSettingsKey.GetValue(lastVersionValue) as string;
                if (m_currentVersion != null)
                {
                    // Items are added one at a time so that index i already exists when it is
                    // selected on a match.
                    for (int i = 0; i < notowaniaVersions.Length; i++)
                    {
                        m_notowaniaVersion.Items.Add(notowaniaVersions[i]);
                        // Match is exact and ordinal via CompareTo; for example a saved "notowania
                        // 4" does not match "Notowania 4" and falls back to index 0.
                        if (notowaniaVersions[i].CompareTo(m_currentVersion) == 0)
                        {
                            m_notowaniaVersion.SelectedIndex = i;
                        }
                    }

                    // A saved name that is no longer in the list selects the first edition, and
                    // the selection handler then overwrites the stored value with it.
                    if (m_notowaniaVersion.SelectedIndex < 0)
                    {
                        m_notowaniaVersion.SelectedIndex = 0;
                    }

                    return;
                }
            }

            // Setting index 0 here also raises SelectedIndexChanged, so the first edition is saved
            // to the registry on first run.
            m_notowaniaVersion.Items.AddRange(notowaniaVersions);
            m_notowaniaVersion.SelectedIndex = 0;
        }

        /// <summary>
        /// Obsługa zmiany wersji notowań.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void m_notowaniaVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_copyNotowaniaSettingsKey != null)
            {
                // m_currentVersion is updated only while the registry key exists; without it the
                // field keeps its previous value.
                m_currentVersion = m_notowaniaVersion.SelectedItem as string;
                // Empty names are not stored, so the registry value is never set to an empty
                // string from here.
                if (m_currentVersion != null && m_currentVersion.CompareTo(string.Empty) != 0)
                {
                    m_copyNotowaniaSettingsKey.SetValue(lastVersionValue, m_currentVersion, RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// Obsługa zdarzenia kliknięcia przycisku kopiowania plików ustawień.
        /// </summary>
        /// <param name="sender">Nadawca zdarzenia.</param>
        /// <param name="e">Argumenmty zdarzenia.</param>
        private void m_prepareSettingsFiles_Click(object sender, EventArgs e)
        {
            // The IsBusy check keeps RunWorkerAsync from being called on a worker that is still
            // running, which would throw InvalidOperationException.
            if (m_copySettingsFilesWorker != null && !m_copySettingsFilesWorker.IsBusy)
            {
                m_prepareSettingsFiles.Text = "Trwa kopiowanie";
                m_prepareSettingsFiles.Enabled = false;
                m_deleteFilesAndFolders.Enabled = false;
                // Returns at once; ZipFiles runs on a pool thread and
                // m_copySettingsFilesWorker_RunWorkerCompleted restores the buttons afterwards.
                m_copySettingsFilesWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Utworzenie plików zip w podanym katalogu.
        /// </summary>
        /// <param name="a_zipPath">Ścieżka kopiowania.</param>
        /// <param name="a_outputFilesList">Lista plików wynikowych.</param>
        private void ZipFiles(string a_zipPath, List<string> a_outputFilesList)
        {
            // Nothing is created when no edition is chosen or the description equals the empty
            // string.
            if (m_currentVersion != null && string.Empty != m_caseNumber)
            {
                // Example: edition "Notowania 4" gives <roaming application data>\Notowania 4 as
                // the folder to zip.
                string settingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), m_currentVersion);
                // The cache lives under the common documents folder, for example <common
                // documents>\Notowania 4\<torneraOnline subfolder>.
                string cacheDirectory = Path.Combine(Path.Combine(GetCommonDocumentsFolder(), m_currentVersion), this.torneraOnline);

                // CreateDirectory also creates missing parent folders, so a new case folder under
                // the chosen folder is made in one call.
                if (!Directory.Exists(a_zipPath))
                {
                    Directory.CreateDirectory(a_zipPath);
                }

                try
                {
                    // Each archive is made only if its source folder exists; a missing settings
                    // folder does not stop the cache archive.
                    if (Directory.Exists(settingsDirectory))
                    {
                        using (ZipFile zip = new Ionic.Zip.ZipFile())
                        {
                            // Example: chosen folder D:\Cases and description 123 give
                            // D:\Cases\123\Notowania 4.zip.
                            string zipSettingsDirectory = Path.Combine(a_zipPath, m_currentVersion + zipExtension);

                            zip.AddDirectory(settingsDirectory);
                            zip.Save(zipSettingsDirectory);

                            // Callers pass null when they do not need the produced file names, as
                            // the copy worker does.
                            if(a_outputFilesList != null)
                            {
                                a_outputFilesList.Add(zipSettingsDirectory);
                            }
                        }
                    }

                    // Runs after the settings archive; an exception in the first archive skips
                    // this one, because both share one try block.
                    if (Directory.Exists(cacheDirectory))
                    {
                        using (ZipFile zip = new Ionic.Zip.ZipFile())
                        {
                            // The cache archive is named after the subfolder, so the two archives
                            // in one case folder never share a name.
                            string zipCacheDirectory = Path.Combine(a_zipPath, this.torneraOnline + zipExtension);

                            zip.AddDirectory(cacheDirectory);
                            zip.Save(zipCacheDirectory);

                            if (a_outputFilesList != null)
                            {
                                a_outputFilesList.Add(zipCacheDirectory);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// Obsługa zdarzenia zakończenia kopiowania plików ustawień.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void m_copySettingsFilesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Both buttons are re-enabled here on completion, and the copy button gets back its
            // idle label.
            m_prepareSettingsFiles.Enabled = true;
            m_deleteFilesAndFolders.Enabled = true;
            m_prepareSettingsFiles.Text = "Kopiuj pliki ustawień";
            // A failure outside ZipFiles' own try block, such as a case folder that cannot be
            // created, is shown here.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
        }

        /// <summary>
        /// Obsługa zdarzenia wprowadzenia numeru sprawy.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void m_caseNumber_TextChanged(object sender, EventArgs e)
        {
            // EnableCopyButton reads the text box directly, so calling it before the field is
            // updated gives the same result.
            this.EnableCopyButton();
            m_caseNumber = m_caseNumberCtrl.Text;
        }

        /// <summary>
        /// Obsługa robienia kopii plików w osobnym wątku.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void m_copySettingsFilesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Example: chosen folder D:\Cases and description 123 give D:\Cases\123; after a
            // cancelled folder dialog the text is empty and the path is just 123, relative to the
            // working directory.
            string zipPath = Path.Combine(m_chosenFolderCtrl.Text, m_caseNumber);

            this.ZipFiles(zipPath, null);
        }

        /// <summary>
        /// Włączenie przycisku kopiowania danych tylko wtedy, kiedy wprowadzony jest numer sprawy.
        /// </summary>
        private void EnableCopyButton()
        {
            // An empty description disables copying, which together with the ZipFiles check keeps
            // archives out of the chosen folder root.
            if (m_caseNumberCtrl.Text == string.Empty)
            {
                m_prepareSettingsFiles.Enabled = false;
                return;
            }

            m_prepareSettingsFiles.Enabled = true;
        }

        /// <summary>
        /// Obsługa zdarzenia przełączenia statusu checkboksa <see cref="m_fileTorneraProviderCtrl"/>
        /// </summary>
        /// <param name="sender">Nadawca</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void m_fileTorneraProviderCtrl_CheckedChanged(object sender, EventArgs e)
        {
            EnableDeleteButton();
        }

        /// <summary>
        /// Obsługa zdarzenia przełączenia statusu checkboksa <see cref="m_assetsTorneraProviderCtrl"/>
        /// </summary>
        /// <param name="sender">Nadawca</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void m_assetsTorneraProviderCtrl_CheckedChanged(object sender, EventArgs e)
        {
            EnableDeleteButton();
        }

        /// <summary>
        /// Obsługa zdarzenia przełączenia statusu checkboksa <see cref="m_savedSession"/>
        /// </summary>
        /// <param name="sender">Nadawca</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void m_savedSession_CheckedChanged(object sender, EventArgs e)
        {
            EnableDeleteButton();
        }

        /// <summary>
        /// Włozenie/wyłączenie przycisku kasowania plików.
        /// </summary>
        private void EnableDeleteButton()
        {
            // Deleting is allowed while at least one of the three checkboxes is ticked.
            if (m_fileTorneraProviderCtrl.Checked || m_assetsTorneraProviderCtrl.Checked || m_savedSession.Checked)
            {
                m_deleteFilesAndFolders.Enabled = true;
                return;
            }

            m_deleteFilesAndFolders.Enabled = false;
        }

        /// <summary>
        /// Obsługa zdarzenia kliknięcia przycisku usuwania plików.
        /// </summary>
        /// <param name="sender">Nadawca</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void m_deleteFilesAndFolders_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled until m_deleteFilesWorker_RunWorkerCompleted, so a copy
            // cannot start while files are being deleted.
            m_prepareSettingsFiles.Enabled = false;
            m_deleteFilesAndFolders.Enabled = false;
            m_deleteFilesAndFolders.Text = "Trwa kasowanie wybranych plików";
            m_deleteFilesWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Native shell call used to resolve a special folder by CSIDL; the path is written into
        /// the StringBuilder passed last.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

        /// <summary>
        /// Zwraca ścieżkę do wspólnego folderu dokumentów.
        /// </summary>
        /// <returns>Ścieżka do wspólnego folderu dokumentów: %AllUsersProfile%\Documents\</returns>
        public string GetCommonDocumentsFolder()
        {
            // Named CSIDL constant for the all-users documents folder.
            int CSIDL_COMMON_DOCUMENTS = 0x002e;

            // Capacity 260 matches the Windows MAX_PATH buffer size the native function writes
            // into.
            StringBuilder sbPath = new StringBuilder(260);

            SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DOCUMENTS, IntPtr.Zero, 0, sbPath);

            return sbPath.ToString();
        }

        /// <summary>
        /// Obsługa usuwania plików w osobnym wątku.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void m_deleteFilesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The three deletions are independent and run in this order; each only acts if its
            // checkbox is ticked and its target exists.
            if (m_fileTorneraProviderCtrl.Checked)
            {
                // Same cache folder that ZipFiles archives, so after this step the cache archive
                // is no longer produced.
                string path = Path.Combine(Path.Combine(GetCommonDocumentsFolder(), m_currentVersion), this.torneraOnline);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }

            if (m_assetsTorneraProviderCtrl.Checked)
            {
                string path = "Assets.dat";

                // Example: <roaming application data>\Notowania 4\<torneraOnline
                // subfolder>\Assets.dat; only this one file is removed.
                path = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), m_currentVersion), this.torneraOnline), path);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }

            if (m_savedSession.Checked)
            {
                // The session folder is the edition name nested twice, for example <roaming
                // application data>\Notowania 4\Notowania 4.
                string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), m_currentVersion), m_currentVersion);
                if (Directory.Exists(path))
                {
                    // Only top-level files are listed; subfolders other than LastSession are kept.
                    string[] fileNames = Directory.GetFiles(path);
                    foreach (string fileName in fileNames)
                    {
                        FileInfo fi = new FileInfo(fileName);
                        // base_globals.xml is kept whatever its letter case; every other top-level
                        // file is deleted.
                        if (!string.Equals(fi.Name, "base_globals.xml", StringComparison.CurrentCultureIgnoreCase))
                        {
                            File.Delete(fileName);
                        }
                    }

                    // After the files, the LastSession subfolder is removed with everything inside
                    // it.
                    path = Path.Combine(path, "LastSession");
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                }
            }
        }

        /// <summary>
        /// Obsługa zakończenia usuwania plików.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void m_deleteFilesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Both buttons are re-enabled here on completion, and the delete button gets back its
            // label.
            m_prepareSettingsFiles.Enabled = true;
            m_deleteFilesAndFolders.Enabled = true;
            m_deleteFilesAndFolders.Text = "Usuń";
            // A deletion that throws stops the ones after it; the user is told why.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
        }

        /// <summary>
        /// Szuka program TotalCommandera w rejestrze i uruchamia go.
        /// </summary>
        /// <param name="displayName">Nazwa aplikacji w rejestrze.</param>
        /// <param name="x86Platform">Flaga wyboru 32-bitowej/64-bitowej architektury.</param>
        /// <param name="a_networkFolder">
        /// Parametr podawany do programu total commander, powinien zawierać ścieżkę do wskazanej lokalizacji,
        /// dzięki temu w programie Total Commander otworzy się katalog docelowy z plikami.
        /// </param>
        public static bool OpenTotalCommander(string displayName, bool x86Platform, string a_networkFolder)
        {
            try
            {
                string parentKeyPath = string.Empty;

                // The flag picks both the uninstall registry path and, below, which executable
                // name is looked for.
                if (x86Platform)
                {
                    parentKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                }
                else
                {
                    parentKeyPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                }

                // If the key does not exist rk is null, the resulting exception is caught below
                // and the method returns false.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(parentKeyPath))
                {
                    String[] subKeys = rk.GetSubKeyNames();

                    // Every installed-program entry is checked in turn; the first one whose
                    // display name matches ends the search.
                    foreach (String name in subKeys)
                    {
                        using (RegistryKey key = rk.OpenSubKey(name))
                        {
                            if (key.GetValue("DisplayName") != null)
                            {
                                System.Diagnostics.Trace.WriteLine(key.GetValue("DisplayName").ToString());
                                // Comparison is case-insensitive by upper-casing both sides, so
                                // "abc" matches "ABC".
                                if (key.GetValue("DisplayName").ToString().ToUpper().Equals(displayName.ToUpper()))
                                {
                                    // Get the path to uninstall program from uninstall info key
                                    string uninstallProgram = key.GetValue("UninstallString") as string;
                                    // The uninstall command is treated as a file path, and only
                                    // its directory is used to locate the executable.
                                    if (uninstallProgram != null)
                                    {
                                        // Get the program path from uninstall program
                                        FileInfo fi = new FileInfo(uninstallProgram);
                                        string totalCommanderPath = string.Empty;
                                        if (x86Platform)
                                        {
                                            // The executable is expected in the same folder as the
                                            // uninstall program.
                                            totalCommanderPath = Path.Combine(fi.DirectoryName, "TOTALCMD.EXE");
                                        }
                                        else
                                        {
                                            totalCommanderPath = Path.Combine(fi.DirectoryName, "TOTALCMD64.EXE");
                                        }

                                        // Open total commander with param
                                        if (File.Exists(totalCommanderPath))
                                        {
                                            // Double quotes are removed so the folder cannot close
                                            // the quoted argument early; null becomes an empty
                                            // folder.
                                            string safeFolder = (a_networkFolder ?? string.Empty).Replace("\"", string.Empty);
                                            // The folder is passed wrapped in quotes after the /R=
                                            // switch, so paths with spaces stay one argument.
                                            System.Diagnostics.Process.Start(totalCommanderPath, string.Format(@" /O /T /R=""{0}""", safeFolder));
                                        }
                                    }

                                    // True is returned once a matching entry is found, whether or
                                    // not an executable was started.
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is only traced and the method falls through to return false.
                System.Diagnostics.Trace.WriteLine(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Zrobienie zrzutu ekranu.
        /// </summary>
        private void m_createPrintScreenCtrl_Click(object a_sender, EventArgs a_eventArgs)
        {
            // The form is hidden so it does not appear in the captured images.
            this.Hide();

            // The pause runs on the UI thread and gives the hidden window time to leave the screen
            // before copying.
            Thread.Sleep(500);

            bool confirmMsg = false;
            try
            {
                // Screenshots go to a subfolder of the edition's settings folder, so a later copy
                // puts them into the settings archive.
                string settingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), m_currentVersion);
                settingsDirectory = Path.Combine(settingsDirectory, "Zrzuty");

                if (!Directory.Exists(settingsDirectory))
                {
                    Directory.CreateDirectory(settingsDirectory);
                }

                // Each monitor is captured into its own file; the primary-screen branch is used
                // only when no screen list is available.
                if (Screen.AllScreens != null && Screen.AllScreens.Length > 0)
                {
                    int count = Screen.AllScreens.Length;
                    for (int i = 0; i < count; i++)
                    {
                        Screen s = Screen.AllScreens[i];

                        // The bitmap matches the monitor size, so one bitmap covers exactly one
                        // screen.
                        using (Bitmap bitmap = new Bitmap(s.Bounds.Width, s.Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            // Source coordinates are the monitor's desktop position, which can be
                            // negative for monitors left of or above the primary one; they are
                            // copied to the bitmap's origin.
                            g.CopyFromScreen(s.Bounds.X, s.Bounds.Y, 0, 0, s.Bounds.Size, CopyPixelOperation.SourceCopy);
                            // Backslashes are removed so the device name can be part of a file
                            // name, for example \\.\DISPLAY1 becomes .DISPLAY1.
                            string deviceName = s.DeviceName.Replace("\\", "");
                            // The timestamp comes first and the device name keeps files from
                            // different monitors taken in the same second apart.
                            string requestFile = string.Format("{0}{1}{2}", DateTime.Now.ToString("yyyy MMM dd HH mm ss"), deviceName, ".png");
                            string path = Path.Combine(settingsDirectory, requestFile);

                            // confirmMsg is set after each successful save, so one saved monitor
                            // is enough for the message.
                            using (Stream fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
                            {
                                bitmap.Save(fileStream, System.Drawing.Imaging.ImageFormat.Png);
                                confirmMsg = true;
                            }
                        }
                    }
                }
                else if (Screen.PrimaryScreen != null)
                {
                    this.Hide();

                    // Same steps as the per-monitor loop, applied to the primary screen only.
                    using (Bitmap bitmap = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.CopyFromScreen(Screen.PrimaryScreen.Bounds.X, Screen.PrimaryScreen.Bounds.Y, 0, 0, Screen.PrimaryScreen.Bounds.Size, CopyPixelOperation.SourceCopy);
                        string deviceName = Screen.PrimaryScreen.DeviceName.Replace("\\", "");
                        string requestFile = string.Format("{0}{1}{2}", DateTime.Now.ToString("yyyy MMM dd HH mm ss"), deviceName, ".png");
                        string path = Path.Combine(settingsDirectory, requestFile);

                        using (Stream fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            bitmap.Save(fileStream, System.Drawing.Imaging.ImageFormat.Png);

                            confirmMsg = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure clears confirmMsg, so no success message is shown even if some
                // screens were saved.
                System.Diagnostics.Trace.WriteLine(exc.Message);
                confirmMsg = false;
            }

            // The form is shown again on both success and failure before any message box appears.
            this.Show();
            if (confirmMsg == true)
            {
                MessageBox.Show("Wykonano zrzut ekranu do katalogu ustawień.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Choose destination directory for zip file with Tornera settings :)
        /// </summary>
        private void m_chooseFolderButton_Click(object sender, EventArgs e)
        {
            // The dialog is modal; its root is set to the computer node in the designer.
            DialogResult result = m_chooseFolderDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                m_chosenFolderCtrl.Text = m_chooseFolderDialog.SelectedPath;
            }
            else
            {
                // A cancelled dialog clears the folder, so the copy worker then builds a path
                // relative to the working directory.
                m_chosenFolderCtrl.Text = string.Empty;
            }
        }
    }
}
