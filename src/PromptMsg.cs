/*
 * Shows a message box and returns true when its result is OK.
 */
using System;
using System.Windows;

namespace NORNETO.Base.Manager {
	public static class PromptMsg
	{
		public static bool Show(String msg)
		{
			return MessageBox.Show(msg) == MessageBoxResult.OK;
		}
	}
}
