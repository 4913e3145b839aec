/*
 * A base for bindable view models: OnPropertyChanged raises PropertyChanged for a given name, and
 * ControlViewModel adds an abstract StartViewModel entry point.
 */
using System.ComponentModel;

namespace BJJ.Base.ViewModel {
	public class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	public abstract class ControlViewModel : ViewModelBase
	{
		public abstract void StartViewModel();
	}
}
