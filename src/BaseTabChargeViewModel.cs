/*
 * Builds the shared state of one charge tab. The constructor finds the tab's charge item, either
 * by scanning stored service items for matching equipment when ikind is 8 or by asking
 * BLLEquipmentService directly. It then reads the relay at the item's IO address and, if the
 * equipment appears to be running, fills in remaining time, used time and run state. After that it
 * loads the customer and machine codes, creates the Alipay client, fills the three-entry radio
 * list and derives ChargeType from it. ChargeCmd recomputes the charge type and then calls
 * DoCharge, which subclasses override.
 */
using BJJ.Base.AlipayService;
using BJJ.Base.ConfigTool;
using BJJ.Base.Core.Enum;
using BJJ.Base.Define;
using BJJ.Base.HardwareService;
using BJJ.Base.LogService;
using BJJ.Base.MessageHelper;
using BJJ.Base.NetService;
using BJJ.Base.ViewModel;
using BJJ.Base.WebApiService;
using BJJ.Business.AppData.AnalyseData;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using NORNETO.Base.Model;
using QRCoderDemo.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Media;

namespace NORNETO.Base.ViewModel.Balance {
	public class BaseTabChargeViewModel : ViewModelBase
	{
		public String Header
		{
			get; set;
		}
		public String ChargeTypeName
		{
			get; protected set;
		}

		public ChargeItemModel ChargeItemModel
		{
			get;
		}

		/// <summary>
		/// Radio-button states for the charge type choices; the index of the entry holding true is
		/// cast to eChargeType, so entry order must line up with that enum.
		/// </summary>
		public ObservableCollection<bool?> ChargeTypeList
		{
			get; set;
		}

		public RelayCommand ChargeCmd
		{
			get; set;
		}

		public ImageSource QrCode
		{
			get; set;
		}

		public bool IsValidated
		{
			get; set;
		}

		public String CustomerCode
		{
			get; set;
		}

		public String MachineCode
		{
			get; set;
		}

		public int MachineStep
		{
			get; set;
		}

		public String ChargeCost
		{
			get; set;
		}

		public String ActualChargeCost
		{
			get; set;
		}

		public String ActualDonateCost
		{
			get; set;
		}

		public String XmlChargeCost
		{
			get; set;
		}

		public Visibility MachineKeyboardVisibility
		{
			get; set;
		} = Visibility.Visible;

		private String currentQrPayCodeURL;

		/// <summary>
		/// The current payment code url; QrCode shows its QR image.
		/// </summary>
		public String CurrentQrPayCodeURL
		{
			get { return currentQrPayCodeURL; }
			// Each assignment, even of the same URL, rebuilds the QR image through CreateQrCode;
			// assigning null clears QrCode.
			set {
				currentQrPayCodeURL = value;
				CreateQrCode(value);
			}
		}

		public String CurrentQrPayCodeIdentityId
		{
			get; set;
		}

		public eChargeType ChargeType
		{
			get; set;
		}

		protected AlipayServiceClient Aliclient
		{
			get;
		}

