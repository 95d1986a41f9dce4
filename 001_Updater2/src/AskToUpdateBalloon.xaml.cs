/*
 * Balloon content offering to install a downloaded update. It shows the version and the program
 * name, hands installation over to the main window, or simply closes its own balloon.
 */
using System.Windows;
using System.Windows.Controls;
using H.NotifyIcon;

namespace Updater2
{
	/// <summary>
	/// Dymek w trybie ukrytym z pytaniem o instalację pobranej aktualizacji.
	/// </summary>
	public partial class AskToUpdateBalloon : UserControl
	{
		public AskToUpdateBalloon(string versionInfo)
		{
			InitializeComponent();
			// The program name comes from the lazily created settings singleton, so the settings
			// file is read on first use.
			versionText.Text = string.Format("Dostępna jest aktualizacja {0} programu \"{1}\".", versionInfo, UpdateSettings.Instance.ApplicationName);
		}

		private void Install_Click(object sender, RoutedEventArgs e)
		{
			((MainWindow)Application.Current.MainWindow).RunInstaller();
		}

		private void Later_Click(object sender, RoutedEventArgs e)
		{
			TaskbarIcon.GetParentTaskbarIcon(this).CloseBalloon();
		}
	}
}
