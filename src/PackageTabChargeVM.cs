/*
 * Backs the package charge tab. DoCharge reads the payment channel from SelectedItem and requests
 * payment for the package at PackSelectedIndex under the configured product code. Before each
 * request it stores a new trade number from Send2Palm in CurrentQrPayCodeIdentityId. The
 * completion handlers open a QR window, or a browser page for the web channel, on the UI thread,
 * then reopen the panel and collapse the keyboard. Unsuccessful responses are ignored and no
 * amounts are reset here.
 */
using System;



using System.Linq;



using System.Windows;


using System.Windows.Ink;



using System.Windows.Media.Animation;




using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;



using CommonServiceLocator;



using NORNETO.Base.Manager;

using NORNETO.Base.Model;

namespace NORNETO.Base.ViewModel.Balance

{
    public class PackageTabChargeVM : BaseTabChargeViewModel

    {

        public PackageTabChargeVM(string header, int lkind, int ikind) : base(header, lkind, ikind)

        {

        }



        #region Property



        /// <summary>
        /// Channel identifier; DoCharge compares its string form with ALIPAY2, ALIPAY1 and WXPAY1.
        /// </summary>
        public object SelectedItem

        {

            get;

            set;

        }



        /// <summary>
        /// Index of the chosen package, sent with each payment request.
        /// </summary>
        public int PackSelectedIndex

        {

            get;

            set;

        }



        public string PackItemProductCode

        {

            // Read from the shared configuration on every access, so it follows configuration
            // changes.
            get { return ServiceLocator.Current.GetInstance<BalanceConfigModel>().ProductCode; }

        }



        #endregion



        #region Function



        /// <summary>
        /// Holds the current web-pay lambda so the next ALIPAY1 charge can detach it before
        /// attaching a new one; an anonymous lambda could not be removed otherwise.
        /// </summary>
        private EventHandler<BJJ.Base.AlipayService.PackageWebPayByModelCompletedEventArgs> webPayByModelCompleted;



        protected override void DoCharge()

        {

            // do pay  



            if (!this.IsValidated)

            {

                // Validation state is refreshed, but only a null SelectedItem stops the charge.
                UpdateCostTabValidate();

            }



            // check selecteditem

            if (this.SelectedItem == null)

            {

                return;

            }



            // machine type

            this.ActualChargeCost = this.ChargeCost;

            // Package charges send no donate amount.
            this.ActualDonateCost = "0.00";



            #region check balance options



            if (this.SelectedItem != null)

            {

                // Any other channel string falls to default and sends nothing.
                switch (Convert.ToString(this.SelectedItem))

                {

                    case "ALIPAY2":

                        {

                            // Detaching first means repeated charges leave one handler from this
                            // class on the shared client.
                            Aliclient.PackageAliPayByModelCompleted -= Aliclient_PackageAliPayByModelCompleted;

                            Aliclient.PackageAliPayByModelCompleted += Aliclient_PackageAliPayByModelCompleted;

                            // set query identity id

                            this.CurrentQrPayCodeIdentityId = Send2Palm.GetOutTradeNo(this.MachineCode.Trim(), this.CustomerCode.Trim());



                            Aliclient.PackageAliPayByModelAsync(

                                    this.PackItemProductCode,

                                    this.CurrentQrPayCodeIdentityId,

                                    this.PackSelectedIndex);

                        }

                        break;

                    case "ALIPAY1":

                        // Removes the previous lambda before replacing it, so several charges
                        // still leave one web-pay handler; on the first charge the field is null
                        // and the removal does nothing.
                        Aliclient.PackageWebPayByModelCompleted -= webPayByModelCompleted;

                        webPayByModelCompleted = (sd, e) =>

                        {

                            if ((e.Error == null) && (e.Result.Success))

                            {

                                PromptMsg.Show("请稍等，正为您开启链接页面");



                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>

                                {

                                    Clipboard.Clear();

                                    // The link is put on the clipboard and opened in Internet
                                    // Explorer instead of being shown as a QR code.
                                    Clipboard.SetDataObject(e.Result.ResultData);

                                    System.Diagnostics.Process.Start("iexplore.exe", e.Result.ResultData);



                                    // close the panel and show the keyboard

                                    var balanceCfg = ServiceLocator.Current.GetInstance<BalanceConfigModel>();

                                    balanceCfg.IsBalancePanelAvailable = true;

                                    NORNETO.Base.Service.MachinePanelServices.ShowPanel();



                                    // close the payqr

                                    this.MachineKeyboardVisibility = Visibility.Collapsed;

                                });

                            }

                        };

                        Aliclient.PackageWebPayByModelCompleted += webPayByModelCompleted;



                        // set query identity id

                        this.CurrentQrPayCodeIdentityId = Send2Palm.GetOutTradeNo(this.MachineCode.Trim(), this.CustomerCode.Trim());



                        Aliclient.PackageWebPayByModelAsync(

                            this.PackItemProductCode,

                            this.CurrentQrPayCodeIdentityId,

                            this.PackSelectedIndex);

                        break;

                    // wechat pay

                    case "WXPAY1":

                        {

                            Aliclient.PackageWxPayByModelCompleted -= Aliclient_PackageWxPayByModelCompleted;

                            Aliclient.PackageWxPayByModelCompleted += Aliclient_PackageWxPayByModelCompleted;



                            // set query identity id

                            this.CurrentQrPayCodeIdentityId = Send2Palm.GetOutTradeNo(this.MachineCode.Trim(), this.CustomerCode.Trim());



                            Aliclient.PackageWxPayByModelAsync(

                                this.PackItemProductCode,

                                this.CurrentQrPayCodeIdentityId,

                                this.PackSelectedIndex);

                        }

                        break;

                    default:

                        break;

                }

            }

