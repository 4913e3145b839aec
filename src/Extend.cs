using System;
using System.Windows;

namespace BJJ.Controls.Extend {
	/// <summary>
	/// One key of the keypad: a digit or ".", or a function key.
	/// </summary>
	public class ClickEvent
	{
		public bool IsFunctionKey
		{
			get; set;
		}

		public String ValueStr
		{
			get; set;
		}
	}

	/// <summary>
	/// A routed event with the element that raised it; Value is that element's data.
	/// </summary>
	public class RoutedEventWithElement
	{
		public RoutedEventArgs EventArgs
		{
			get; set;
		}

		public FrameworkElement Element
		{
			get; set;
		}

		public object Value
		{
			get; set;
		}

		public bool IsValid
		{
			get; set;
		}
	}
}
