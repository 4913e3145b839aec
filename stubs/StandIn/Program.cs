// Stand-in host for the payment service, the transfer service and the equipment web API: it serves
// them on the loopback addresses of src/App.config until it is stopped.
using BJJ.Base.AlipayService;
using BJJ.Base.TransferService;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading;
using System.Xml.Linq;

namespace StandIn {
	public static class Program
	{
		public static void Main()
		{
			Start();
			Console.WriteLine("The stand-ins are serving; Ctrl+C stops them.");
			Thread.Sleep(Timeout.Infinite);
		}

		public static void Start()
		{
			Open(typeof(AlipayService), typeof(IAlipayService), ConfigurationManager.AppSettings["AliPayServiceAddress"] + "/AlipayService/AlipayService.svc");
			ClientSection clients = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
			Open(typeof(TransferService), typeof(ITransferService), clients.Endpoints[0].Address.ToString());
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(ConfigurationManager.AppSettings["EquipmentWebApiAddress"] + "/");
			listener.Start();
			new Thread(() => EquipmentWebApi.Serve(listener)) { IsBackground = true }.Start();
		}

		/// <summary>
		/// StandIn.xml, read once: the stand-ins' settings and tariff items.
		/// </summary>
		internal static readonly XElement Data = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandIn.xml"));

		private static void Open(Type service, Type contract, String address)
		{
			ServiceHost host = new ServiceHost(service, new Uri(address));
			host.AddServiceEndpoint(contract, new BasicHttpBinding(), "");
			host.Open();
		}
	}
}
