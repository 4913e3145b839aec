/*
 * Backs the coin-amount charge tab. The on-screen number pad edits ChargeCost. A donate-cost
 * request to the transfer service turns that amount into DonateCost and bonus entries. DoCharge
 * validates and clamps the amount, and sends a payment request only on Grade3 pages. Completion
 * handlers run when the asynchronous calls return: they either open a QR payment window on the UI
 * thread or reset the amount fields to zero and show a mapped error. CalculatingDonateCost is set
 * while a donate-cost request is outstanding and blocks further requests until the handler clears
 * it.
 */
using System;


using System.Collections.ObjectModel;

using System.Linq;

using System.Reflection;



using System.Windows;


using System.Windows.Ink;


using System.Windows.Media;

using System.Windows.Media.Animation;




using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;



using CommonServiceLocator;



using NORNETO.Base.Manager;

using NORNETO.Base.Model;



using BJJ.ConfigTools;

using BJJ.Base.Model;

using BJJ.Base.Core.Enum;





namespace NORNETO.Base.ViewModel.Balance

{
    /// <summary>
    /// Charge tab whose amount is a typed coin count; the constructor only passes header and kind
    /// values to the base class.
    /// </summary>
    public class CostTabChargeVM : BaseTabChargeViewModel

    {

        public CostTabChargeVM(string header, int lkind, int ikind) : base(header, lkind, ikind)

        {

        }



        #region Property



        /// <summary>
        /// Resolved once when the instance is created; other methods look BalanceConfigModel up
        /// again each time they run, so only the ProductType and MachineCode checks use this
        /// instance.
        /// </summary>
        private readonly BalanceConfigModel machineSettings = ServiceLocator.Current.GetInstance<BalanceConfigModel>();



        /// <summary>
        /// One empty string is appended here for each DonateTime reward added to
        /// DonateTimeEventDurations; nothing in this class removes entries.
        /// </summary>
        public ObservableCollection<string> ExtraServices

        {

            get;

        } = new ObservableCollection<string>();



        /// <summary>
        /// Reward entries built from the server's DonateTime value; grows by one for each
        /// qualifying successful donate-cost response.
        /// </summary>
        public ObservableCollection<BJJ.Base.Model.ServicesEventsItemModel> DonateTimeEventDurations

        {

            get;

        } = new ObservableCollection<BJJ.Base.Model.ServicesEventsItemModel>();



        /// <summary>
        /// Bonus amount returned by the donate-cost service, possibly reduced by the HongBao
        /// discount, and set to "0" when a response or payment fails.
        /// </summary>
        public string DonateCost

        {

            get;

            set;

        }



        /// <summary>
        /// True from the moment a donate-cost request is sent until its completion handler runs;
        /// CalcDonateCost refuses to start another request meanwhile.
        /// </summary>
        public bool CalculatingDonateCost

        {

            get;

            set;

        }



        /// <summary>
        /// Bound with a charge code string; selects the matching default charge code in the shared
        /// configuration.
        /// </summary>
        public RelayCommand<string> ChargeCodeCmd

        {

            get;

            set;

        }



        /// <summary>
        /// Receives number-pad click events; NumberInput decides how each key changes ChargeCost.
        /// </summary>
        public RelayCommand<BJJ.Controls.Extend.RoutedEventWithElement> NumberInputCmd

        {

            get;

            set;

        }



        public RelayCommand DonateCostCalcCmd

        {

            get;

            set;

        }



        /// <summary>
        /// Eleven flags set in InitCommand with only index 9 true. Index 9 exempts an amount from
        /// the DoCharge clamp, and the last slot is written by CalculateChargeCostPick. A Grade2
        /// donate-cost response replaces the whole list with nulls.
        /// </summary>
        public ObservableCollection<bool?> ChargeTCostList

        {

            get;

            set;

        }



        #endregion





        #region internal function



        protected override void InitCommand()

