// Stand-in for the transfer service: the bonus is the cost times the DonateRate of StandIn.xml.
using BJJ.Base.AlipayService;
using BJJ.Base.TransferService;
using System;
using System.Globalization;
using System.Xml.Linq;

namespace StandIn {
	public class TransferService : ITransferService
	{
		public DonateCostResult CalculateDonateCost(String methodName, String customerCode, double cost, String machineCode)
		{
			if (String.IsNullOrEmpty(customerCode) || cost <= 0) {
				return new DonateCostResult { ErrorCode = (int)ErrorCodeEnum.PARAM_NOT_VALIDATED };
			}
			XElement settings = Program.LoadData();
			String bonus = Math.Round(cost * (double)settings.Attribute("DonateRate"), 2).ToString(CultureInfo.InvariantCulture);
			return new DonateCostResult {
				Success = true,
				ResultData = new DonateCostData { Cost = bonus, DonateTime = bonus, TCost = (String)settings.Attribute("TCost") },
				ExtraInfo = (String)settings.Attribute("ServiceType")
			};
		}
	}
}
