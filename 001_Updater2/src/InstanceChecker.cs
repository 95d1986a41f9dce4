using System;
using System.Threading;
using System.Windows.Threading;

namespace Updater2
{
	/// <summary>
	/// Pilnuje, by działał jeden aktualizator: kolejne uruchomienie tylko powiadamia pierwszy, a ten wywołuje <see cref="MainWindow.OnStartedNewInstance"/>.
	/// </summary>
	public static class InstanceChecker
	{
		private static Mutex _instanceMutex;
		private static EventWaitHandle _newInstanceEvent;
		private static MainWindow _mainWindow;

		/// <summary>
		/// Czy działa już inny aktualizator; jeśli tak, zostaje powiadomiony o tym uruchomieniu.
		/// </summary>
		public static bool IsAnotherInstanceRunning()
		{
			bool createdNew;
			_instanceMutex = new Mutex(true, "Updater2.Instance", out createdNew);
			_newInstanceEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "Updater2.NewInstance");
			if (!createdNew)
			{
				_newInstanceEvent.Set();
				return true;
			}

			new Thread(WaitForNewInstances) { IsBackground = true }.Start();
			return false;
		}

		public static void SetMainWindow(MainWindow mainWindow)
		{
			_mainWindow = mainWindow;
		}

		private static void WaitForNewInstances()
		{
			while (_newInstanceEvent.WaitOne())
			{
				var mainWindow = _mainWindow;
				if (mainWindow != null)
					mainWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(mainWindow.OnStartedNewInstance));
			}
		}
	}
}
