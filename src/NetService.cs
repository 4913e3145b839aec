using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BJJ.Base.NetService {
	public class SendOptions
	{
		/// <summary>
		/// Send timeout in milliseconds.
		/// </summary>
		public int TimeOut
		{
			get; set;
		}
	}

	/// <summary>
	/// The completion of a service call. As in generated clients, Result throws when Error is set.
	/// </summary>
	public class ServiceCompletedEventArgs<T> : AsyncCompletedEventArgs
	{
		private readonly T result;

		public ServiceCompletedEventArgs(T result, Exception error) : base(error, false, null)
		{
			this.result = result;
		}

		public T Result
		{
			get {
				RaiseExceptionIfNecessary();
				return result;
			}
		}
	}

	public static class ServiceCall
	{
		/// <summary>
		/// Runs call off the caller's thread and hands its result or error to completed on the
		/// caller's synchronization context.
		/// </summary>
		public static void Invoke<T>(Func<T> call, Action<T, Exception> completed)
		{
			AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
			Task.Run(() => {
				T result = default(T);
				Exception error = null;
				try {
					result = call();
				} catch (Exception ex) {
					error = ex;
				}
				operation.PostOperationCompleted(state => completed(result, error), null);
			});
		}
	}
}
