// Stand-in for UpdatesInstaller.exe, the installer launcher that the updater copies next to the
// downloaded installer and starts with its own process id. It reads InstallSettings.ini in its
// working folder, waits for the updater to end, runs the installer and waits for it, then starts
// the updated program unless NotAutoRun is 1.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Updater2;

namespace UpdatesInstaller
{
	internal static class Program
	{
		private static void Main(string[] args)
		{
			var settingsPath = Path.Combine(Environment.CurrentDirectory, "InstallSettings.ini");
			try
			{
				// sprawdzanie w petli, bo pod Mono WaitForExit nie czeka na proces, ktory nie jest potomny
				var updater = Process.GetProcessById(int.Parse(args[0]));
				while (!updater.HasExited)
					Thread.Sleep(200);
			}
			catch (ArgumentException)
			{
				// aktualizator juz sie zakonczyl
			}

			var installer = IniFile.ReadIniFileString(settingsPath, "InstallerName", "InstallerProcess");
			using (var process = Process.Start(Path.Combine(Environment.CurrentDirectory, installer)))
				process.WaitForExit();

			if (IniFile.ReadIniFileString(settingsPath, "ClientApplicationDetails", "NotAutoRun") != "1")
				Process.Start(IniFile.ReadIniFileString(settingsPath, "ClientApplicationDetails", "ApplicationProcess"));
		}
	}
}
