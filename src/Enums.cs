namespace BJJ.Base.Core.Enum {
	public enum MachineTypeEnum
	{
		Grade2Machine,
		Grade3Machine
	}

	public enum ServiceType
	{
		HongBao,
		SoftInputMode
	}

	public enum EnumProductType
	{
		RowCash,
		Rowdrive
	}

	/// <summary>
	/// The payment types, in the order of the amount tab's radio buttons.
	/// </summary>
	public enum eChargeType
	{
		ALIPAY2,
		ALIPAY1,
		WXPAY3
	}
}