        {

            // Base commands are created first, so this override only adds the tab's own commands.
            base.InitCommand();



            #region ChargeCodeCmd



            ChargeCodeCmd = new RelayCommand<string>((code) =>

            {

                this.ChargeCode(code);

            });

            #endregion





            // number keyboard input command

            NumberInputCmd = new RelayCommand<BJJ.Controls.Extend.RoutedEventWithElement>((obj) =>

            {

                this.NumberInput(obj);

            });



            //Donate Calculate Cmd

            DonateCostCalcCmd = new RelayCommand(() =>

            {

                this.DonateCostCalc();

            });



            // init charge t cost list

            ChargeTCostList = new ObservableCollection<bool?> { false, false, false, false, false, false, false, false, false, true, false };

        }



        private ObservableCollection<T> GetList<T>(int count)

        {

            // Builds count entries of default(T), so for bool? every slot is null; a negative
            // count makes Enumerable.Repeat throw ArgumentOutOfRangeException.
            return new ObservableCollection<T>(Enumerable.Repeat(default(T), count));

        }



        private void DonateCostCalc()

        {

            // Uses the amount currently typed on the pad.
            this.CalcDonateCost(DateTime.Now, this.ChargeCost);

        }



        private void CalcDonateCost(DateTime inputtime, string cost)

        {

            // No request is made when the tab is not validated, there is no customer code, a
            // request is already running, or no amount was entered.
            if (!IsValidated || string.IsNullOrEmpty(this.CustomerCode) || this.CalculatingDonateCost || string.IsNullOrEmpty(cost))

            {

                return;

            }



            double tryParseResult = 0;



            // Non-numeric amounts such as "12a" end here silently; the parsed value is discarded
            // and the string is converted again in InvokeCalcDonateCost.
            if (!double.TryParse(cost, out tryParseResult))

            {

                return;

            }



            InvokeCalcDonateCost(cost);

        }



        /// <summary>
        /// Page type captured when the request was sent; the completion handler compares this
        /// snapshot, not the current page type, before copying amounts and adding rewards.
        /// </summary>
        private MachineTypeEnum calcDCostMachineType;



        private void InvokeCalcDonateCost(string cost)

        {

            // Set before the call, so pressing the calculate command again during the round trip
            // is ignored.
            this.CalculatingDonateCost = true;



            // A new client is created per request, and the completion handler is attached to that
            // client only.
            var client = new BJJ.Base.TransferService.TransferServiceClient();

            client.CalculateDonateCostCompleted += TransClient_CalculateDonateCostCompleted;



            var balanceCfg = ServiceLocator.Current.GetInstance<BalanceConfigModel>();



            calcDCostMachineType = balanceCfg.PageType;



            // The first argument is the name of the executing method, obtained through reflection.
            client.CalculateDonateCostAsync(MethodBase.GetCurrentMethod().Name, this.CustomerCode, Convert.ToDouble(cost), this.MachineCode);

        }



        private void TransClient_CalculateDonateCostCompleted(object sender, BJJ.Base.TransferService.CalculateDonateCostCompletedEventArgs e)

