using System;
using System.IO;
using System.Reflection;

namespace Updater2
{
	/// <summary>
	/// Ustawienia aktualizatora: plik UpdaterSettings.ini obok Updater2.exe oraz przełączniki /hidden, /check i /ask z wiersza poleceń.
	/// </summary>
	public class UpdateSettings
	{
		private const string Section = "ClientApplicationDetails";

		private static readonly Lazy<UpdateSettings> _instance = new Lazy<UpdateSettings>(() => new UpdateSettings(
			Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "UpdaterSettings.ini"),
			Environment.GetCommandLineArgs()));

		internal UpdateSettings(string settingsPath, string[] args)
		{
			ApplicationName = IniFile.ReadIniFileString(settingsPath, Section, "ApplicationName");
			ApplicationProcess = IniFile.ReadIniFileString(settingsPath, Section, "ApplicationProcess");
			ApplicationProcessFile = ApplicationProcess.IsNullOrEmpty() ? null : Path.GetFileName(ApplicationProcess);
			NotAutoRun = IniFile.ReadIniFileString(settingsPath, Section, "NotAutoRun") == "1";
			CurrentVersion = ParseVersion(IniFile.ReadIniFileString(settingsPath, Section, "CurrentVersion"));
			UpdateServerAddress = IniFile.ReadIniFileString(settingsPath, Section, "UpdateServerAddress");
			UpdatesFilesTemporaryLocation = IniFile.ReadIniFileString(settingsPath, Section, "UpdatesFilesTemporaryLocation");
			if (UpdatesFilesTemporaryLocation.IsNullOrEmpty())
				UpdatesFilesTemporaryLocation = Path.Combine(Path.GetTempPath(), ApplicationName ?? string.Empty);

			HiddenMode = HasSwitch(args, "/hidden");
			CheckUpdate = HasSwitch(args, "/check");
			AskToUpdate = HasSwitch(args, "/ask");
		}

		public static UpdateSettings Instance
		{
			get { return _instance.Value; }
		}

		/// <summary>
		/// Nazwa aktualizowanego programu
		/// </summary>
		public string ApplicationName { get; private set; }

		/// <summary>
		/// Ścieżka do pliku wykonywalnego aktualizowanego programu
		/// </summary>
		public string ApplicationProcess { get; private set; }

		/// <summary>
		/// Nazwa pliku wykonywalnego aktualizowanego programu, po której szukany jest jego proces
		/// </summary>
		public string ApplicationProcessFile { get; private set; }

		/// <summary>
		/// Zainstalowana wersja (cztery liczby)
		/// </summary>
		public int[] CurrentVersion { get; private set; }

		/// <summary>
		/// Adres serwera aktualizacji
		/// </summary>
		public string UpdateServerAddress { get; private set; }

		/// <summary>
		/// Katalog na pobrane instalatory
		/// </summary>
		public string UpdatesFilesTemporaryLocation { get; private set; }

		/// <summary>
		/// Czy po instalacji nie uruchamiać programu
		/// </summary>
		public bool NotAutoRun { get; private set; }

		public bool HiddenMode { get; private set; }

		public bool CheckUpdate { get; private set; }

		public bool AskToUpdate { get; private set; }

		public bool ValidateSettings()
		{
			return !ApplicationName.IsNullOrEmpty() && !ApplicationProcess.IsNullOrEmpty() && CurrentVersion != null && !UpdateServerAddress.IsNullOrEmpty();
		}

		/// <summary>
		/// Zamienia wersję "a.b.c.d" na cztery liczby; null, gdy zapis jest niepoprawny.
		/// </summary>
		internal static int[] ParseVersion(string text)
		{
			Version version;
			if (!Version.TryParse(text, out version) || version.Revision < 0)
				return null;
			return new[] { version.Major, version.Minor, version.Build, version.Revision };
		}

		private static bool HasSwitch(string[] args, string name)
		{
			return Array.Exists(args, arg => string.Equals(arg, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
