namespace BJJ.Base.Define {
	public enum LocalRunState
	{
		洗浴中,
		通风中
	}

	/// <summary>
	/// Help topics, named by the LocalKind of a tab's tariff item.
	/// </summary>
	public enum EnumHelpModel
	{
		金额充值 = 1,
		套餐充值 = 2
	}
}