        {

            // Cleared before any other check, so even a cancelled or failed response allows a new
            // request.
            this.CalculatingDonateCost = false;



            if (!IsValidated || e.Cancelled)

            {

                return;

            }



            var balanceCfg = ServiceLocator.Current.GetInstance<BalanceConfigModel>();

            // Success needs no transport error, a Success flag and non-null ResultData; anything
            // else goes to the reset branch below.
            if ((e.Error == null) && (e.Result.Success) && e.Result.ResultData != null)

            {

                // change to hongbao disconut logic

                double costDiscount = 1.00;

                // The discount path applies only when ExtraInfo converts to ServiceType.HongBao
                // and ExtraInfo2 holds a positive number.
                if (((ServiceType)Convert.ToInt32(e.Result.ExtraInfo) == ServiceType.HongBao) && !string.IsNullOrEmpty(e.Result.ExtraInfo2) && Convert.ToDecimal(e.Result.ExtraInfo2) > decimal.Zero)

                {

                    if (e.Result.ResultData.Discount.HasValue && e.Result.ResultData.Discount.Value > 1.00)

                    {

                        // ActualChargeCost becomes ExtraInfo2 / (Cost / 100 + ExtraInfo2).
                        // Example: ExtraInfo2 of 5 and Cost "200" give 5 / (2 + 5) ≈ 0.714.
                        this.ActualChargeCost = decimal.Divide(Convert.ToDecimal(e.Result.ExtraInfo2), decimal.Divide(Convert.ToDecimal(e.Result.ResultData.Cost), Convert.ToDecimal(100)) + Convert.ToDecimal(e.Result.ExtraInfo2)).ToString();

                        costDiscount = e.Result.ResultData.Discount.Value;

                    }

                }



                this.DonateCost = e.Result.ResultData.Cost;



                // costDiscount is above 1 only when the HongBao branch set it; otherwise
                // DonateCost stays as returned. Example: DonateCost 30 with discount 1.5 gives 30
                // − floor(20) = 10.
                if (costDiscount > 1.00)

                {

                    DonateCost = Convert.ToString(Convert.ToDecimal(DonateCost) - System.Math.Floor(Convert.ToDecimal(DonateCost) / Convert.ToDecimal(costDiscount)));

                }



                // Reads the current page type, not the snapshot. TCost is split on commas and only
                // its first field sets the new flag count; "5,2" yields five null flags.
                if (balanceCfg.PageType == MachineTypeEnum.Grade2Machine && !string.IsNullOrEmpty(e.Result.ResultData.DonateTime))

                {

                    var tcost = e.Result.ResultData.TCost.Split(',');

                    if (tcost.Length > 0)

                    {

                        this.ChargeTCostList = GetList<bool?>(Convert.ToInt32(tcost[0]));

                    }

                }



                // On Grade2 pages the actual amounts mirror the entered amount and the server's
                // donate amount.
                if (calcDCostMachineType == MachineTypeEnum.Grade2Machine)

                {

                    this.ActualChargeCost = this.ChargeCost;

                    this.ActualDonateCost = this.DonateCost;

                }



                // RowCash products on non-Grade2 pages get a one-step lime reward entry built from
                // DonateTime, when there is one. Entries are appended on every successful response,
                // not replaced.
                if (calcDCostMachineType != MachineTypeEnum.Grade2Machine && machineSettings.ProductType == EnumProductType.RowCash && !string.IsNullOrEmpty(e.Result.ResultData.DonateTime))

                {

                    // One empty ExtraServices entry is added alongside each DonateTime reward
                    // entry.
                    this.ExtraServices.Add("");



                    BJJ.Base.Model.ServicesEventsItemModel donateTime = new BJJ.Base.Model.ServicesEventsItemModel(

                             0, 1, string.Empty, 0.00, 1);

                    // double.Parse throws if DonateTime is not numeric.
                    donateTime.Reward = double.Parse(e.Result.ResultData.DonateTime);

                    donateTime.Probability = 1;

                    donateTime.Duration = 1;

                    donateTime.DurationColor = new SolidColorBrush(Colors.Lime);



                    this.DonateTimeEventDurations.Add(donateTime);

                }

            }

            else

            {

                // The reset and error prompt happen only in SoftInputMode; other service types
                // leave every field as it was.
                if (ServiceType.SoftInputMode == balanceCfg.SelectedServiceType)

                {

                    if (System.Windows.Visibility.Visible == this.MachineKeyboardVisibility)

                    {

                        // The keyboard is hidden and every amount field set to "0" only when the
                        // keyboard was visible.
                        this.MachineKeyboardVisibility = Visibility.Hidden;

                        (App.Current as App).AppLogger.Debug(string.Format("Machine keyboard is not Visible to customer, The Hiddened MachineKeyboard' Cost '{0}'.", this.XmlChargeCost));

                        this.XmlChargeCost = ChargeCost = DonateCost = ActualChargeCost = ActualDonateCost = 0m.ToString();

                    }



                    string msg;

                    // A message appears only when the server reported an error code that GYGC maps
                    // to text; transport errors show nothing.
                    if (e.Error == null && e.Result.ErrorCode.HasValue && GYGC.GetErrorMessage(e.Result.ErrorCode.Value, out msg))

                        PromptMsg.Show(msg);

                }

            }

        }



        private void NumberInput(BJJ.Controls.Extend.RoutedEventWithElement routedEventWithElement)