		/// <summary>
		/// lkind is the charge kind handed to RetrieveChargeItem; ikind is either passed directly
		/// in the equipment position or, when it is 8, replaced by the id found in the service item
		/// scan.
		/// </summary>
		public BaseTabChargeViewModel(String headerstr, int lkind, int ikind)
		{
			this.Header = headerstr;
			int equipmentId = 0;
			if (ikind == 8) {
				SwitchEquipmentInfoModel switchEquipmentInfoModel = new SwitchEquipmentInfoModel();
				List<ServiceItemModel> list = new FileEquipmentInfoDB().RetrieveServiceItemModel();
				bool found = false;
				foreach (ServiceItemModel serviceItemModel in list) {
					EquipmentModel equipmentModelByServiceItem = switchEquipmentInfoModel.GetEquipmentModelByServiceItem(serviceItemModel.EquipmentItemID);
					// The first matching service item wins. lkind must be one of the item's
					// comma-separated charge types.
					if ((equipmentModelByServiceItem != null && serviceItemModel.EquipmentItemCode.ToString() == "297") || (equipmentModelByServiceItem != null && (equipmentModelByServiceItem.EquipmentClassID == 23 || equipmentModelByServiceItem.EquipmentClassID == 81 || (equipmentModelByServiceItem.EquipmentClassID == 11 && equipmentModelByServiceItem.EquipmentKindID == 15)) && serviceItemModel.Get("ChargeTypeList").ToString().Split(',').Contains(lkind.ToString()))) {
						found = true;
						equipmentId = equipmentModelByServiceItem.EquipmentID;
						break;
					}
				}
				// When no service item matches, an empty ChargeItemModel is used without querying
				// the service.
				if (found) {
					ChargeItemModel = BLLEquipmentService.RetrieveChargeItem(equipmentId, lkind);
				} else {
					ChargeItemModel = new ChargeItemModel();
				}
			} else {
				ChargeItemModel = BLLEquipmentService.RetrieveChargeItem(ikind,lkind);
			}

			// A null result is replaced by an empty model, so ChargeItemModel is never null after
			// construction and the relay check below is skipped.
			if (ChargeItemModel == null)
			{
				ChargeItemModel = new ChargeItemModel();
			} else {
				SwitchEquipmentInfoModel switchEquipmentInfoModel = new SwitchEquipmentInfoModel();
				EquipmentModel equipmentModelByServiceItem = switchEquipmentInfoModel.GetEquipmentModelByServiceItem(ChargeItemModel.ServiceItemID);
				if (equipmentModelByServiceItem != null) {
					// The equipment's IO address overrides the item's own, and it decides whether
					// the relay is read at all.
					ChargeItemModel.IOAddr = equipmentModelByServiceItem.IOAddress;
				}
				FormulaParser formulaParser = new FormulaParser();
				bool isRunning = false;
				float usedTime = 0f;
				if (!string.IsNullOrEmpty(ChargeItemModel.IOAddr)) {
					try {
						// Read failures are only logged; the item then keeps the times and status
						// it was loaded with.
						double[] relayStatus = AIOHelperClient.DOGetFormalStatus(formulaParser.AddressToArr(ChargeItemModel.IOAddr));
						// EquipON decides which status slot must read 0.0 for the equipment to
						// count as running: slot 0 when EquipON is 1, slot 1 when it is 0.
						if (relayStatus != null && relayStatus.Length > 0 && ((ChargeItemModel.EquipON == 1 && relayStatus[0] == 0.0) || (ChargeItemModel.EquipON == 0 && relayStatus[1] == 0.0))) {
							isRunning = true;
							// Used time is scaled from relayStatus[0]. For example, 0.5 gives
							// about 4320.
							usedTime = (float)(relayStatus[0] / 0.00011574f);
						}
					} catch (Exception ex) {
						LogHelper.Instance.Write("我是获取继电器状态异常" + ex.ToString(), EnumLogLevel.ERROR);
					}
				}
				// Times are overwritten only when the equipment is running, AvailableTimeOneSecond
				// is positive, and either a run start time exists or the server time is later than
				// the last heartbeat time.
				if (isRunning && ChargeItemModel.AvailableTimeOneSecond > 0 && (!string.IsNullOrEmpty(EquipmentStateModel.Instance.RunInfo.StartTime) || formulaParser.StringToDateTime(EquipmentStateModel.Instance.RunInfo.ServerTime, "yyyy-MM-dd HH:mm:ss") > BLLEquipmentService.HeartBeatTime)) {
					// Remaining seconds are truncated to an int; for example,
					// AvailableTimeOneSecond 5000 with usedTime 4320 gives LastTime 680.
					ChargeItemModel.LastTime = (int)((double)ChargeItemModel.AvailableTimeOneSecond - usedTime);
					ChargeItemModel.HaveUsedTime = (int)usedTime;
					// The status becomes one of two LocalRunState values, depending on whether the
					// machine treats the recorded start time as a vent device run.
					if (EquipmentStateModel.Instance.GetMachine().IsVentDevice(EquipmentStateModel.Instance.RunInfo.StartTime)) {
						ChargeItemModel.Status = LocalRunState.通风中.ToString();
					} else {
						ChargeItemModel.Status = LocalRunState.洗浴中.ToString();
					}
				}
			}
			// Order matters: the list must exist and be filled by InitRadioList before
			// CalculateChargeType reads it, and InitCommand runs last.
			ChargeTypeList = new ObservableCollection<bool?>();
			Aliclient = GetAliSrcClient();
			UpdateCostTabValidate();
			InitRadioList(ChargeTypeList, 3);
			CalculateChargeType();
			InitCommand();
		}

