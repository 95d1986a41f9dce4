using System;
using System.Net;
using System.Threading;

namespace Updater2.Tasks
{
	/// <summary>
	/// Task pobierający z serwera (version.txt) numer najnowszej wersji i sumę kontrolną jej instalatora.
	/// </summary>
	public class GetAvaliableVersionTask : UpdaterTask
	{
		/// <summary>
		/// Najnowsza wersja na serwerze
		/// </summary>
		public int[] AvaliableVersion { get; private set; }

		/// <summary>
		/// Suma kontrolna (MD5) instalatora na serwerze
		/// </summary>
		public String SumControl { get; private set; }

		protected override void Run(params object[] parameters)
		{
			Log("Sprawdzanie dostępnej wersji.");
			Thread thrTask = new Thread(DoWork);
			thrTask.Start();
		}

		private void DoWork()
		{
			try
			{
				string[] lines;
				using (var client = new WebClient())
					lines = client.DownloadString(ServerFileAddress("version.txt")).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				AvaliableVersion = UpdateSettings.ParseVersion(lines[0]);
				if (AvaliableVersion == null || lines.Length < 2)
					throw new FormatException("Niepoprawny plik version.txt.");
				SumControl = lines[1].Trim().ToLowerInvariant();
			}
			catch (Exception e)
			{
				OnNetworkFailed(e);
				return;
			}

			if (Controler.Cancel)
			{
				OnFailed(ErrorCode.Canceled);
				return;
			}
			Log("Dostępna wersja to: {0}.{1}.{2}.{3}", AvaliableVersion[0], AvaliableVersion[1], AvaliableVersion[2], AvaliableVersion[3]);
			OnSuccess();
		}
	}
}
