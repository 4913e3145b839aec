using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BJJ.Business.AppData.AnalyseData {
	/// <summary>
	/// A service item record of EquipmentInfo.xml.
	/// </summary>
	public class ServiceItemModel
	{
		private readonly XElement record;

		public ServiceItemModel(XElement record)
		{
			this.record = record;
		}

		public int EquipmentItemID
		{
			get { return (int)record.Attribute("EquipmentItemID"); }
		}

		public int EquipmentItemCode
		{
			get { return (int)record.Attribute("EquipmentItemCode"); }
		}

		public object Get(String name)
		{
			return (String)record.Attribute(name);
		}
	}

	/// <summary>
	/// An equipment record of EquipmentInfo.xml: the equipment that serves ServiceItemID.
	/// </summary>
	public class EquipmentModel
	{
		public int EquipmentID
		{
			get; set;
		}

		public int EquipmentClassID
		{
			get; set;
		}

		public int EquipmentKindID
		{
			get; set;
		}

		public String IOAddress
		{
			get; set;
		}

		public int ServiceItemID
		{
			get; set;
		}
	}

	public class FileEquipmentInfoDB
	{
		internal static XElement Load()
		{
			return XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EquipmentInfo.xml"));
		}

		public List<ServiceItemModel> RetrieveServiceItemModel()
		{
			return Load().Elements("ServiceItem").Select(e => new ServiceItemModel(e)).ToList();
		}
	}

	public class SwitchEquipmentInfoModel
	{
		private readonly List<EquipmentModel> equipments = FileEquipmentInfoDB.Load().Elements("Equipment").Select(e => new EquipmentModel {
			EquipmentID = (int)e.Attribute("EquipmentID"),
			EquipmentClassID = (int)e.Attribute("EquipmentClassID"),
			EquipmentKindID = (int)e.Attribute("EquipmentKindID"),
			IOAddress = (String)e.Attribute("IOAddress"),
			ServiceItemID = (int)e.Attribute("ServiceItemID")
		}).ToList();

		/// <summary>
		/// The equipment that serves the service item, or null.
		/// </summary>
		public EquipmentModel GetEquipmentModelByServiceItem(int serviceItemId)
		{
			return equipments.FirstOrDefault(e => e.ServiceItemID == serviceItemId);
		}
	}

	public class FormulaParser
	{
		/// <summary>
		/// The channel numbers of a relay address: "1,2" gives 1 and 2.
		/// </summary>
		public int[] AddressToArr(String address)
		{
			return address.Split(',').Select(int.Parse).ToArray();
		}

		/// <summary>
		/// DateTime.MinValue when text does not parse in format.
		/// </summary>
		public DateTime StringToDateTime(String text, String format)
		{
			DateTime result;
			return DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
		}
	}

	public class RunInfoModel
	{
		public String StartTime
		{
			get; set;
		}

		public String ServerTime
		{
			get; set;
		}
	}

	public class MachineModel
	{
		public bool VentDevice
		{
			get; set;
		}

		/// <summary>
		/// True for a ventilation device once a run has started.
		/// </summary>
		public bool IsVentDevice(String startTime)
		{
			return VentDevice && !string.IsNullOrEmpty(startTime);
		}
	}

	/// <summary>
	/// The machine record and the saved run state of EquipmentInfo.xml.
	/// </summary>
	public class EquipmentStateModel
	{
		private readonly MachineModel machine;

		private EquipmentStateModel()
		{
			XElement root = FileEquipmentInfoDB.Load();
			XElement runInfo = root.Element("RunInfo");
			RunInfo = new RunInfoModel { StartTime = (String)runInfo.Attribute("StartTime"), ServerTime = (String)runInfo.Attribute("ServerTime") };
			machine = new MachineModel { VentDevice = (bool)root.Element("Machine").Attribute("VentDevice") };
		}

		public static EquipmentStateModel Instance
		{
			get;
		} = new EquipmentStateModel();

		public RunInfoModel RunInfo
		{
			get;
		}

		public MachineModel GetMachine()
		{
			return machine;
		}
	}
}
