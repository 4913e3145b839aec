/*
 * A process-wide relay: any code can call OnSetHelperEvt to raise SetHelperEvt, which ChargeWindow
 * handles to show the help topic.
 */
using BJJ.Base.ModelBase;
using System;

namespace BJJ.BLL.NetApp {
	public class AppDataProxy
	{
		public static AppDataProxy Instance
		{
			get;
		} = new AppDataProxy();

		public event EventHandler<ConfigTabResultEvtEventArgs> SetHelperEvt;

		public void OnSetHelperEvt(object sender, ConfigTabResultEvtEventArgs args)
		{
			SetHelperEvt?.Invoke(sender, args);
		}
	}
}
