/*
 * Hosts the charge tabs and passes the current tab's QR image and charge type name through to the
 * view. StartViewModel creates the commands and builds an amount tab and a package tab, making the
 * first one current. A tab change swaps the current tab and raises a helper event that describes
 * the new tab's charge item. The two forwarded properties raise no change notifications on their
 * own; the Loaded command raises them.
 */
using BJJ.Base.Define;
using BJJ.Base.ModelBase;
using BJJ.Base.ViewModel;
using BJJ.BLL.NetApp;
using BJJ.Controls.Extend;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace NORNETO.Base.ViewModel.Balance {
	public partial class CostChargeViewModel : ControlViewModel
	{
		private BaseTabChargeViewModel curTabViewModel;

		public ImageSource QrCode
		{
			get { return curTabViewModel.QrCode; }
		}

		public String ChargeTypeName
		{
			get { return curTabViewModel.ChargeTypeName; }
		}

		public ObservableCollection<ViewModelBase> TabControlList
		{
			get; set;
		}

		public int TabSelectedIndex
		{
			get; set;
		}

		public RelayCommand GridLoadedCmd
		{
			get; set;
		}

		public RelayCommand<RoutedEventWithElement> TabSelectChangedCmd
		{
			get; set;
		}

		public override void StartViewModel()
		{
			GridLoadedCmd = new RelayCommand(Loaded);
			TabSelectChangedCmd = new RelayCommand<RoutedEventWithElement>(TabSelectChanged);
			InitTabData();
		}

		private void Loaded()
		{
			OnPropertyChanged("ChargeTypeName");
			OnPropertyChanged("QrCode");
		}

		private void InitTabData()
		{
			// Both tabs pass 8 as ikind, so each finds its charge item through the service item
			// scan; lkind 1 and 2 select the charge kinds.
			TabControlList = new ObservableCollection<ViewModelBase> {
				new CostTabChargeVM("金额充值", 1, 8),
				new PackageTabChargeVM("套餐充值", 2, 8)
			};
			curTabViewModel = (BaseTabChargeViewModel)TabControlList[0];
		}

		private void TabSelectChanged(RoutedEventWithElement routeeventobj)
		{
			// TabSelectedIndex must already hold the new index when this runs, since it indexes
			// TabControlList directly.
			curTabViewModel = (BaseTabChargeViewModel)TabControlList[TabSelectedIndex];
			ConfigTabResultEvtEventArgs configTabResultEvtEventArgs = new ConfigTabResultEvtEventArgs();
			// LocalKind is cast to EnumHelpModel, and the name of that value is sent as the help
			// model type.
			configTabResultEvtEventArgs.HelpModelType = Enum.GetName(typeof(EnumHelpModel), (EnumHelpModel)curTabViewModel.ChargeItemModel.LocalKind);
			configTabResultEvtEventArgs.ServiceItemID = curTabViewModel.ChargeItemModel.ServiceItemID;
			configTabResultEvtEventArgs.LocalKind = curTabViewModel.ChargeItemModel.LocalKind;
			AppDataProxy.Instance.OnSetHelperEvt(this, configTabResultEvtEventArgs);
		}
	}
}
