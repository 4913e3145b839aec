using BJJ.BLL.NetApp;
using System.Windows;

namespace NORNETO.Base {
	/// <summary>
	/// The main window: the charge page, with the help topic of the current tab.
	/// </summary>
	public partial class ChargeWindow : Window
	{
		public ChargeWindow()
		{
			InitializeComponent();
			AppDataProxy.Instance.SetHelperEvt += (sender, args) => HelpTopic.Text = args.HelpModelType;
		}
	}
}