            #endregion

        }





        /// <summary>
        /// Called when the Alipay result is not a link.
        /// </summary>
        private void AliPayPhoneReply()

        {

            (App.Current as App).AppLogger.Debug(string.Format("Machine pop commission Code for Alipay phone,Cost '{0}'.", this.XmlChargeCost));



            PromptMsg.Show("请输入支付宝的手机账号支付，支付成功后机台即开始。咨询机台管理方");

        }



        private void AliPayWebReply()

        {

            PromptMsg.Show("请稍等，正为您开启扫二维码页面");

            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>

            {

                (new QrCodeWindow(this.CurrentQrPayCodeURL)).Show();

                var balanceCfg = ServiceLocator.Current.GetInstance<BalanceConfigModel>();

                // close panel

                balanceCfg.IsBalancePanelAvailable = true;

                NORNETO.Base.Service.MachinePanelServices.ShowPanel();



                // close keyboard

                this.MachineKeyboardVisibility = Visibility.Collapsed;

            });

        }



        private void Aliclient_PackageAliPayByModelCompleted(object sd, BJJ.Base.AlipayService.PackageAliPayByModelCompletedEventArgs e)

        {

            if ((e.Error == null) && (e.Result.Success))

            {

                // Replies without "http" are treated as phone-payment replies.
                if (!e.Result.ResultData.Contains("http"))

                {

                    AliPayPhoneReply();

                    return;

                }



                this.CurrentQrPayCodeURL = e.Result.ResultData;

                AliPayWebReply();

            }

        }



        private void WeiXinReply()

        {

            PromptMsg.Show("请稍等，正为您开启扫二维码页面");



            // Customer, machine and ChargeCost go through Send2Palm before the QR window opens.
            Send2Palm.Send(this.CustomerCode, this.MachineCode, this.ChargeCost);



            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>

            {

                (new QrCodeWindow(this.CurrentQrPayCodeURL)).Show();

                // close panel

                var balanceCfg = ServiceLocator.Current.GetInstance<BalanceConfigModel>();

                balanceCfg.IsBalancePanelAvailable = true;

                NORNETO.Base.Service.MachinePanelServices.ShowPanel();



                // close keyboard

                this.MachineKeyboardVisibility = Visibility.Collapsed;

            });

        }



        private void Aliclient_PackageWxPayByModelCompleted(object sd, BJJ.Base.AlipayService.PackageWxPayByModelCompletedEventArgs e)

        {

            if ((e.Error == null) && (e.Result.Success))

            {

                if (!string.IsNullOrEmpty(e.Result.AuthCodeUrl))

                {

                    // Newlines are removed from the URL and the Send2Palm refresh loop starts on a
                    // pool task; an empty URL is ignored.
                    this.CurrentQrPayCodeURL = e.Result.AuthCodeUrl.Replace(Environment.NewLine, string.Empty);



                    System.Threading.Tasks.Task.Factory.StartNew(Send2Palm.LoopRefreshQRCodeToPalm, System.Threading.Tasks.TaskCreationOptions.PreferFairness);



                    WeiXinReply();

                }

            }

        }



        #endregion

    }

}
