using GalaSoft.MvvmLight.Command;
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

	/// <summary>
	/// Makes the RoutedEventWithElement that EventToCommand hands to a command: for a keypad key,
	/// Value is the key's ClickEvent.
	/// </summary>
	public class RoutedEventWithElementConverter : IEventArgsConverter
	{
		public object Convert(object value, object parameter)
		{
			RoutedEventArgs args = (RoutedEventArgs)value;
			FrameworkElement element = args.OriginalSource as FrameworkElement;
			return new RoutedEventWithElement { EventArgs = args, Element = element, Value = element?.DataContext, IsValid = element?.DataContext != null };
		}
	}
}
