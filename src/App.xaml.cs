using log4net;
using System.Windows;

namespace NORNETO.Base {
	public partial class App : Application
	{
		public ILog AppLogger
		{
			get;
		} = LogManager.GetLogger(typeof(App));
	}
}
