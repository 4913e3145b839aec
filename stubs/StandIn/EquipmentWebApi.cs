// Stand-in for the equipment web API: GET /api/ChargeItem?equipmentId=&chargeType= answers the
// tariff item of StandIn.xml, or 404 Not Found.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace StandIn {
	public static class EquipmentWebApi
	{
		public static void Serve(HttpListener listener)
		{
			while (true) {
				HttpListenerContext context = listener.GetContext();
				HttpListenerRequest request = context.Request;
				XElement item = Program.Data.Elements("ChargeItem").FirstOrDefault(e => (String)e.Attribute("EquipmentID") == request.QueryString["equipmentId"] && (String)e.Attribute("ChargeType") == request.QueryString["chargeType"]);
				if (request.Url.AbsolutePath != "/api/ChargeItem" || item == null) {
					context.Response.StatusCode = 404;
				} else {
					byte[] body = Encoding.UTF8.GetBytes(item.Element("ChargeItemModel").ToString());
					context.Response.ContentType = "application/xml; charset=utf-8";
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
				context.Response.Close();
			}
		}
	}
}
