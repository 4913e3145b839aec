using System;

namespace NORNETO.Base.Model {
	/// <summary>
	/// A tariff item of the equipment web API, with the run state the charge tab works out.
	/// </summary>
	public class ChargeItemModel
	{
		public int ServiceItemID
		{
			get; set;
		}

		public String IOAddr
		{
			get; set;
		}

		public int EquipON
		{
			get; set;
		}

		public float AvailableTimeOneSecond
		{
			get; set;
		}

		public int LastTime
		{
			get; set;
		}

		public int HaveUsedTime
		{
			get; set;
		}

		public String Status
		{
			get; set;
		}

		public int LocalKind
		{
			get; set;
		}
	}
}