        {

            // Invalid events are ignored. The value is cast with as, so a value that is not a
            // ClickEvent gives null.
            if (routedEventWithElement.IsValid)

            {

                BJJ.Controls.Extend.ClickEvent clickEvent = routedEventWithElement.Value as BJJ.Controls.Extend.ClickEvent;

                if (!clickEvent.IsFunctionKey)

                {

                    // Digit keys append their text, so "1" then "5" makes "15".
                    this.ChargeCost += clickEvent.ValueStr;

                }

                else

                {

                    switch (clickEvent.ValueStr)

                    {

                        case "<-":

                            if (!string.IsNullOrEmpty(this.ChargeCost))

                            {

                                // Backspace removes the last character; an empty amount is left as
                                // it is.
                                this.ChargeCost = this.ChargeCost.Substring(0, this.ChargeCost.Length - 1);

                            }

                            break;

                        case "->":

                            if (!string.IsNullOrEmpty(this.ChargeCost))

                            {

                                // Removes the first character instead, so "150" becomes "50".
                                this.ChargeCost = this.ChargeCost.Substring(1, this.ChargeCost.Length - 1);

                            }

                            break;

                        case "OK":

                            // OK changes nothing here.
                            break;

                        case "*":

                            this.InverseCostPick();

                            break;

                        default:

                            // Any other function key replaces the whole amount with its own text.
                            this.ChargeCost = clickEvent.ValueStr;

                            break;

                    }

                }

            }

        }



        /// <summary>

        /// ChargeCost inverse

        /// </summary>

        private void InverseCostPick()

        {

            // Toggles between "4" and "6"; any other value, including empty, becomes "4".
            this.ChargeCost = this.ChargeCost == "4" ? "6" : "4";

        }



        private void ChargeCode(string code)

        {

            // First throws InvalidOperationException when no default charge code has this code.
            ServiceLocator.Current.GetInstance<BalanceConfigModel>().SelectedChargeCode = BJJ.Base.Model.ChargeCodeModel.DefaultChargeCode.First(p => p.Code == code);

        }



        protected override void DoCharge()

        {

            // check whether the CostTab Valid

            if (!this.IsValidated)

            {

                // Validation state is refreshed, but the charge continues either way.
                UpdateCostTabValidate();

            }



            // machine type

            this.ActualChargeCost = this.ChargeCost;

            // The actual amounts start as copies of the entered and donate amounts, before any
            // page-specific clamping.
            this.ActualDonateCost = this.DonateCost;



            var balanceCfg = ServiceLocator.Current.GetInstance<BalanceConfigModel>();



            // check balance options

            if (balanceCfg.PageType == MachineTypeEnum.Grade2Machine)

            {

                // Grade2 pages stop here on an invalid amount; after the clamp this branch sends
                // no payment request.
                if (!this.ValidateCost())

                {

                    return;

                }



                // Amounts of 5 × MachineStep or more are pulled back to 4 × MachineStep unless
                // flag 9 is set. With MachineStep 2, any amount from 10 up becomes 8.
                if (decimal.Parse(this.ActualChargeCost) >= 5 * this.MachineStep && this.ChargeTCostList[9] == false)

                {

                    this.ChargeCost = Convert.ToString(4 * this.MachineStep);

                    this.ActualChargeCost = this.ChargeCost;

                    this.ActualDonateCost = this.DonateCost;

                }

            }

            else if (balanceCfg.PageType == MachineTypeEnum.Grade3Machine)

            {

                if (!this.ValidateCost())

                {

                    return;

                }



                // Same clamp as on Grade2. A null flag at index 9 compares unequal to false, so
                // the clamp is skipped.
                if (decimal.Parse(this.ActualChargeCost) >= 5 * this.MachineStep && this.ChargeTCostList[9] == false)

                {

                    this.ChargeCost = Convert.ToString(4 * this.MachineStep);

                    this.ActualChargeCost = this.ChargeCost;

                    this.ActualDonateCost = this.DonateCost;

                }



                // Only amounts of at least 4 × MachineStep are sent for payment.
                if (decimal.Parse(this.ActualChargeCost) >= 4 * this.MachineStep)

                {

                    // Detaching first stops repeated charges from stacking handlers on the shared
                    // client, which would run the completion logic more than once.
                    Aliclient.MoneyChargeByModelCompleted -= Aliclient_MoneyChargeByModelCompleted;

                    Aliclient.MoneyChargeByModelCompleted += Aliclient_MoneyChargeByModelCompleted;



                    // Rowdrive products are keyed by product code, all others by machine code.
                    var DynamicKey = machineSettings.ProductType == EnumProductType.Rowdrive ? machineSettings.ProductCode : machineSettings.MachineCode;



                    switch (this.ChargeType)

                    {

                        case eChargeType.ALIPAY2:

                            Aliclient.MoneyChargeByModelAsync(

                                DynamicKey,

                                this.ActualChargeCost,

                                this.ActualDonateCost);

                            break;

                        case eChargeType.ALIPAY1:

                            // This channel sends only the key and the product code; no completion
                            // handler is attached in this method.
                            Aliclient.MoneyChargeCodeAsync(

                                DynamicKey,

                                machineSettings.ProductCode);

                            break;

                        // wechat pay

                        case eChargeType.WXPAY3:

                            {

                                // Same detach-then-attach pattern for the WeChat completion event.
                                Aliclient.WxPayChargeByModelCompleted -= Aliclient_WxPayChargeByModelCompleted;

                                Aliclient.WxPayChargeByModelCompleted += Aliclient_WxPayChargeByModelCompleted;

                                Aliclient.WxPayChargeByModelAsync(

                                   DynamicKey,

                                   this.ActualChargeCost,

                                   this.ActualDonateCost);

                            }

                            break;

                        default:

                            // Other charge types send nothing.
                            break;

                    }

                }

            }

        }



