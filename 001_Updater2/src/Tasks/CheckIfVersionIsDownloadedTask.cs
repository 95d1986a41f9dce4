/*
 * Checks whether the installer for a given version is already in the temporary updates folder and
 * whether its checksum matches the server's. It takes the version array and checksum as parameters
 * and records them, the expected path and the result for the caller to read. It reports success
 * whether or not the file is usable; only unexpected errors, such as bad parameters, report an
 * Unknown failure.
 */
using System;
using System.IO;

namespace Updater2.Tasks
{
	/// <summary>
	/// Task używany do sprawdzania czy istnieje plik <paramref name="AvaliableVersion"/> w katalogu instalatorów.
	/// </summary>
	public class CheckIfVersionIsDownloadedTask : UpdaterTask
	{
        /// <summary>
        /// Wersja instalatora
        /// </summary>
		public int[] AvaliableVersion { get; private set; }

        /// <summary>
        /// Czy plik istnieje
        /// </summary>
        public bool FileExists { get; private set; }

        /// <summary>
        /// ścieżka do pliku na dysku
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Suma kontrolna pliku na serwerze
        /// </summary>
        public String SumControl { get; private set; }


		protected override void Run(params object[] parameters)
		{
			try {
                // parameters[0] is the four-part version and parameters[1] the expected checksum
                // string; a missing or mistyped entry throws and ends in an Unknown failure.
                var version = (int[])parameters[0];
                SumControl = (String)parameters[1];
				AvaliableVersion = version;
                // A version of {2,1,0,15} gives Install_2_1_0_15.exe.
                var installerFileName = string.Format("Install_{0}_{1}_{2}_{3}.exe", version[0], version[1], version[2], version[3]);
				var installerFile = Path.Combine(UpdateSettings.Instance.UpdatesFilesTemporaryLocation, installerFileName);
				FileExists = File.Exists(installerFile);
                // Set whether or not the file exists, so the caller knows the expected path for a
                // download.
                FilePath = installerFile;

                // A checksum mismatch or hashing error counts as no file: the copy is deleted,
                // with delete errors ignored, so the next step fetches a fresh one.
                if (FileExists)
                {
                    // sprawdzenie sumy kontrolnej
                    try
                    {
                        var fileChecksum = SumHelper.ComputeHash(FilePath);
                        Log("Suma pliku na dysku: {0}", fileChecksum);
                        if (SumControl != fileChecksum)
                            throw new Exception();
                    }
                    catch (Exception)
                    {
                        FileExists = false;
                        try
                        {
                            File.Delete(FilePath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Success is reported in both cases; FileExists tells the caller which case it
                // was.
                OnSuccess();
			}
			catch (Exception e)
			{
                Log("Błąd podczas sprawdzania pliku instalacyjnego: {0}.", e.Message);
                OnFailed(ErrorCode.Unknown);
			}
		}
	}
}
