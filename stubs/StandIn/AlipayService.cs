// Stand-in for the payment service: every answer is a pay url built from the request, on this
// stand-in's own address; nothing is ever paid.
using BJJ.Base.AlipayService;
using System;
using System.Configuration;
using System.Globalization;

namespace StandIn {
	public class AlipayService : IAlipayService
	{
		public ChargeResult MoneyChargeByModel(String machineKey, String chargeCost, String donateCost)
		{
			return Charge("alipay", machineKey, chargeCost, donateCost);
		}

		public ChargeResult MoneyChargeCode(String machineKey, String productCode)
		{
			return Answer(!String.IsNullOrEmpty(machineKey) && !String.IsNullOrEmpty(productCode), "alipaycode", "key=" + machineKey + "&product=" + productCode);
		}

		public ChargeResult WxPayChargeByModel(String machineKey, String chargeCost, String donateCost)
		{
			return Charge("wxpay", machineKey, chargeCost, donateCost);
		}

		public ChargeResult PackageAliPayByModel(String productCode, String outTradeNo, int packIndex)
		{
			return Package("alipay", productCode, outTradeNo, packIndex);
		}

		public ChargeResult PackageWebPayByModel(String productCode, String outTradeNo, int packIndex)
		{
			return Package("web", productCode, outTradeNo, packIndex);
		}

		public ChargeResult PackageWxPayByModel(String productCode, String outTradeNo, int packIndex)
		{
			return Package("wxpay", productCode, outTradeNo, packIndex);
		}

		private static ChargeResult Charge(String kind, String machineKey, String chargeCost, String donateCost)
		{
			decimal cost;
			return Answer(!String.IsNullOrEmpty(machineKey) && decimal.TryParse(chargeCost, NumberStyles.Number, CultureInfo.InvariantCulture, out cost) && cost > 0, kind, "key=" + machineKey + "&cost=" + chargeCost + "&donate=" + donateCost);
		}

		private static ChargeResult Package(String kind, String productCode, String outTradeNo, int packIndex)
		{
			return Answer(!String.IsNullOrEmpty(productCode) && !String.IsNullOrEmpty(outTradeNo) && packIndex >= 0, kind, "product=" + productCode + "&order=" + outTradeNo + "&pack=" + packIndex);
		}

		/// <summary>
		/// A WeChat url comes as AuthCodeUrl, any other as ResultData; an invalid request gets
		/// PARAM_NOT_VALIDATED.
		/// </summary>
		private static ChargeResult Answer(bool valid, String kind, String query)
		{
			if (!valid) {
				return new ChargeResult { ErrorCode = (int)ErrorCodeEnum.PARAM_NOT_VALIDATED };
			}
			String url = ConfigurationManager.AppSettings["AliPayServiceAddress"] + "/pay/" + kind + "?" + query;
			return kind == "wxpay" ? new ChargeResult { Success = true, AuthCodeUrl = url } : new ChargeResult { Success = true, ResultData = url };
		}
	}
}
