/*
 * Sends messages to one log4net logger named after LogHelper; ERROR goes to Error and every other
 * level goes to Info.
 */
using log4net;
using System;

namespace BJJ.Base.LogService {
	public enum EnumLogLevel
	{
		INFO,
		ERROR
	}

	public class LogHelper
	{
		private readonly ILog log = LogManager.GetLogger(typeof(LogHelper));

		public static LogHelper Instance
		{
			get;
		} = new LogHelper();

		public void Write(String message, EnumLogLevel level)
		{
			if (level == EnumLogLevel.ERROR) {
				log.Error(message);
			} else {
				log.Info(message);
			}
		}
	}
}