		public void SetHelper(MessageHelperBase messageHelper)
		{
		}

		protected virtual void InitCommand()
		{
			// The charge type is recomputed on each run because the radio selection may have
			// changed since construction.
			ChargeCmd = new RelayCommand(delegate {
				CalculateChargeType();
				DoCharge();
			});
		}

		/// <summary>
		/// Empty in this class; subclasses put their payment steps in overrides.
		/// </summary>
		protected virtual void DoCharge()
		{
		}

		protected void CreateQrCode(string codeurl)
		{
			if (codeurl == null) {
				QrCode = null;
				OnPropertyChanged("QrCode");
			} else {
				// The URL is encoded at QR version 7 with medium error correction, and the buffer
				// is then converted into a bitmap for binding.
				byte[] codeBuffer = QRcode.GenerateBarCodeBuffer(codeurl, 4, QRcode.QRCodeVersion.Version7, QRcode.ErrorCorrectLevel.Medium);
				QrCode = QRcode.BufferToBitmapSource(ref codeBuffer);
				OnPropertyChanged("QrCode");
			}
		}

		/// <summary>
		/// Takes the codes and the step from the machine settings; the tab is valid when both
		/// codes are set.
		/// </summary>
		protected void UpdateCostTabValidate()
		{
			BalanceConfigModel balanceCfg = ServiceLocator.Current.GetInstance<BalanceConfigModel>();
			CustomerCode = balanceCfg.CustomerCode;
			MachineCode = balanceCfg.MachineCode;
			MachineStep = balanceCfg.MachineStep;
			IsValidated = !string.IsNullOrEmpty(CustomerCode) && !string.IsNullOrEmpty(MachineCode);
		}

		protected virtual bool ValidateCost()
		{
			return true;
		}

		protected AlipayServiceClient GetAliSrcClient()
		{
			SendOptions msgOption = new SendOptions {
				TimeOut = 60000
			};
			// The service address comes from the config file, with the fixed service path
			// appended.
			EndpointAddress remoteAddress = new EndpointAddress(new ConfigFileHelper().GetAliPayServiceAddress() + "/AlipayService/AlipayService.svc");
			return new AlipayServiceClient(remoteAddress) {
				SendOptions = msgOption
			};
		}

		protected void InitRadioList(ObservableCollection<bool?> obList, int num)
		{
			// Entries are added only when the list exists and is empty, so a second call adds
			// nothing; with num 3 the list becomes true, false, false.
			if (obList != null && obList.Count() <= 0) {
				for (int i = 0; i < num; i++) {
					if (i == 0) {
						obList.Add(true);
					} else {
						obList.Add(false);
					}
				}
			}
		}

		private void CalculateChargeType()
		{
			// With the default list of true, false, false, IndexOf returns 0, giving the enum
			// value 0.
			ChargeType = (eChargeType)ChargeTypeList.IndexOf(true);
			ChargeTypeName = ChargeType.ToString();
		}
	}
}
