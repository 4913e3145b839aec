/*
 * Event data for a tab's help change: the help topic text, the service item and its LocalKind.
 */
using System;

namespace BJJ.Base.ModelBase {
	public class ConfigTabResultEvtEventArgs : EventArgs
	{
		public String HelpModelType
		{
			get; set;
		}

		public int ServiceItemID
		{
			get; set;
		}

		public int LocalKind
		{
			get; set;
		}
	}
}
