/*
 * Defines the payment service's WCF contract, its answer type and an event-based client for it.
 * AlipayServiceClient talks to the address it is given over a BasicHttpBinding. Each XxxAsync
 * method hands its channel call to ServiceCall.Invoke, which runs the call on a worker thread.
 * When the call ends, the matching XxxCompleted event is raised with the ChargeResult or the
 * exception, wrapped in that operation's own ServiceCompletedEventArgs subclass. Reading Result on
 * those args rethrows when the call failed, so handlers should check Error first.
 */
using BJJ.Base.NetService;
using System;
using System.ServiceModel;

namespace BJJ.Base.AlipayService {
	/// <summary>
	/// These are the numeric codes carried by ChargeResult.ErrorCode and
	/// DonateCostResult.ErrorCode; GYGC.GetErrorMessage maps each one to a prompt text.
	/// </summary>
	public enum ErrorCodeEnum
	{
		PARAM_NOT_VALIDATED = 1,
		QR_PARAM_NOT_VALIDATED = 2
	}

	/// <summary>
	/// The answer of the payment service: ResultData is the pay url (or a phone-account
	/// answer), AuthCodeUrl the WeChat code url, ErrorCode an ErrorCodeEnum value on failure.
	/// </summary>
	public class ChargeResult
	{
		public bool Success
		{
			get; set;
		}

		public String ResultData
		{
			get; set;
		}

		public String AuthCodeUrl
		{
			get; set;
		}

		/// <summary>
		/// Nullable, so an answer that sets no code stays null and cannot be mistaken for either
		/// enum value.
		/// </summary>
		public int? ErrorCode
		{
			get; set;
		}
	}

	/// <summary>
	/// WCF builds the wire contract from the operation and parameter names by default, so renaming
	/// one needs the same change on the service side.
	/// </summary>
	[ServiceContract]
	public interface IAlipayService
	{
		[OperationContract]
		ChargeResult MoneyChargeByModel(String machineKey, String chargeCost, String donateCost);

		[OperationContract]
		ChargeResult MoneyChargeCode(String machineKey, String productCode);

		[OperationContract]
		ChargeResult WxPayChargeByModel(String machineKey, String chargeCost, String donateCost);

		[OperationContract]
		ChargeResult PackageAliPayByModel(String productCode, String outTradeNo, int packIndex);

		[OperationContract]
		ChargeResult PackageWebPayByModel(String productCode, String outTradeNo, int packIndex);

		[OperationContract]
		ChargeResult PackageWxPayByModel(String productCode, String outTradeNo, int packIndex);
	}

	/// <summary>
	/// Each operation gets its own args type so that each event has a distinct handler signature;
	/// they all share the base class's Result and Error behaviour.
	/// </summary>
	public class MoneyChargeByModelCompletedEventArgs : ServiceCompletedEventArgs<ChargeResult>
	{
		public MoneyChargeByModelCompletedEventArgs(ChargeResult result, Exception error) : base(result, error)
		{
		}
	}

	public class WxPayChargeByModelCompletedEventArgs : ServiceCompletedEventArgs<ChargeResult>
	{
		public WxPayChargeByModelCompletedEventArgs(ChargeResult result, Exception error) : base(result, error)
		{
		}
	}

	public class PackageAliPayByModelCompletedEventArgs : ServiceCompletedEventArgs<ChargeResult>
	{
		public PackageAliPayByModelCompletedEventArgs(ChargeResult result, Exception error) : base(result, error)
		{
		}
	}

	public class PackageWebPayByModelCompletedEventArgs : ServiceCompletedEventArgs<ChargeResult>
	{
		public PackageWebPayByModelCompletedEventArgs(ChargeResult result, Exception error) : base(result, error)
		{
		}
	}

	public class PackageWxPayByModelCompletedEventArgs : ServiceCompletedEventArgs<ChargeResult>
	{
		public PackageWxPayByModelCompletedEventArgs(ChargeResult result, Exception error) : base(result, error)
		{
		}
	}

