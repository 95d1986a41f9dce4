/*
 * Drives MainForm inside the test process. Each test gets its own random folder under a shared
 * temp root, and environment variables point the config folder, the public documents folder, HOME
 * and the registry there. Controls are looked up by name and clicked with PerformClick. Modal
 * dialogs are answered by a timer that picks the first other visible form. Background work is
 * awaited by pumping messages until a button caption returns to its idle text.
 */
namespace CopyNotowaniaSettings.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Ionic.Zip;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// Zadania formularza MainForm, z danymi aplikacji, dokumentami wspólnymi i rejestrem w katalogach tymczasowych.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Current-user key where the form keeps the last chosen edition in the LastVersion value.
        /// </summary>
        private const string KeyName = @"Software\Tornera\N4 Admin Tool";

        /// <summary>
        /// Created once. CreateRoot also sets HOME and the registry path before any form or
        /// registry access.
        /// </summary>
        private static readonly string s_root = CreateRoot();

        private readonly string m_dir = Path.Combine(s_root, Path.GetRandomFileName());

        private MainForm m_form;

        public MainFormTests()
        {
            // On Mono the application data folder follows XDG_CONFIG_HOME, and AppData builds
            // paths under the same folder. The public documents folder is placed beside it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_dir, "config"));
            Environment.SetEnvironmentVariable("PUBLIC", Path.Combine(m_dir, "public"));
            // With false as the second argument, deleting an absent key raises no error, so each
            // test starts with no saved edition.
            Registry.CurrentUser.DeleteSubKeyTree(KeyName, false);
            // Work posted back to this thread runs when WaitFor pumps messages.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public void Dispose()
        {
            m_form?.Dispose();
        }

        [Fact]
        public void Start_SelectsSavedEditionAndSavesEachNewSelection()
        {
            Registry.CurrentUser.CreateSubKey(KeyName).SetValue("LastVersion", "Notowania 4");
            Start();
            var versions = Get<ComboBox>("m_notowaniaVersion");

            Assert.Equal(11, versions.Items.Count);
            Assert.Equal("Notowania 4", versions.SelectedItem);
            // Changing the selection writes the new edition to the registry immediately.
            versions.SelectedItem = "mTornera 4";
            Assert.Equal("mTornera 4", SavedVersion());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("notowania 4")]
        public void Start_WithoutKnownSavedEdition_SelectsAndSavesFirst(string a_saved)
        {
            // The second case saves the lower-cased name of a listed edition. It must not match,
            // so the first item is selected and saved.
            if (a_saved != null)
            {
                Registry.CurrentUser.CreateSubKey(KeyName).SetValue("LastVersion", a_saved);
            }

            Start();
            Assert.Equal(0, Get<ComboBox>("m_notowaniaVersion").SelectedIndex);
            Assert.Equal("cyletraTornera4", SavedVersion());
        }

        [Fact]
        public void ChooseFolder_FillsFolderBoxAndCancelClearsIt()
        {
            Start();
            // The dialog is read from a private field so its starting path can be set before it
            // opens.
            var dialog = (FolderBrowserDialog)typeof(MainForm).GetField("m_chooseFolderDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_form);
            dialog.SelectedPath = Directory.CreateDirectory(Path.Combine(m_dir, "cases")).FullName;

            // The answer is armed before the click, because PerformClick blocks while the modal
            // dialog is open.
            AnswerDialogs(f => f.AcceptButton.PerformClick());
            Get<Button>("m_chooseFolderButton").PerformClick();
            Assert.Equal(dialog.SelectedPath, Get<TextBox>("m_chosenFolderCtrl").Text);

            AnswerDialogs(f => f.CancelButton.PerformClick());
            Get<Button>("m_chooseFolderButton").PerformClick();
            Assert.Equal(string.Empty, Get<TextBox>("m_chosenFolderCtrl").Text);
        }

        [Fact]
        public void Copy_ZipsSettingsAndCacheIntoDescriptionFolder()
        {
            Write(AppData("cyletraTornera4", "settings.xml"));
            Write(Path.Combine(m_dir, "public", "Documents", "cyletraTornera4", "Tornera OnLine", "cache.dat"));
            Start();
            Get<TextBox>("m_chosenFolderCtrl").Text = Path.Combine(m_dir, "cases");
            Get<TextBox>("m_caseNumberCtrl").Text = "123";

            var copy = Get<Button>("m_prepareSettingsFiles");
            copy.PerformClick();
            // The caption changes while copying runs in the background. WaitFor pumps messages
            // until it is restored.
            Assert.Equal("Trwa kopiowanie", copy.Text);
            WaitFor(() => copy.Text == "Kopiuj pliki ustawień");

            // The case number becomes a subfolder holding one zip per copied source folder.
            string caseFolder = Path.Combine(m_dir, "cases", "123");
            Assert.Contains("settings.xml", ZipFile.Read(Path.Combine(caseFolder, "cyletraTornera4.zip")).EntryFileNames);
            Assert.Contains("cache.dat", ZipFile.Read(Path.Combine(caseFolder, "Tornera OnLine.zip")).EntryFileNames);

            // Folder, którego nie da się utworzyć (w jego miejscu jest plik): użytkownik dostaje komunikat.
            bool told = false;
            // The parent is an existing zip file, so the case folder cannot be created there.
            Get<TextBox>("m_chosenFolderCtrl").Text = Path.Combine(caseFolder, "cyletraTornera4.zip");
            AnswerDialogs(f => { told = true; f.Close(); });
            copy.PerformClick();
            // Waits for both the restored caption and the message box that was answered.
            WaitFor(() => copy.Text == "Kopiuj pliki ustawień" && told);
        }

        [Fact]
        public void ActionButtons_FollowDescriptionAndTickedBoxes()
        {
            Start();
            var copy = Get<Button>("m_prepareSettingsFiles");
            // Copy is enabled only while the case number is non-empty.
            Get<TextBox>("m_caseNumberCtrl").Text = "1";
            Assert.True(copy.Enabled);
            Get<TextBox>("m_caseNumberCtrl").Text = string.Empty;
            Assert.False(copy.Enabled);

            var delete = Get<Button>("m_deleteFilesAndFolders");
            // Each box alone enables Delete, and clearing it disables Delete again.
            foreach (string box in new[] { "m_fileTorneraProviderCtrl", "m_assetsTorneraProviderCtrl", "m_savedSession" })
            {
                Get<CheckBox>(box).Checked = true;
                Assert.True(delete.Enabled);
                Get<CheckBox>(box).Checked = false;
                Assert.False(delete.Enabled);
            }
        }

        [Fact]
        public void PrintScreen_SavesPngPerScreenAndConfirms()
        {
            string caption = null;
            Start();
            // The confirmation box is closed as soon as it appears, and its caption is kept for
            // the assertion.
            AnswerDialogs(f => { caption = f.Text; f.Close(); });

            Get<Button>("m_createPrintScreenCtrl").PerformClick();

            string[] files = Directory.GetFiles(AppData("cyletraTornera4", "Zrzuty"), "*.png");
            // One PNG per screen, saved in a Zrzuty subfolder of the edition's data folder.
            Assert.Equal(Screen.AllScreens.Length, files.Length);
            Assert.StartsWith(DateTime.Now.ToString("yyyy MMM dd"), Path.GetFileName(files[0]));
            Assert.Equal("N4 Admin Tool", caption);
        }

        [Fact]
        public void Delete_RemovesTickedItemsAndKeepsBaseGlobals()
        {
            string cache = Path.GetDirectoryName(Write(Path.Combine(m_dir, "public", "Documents", "cyletraTornera4", "Tornera OnLine", "cache.dat")));
            string assets = Write(AppData("cyletraTornera4", "Tornera OnLine", "Assets.dat"));
            // Session data lives in a folder named after the edition inside the edition's data
            // folder.
            string session = AppData("cyletraTornera4", "cyletraTornera4");
            string sessionFile = Write(Path.Combine(session, "layout.xml"));
            string globals = Write(Path.Combine(session, "BASE_GLOBALS.xml"));
            string other = Write(Path.Combine(session, "Other", "keep.xml"));
            Write(Path.Combine(session, "LastSession", "chart.xml"));
            Start();
            foreach (string box in new[] { "m_fileTorneraProviderCtrl", "m_assetsTorneraProviderCtrl", "m_savedSession" })
            {
                Get<CheckBox>(box).Checked = true;
            }

            var delete = Get<Button>("m_deleteFilesAndFolders");
            delete.PerformClick();
            Assert.Equal("Trwa kasowanie wybranych plików", delete.Text);
            WaitFor(() => delete.Text == "Usuń");

            Assert.False(Directory.Exists(cache));
            Assert.False(File.Exists(assets));
            Assert.False(File.Exists(sessionFile));
            // The LastSession folder and loose session files go. BASE_GLOBALS.xml and the Other
            // subfolder stay.
            Assert.False(Directory.Exists(Path.Combine(session, "LastSession")));
            Assert.True(File.Exists(globals));
            Assert.True(File.Exists(other));
        }

        [Fact]
        public void OpenTotalCommander_StartsExecutableFromUninstallFolderWithFolder()
        {
            string program = Path.Combine(m_dir, "tc");
            // Uninstall entry under the 32-bit view of the machine key. The directory of its
            // UninstallString is where the executable is looked for.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\TC64"))
            {
                key.SetValue("DisplayName", "Total Commander 64-bit");
                key.SetValue("UninstallString", Path.Combine(program, "tcunin64.exe"));
            }

            string exe = Write(Path.Combine(program, "TOTALCMD64.EXE"));
            // A shell script with the expected executable name writes its arguments to args.txt
            // beside it.
            File.WriteAllText(exe, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();

            // The display name is matched case-insensitively, since the upper-cased name still
            // finds the entry.
            Assert.True(MainForm.OpenTotalCommander("TOTAL COMMANDER 64-BIT", false, "/cases/1 2"));
            string args = Path.Combine(program, "args.txt");
            WaitFor(() => File.Exists(args) && File.ReadAllText(args).Length > 0);
            Assert.Equal("/O /T /R=/cases/1 2", File.ReadAllText(args).Trim());
            // With true as the second argument the same entry gives false.
            Assert.False(MainForm.OpenTotalCommander("Total Commander 64-bit", true, "/cases"));
        }

        private static string CreateRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("HOME", root);
            // Registry keys written by the tests are kept under this root.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "machine"));
            return root;
        }

        private static void WaitFor(Func<bool> a_condition)
        {
            var watch = Stopwatch.StartNew();
            // Pumps the message loop every 10 ms so UI-thread callbacks run, and fails after 20
            // seconds.
            while (!a_condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "Przekroczono czas oczekiwania.");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static string Write(string a_path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(a_path));
            // Each file's content is its own path, and the path is returned for later checks.
            File.WriteAllText(a_path, a_path);
            return a_path;
        }

        private static string SavedVersion()
        {
            return Registry.CurrentUser.OpenSubKey(KeyName).GetValue("LastVersion") as string;
        }

        private void Start()
        {
            m_form = new MainForm();
            m_form.Show();
        }

        private T Get<T>(string a_name) where T : Control
        {
            // Searches nested controls too. Single requires the name to be unique on the form.
            return (T)m_form.Controls.Find(a_name, true).Single();
        }

        private string AppData(params string[] a_parts)
        {
            return Path.Combine(new[] { m_dir, "config" }.Concat(a_parts).ToArray());
        }

        /// <summary>
        /// Odpowiada na okno modalne otwarte nad formularzem, kiedy tylko się pojawi.
        /// </summary>
        private void AnswerDialogs(Action<Form> a_answer)
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps firing while the modal
            // dialog's own message loop runs.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != m_form && f.Visible);
                if (dialog != null)
                {
                    // Disposed before answering, so each call answers at most one dialog.
                    timer.Dispose();
                    a_answer(dialog);
                }
            };
            timer.Start();
        }
    }
}
