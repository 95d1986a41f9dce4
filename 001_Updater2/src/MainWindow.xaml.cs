/*
 * Runs an update check for one configured program and drives it through a chain of background
 * tasks, showing progress in a tray icon, its tooltip, balloons and a log console. The window is
 * the task generator: each finished task reports through OnSuccess or OnFailed, which picks the
 * next task. Control goes from the version lookup to the local file check, then to a download and
 * a recheck, then to closing the target program, and last to launching the installer. Task
 * callbacks may run on worker threads, so nearly every UI or state change is queued with
 * Dispatcher.BeginInvoke. The close button only hides the window to the tray while work is
 * pending; CloseUpdater sets the flag that lets a real close through.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using H.NotifyIcon;
using Updater2.Tasks;
using BalloonIcon = H.NotifyIcon.Core.NotificationIcon;

namespace Updater2
{
	public partial class MainWindow : Window, UpdaterTask.ITaskGenerator
	{
		/// <summary>
		/// Non-null while a task runs; its TaskType tells which task it is, and setting Cancel asks
		/// that task to stop.
		/// </summary>
		private UpdaterTask.TaskControler _taskControler = null;
		/// <summary>
		/// Last download percentage shown in the tooltip; -1 makes the next progress report always
		/// update it.
		/// </summary>
		private int _progressPercent;
		/// <summary>
		/// Path of a verified installer file; together with a null controller it means an update is
		/// ready to install.
		/// </summary>
		private string _installFilePath;
		/// <summary>
		/// True once the installer is ready but not yet started; it keeps IsIdle false, so closing
		/// the window hides it instead of quitting.
		/// </summary>
		private bool _waitingForUserToInstall = false;
        /// <summary>
        /// Window_Closing cancels every close unless this is set, which turns the close button into
        /// hide-to-tray.
        /// </summary>
        private bool _canCloseWindow = false;
        private bool _isClosed = false;
        /// <summary>
        /// Set after the log file refuses a write, so later messages go only to the console.
        /// </summary>
        private bool _lockLogFile = false;
        /// <summary>
        /// Guarded by the lock so other threads can read whether the updater has shut down.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                lock (_sync)
                {
                    return _isClosed;
                }
            }

            private set
            {
                lock (_sync)
                {
                    _isClosed = value;
                }
            }
        }
        /// <summary>
        /// The "still working in the background" balloon is shown only on the first hide.
        /// </summary>
        private bool _showInfo = true;
        /// <summary>
        /// Available version as "a.b.c.d", passed to the install prompt balloon in hidden mode.
        /// </summary>
        private string _versionInfo = "";
        private Object _sync = new object();

		public MainWindow()
		{
			InitializeComponent();
            // Both early exits hide the window first and close through the dispatcher, so the
            // constructor finishes before the window is torn down.
            if ((Application.Current as App).CloseUpdater)
            {
                this.Visibility = Visibility.Hidden;
                CloseUpdater();
                return;
            }

			if (!UpdateSettings.Instance.ValidateSettings())
			{
				this.Visibility = Visibility.Hidden;
				CloseUpdater();
				return;
			}

            // Each run starts with a fresh log file; if the delete fails, new lines are appended
            // to the old file.
            try
            {
                File.Delete("UpdaterLog.txt");
            }
            catch (Exception)
            {
                // log moze byc uzywany
            }

            Title = string.Format("Aktualizacja dla programu \"{0}\"", UpdateSettings.Instance.ApplicationName);
            menuHeader.Header = Title;
            // ikona w zasobniku musi powstac takze wtedy, gdy okno nigdy nie zostanie pokazane (tryb ukryty)
            notifyIcon.ForceCreate(false);

			// In hidden mode the tray icon becomes visible only later: when a newer version is
			// found, a task fails or a balloon is shown.
			if (UpdateSettings.Instance.HiddenMode)
				this.Visibility = Visibility.Hidden;
			else
                notifyIcon.Visibility = Visibility.Visible;

			var version = UpdateSettings.Instance.CurrentVersion;
			if (!UpdateSettings.Instance.HiddenMode)
			{
				Log(Title);
				Log("\rWszystkie polecenia dostępne są z menu podręcznego po kliknieciu prawym przyciskiem myszy w ikonę programu aktualizacyjnego.\r");
                Log("Program teraz sprawdzi aktualizację.\r\rPo pobraniu aktualizacji instalacja nastapi automatycznie.\r");
			}
            Log("Aktualna wersja to: {0}.{1}.{2}.{3}", version[0], version[1], version[2], version[3]);

			RetryDownload();
            InstanceChecker.SetMainWindow(this);
		}

        /// <summary>
        /// Queued so it can be called from task threads. _canCloseWindow is set before Close, so
        /// Window_Closing disposes the tray icon and cancels any running task instead of hiding.
        /// </summary>
        public void CloseUpdater()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                StopDownload();
                IsClosed = true;
                _canCloseWindow = true;
                Close();
            }));
        }

		public bool IsUpdateAvaliable
		{
			get
			{
				// True only when an install file is known and no task is running.
				return !_installFilePath.IsNullOrEmpty() && _taskControler == null;
			}
		}

		public bool IsIdle
		{
			get
			{
				return _taskControler == null && !_waitingForUserToInstall;
			}
		}

		public bool IsDownloading
		{
			get
			{
				return _taskControler != null && _taskControler.TaskType == typeof(DownloadAvaliableVersionUpdateTask);
			}
		}

		public void StopDownload()
		{
			if (IsDownloading)
				_taskControler.Cancel = true;
		}

		/// <summary>
		/// Clears all per-run state and restarts from the version lookup; the empty Log call puts a
		/// blank line between runs.
		/// </summary>
		public void RetryDownload()
		{
			Log("");

			_installFilePath = null;
			_waitingForUserToInstall = false;
			_progressPercent = 0;
			_taskControler = null;

			UpdateInfo("Sprawdzanie aktualizacji programu {0}", UpdateSettings.Instance.ApplicationName);
			RunNewTask(typeof(GetAvaliableVersionTask));
		}

		private long VersionAsOneNumber(int[] version)
		{
			return version[3] + version[2] * 1000 + version[1] * 1000000 + version[0] * 1000000000L;
		}

		private bool IsCurrentVersionOlder(int[] avaliableVersion)
		{
			// Only a strictly greater version counts as newer; an equal version is up to date.
			return VersionAsOneNumber(avaliableVersion) > VersionAsOneNumber(UpdateSettings.Instance.CurrentVersion);
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (_canCloseWindow)
            {
                notifyIcon.Dispose();
                if (_taskControler != null)
                {
                    _taskControler.Cancel = true;
                    _taskControler = null;
                }
            }
            else
            {
                // Cancelling and deferring HideWindow lets the Closing event finish first;
                // HideWindow then quits if nothing is pending.
                e.Cancel = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(HideWindow));
            }
		}

		/// <summary>
		/// Formats on the calling thread and shows on the UI thread; display errors are swallowed,
		/// so a failed balloon does not stop the update.
		/// </summary>
		private void ShowBalloon(BalloonIcon icon, string format, params object[] args)
		{
			var tip = string.Format(format, args);
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
                try
                {
				    notifyIcon.Visibility = Visibility.Visible;
				    notifyIcon.ShowNotification(Title, tip, icon);
                }
                catch (Exception)
                {
                    // problem z wyswietleniem balona addhocowy
                }
			}));
		}

		private void HideWindow()
		{
			// With no task and no installer waiting there is nothing to keep, so hiding becomes a
			// real exit.
			if (IsIdle)
			{
				CloseUpdater();
				return;
			}

			Visibility = Visibility.Hidden;
			if (_showInfo)
			{
				ShowBalloon(BalloonIcon.Info, "\nProgram aktualizatora wciąż pracuje w tle.\n\nAby przywrócić okno, kliknij dwukrotnie w ikonę.\n\nAby zamknąć program rozwiń menu podręczne prawym przyciskiem myszy.");
				_showInfo = false;
			}
		}

		public void ShowWindow()
		{
			Visibility = Visibility.Visible;
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				Activate();
				// Toggling Topmost brings the window to the front without leaving it pinned above
				// other windows.
				Topmost = true;
				Topmost = false;
				Focus();
			}));
		}

		/// <summary>
		/// The controller is assigned on the UI thread, where the state properties are read; the
		/// working icon is queued at once.
		/// </summary>
		private void RunNewTask(Type taskType, params object[] args)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				_taskControler = UpdaterTask.Start(this, taskType, args);
			}));
			UpdateIcon(true);
		}

		/// <summary>
		/// Clears task state and shows the stopped icon; used after failures and before launching
		/// the installer.
		/// </summary>
		private void ResetTask()
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				_taskControler = null;
				_waitingForUserToInstall = false;
			}));
			UpdateIcon(false);
		}

		public void OnFailed(UpdaterTask task)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
                notifyIcon.Visibility = Visibility.Visible;
			}));

			// A failure to close the target program leaves _installFilePath set. Once the reset
			// runs, IsUpdateAvaliable is true and the install menu item is enabled, so the user
			// can retry by hand.
			if (task.Id == typeof(CloseUpdatedProgramProcessTask).Name)
			{
				Log("\rNie udalo się zamknąć automatycznie programu \"{0}\".\rZamknij program ręcznie i wybierz \"Zainstaluj aktualizację\" z menu podręcznego.", UpdateSettings.Instance.ApplicationName);
				ShowBalloon(BalloonIcon.Warning, "\nNie udalo się zamknąć automatycznie programu:\n\"{0}\".\n\nZamknij program ręcznie i wybierz \"Zainstaluj aktualizację\" z menu podręcznego.", UpdateSettings.Instance.ApplicationName);
				ResetTask();
			}
			else
			{
				// The error goes to the tooltip. In hidden mode, a missing connection during a run
				// without CheckUpdate quits silently; any other error shows a balloon that quits
				// when clicked or dismissed.
				var errorInfo = FormatInfo(task.Code);
				UpdateInfo("\r" + errorInfo);
				if (UpdateSettings.Instance.HiddenMode)
				{
					if (task.Code == UpdaterTask.ErrorCode.NoInternet && !UpdateSettings.Instance.CheckUpdate)
					{
						Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
						{
                            _canCloseWindow = true;
							Close();
						}));
						ResetTask();
					}
					else
						ShowBalloonAndClose(BalloonIcon.Info, true, "\n" + errorInfo);
				}
				ResetTask();
			}
		}

		/// <summary>
		/// Canceled returns its text without the error prefix; a code not listed here gives the
		/// prefix with empty text.
		/// </summary>
		private string FormatInfo(UpdaterTask.ErrorCode code)
		{
			var info = "";
			switch (code)
			{
				case UpdaterTask.ErrorCode.Canceled:
					return "Aktualizacja przerwana na życzenie użytkownika.";
				case UpdaterTask.ErrorCode.NoInternet:
					info = "Brak połączenia z Internetem.";
					break;
				case UpdaterTask.ErrorCode.Unknown:
					info = "Nieznany błąd.";
					break;
				case UpdaterTask.ErrorCode.NoFileOnServer:
					info = "Brak pliku na serwerze.";
					break;
			}
			return string.Format("Błąd: {0}", info);
		}

		private void UpdateIcon(bool working)
		{

			if (working)
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					notifyIcon.IconSource = new BitmapImage(new Uri("pack://application:,,,/Icons/working.ico"));
				}));
			}
			else
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					notifyIcon.IconSource = new BitmapImage(new Uri("pack://application:,,,/Icons/terminated.ico"));
				}));
			}
		}

		/// <summary>
		/// The closed handler is always attached, so dismissing the balloon quits. A click also
		/// quits, or, when closeOnClick is false, opens the window and detaches both handlers so
		/// the updater keeps running.
		/// </summary>
		private void ShowBalloonAndClose(BalloonIcon icon, bool closeOnClick, string format, params object[] args)
		{
			ShowBalloon(icon, format, args);
			notifyIcon.TrayBalloonTipClosed += notifyIcon_TrayBalloonCloseUpdater;
			if (closeOnClick)
			{
				notifyIcon.TrayBalloonTipClicked += notifyIcon_TrayBalloonCloseUpdater;
			}
			else
			{
				notifyIcon.TrayBalloonTipClicked += notifyIcon_TrayBalloonClickedShowLog;
			}
		}

		void notifyIcon_TrayBalloonClickedShowLog(object sender, RoutedEventArgs e)
		{
			notifyIcon.TrayBalloonTipClicked -= notifyIcon_TrayBalloonClickedShowLog;
			notifyIcon.TrayBalloonTipClosed -= notifyIcon_TrayBalloonCloseUpdater;
			ShowWindow();
		}

		void notifyIcon_TrayBalloonCloseUpdater(object sender, RoutedEventArgs e)
		{
			CloseUpdater();
		}

		public void OnSuccess(UpdaterTask taskAsBase)
		{
            // Routes by task Id, which matches the task class name; an unknown Id is ignored and
            // no further task starts.
            switch (taskAsBase.Id)
            {
                case "GetAvaliableVersionTask":
                    OnSucceededGetAvaliableVersion(taskAsBase as GetAvaliableVersionTask);
                    break;
                case "CheckIfVersionIsDownloadedTask":
                    OnSucceededCheckIfVersionIsDownloaded(taskAsBase as CheckIfVersionIsDownloadedTask);
                    break;
                case "DownloadAvaliableVersionUpdateTask":
                    OnSucceededDownloadAvaliableVersionUpdate(taskAsBase as DownloadAvaliableVersionUpdateTask);
                    break;
                case "CloseUpdatedProgramProcessTask":
                    OnSucceededCloseUpdatedProgramProcessTask(taskAsBase as CloseUpdatedProgramProcessTask);
                    break;
            }
		}

		private void OnSucceededCloseUpdatedProgramProcessTask(CloseUpdatedProgramProcessTask task)
		{
			Log("Uruchomienie instalatora");
			// The target program is gone by now, so the installer launch is queued on the UI
			// thread.
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(RunInstallProcess));
		}

		private void OnSucceededGetAvaliableVersion(GetAvaliableVersionTask task)
		{
			_versionInfo = string.Format("{0}.{1}.{2}.{3}", 
                task.AvaliableVersion[0],
                task.AvaliableVersion[1],
                task.AvaliableVersion[2],
                task.AvaliableVersion[3]);
			// A newer version makes the tray icon visible and passes the version and server
			// checksum on to the local file check.
			if (IsCurrentVersionOlder(task.AvaliableVersion))
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
                    notifyIcon.Visibility = Visibility.Visible;
				}));
				RunNewTask(typeof(CheckIfVersionIsDownloadedTask), task.AvaliableVersion, task.SumControl);
			}
			else
			{
				UpdateInfo("Program \"{0}\" jest aktualny.", UpdateSettings.Instance.ApplicationName);
				// When up to date in hidden mode, a balloon appears only for an explicit check
				// outside ask mode, and it quits when clicked or dismissed; otherwise the updater
				// quits at once.
				if (UpdateSettings.Instance.HiddenMode)
				{
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						_taskControler = null;
						_waitingForUserToInstall = false;
					}));

					if (UpdateSettings.Instance.CheckUpdate && !UpdateSettings.Instance.AskToUpdate)
						ShowBalloonAndClose(BalloonIcon.Info, true, "\nProgram \"{0}\" jest aktualny", UpdateSettings.Instance.ApplicationName);
					else
						Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(CloseUpdater));
				}
				else
				{
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						_taskControler = null;
						_waitingForUserToInstall = false;
					}));
					Log("Program \"{0}\" jest aktualny.", UpdateSettings.Instance.ApplicationName);
				}
			}
		}

		private void OnSucceededCheckIfVersionIsDownloaded(CheckIfVersionIsDownloadedTask task)
		{
			// FileExists is true only when the file is on disk and its checksum matched.
			if (task.FileExists)
			{
				Log("Plik aktualizacji znajduje się już na dysku.");
				_installFilePath = task.FilePath;
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(OnInstallFileDownloaded));
			}
			else
			{
				// In ask mode a missing file is not downloaded; the updater simply quits.
				if (UpdateSettings.Instance.AskToUpdate)
				{
					CloseUpdater();
					return;
				}
				RunNewTask(typeof(DownloadAvaliableVersionUpdateTask), task.AvaliableVersion, task.FilePath, task.SumControl);
				if (UpdateSettings.Instance.CheckUpdate)
					ShowBalloon(BalloonIcon.Info, "\nPobieranie aktualizacji.", UpdateSettings.Instance.ApplicationName);
			}
		}

		private void OnSucceededDownloadAvaliableVersionUpdate(DownloadAvaliableVersionUpdateTask task)
		{
			// After a download the file check runs again, so the new file is checksum-verified
			// before use; on a mismatch it is deleted and, outside ask mode, downloaded again.
			RunNewTask(typeof(CheckIfVersionIsDownloadedTask), task.AvaliableVersion, task.SumControl);
		}

		/// <summary>
		/// Clearing the controller while setting the waiting flag makes IsUpdateAvaliable true and
		/// IsIdle false. The visible mode installs at once; the hidden mode shows a prompt balloon
		/// with the new version.
		/// </summary>
		private void OnInstallFileDownloaded()
		{
			_taskControler = null;
			_waitingForUserToInstall = true;

			Log("Dostepna jest nowa aktualizacja dla programu \"{0}\".", UpdateSettings.Instance.ApplicationName);
			UpdateInfo("Dostepna jest nowa aktualizacja dla programu \"{0}\".", UpdateSettings.Instance.ApplicationName);
			if (!UpdateSettings.Instance.HiddenMode)
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(RunInstaller));
			}
			else
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					notifyIcon.ShowCustomBalloon(new AskToUpdateBalloon(_versionInfo), PopupAnimation.Fade, null);
				}));
			}
		}

		/// <summary>
		/// Closes any open balloon and starts closing the target program; the installer launch
		/// follows when that task succeeds.
		/// </summary>
		public void RunInstaller()
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				notifyIcon.CloseBalloon();
			}));
			Log("\rRozpoczęcie instalacji aktualizacji dla programu \"{0}\"", UpdateSettings.Instance.ApplicationName);

			RunNewTask(typeof(CloseUpdatedProgramProcessTask));
		}

		/// <summary>
		/// Writes InstallSettings.ini next to the downloaded file and copies this program's
		/// UpdatesInstaller.exe into the same folder, overwriting any earlier copy. It starts the
		/// installer there with this process's id as its only argument, then quits. If the copy
		/// fails, the updater keeps running with the file still ready for another try from the
		/// menu.
		/// </summary>
		private void RunInstallProcess()
		{
            ResetTask();

			var workingDir = Path.GetDirectoryName(_installFilePath);
			var installerName = Path.GetFileName(_installFilePath);

			var installerFile = Path.Combine(workingDir, "UpdatesInstaller.exe");
			var installSettingsPath = Path.Combine(workingDir, "InstallSettings.ini");

			// kopiowanie pliku z ustawieniami
			IniFile.WriteIniFileString(installSettingsPath, "ClientApplicationDetails", "ApplicationName", UpdateSettings.Instance.ApplicationName);
			IniFile.WriteIniFileString(installSettingsPath, "ClientApplicationDetails", "ApplicationProcess", UpdateSettings.Instance.ApplicationProcess);
            IniFile.WriteIniFileString(installSettingsPath, "ClientApplicationDetails", "NotAutoRun", UpdateSettings.Instance.NotAutoRun ? "1" : "0");
            IniFile.WriteIniFileString(installSettingsPath, "InstallerName", "InstallerProcess", installerName);

			var currentInstallerPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "UpdatesInstaller.exe");

			try
			{
				File.Copy(currentInstallerPath, installerFile, true);
                Thread.Sleep(100);
			}
			catch (Exception)
			{
				Log("\rNie udało się skopiować instalatora.");
				ShowBalloon(BalloonIcon.Warning, "\nNie udało sie uruchomić instalatora.");
				return;
			}

			ProcessStartInfo procInfo = new ProcessStartInfo();
			procInfo.FileName = installerFile;
			procInfo.Arguments = string.Format("{0}", Process.GetCurrentProcess().Id);
			procInfo.WorkingDirectory = workingDir;
			try
			{
				Process.Start(procInfo);
                CloseUpdater();
			}
			catch (Exception)
			{
				Log("\rNie udało się uruchomić instalatora.");
				ShowBalloon(BalloonIcon.Warning, "\nNie udało sie uruchomić instalatora.");
                ResetTask();
			}
		}

		public void OnProgressUpdate(UpdaterTask task)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				progress.Value = task.Progress.CurrentValue;
			}));
			UpdateProgressOnIcon(task);
		}

		public void OnProgressBegin(UpdaterTask task)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				// Sets the bar's range from the task's MaxValue before any progress values arrive.
				progress.Minimum = 0;
				progress.Maximum = task.Progress.MaxValue;
				progress.Visibility = Visibility.Visible;
			}));

			_progressPercent = -1;
			UpdateProgressOnIcon(task);
		}

		private void UpdateProgressOnIcon(UpdaterTask task)
		{
			// Integer percent, so 512 of 2048 gives 25. The tooltip changes only when the whole
			// percent changes, which keeps small steps from queuing dispatcher work. MaxValue is
			// expected to be above zero.
			var newProgress = (100 * task.Progress.CurrentValue) / task.Progress.MaxValue;
			if (_progressPercent != newProgress)
			{
				_progressPercent = newProgress;
				UpdateInfo("Pobieranie aktualizacji dla programu \"{0}\" ({1}%)", UpdateSettings.Instance.ApplicationName, newProgress);
			}
		}

		public void OnProgressEnd(UpdaterTask task)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				progress.Visibility = Visibility.Collapsed;
			}));
		}

		public void OnLog(string format, params object[] parameters)
		{
			Log(format, parameters);
		}

		private void Log(string format, params object[] parameters)
		{
			// Formats on the caller's thread and queues the write, so tasks can log from worker
			// threads.
			var text = string.Format(format, parameters);
			Dispatcher.BeginInvoke(new Action<string>(WriteLog), text);
		}

		private void WriteLog(string text)
		{
			// Console lines end with "\r" and file lines with the system newline.
			console.AppendText(text + "\r");
			console.ScrollToEnd();
            if (_lockLogFile)
                return;
            try
            {
                File.AppendAllText("UpdaterLog.txt", text + Environment.NewLine);
            }
            catch (UnauthorizedAccessException)
            {
                // zdarza sie zapis do logu po uninstallu - akceptujemy
                _lockLogFile = true;
            }
		}

		/// <summary>
		/// Changes only the tooltip text, and it is queued like every other UI change.
		/// </summary>
		private void UpdateInfo(string info, params object[] args)
		{
			var newInfo = string.Format(info, args);
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				notifyIcon.ToolTipText = newInfo;
			}));
		}

		private void contextMenu_Opened(object sender, RoutedEventArgs e) { menuInstall.IsEnabled = IsUpdateAvaliable; }

		private void menuInstall_Click(object sender, RoutedEventArgs e) { RunInstaller(); }

		private void menuClose_Click(object sender, RoutedEventArgs e) { CloseUpdater(); }

		private void notifyIcon_TrayMouseDoubleClick(object sender, RoutedEventArgs e) { ShowWindow(); }

		/// <summary>
		/// Handles another start of the updater: it reports a running download, offers a ready
		/// update again, or otherwise says work is in progress.
		/// </summary>
		public void OnStartedNewInstance()
		{
			if (IsDownloading)
				ShowBalloon(BalloonIcon.Info, "Pobieranie aktualizacji...");
			else if (IsUpdateAvaliable)
				OnInstallFileDownloaded();
			else
				ShowBalloon(BalloonIcon.Info, "Aktualizacja w toku...");
		}
	}
}
