/*
 * Tests the event-based async clients for the payment and transfer services, plus one static
 * equipment lookup. xUnit creates StandInFixture once for the test class, so StandIn.Program.Start
 * runs before any client call. Each async test subscribes to a Completed event, starts the
 * matching Async call, and awaits a TaskCompletionSource that the handler completes. It then
 * asserts on the event args. One test counts how completions are posted through the caller's
 * SynchronizationContext.
 */
using BJJ.Base.AlipayService;
using BJJ.Base.ConfigTool;
using BJJ.Base.TransferService;
using BJJ.Base.WebApiService;
using BJJ.ConfigTools;
using NORNETO.Base.Model;
using System;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Balance.Tests {
	public class StandInFixture
	{
		public StandInFixture()
		{
			StandIn.Program.Start();
		}
	}

	/// <summary>
	/// The clients of the payment and transfer services and of the equipment web API, against the
	/// stand-ins on the addresses of App.config.
	/// </summary>
	public class ServiceTests : IClassFixture<StandInFixture>
	{
		/// <summary>
		/// Counts Post calls before passing them to the base context, which queues the callback on
		/// the thread pool.
		/// </summary>
		private class CountingContext : SynchronizationContext
		{
			public int Posts;

			public override void Post(SendOrPostCallback d, object state)
			{
				// Interlocked is used because Post can be called from a thread other than the one
				// that reads Posts.
				Interlocked.Increment(ref Posts);
				base.Post(d, state);
			}
		}

		/// <summary>
		/// Appends a per-test path to the configured base address, so a test can target a path that
		/// has no service behind it.
		/// </summary>
		private static AlipayServiceClient PaymentClient(String path)
		{
			return new AlipayServiceClient(new EndpointAddress(new ConfigFileHelper().GetAliPayServiceAddress() + path));
		}

		[Fact]
		public async Task PaymentCompletesOnTheCallersContextWithAPayUrl()
		{
			CountingContext context = new CountingContext();
			// The event-based client captures the current context when the Async call starts, and
			// posts its Completed event through that context.
			SynchronizationContext.SetSynchronizationContext(context);
			TaskCompletionSource<int> postsAtCompletion = new TaskCompletionSource<int>();
			MoneyChargeByModelCompletedEventArgs completion = null;
			AlipayServiceClient client = PaymentClient("/AlipayService/AlipayService.svc");
			client.MoneyChargeByModelCompleted += (sender, e) => {
				completion = e;
				// Captures the count inside the handler, so the expected 1 means the completion
				// arrived through exactly one Post.
				postsAtCompletion.SetResult(context.Posts);
			};

			client.MoneyChargeByModelAsync("M001", "20", "2");

			Assert.Equal(1, await postsAtCompletion.Task);
			Assert.True(completion.Result.Success);
			Assert.StartsWith("http", completion.Result.ResultData);
			Assert.Contains("cost=20", completion.Result.ResultData);
		}

		[Fact]
		public async Task InvalidPaymentAnswersAnErrorCodeWithItsText()
		{
			TaskCompletionSource<WxPayChargeByModelCompletedEventArgs> completion = new TaskCompletionSource<WxPayChargeByModelCompletedEventArgs>();
			AlipayServiceClient client = PaymentClient("/AlipayService/AlipayService.svc");
			client.WxPayChargeByModelCompleted += (sender, e) => completion.SetResult(e);

			client.WxPayChargeByModelAsync("M001", "abc", "0");
			ChargeResult result = (await completion.Task).Result;
			String msg;

			Assert.False(result.Success);
			// The returned error code must map to a non-empty message, and the unmapped code 999
			// must return false.
			Assert.True(GYGC.GetErrorMessage(result.ErrorCode.Value, out msg));
			Assert.False(string.IsNullOrEmpty(msg));
			Assert.False(GYGC.GetErrorMessage(999, out msg));
		}

		[Fact]
		public async Task FailedCallSetsErrorAndResultThrows()
		{
			TaskCompletionSource<PackageWxPayByModelCompletedEventArgs> completion = new TaskCompletionSource<PackageWxPayByModelCompletedEventArgs>();
			AlipayServiceClient client = PaymentClient("/NoSuchService.svc");
			client.PackageWxPayByModelCompleted += (sender, e) => completion.SetResult(e);

			client.PackageWxPayByModelAsync("P001", "M001C001", 0);
			PackageWxPayByModelCompletedEventArgs completed = await completion.Task;

			Assert.NotNull(completed.Error);
			// Reading Result on failed args rethrows Error wrapped in a TargetInvocationException.
			Assert.Throws<TargetInvocationException>(() => completed.Result);
		}

		[Fact]
		public async Task DonateCostIsTheCostTimesTheRate()
		{
			TaskCompletionSource<CalculateDonateCostCompletedEventArgs> completion = new TaskCompletionSource<CalculateDonateCostCompletedEventArgs>();
			// The parameterless constructor takes its endpoint from configuration.
			TransferServiceClient client = new TransferServiceClient();
			client.CalculateDonateCostCompleted += (sender, e) => completion.SetResult(e);

			client.CalculateDonateCostAsync("InvokeCalcDonateCost", "C001", 20, "M001");
			DonateCostResult result = (await completion.Task).Result;

			Assert.True(result.Success);
			// With a cost of 20 passed in, Cost is expected to be "2", which is 20 × 0.1.
			Assert.Equal("2", result.ResultData.Cost);
			Assert.Equal("11", result.ResultData.TCost.Split(',')[0]);
		}

		[Fact]
		public void RetrieveChargeItemFindsTheItemOrGivesNull()
		{
			// Synchronous call: no event or context is involved. The key pair (99, 1) has no item,
			// so it yields null.
			ChargeItemModel item = BLLEquipmentService.RetrieveChargeItem(11, 1);

			Assert.Equal(101, item.ServiceItemID);
			Assert.Equal(3600f, item.AvailableTimeOneSecond);
			Assert.Null(BLLEquipmentService.RetrieveChargeItem(99, 1));
		}
	}
}
