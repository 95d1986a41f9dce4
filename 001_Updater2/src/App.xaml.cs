using System.Windows;

namespace Updater2
{
	public partial class App : Application
	{
		/// <summary>
		/// Czy aktualizator ma się zamknąć, bo działa już inny (powiadomiony przez <see cref="InstanceChecker"/>).
		/// </summary>
		public bool CloseUpdater { get; private set; }

		protected override void OnStartup(StartupEventArgs e)
		{
			CloseUpdater = InstanceChecker.IsAnotherInstanceRunning();
			base.OnStartup(e);
		}
	}
}
