/*
 * Downloads an installer from the update server to a given path on a separate thread and reports
 * progress in kilobytes. On a network error or a cancellation it deletes the partial file and
 * fails with the matching code.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Updater2.Tasks
{
	/// <summary>
	/// Task pobierający instalator wersji <paramref name="AvaliableVersion"/> z serwera do wskazanego pliku, z postępem w kilobajtach.
	/// </summary>
	public class DownloadAvaliableVersionUpdateTask : UpdaterTask
	{
		/// <summary>
		/// Wersja instalatora
		/// </summary>
		public int[] AvaliableVersion { get; private set; }

		/// <summary>
		/// Suma kontrolna pliku na serwerze
		/// </summary>
		public String SumControl { get; private set; }

		private string _filePath;

		protected override void Run(params object[] parameters)
		{
			// Parameters must come in this order: version array, target file path, checksum
			// string.
			AvaliableVersion = (int[])parameters[0];
			_filePath = (string)parameters[1];
			SumControl = (String)parameters[2];
			Log("Pobieranie pliku aktualizacji {0}.", Path.GetFileName(_filePath));
			Thread thrTask = new Thread(DoWork);
			thrTask.Start();
		}

		private void DoWork()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
				using (var response = WebRequest.Create(ServerFileAddress(Path.GetFileName(_filePath))).GetResponse())
				using (var input = response.GetResponseStream())
				using (var output = File.Create(_filePath))
				{
					// The maximum is at least 1 even when the length is unknown (-1) or under 1
					// KB. For example, 307200 bytes gives 307200 / 1024 = 300.
					OnProgressBegin(Math.Max(1, (int)(response.ContentLength / 1024)));
					var buffer = new byte[65536];
					long total = 0;
					int read;
					// Cancel is checked before every read, so a cancel request stops the loop
					// after the current chunk has been written.
					while (!Controler.Cancel && (read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						output.Write(buffer, 0, read);
						total += read;
						OnProgressUpdate((int)Math.Min(total / 1024, Progress.MaxValue));
					}
					OnProgressEnd();
				}
			}
			catch (Exception e)
			{
				DeletePartFile();
				OnNetworkFailed(e);
				return;
			}

			if (Controler.Cancel)
			{
				DeletePartFile();
				Log("Pobieranie przerwane.");
				OnFailed(ErrorCode.Canceled);
				return;
			}
			OnSuccess();
		}

		private void DeletePartFile()
		{
			try
			{
				File.Delete(_filePath);
			}
			catch (Exception)
			{
				// katalog mogl nie powstac
			}
		}
	}
}
