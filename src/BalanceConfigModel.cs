/*
 * Holds the machine's settings as typed properties that views can bind to through ViewModelBase.
 * The constructor reads them all at once from App.config appSettings. ShowPanel brings the main
 * window back.
 */
using BJJ.Base.Core.Enum;
using BJJ.Base.Model;
using BJJ.Base.ViewModel;
using NORNETO.Base.Service;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;

namespace NORNETO.Base.Model {
	/// <summary>
	/// The machine's settings and state, read from the appSettings of App.config.
	/// </summary>
	public class BalanceConfigModel : ViewModelBase
	{
		public BalanceConfigModel()
		{
			NameValueCollection settings = ConfigurationManager.AppSettings;
			// Enum.Parse is case-sensitive and throws on a missing (null) or unknown name, so a
			// bad PageType, SelectedServiceType or ProductType stops construction.
			PageType = (MachineTypeEnum)Enum.Parse(typeof(MachineTypeEnum), settings["PageType"]);
			SelectedServiceType = (ServiceType)Enum.Parse(typeof(ServiceType), settings["SelectedServiceType"]);
			// First throws when no entry in DefaultChargeCode has the configured code; only "1"
			// and "2" exist, so "3" or a missing key fails here.
			SelectedChargeCode = ChargeCodeModel.DefaultChargeCode.First(p => p.Code == settings["SelectedChargeCode"]);
			// bool.Parse accepts "True" or "False" in any letter case and throws on any other
			// text, null included.
			IsBalancePanelAvailable = bool.Parse(settings["IsBalancePanelAvailable"]);
			ProductType = (EnumProductType)Enum.Parse(typeof(EnumProductType), settings["ProductType"]);
			ProductCode = settings["ProductCode"];
			MachineCode = settings["MachineCode"];
			CustomerCode = settings["CustomerCode"];
			// int.Parse throws on null or on text that is not a whole number, such as "1.5".
			MachineStep = int.Parse(settings["MachineStep"]);
		}

		public MachineTypeEnum PageType
		{
			get; set;
		}

		public ServiceType SelectedServiceType
		{
			get; set;
		}

		public ChargeCodeModel SelectedChargeCode
		{
			get; set;
		}

		public bool IsBalancePanelAvailable
		{
			get; set;
		}

		public EnumProductType ProductType
		{
			get; set;
		}

		public String ProductCode
		{
			get; set;
		}

		public String MachineCode
		{
			get; set;
		}

		public String CustomerCode
		{
			get; set;
		}

		public int MachineStep
		{
			get; set;
		}

		public void ShowPanel()
		{
			MachinePanelServices.ShowPanel();
		}
	}
}
