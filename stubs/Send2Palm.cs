// Stand-in for the palm display: it logs what the palm would show.
using BJJ.Base.LogService;
using System;

namespace NORNETO.Base.Manager {
	public static class Send2Palm
	{
		public static void Send(String customerCode, String machineCode, String chargeCost)
		{
			LogHelper.Instance.Write("掌机显示: 客户 " + customerCode + " 机台 " + machineCode + " 金额 " + chargeCost, EnumLogLevel.INFO);
		}

		public static void LoopRefreshQRCodeToPalm()
		{
			LogHelper.Instance.Write("掌机刷新支付二维码", EnumLogLevel.INFO);
		}

		/// <summary>
		/// An order number: the machine and customer codes with a timestamp.
		/// </summary>
		public static String GetOutTradeNo(String machineCode, String customerCode)
		{
			return machineCode + customerCode + DateTime.Now.ToString("yyyyMMddHHmmssfff");
		}
	}
}
