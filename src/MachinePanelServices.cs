using System.Windows;

namespace NORNETO.Base.Service {
	public static class MachinePanelServices
	{
		/// <summary>
		/// Brings back the machine panel, the main window.
		/// </summary>
		public static void ShowPanel()
		{
			Application.Current.MainWindow.Show();
		}
	}
}
