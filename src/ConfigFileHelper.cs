/*
 * Reads the payment service's base address from App.config appSettings, giving null when the key
 * is absent.
 */
using System;
using System.Configuration;

namespace BJJ.Base.ConfigTool {
	public class ConfigFileHelper
	{
		public String GetAliPayServiceAddress()
		{
			return ConfigurationManager.AppSettings["AliPayServiceAddress"];
		}
	}
}
