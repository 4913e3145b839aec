/*
 * Starts the WPF app. It configures log4net from the app config, initializes the MVVM Light
 * dispatcher helper, registers BalanceConfigModel in SimpleIoc, and then starts a
 * CostChargeViewModel and shows a ChargeWindow bound to it.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using log4net;
using log4net.Config;
using NORNETO.Base.Model;
using NORNETO.Base.ViewModel.Balance;
using System.Windows;

namespace NORNETO.Base {
	public partial class App : Application
	{
		public ILog AppLogger
		{
			get;
		} = LogManager.GetLogger(typeof(App));

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			XmlConfigurator.Configure();
			// DispatcherHelper.Initialize captures the current thread's dispatcher, so it must run
			// here on the UI thread before anything marshals work through DispatcherHelper.
			DispatcherHelper.Initialize();
			ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
			// Register only maps the type; SimpleIoc builds the instance on its first resolve, so
			// a bad appSetting throws at that point rather than here.
			SimpleIoc.Default.Register<BalanceConfigModel>();
			CostChargeViewModel costChargeViewModel = new CostChargeViewModel();
			costChargeViewModel.StartViewModel();
			new ChargeWindow { DataContext = costChargeViewModel }.Show();
		}
	}
}
