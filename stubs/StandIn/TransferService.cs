// Stand-in for the transfer service: the bonus is the cost times the DonateRate of StandIn.xml.
using BJJ.Base.AlipayService;
using BJJ.Base.TransferService;
using System;
using System.Globalization;

namespace StandIn {
	public class TransferService : ITransferService
	{
		public DonateCostResult CalculateDonateCost(String methodName, String customerCode, double cost, String machineCode)
		{
			if (String.IsNullOrEmpty(customerCode) || cost <= 0) {
				return new DonateCostResult { ErrorCode = (int)ErrorCodeEnum.PARAM_NOT_VALIDATED };
			}
			String bonus = Math.Round(cost * (double)Program.Data.Attribute("DonateRate"), 2).ToString(CultureInfo.InvariantCulture);
			return new DonateCostResult {
				Success = true,
				ResultData = new DonateCostData { Cost = bonus, DonateTime = bonus, TCost = (String)Program.Data.Attribute("TCost") },
				ExtraInfo = (String)Program.Data.Attribute("ServiceType")
			};
		}
	}
}