	/// <summary>
	/// Client of the payment service. Each XxxAsync call raises XxxCompleted on the caller's
	/// synchronization context.
	/// </summary>
	public class AlipayServiceClient : ClientBase<IAlipayService>
	{
		/// <summary>
		/// The binding is built in code rather than read from configuration, so only the address
		/// comes from the caller and all other settings are BasicHttpBinding defaults, such as the
		/// one-minute send timeout.
		/// </summary>
		public AlipayServiceClient(EndpointAddress remoteAddress) : base(new BasicHttpBinding(), remoteAddress)
		{
		}

		/// <summary>
		/// Raised on the synchronization context captured when the Async method was called; with no
		/// subscriber, the outcome is dropped.
		/// </summary>
		public event EventHandler<MoneyChargeByModelCompletedEventArgs> MoneyChargeByModelCompleted;

		public event EventHandler<WxPayChargeByModelCompletedEventArgs> WxPayChargeByModelCompleted;

		public event EventHandler<PackageAliPayByModelCompletedEventArgs> PackageAliPayByModelCompleted;

		public event EventHandler<PackageWebPayByModelCompletedEventArgs> PackageWebPayByModelCompleted;

		public event EventHandler<PackageWxPayByModelCompletedEventArgs> PackageWxPayByModelCompleted;

		public SendOptions SendOptions
		{
			// TimeOut is in milliseconds, so TimeOut = 15000 gives a 15-second send timeout; a
			// null value throws NullReferenceException here.
			set { Endpoint.Binding.SendTimeout = TimeSpan.FromMilliseconds(value.TimeOut); }
		}

		public void MoneyChargeByModelAsync(String machineKey, String chargeCost, String donateCost)
		{
			// The lambda captures the arguments, and the event fires whether the call succeeds or
			// fails; when error is set, result is default(T), which is null for ChargeResult.
			ServiceCall.Invoke(() => Channel.MoneyChargeByModel(machineKey, chargeCost, donateCost), (result, error) => MoneyChargeByModelCompleted?.Invoke(this, new MoneyChargeByModelCompletedEventArgs(result, error)));
		}

		public void MoneyChargeCodeAsync(String machineKey, String productCode)
		{
			ServiceCall.Invoke(() => Channel.MoneyChargeCode(machineKey, productCode), (result, error) => { });
		}

		public void WxPayChargeByModelAsync(String machineKey, String chargeCost, String donateCost)
		{
			ServiceCall.Invoke(() => Channel.WxPayChargeByModel(machineKey, chargeCost, donateCost), (result, error) => WxPayChargeByModelCompleted?.Invoke(this, new WxPayChargeByModelCompletedEventArgs(result, error)));
		}

		public void PackageAliPayByModelAsync(String productCode, String outTradeNo, int packIndex)
		{
			ServiceCall.Invoke(() => Channel.PackageAliPayByModel(productCode, outTradeNo, packIndex), (result, error) => PackageAliPayByModelCompleted?.Invoke(this, new PackageAliPayByModelCompletedEventArgs(result, error)));
		}

		public void PackageWebPayByModelAsync(String productCode, String outTradeNo, int packIndex)
		{
			ServiceCall.Invoke(() => Channel.PackageWebPayByModel(productCode, outTradeNo, packIndex), (result, error) => PackageWebPayByModelCompleted?.Invoke(this, new PackageWebPayByModelCompletedEventArgs(result, error)));
		}

		public void PackageWxPayByModelAsync(String productCode, String outTradeNo, int packIndex)
		{
			ServiceCall.Invoke(() => Channel.PackageWxPayByModel(productCode, outTradeNo, packIndex), (result, error) => PackageWxPayByModelCompleted?.Invoke(this, new PackageWxPayByModelCompletedEventArgs(result, error)));
		}
	}
}