        /// <summary>
        /// Logs the amount and asks the customer to pay from a phone account.
        /// </summary>
        private void AliPayPhoneReply()

        {

            (App.Current as App).AppLogger.Debug(string.Format("Machine pop commission Code for Alipay phone,Cost '{0}'.", this.XmlChargeCost));

            PromptMsg.Show("请输入支付宝的手机账号支付，支付成功后机台即开始。咨询机台管理方");

        }



        private void AliPayWebReply()

        {

            PromptMsg.Show("请稍等，正为您开启扫二维码页面");

            // CheckBeginInvokeOnUI runs the block on the UI dispatcher, or directly if it is
            // already on the UI thread.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(new System.Action(() =>

            {

                (new QrCodeWindow(this.CurrentQrPayCodeURL)).Show();



                // This local hides the machineSettings field with a fresh lookup.
                var machineSettings = ServiceLocator.Current.GetInstance<BalanceConfigModel>();

                // close panel

                machineSettings.IsBalancePanelAvailable = true;

                machineSettings.ShowPanel();



                // close keyboard

                this.MachineKeyboardVisibility = Visibility.Collapsed;

            }));

        }



        private void Aliclient_MoneyChargeByModelCompleted(object sender, BJJ.Base.AlipayService.MoneyChargeByModelCompletedEventArgs e)

        {

            if ((e.Error == null) && (e.Result.Success))

            {

                // A result without "http" is treated as a phone-payment reply instead of a QR
                // link.
                if (!e.Result.ResultData.Contains("http"))

                {

                    AliPayPhoneReply();

                    return;

                }



                this.CurrentQrPayCodeURL = e.Result.ResultData;

                AliPayWebReply();

            }

            else

            {

                // On failure XmlChargeCost is cleared and every other amount set to "0" before any
                // message is shown.
                XmlChargeCost = string.Empty;

                ChargeCost = DonateCost = ActualChargeCost = ActualDonateCost = 0m.ToString();

                string msg;

                if (e.Error == null && e.Result.ErrorCode.HasValue && GYGC.GetErrorMessage(e.Result.ErrorCode.Value, out msg))

                    PromptMsg.Show(msg);

            }

        }



        private void WeiXinReply()

        {

            PromptMsg.Show("请稍等，正为您开启扫二维码页面");



            // The customer, machine and entered amount go through Send2Palm before the QR window
            // opens.
            Send2Palm.Send(this.CustomerCode, this.MachineCode, this.ChargeCost);



            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(new System.Action(() =>

            {

                (new QrCodeWindow(this.CurrentQrPayCodeURL)).Show();

                // close panel

                ServiceLocator.Current.GetInstance<BalanceConfigModel>().IsBalancePanelAvailable = true;

                NORNETO.Base.Service.MachinePanelServices.ShowPanel();



                // close keyboard

                this.MachineKeyboardVisibility = Visibility.Collapsed;

            }));

        }



        private void Aliclient_WxPayChargeByModelCompleted(object sender, BJJ.Base.AlipayService.WxPayChargeByModelCompletedEventArgs e)

        {

            if ((e.Error == null) && (e.Result.Success))

            {

                if (!string.IsNullOrEmpty(e.Result.AuthCodeUrl))

                {

                    // Line breaks in the returned URL are removed before it is stored for the QR
                    // window.
                    this.CurrentQrPayCodeURL = e.Result.AuthCodeUrl.Replace(Environment.NewLine, string.Empty);



                    // Starts the Send2Palm refresh loop on a pool task, so WeiXinReply is not held
                    // up by it.
                    System.Threading.Tasks.Task.Factory.StartNew(Send2Palm.LoopRefreshQRCodeToPalm, System.Threading.Tasks.TaskCreationOptions.PreferFairness);



                    WeiXinReply();

                }

                else

                {

                    // A successful response without a URL counts as failed: amounts are reset and
                    // the QR-parameter error message is shown when GYGC maps one. Responses with
                    // an error or no Success flag do nothing.
                    XmlChargeCost = string.Empty;

                    ChargeCost = DonateCost = ActualChargeCost = ActualDonateCost = 0m.ToString();



                    string msg;

                    if (!GYGC.GetErrorMessage((int)BJJ.Base.AlipayService.ErrorCodeEnum.QR_PARAM_NOT_VALIDATED, out msg))

                    {

                        return;

                    }



                    PromptMsg.Show(msg);

                }

            }

        }





        private bool PromptMessage(string message)

        {

            // Returns whatever PromptMsg.Show returns; ValidateCost ignores it.
            return PromptMsg.Show(message);

        }



        /// <summary>
        /// An empty amount fails without a message, one that is not a number fails with it. Only
        /// the integer part is compared with 4 × MachineStep: with MachineStep 3, "11.9" fails and
        /// "12" passes.
        /// </summary>
        protected override bool ValidateCost()

        {

            if (!string.IsNullOrEmpty(this.ChargeCost))

            {

                decimal chargeCost;



                if (!decimal.TryParse(this.ChargeCost, out chargeCost) || decimal.Truncate(chargeCost) < (4 * this.MachineStep))

                {

                    this.PromptMessage("游戏币数量不符合实际最低投币量");

                    return false;

                }

            }



            return !string.IsNullOrEmpty(this.ChargeCost);

        }



        private void CalculateChargeCostPick()

        {

            // When the amount is at least 4 × MachineStep and the last flag is false, it drops by
            // one. Convert.ToInt32 throws FormatException for text such as "8.5".
            if (!string.IsNullOrEmpty(this.ChargeCost) && Convert.ToInt32(this.ChargeCost) >= 4 * this.MachineStep && this.ChargeTCostList.Last() == false)

            {

                this.ChargeCost = Convert.ToString(Convert.ToInt32(this.ChargeCost) - 1);

                this.ActualChargeCost = this.ChargeCost;

                this.ActualDonateCost = this.DonateCost;

            }



            // The last flag then records whether the amount is below 4 × MachineStep. Example with
            // MachineStep 2: "8" drops to 7, and 7 ≤ 7 sets the last flag true.
            if (!string.IsNullOrEmpty(this.ChargeCost) && Convert.ToInt32(this.ChargeCost) <= 4 * this.MachineStep - 1)

            {

                this.ChargeTCostList[this.ChargeTCostList.Count - 1] = true;

            }

            else

            {

                this.ChargeTCostList[this.ChargeTCostList.Count - 1] = false;

            }

        }

        #endregion

    }

}
