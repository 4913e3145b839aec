using BJJ.Base.LogService;
using NORNETO.Base.Model;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace BJJ.Base.WebApiService {
	/// <summary>
	/// Client of the equipment web API.
	/// </summary>
	public static class BLLEquipmentService
	{
		public static DateTime HeartBeatTime
		{
			get; set;
		}

		/// <summary>
		/// The tariff item of an equipment for a charge type; null when the API has none or
		/// cannot be reached.
		/// </summary>
		public static ChargeItemModel RetrieveChargeItem(int equipmentId, int chargeType)
		{
			String url = ConfigurationManager.AppSettings["EquipmentWebApiAddress"] + "/api/ChargeItem?equipmentId=" + equipmentId + "&chargeType=" + chargeType;
			try {
				using (WebClient client = new WebClient())
				using (Stream stream = client.OpenRead(url)) {
					return (ChargeItemModel)new XmlSerializer(typeof(ChargeItemModel)).Deserialize(stream);
				}
			} catch (Exception ex) {
				LogHelper.Instance.Write("获取收费项目失败: " + url + " " + ex.Message, EnumLogLevel.ERROR);
				return null;
			}
		}
	}
}
