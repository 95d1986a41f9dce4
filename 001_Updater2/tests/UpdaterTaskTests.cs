/*
 * Runs updater tasks through UpdaterTask.Start, with a local HTTP listener serving the files the
 * update server would serve and a recording generator receiving the events in place of the window.
 * A static initializer writes UpdaterSettings.ini next to the assembly before any test touches
 * UpdateSettings.Instance. That file points the server address at a free loopback port and the
 * temp location at a random folder. Each test registers files with Serve, runs one task and blocks
 * until the generator sees success or failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Updater2.Tasks;
using Xunit;

namespace Updater2.Tests
{
	/// <summary>
	/// Zadania aktualizatora uruchamiane przez UpdaterTask.Start, z lokalnym serwerem HTTP w miejsce serwera aktualizacji.
	/// </summary>
	public class UpdaterTaskTests : IDisposable
	{
		/// <summary>
		/// Expected lower-case checksum. The version test serves it upper-cased to check that the
		/// task lower-cases it.
		/// </summary>
		private const string InstallerSum = "97384261b8bbf966df16e5ad509922db";

		/// <summary>
		/// Chosen once and written into the settings file, so every listener and server address in
		/// these tests uses this port.
		/// </summary>
		private static readonly int s_port = FreePort();
		/// <summary>
		/// Declared after s_port because static initializers run in textual order and
		/// WriteUpdaterSettings reads the port.
		/// </summary>
		private static readonly string s_folder = WriteUpdaterSettings();

		/// <summary>
		/// Map from URL path (such as /version.txt) to response body, read by the listener thread.
		/// </summary>
		private readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>();
		private readonly Generator m_generator = new Generator();
		private HttpListener m_server;

		/// <summary>
		/// Closing the listener makes GetContext throw on the serving thread, which ends that
		/// thread.
		/// </summary>
		public void Dispose()
		{
			if (m_server != null)
				m_server.Close();
		}

		[Fact]
		public void GetAvaliableVersion_ReadsVersionAndSumFromServer()
		{
			Serve("/version.txt", Encoding.ASCII.GetBytes("3.0.0.1\r\n" + InstallerSum.ToUpperInvariant() + "\r\n"));

			var task = Run<GetAvaliableVersionTask>();

			Assert.True(m_generator.Succeeded);
			Assert.Equal(new[] { 3, 0, 0, 1 }, task.AvaliableVersion);
			Assert.Equal(InstallerSum, task.SumControl);
		}

		[Fact]
		public void CheckIfVersionIsDownloaded_ReusesFileWithRightSumAndDeletesOther()
		{
			var installer = Path.Combine(s_folder, "Install_3_0_0_1.exe");
			File.WriteAllText(installer, "installer");

			// With a matching sum the task reports the existing file. With a wrong sum it reports
			// none and the file is gone afterwards.
			var task = Run<CheckIfVersionIsDownloadedTask>(new[] { 3, 0, 0, 1 }, InstallerSum);
			Assert.True(task.FileExists);
			Assert.Equal(installer, task.FilePath);

			task = Run<CheckIfVersionIsDownloadedTask>(new[] { 3, 0, 0, 1 }, "0123");
			Assert.False(task.FileExists);
			Assert.False(File.Exists(installer));
		}

		[Fact]
		public void Download_WritesInstallerIntoNewFolderWithProgress()
		{
			// 300 * 1024 = 307200 bytes, so both the progress maximum and the last update are
			// 307200 / 1024 = 300.
			var content = Enumerable.Range(0, 300 * 1024).Select(i => (byte)i).ToArray();
			Serve("/Install_3_0_0_2.exe", content);
			// The "new" subfolder does not exist yet, so the download has to create it.
			var installer = Path.Combine(s_folder, "new", "Install_3_0_0_2.exe");

			var task = Run<DownloadAvaliableVersionUpdateTask>(new[] { 3, 0, 0, 2 }, installer, InstallerSum);

			Assert.True(m_generator.Succeeded);
			Assert.Equal(content, File.ReadAllBytes(installer));
			Assert.Equal("begin 300", m_generator.Progress.First());
			Assert.Equal(new[] { "update 300", "end" }, m_generator.Progress.Skip(m_generator.Progress.Count - 2));
			Assert.Equal(new[] { 3, 0, 0, 2 }, task.AvaliableVersion);
			Assert.Equal(InstallerSum, task.SumControl);
		}

		[Fact]
		public void CloseUpdatedProgramProcess_EndsEveryRunningInstance()
		{
			// Copies /bin/sleep under the configured process file name without its .exe extension.
			// Three copies then sleep for 60 seconds each.
			var program = Path.Combine(s_folder, "upd" + s_port);
			File.Copy("/bin/sleep", program, true);
			Process.Start("chmod", "+x " + program).WaitForExit();
			var processes = Enumerable.Range(0, 3).Select(i => Process.Start(program, "60")).ToArray();

			Run<CloseUpdatedProgramProcessTask>();

			Assert.True(m_generator.Succeeded);
			// Every started process must exit within five seconds of the task reporting success.
			Assert.All(processes, process => Assert.True(process.WaitForExit(5000)));
		}

		[Fact]
		public void UpdateSettings_ReadFromIniAndSwitches_AndInvalidWithoutVersion()
		{
			var path = Path.Combine(s_folder, "settings.ini");
			// ApplicationProcess is a full path, and only its file name is expected in
			// ApplicationProcessFile.
			File.WriteAllLines(path, new[] { "[ClientApplicationDetails]", "ApplicationName=Notowania", "ApplicationProcess=" + Path.Combine(s_folder, "N4.exe"), "NotAutoRun=1", "CurrentVersion=2.9.0.0", "UpdateServerAddress=http://127.0.0.1:1/" });

			// The first argument is the program name. Switches match case-insensitively, so /ASK
			// sets AskToUpdate while /check is absent.
			var settings = new UpdateSettings(path, new[] { "Updater2.exe", "/hidden", "/ASK" });

			Assert.True(settings.ValidateSettings());
			Assert.Equal("Notowania", settings.ApplicationName);
			Assert.Equal("N4.exe", settings.ApplicationProcessFile);
			Assert.Equal(new[] { 2, 9, 0, 0 }, settings.CurrentVersion);
			// With no UpdatesFilesTemporaryLocation key the location defaults to the temp path
			// joined with the application name.
			Assert.Equal(Path.Combine(Path.GetTempPath(), "Notowania"), settings.UpdatesFilesTemporaryLocation);
			Assert.True(settings.NotAutoRun && settings.HiddenMode && settings.AskToUpdate);
			Assert.False(settings.CheckUpdate);

			// A two-part version has no revision, so ParseVersion returns null and validation
			// fails.
			IniFile.WriteIniFileString(path, "ClientApplicationDetails", "CurrentVersion", "2.9");
			Assert.False(new UpdateSettings(path, new string[0]).ValidateSettings());
		}

		[Fact]
		public void IniFile_WriteKeepsOtherSectionsAndKeys()
		{
			var path = Path.Combine(s_folder, "InstallSettings.ini");
			File.WriteAllLines(path, new[] { "[ClientApplicationDetails]", "ApplicationName=Stara", "Other=1", "", "[InstallerName]", "InstallerProcess=Install_1_0_0_0.exe" });

			IniFile.WriteIniFileString(path, "ClientApplicationDetails", "ApplicationName", "Notowania");
			IniFile.WriteIniFileString(path, "ClientApplicationDetails", "NotAutoRun", "0");
			IniFile.WriteIniFileString(path, "InstallerName", "InstallerProcess", "Install_3_0_0_1.exe");
			IniFile.WriteIniFileString(path, "Nowa", "Klucz", "x");

			// An existing key is replaced in place. A new key goes right after the section's last
			// non-empty line, so before the blank line. A missing section is appended at the end
			// together with its key.
			Assert.Equal(new[] { "[ClientApplicationDetails]", "ApplicationName=Notowania", "Other=1", "NotAutoRun=0", "", "[InstallerName]", "InstallerProcess=Install_3_0_0_1.exe", "[Nowa]", "Klucz=x" }, File.ReadAllLines(path));
		}

		[Fact]
		public void GetAvaliableVersion_WithoutServer_FailsWithNoInternet()
		{
			// No listener is started, so the connection to the configured port fails and the error
			// maps to NoInternet.
			Run<GetAvaliableVersionTask>();

			Assert.False(m_generator.Succeeded);
			Assert.Equal(UpdaterTask.ErrorCode.NoInternet, m_generator.Task.Code);
		}

		[Fact]
		public void Download_OfMissingFile_FailsWithNoFileOnServer()
		{
			// Only /version.txt is served, so the installer request gets a 404, which maps to
			// NoFileOnServer. The part file must not remain.
			Serve("/version.txt", new byte[1]);
			var installer = Path.Combine(s_folder, "Install_9_0_0_0.exe");

			Run<DownloadAvaliableVersionUpdateTask>(new[] { 9, 0, 0, 0 }, installer, InstallerSum);

			Assert.Equal(UpdaterTask.ErrorCode.NoFileOnServer, m_generator.Task.Code);
			Assert.False(File.Exists(installer));
		}

		[Fact]
		public void Download_Canceled_FailsWithCanceledAndLeavesNoPartFile()
		{
			// 4 MB takes many reads. The generator sets Cancel on the first progress update, so
			// the loop stops early.
			Serve("/Install_3_0_0_3.exe", new byte[4 * 1024 * 1024]);
			var installer = Path.Combine(s_folder, "Install_3_0_0_3.exe");
			m_generator.CancelOnProgress = true;

			Run<DownloadAvaliableVersionUpdateTask>(new[] { 3, 0, 0, 3 }, installer, InstallerSum);

			Assert.Equal(UpdaterTask.ErrorCode.Canceled, m_generator.Task.Code);
			Assert.False(File.Exists(installer));
		}

		/// <summary>
		/// Binding port 0 lets the system pick a free loopback port, which is then released for the
		/// HTTP listener.
		/// </summary>
		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// UpdaterSettings.ini obok Updater2.exe, zanim ktokolwiek sięgnie po UpdateSettings.Instance.
		/// </summary>
		private static string WriteUpdaterSettings()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			// Written next to the assembly that holds UpdateSettings, because that is where the
			// singleton looks for the file.
			File.WriteAllLines(Path.Combine(Path.GetDirectoryName(typeof(UpdateSettings).Assembly.Location), "UpdaterSettings.ini"), new[]
			{
				"[ClientApplicationDetails]",
				"ApplicationName=Notowania",
				"ApplicationProcess=" + Path.Combine(folder, "upd" + s_port + ".exe"),
				"CurrentVersion=2.9.0.0",
				"UpdateServerAddress=http://127.0.0.1:" + s_port,
				"UpdatesFilesTemporaryLocation=" + folder,
			});
			return folder;
		}

		private void Serve(string path, byte[] content)
		{
			m_files[path] = content;
			// A new listener is created on each call, and each test calls Serve at most once.
			m_server = new HttpListener();
			m_server.Prefixes.Add("http://127.0.0.1:" + s_port + "/");
			m_server.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						// Blocks until a request arrives and throws once the listener is closed,
						// which is caught below.
						var context = m_server.GetContext();
						byte[] data;
						// Known paths get their bytes with an exact length. Any other path gets a
						// 404.
						if (m_files.TryGetValue(context.Request.Url.AbsolutePath, out data))
						{
							context.Response.ContentLength64 = data.Length;
							context.Response.OutputStream.Write(data, 0, data.Length);
						}
						else
							context.Response.StatusCode = 404;
						context.Response.Close();
					}
				}
				catch (Exception)
				{
					// serwer zamknięty
				}
			}) { IsBackground = true }.Start();
		}

		private T Run<T>(params object[] parameters) where T : UpdaterTask
		{
			// The controller is stored so the generator can cancel. The test then waits up to 30 s
			// for Done and returns the task instance the generator received.
			m_generator.Controler = UpdaterTask.Start(m_generator, typeof(T), parameters);
			Assert.True(m_generator.Done.WaitOne(TimeSpan.FromSeconds(30)));
			return (T)m_generator.Task;
		}

		/// <summary>
		/// Odbiorca zadań w miejsce okna MainWindow.
		/// </summary>
		private class Generator : UpdaterTask.ITaskGenerator
		{
			public readonly List<string> Progress = new List<string>();
			public readonly AutoResetEvent Done = new AutoResetEvent(false);
			public volatile UpdaterTask.TaskControler Controler;
			public bool CancelOnProgress;
			public bool Succeeded;
			public UpdaterTask Task;

			public void OnSuccess(UpdaterTask task)
			{
				Finish(task, true);
			}

			public void OnFailed(UpdaterTask task)
			{
				Finish(task, false);
			}

			public void OnProgressBegin(UpdaterTask task)
			{
				Progress.Add("begin " + task.Progress.MaxValue);
			}

			public void OnProgressUpdate(UpdaterTask task)
			{
				Progress.Add("update " + task.Progress.CurrentValue);
				if (CancelOnProgress)
				{
					// The task can report progress before Start returns and the controller is
					// stored, so this spins until it is set.
					SpinWait.SpinUntil(() => Controler != null);
					Controler.Cancel = true;
				}
			}

			public void OnProgressEnd(UpdaterTask task)
			{
				Progress.Add("end");
			}

			public void OnLog(string format, params object[] parameters)
			{
				// Formatting each message checks that the format and the arguments agree. The
				// resulting text is discarded.
				string.Format(format, parameters);
			}

			private void Finish(UpdaterTask task, bool succeeded)
			{
				// Result fields are stored before Done is set, so the waiting test reads them
				// after its wait returns.
				Task = task;
				Succeeded = succeeded;
				Done.Set();
			}
		}
	}
}
