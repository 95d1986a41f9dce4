/*
 * Ends the running program being updated before its installer runs. Run starts a worker thread and
 * returns at once, so success or failure is reported later from that thread. The worker first asks
 * every matching process to close its main window, then waits up to 15 seconds and kills any that
 * remain. It then waits up to 5 more seconds and succeeds only if no process with that name is
 * left.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Updater2.Tasks
{
	/// <summary>
	/// Task używany do zamknięcia działającego programu do zaktualizowania. Akcja uruchamiana automatycznie po pobraniu instalatora.
	/// </summary>
	public class CloseUpdatedProgramProcessTask : UpdaterTask
	{
		protected override void Run(params object[] parameters)
		{
			Log("Próba zamknięcia programu \"{0}\".", UpdateSettings.Instance.ApplicationName);
            Thread thrTask = new Thread(DoWork);
            thrTask.Start();
		}

        private void DoWork()
        {
            CloseN4(false);
            CloseN4(true);

            // Names are looked up without ".exe" because GetProcessesByName matches process names
            // without the extension.
            if (!IsProcessClosed(UpdateSettings.Instance.ApplicationProcessFile.Replace(".exe", ""), 5))
            {
                OnFailed(ErrorCode.Unknown);
                return;
            }

            Log("Program \"{0}\" jest nieuruchomiony.", UpdateSettings.Instance.ApplicationName);
            Thread.Sleep(500);
            OnSuccess();
        }

        /// <summary>
        /// With a_byKill false, it sends a close request to each instance with a main window
        /// (CloseMainWindow returns false otherwise) and releases that handle. With a_byKill true,
        /// it waits up to 15 seconds and kills whatever is still running, taken from a fresh list.
        /// Errors are swallowed; the final check in DoWork decides the outcome.
        /// </summary>
        private void CloseN4(bool a_byKill)
        {
            try
            {
                string l_processFile = UpdateSettings.Instance.ApplicationProcessFile;
                // Replace removes every ".exe" in the name, so "App.exe" becomes "App".
                l_processFile = l_processFile.Replace(".exe", "");
                Process[] l_processList = System.Diagnostics.Process.GetProcessesByName(l_processFile);
                if (l_processList.Length > 0)
                {
                    if (a_byKill)
                    {
                        if (!IsProcessClosed(l_processFile, 15))
                            foreach (Process l_process in System.Diagnostics.Process.GetProcessesByName(l_processFile))
                                l_process.Kill();
                    }
                    else
                    {
                        foreach (Process l_process in l_processList)
                            if (l_process.CloseMainWindow())
                                l_process.Close();
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // zdarzalo sie ze program nie mogl zabic programu
            }
            catch (Exception)
            {
                // najczesciej program juz byl zamkniety
            }
        }

        /// <summary>
        /// Polls once a second, up to a_TimeWaitingInSec times. It returns true as soon as no
        /// process has the name and false after the last poll; a zero or negative wait returns
        /// false without looking.
        /// </summary>
        private bool IsProcessClosed(string a_ProcessName, int a_TimeWaitingInSec)
        {
            while (a_TimeWaitingInSec > 0)
            {
                Process[] l_processList = System.Diagnostics.Process.GetProcessesByName(a_ProcessName);
                if (l_processList.Length <= 0)
                    return true;
                Thread.Sleep(1000);
                --a_TimeWaitingInSec;
            }
            return false;
        }

	}
}
