using BJJ.Base.NetService;
using System;
using System.ServiceModel;

namespace BJJ.Base.TransferService {
	/// <summary>
	/// The bonus for a cost: Cost is the bonus credit, TCost a comma-separated list whose first
	/// value is the number of the tab's amount flags.
	/// </summary>
	public class DonateCostData
	{
		public String Cost
		{
			get; set;
		}

		public double? Discount
		{
			get; set;
		}

		public String DonateTime
		{
			get; set;
		}

		public String TCost
		{
			get; set;
		}
	}

	/// <summary>
	/// The answer of the transfer service: ExtraInfo is the ServiceType value, ExtraInfo2 the
	/// hongbao amount, ErrorCode an ErrorCodeEnum value on failure.
	/// </summary>
	public class DonateCostResult
	{
		public bool Success
		{
			get; set;
		}

		public DonateCostData ResultData
		{
			get; set;
		}

		public String ExtraInfo
		{
			get; set;
		}

		public String ExtraInfo2
		{
			get; set;
		}

		public int? ErrorCode
		{
			get; set;
		}
	}

	[ServiceContract]
	public interface ITransferService
	{
		[OperationContract]
		DonateCostResult CalculateDonateCost(String methodName, String customerCode, double cost, String machineCode);
	}

	public class CalculateDonateCostCompletedEventArgs : ServiceCompletedEventArgs<DonateCostResult>
	{
		public CalculateDonateCostCompletedEventArgs(DonateCostResult result, Exception error) : base(result, error)
		{
		}
	}

	/// <summary>
	/// Client of the transfer service, at the endpoint of App.config.
	/// </summary>
	public class TransferServiceClient : ClientBase<ITransferService>
	{
		public event EventHandler<CalculateDonateCostCompletedEventArgs> CalculateDonateCostCompleted;

		public void CalculateDonateCostAsync(String methodName, String customerCode, double cost, String machineCode)
		{
			ServiceCall.Invoke(() => Channel.CalculateDonateCost(methodName, customerCode, cost, machineCode), (result, error) => CalculateDonateCostCompleted?.Invoke(this, new CalculateDonateCostCompletedEventArgs(result, error)));
		}
	}
}
