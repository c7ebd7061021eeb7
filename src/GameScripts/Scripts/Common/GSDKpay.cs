/*
 * Sells a fixed table of eight products through the payment SDK and grants diamonds or gold on
 * success. Init reads the channel name to adjust one price, build the shop list, load pending
 * orders, and decide whether order checking is turned on for this channel. CallPay fills a shared
 * PayInfo from the table row at productID minus one and starts an async payment. The payment
 * callback either grants the product and clears its pending record, or leaves that record for
 * CheckOrderClass to confirm later. A cancontrol flag blocks a second payment until the first one
 * finishes, except on two channels that skip the check.
 */
using UnityEngine;
using GSDKUnityLib.Pay;
using GSDKUnityLib;
using GSDKUnityLib.Pay.CheckOrder;
using GSDKUnityLib.GCPC;


namespace Devildom
{
    public class GSDKpay
    {
        /// <summary>
        /// Set by Init for the channels in its list; while false, RecordPayStr saves orders only in
        /// the Windows editor.
        /// </summary>
        public static bool IsCheckOrder = false;
        static bool openWindowsCheckOrder = false;
        /// <summary>
        /// Set from the gift code panel; when true, onpay replaces every price with 100.
        /// </summary>
        public static bool openTestPay = false;
        public static bool IsInternalNetwork = false; 
        /// <summary>
        /// Columns: product ID, price in the smallest currency unit, display name, button text,
        /// diamonds granted, gold granted. Row n-1 holds product n, and both onpay and BuySuccess
        /// depend on that order.
        /// </summary>
        public string[][] prop = new string[][]
        {
            new string[] {"001", "500", string.Format("{0}钻石", DataConst.Amount_Diomand_Small), "购买", "" + DataConst.Amount_Diomand_Small, "0"},
            new string[] {"002", "1000", string.Format("{0}钻石", DataConst.Amount_Diomand_Middle), "购买", "" + DataConst.Amount_Diomand_Middle, "0"},
            new string[] {"003", "2000", string.Format("{0}钻石", DataConst.Amount_Diomand_Large), "购买", "" + DataConst.Amount_Diomand_Large, "0"},
            new string[] {"004", "500", string.Format("{0}金币", DataConst.Amount_Gold_Small), "购买", "0", "" + DataConst.Amount_Gold_Small},
            new string[] {"005", "1000", string.Format("{0}金币", DataConst.Amount_Gold_Middle), "购买", "0", "" + DataConst.Amount_Gold_Middle},
            new string[] {"006", "2000", string.Format("{0}金币", DataConst.Amount_Gold_Large), "购买", "0", "" + DataConst.Amount_Gold_Large},
            new string[] {"007", "400", "满血复活并消灭附近怪物", "购买", "0", "0"},
            new string[] {"008", "200", "使用天神下凡（持续2层）", "购买", "0", "0"},
        };
        /// <summary>
        /// One PayInfo shared by all purchases, so returnCheckOrder records the product of the
        /// payment that was started last.
        /// </summary>
        PayInfo payinfo = new PayInfo();

        /// <summary>
        /// Cleared when a payment starts and set again in the payment callback and in BuySuccess.
        /// </summary>
        bool cancontrol = true;

        public System.Action<PayInfo, PayResultInfo> payCallback;

        public string[][] myShopList;

        private static GSDKpay _instance = new GSDKpay();

        public static GSDKpay GetInstance()
        {
            return _instance;
        }

        public void Init()
        {
            Debug.Log("GSDKChannelName:" + GSDK.Instance.GSDKChannelName);
            Debug.Log("IsInternalNetworkPlatform:" + GSDK.Instance.IsInternalNetworkPlatform());

            GSDKpay.IsInternalNetwork = GSDK.Instance.IsInternalNetworkPlatform();
            if (GSDK.Instance.GSDKChannelName == "cyberTV")
            {
                ControlUITV.iscyber = true; 
                // Changes the price column of product 007 before GetShopList runs.
                prop[6][1] = "500";
            }
            Debug.Log(prop[6][1]); 
            // Rows in myShopList are the same arrays as rows in prop, so later changes to prop
            // also show in the shop list.
            GetShopList();
        
            // Loads pending orders from disk before checking starts, so Budan can retry orders
            // from earlier sessions.
            Devildom.CheckOrderClass.GetInstance().GetDateFromPlayerPrefs();
            string[] isCheckOrder = {"sharpTV", "daldemexTV", "a17TV", "xiaoyTV","hisenseTV","coocaaTV","PPTV","tclTV","sfTV","zhixiangTV","hwTV","citicTV","putaoTV","dawanTV",
                                                "canTV","dbTV","eGameTV","cwszTV","meizuTV","wjTV","domyTV","netctrTV","miTV", "leTV","tykjTV","aliTV"};
            for (int i = 0; i < isCheckOrder.Length; i++)
            {
                if (isCheckOrder[i] == GSDK.Instance.GSDKChannelName)
                {
                    GSDKpay.IsCheckOrder = true;
                    Debug.Log("开启补单~");
                    break;
                }
            }
            // Only channels in the list register the callback, through which the SDK reports the
            // order ID of each payment.
            if (GSDKpay.IsCheckOrder)
            {
                GSDK.Instance.SetReturnCheckOrder(returnCheckOrder);
            }
        }

        public void returnCheckOrder(string checkorder)
        {
            Debug.Log("gsdkpay returnCheckOrder:" + checkorder);

            if (!string.IsNullOrEmpty(checkorder))
            {
                PayResultInfo result = new PayResultInfo();
                result.OrderIDStr = checkorder; 
                // Uses the product of the latest onpay call, since no product is passed in.
                RecordPayStr(payinfo, result);
            }
        }

        public static void RecordPayStr(PayInfo payInfo,PayResultInfo payResult){
            if (GSDKpay.IsCheckOrder || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // An empty order ID is not stored, so every stored order has an ID that the check
                // can use.
                if (payResult.OrderIDStr != string.Empty)
                {
                    paystrInfo info = new paystrInfo();
                    info.hasSendMessage = false;
                    info.orderid = payResult.OrderIDStr;
                    info.propid = payInfo.PropID;
                    Debug.Log("记录订单号" + payResult.OrderIDStr + "订单字符串长度" + payResult.OrderIDStr.Length);
                    Devildom.CheckOrderClass.GetInstance().InsertPayStr(info);
                }
            }
        }

        int[] propIDList1 = {1,2,3,4,5,6,7,8};
        public int[] GetPropList()
        {
          return propIDList1;
        }

        public void GetShopList()
        {
             int[] idlist = GetPropList();

             myShopList = new string[idlist.Length][];

             for(int i =0;i<idlist.Length;i++){
                 // IDs start at 1, so ID 1 maps to prop[0]; an ID above 8 would fall outside the
                 // table.
                 myShopList[i] = prop[idlist[i]-1];
             }
              
        }

        public void CallPay(int propID)
        {
            // A payment starts only when no other is pending, unless the channel is one of the two
            // named here.
            if (cancontrol||GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV")

            {
                cancontrol = false;
            }
            else return;

            // Clears any callback left over from an earlier call that used the overload with a
            // callback.
            payCallback = null;
            onpay(propID);
        }
        public void CallPay(int propID, System.Action<PayInfo, PayResultInfo> Callback)
        {
            if (cancontrol || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV" )
            {
                cancontrol = false;
            }
            else return;

            payCallback = Callback;
            onpay(propID);
        }

        void onpay(int propID)
        {
            // Worked example: propID 3 reads row prop[2], giving product "003" at price 2000.
            payinfo.PropID = prop[propID - 1][0];
            payinfo.PriceInCurrency = long.Parse(prop[propID - 1][1]);

            if (GSDKpay.openTestPay)
            {
                payinfo.PriceInCurrency = 100;
            }

            payinfo.PropName = prop[propID - 1][2];
            payinfo.PropDesc = prop[propID - 1][3];
            payinfo.UserID = "0"; 
            payinfo.ServerID = "0";
            payinfo.UserAccount = "0";
        
            GSDK.Instance.StartPayAsync(payinfo, delegate(PayResultInfo payResult) {
                // Runs for success, cancel and failure alike, so the next CallPay is allowed
                // whatever the result.
                cancontrol = true;
                // Turns a payment into a failure on Windows so the order-check path can be tested.
                if (Util.IsPlatformWindows() && GSDKpay.openWindowsCheckOrder)
                {
                    Debug.Log("补单测试,使支付失败！");
                     payResult.Status = EPayResultStatus.FAILED;
                }

                if (payResult.Status == EPayResultStatus.SUCCESS)
                {     

                    Debug.Log("支付成功~~"); 
                    BuySuccess(payinfo);
                    // Removes the order that returnCheckOrder stored, so Budan does not grant the
                    // same purchase a second time.
                    CheckOrderClass.GetInstance().DeletePayStr(payResult.OrderIDStr);
                    if (payCallback != null)
                    {
                        payCallback(payinfo, payResult);
                        payCallback = null;
                    }
                }
                else if (payResult.Status == EPayResultStatus.CANCELED)
                {
                    Debug.Log("支付取消~~");
                }
                else
                {
                    Debug.Log("支付失败~~");
                }

                // The caller's callback runs only on success; it is cleared here in every case.
                if (payCallback != null)
                {
                    payCallback = null;
                }
            });
        }

 
        //购买商品成功后调用
        public void BuySuccess(PayInfo info)
        {
            cancontrol = true;
            // Worked example: "003" parses to 3, is within the 8 rows, and reads prop[2]; "009"
            // parses to 9 and returns without granting.
            if(int.Parse(info.PropID) > prop.Length)
            {
                return;
            }

            string[] propinfo = prop[int.Parse(info.PropID) - 1];
            int rmb = int.Parse(propinfo[1])/100;
            
            // Diamonds and gold come from columns 4 and 5; in every row at most one of them is
            // non-zero.
            int getDiamond = int.Parse(propinfo[4]);
            int getCoin = int.Parse(propinfo[5]);
            Debug.Log("充值成功 PropID = " + info.PropID + " rmb(分)= " + propinfo[1]+" getDiamond:"+getDiamond+" getCoin:"+getCoin);

            if (getDiamond > 0)
            {
                GameManager.Instance.savedata.SetDiomend(GameManager.Instance.savedata.diomend + getDiamond);
            }
            if (getCoin > 0)
            {
                GameManager.Instance.savedata.SetGold(GameManager.Instance.savedata.gold + getCoin);
            }

            // Shows a single notice, and diamonds take priority when a row grants both.
            if(getDiamond > 0)
            {
                GameManager.Instance.ShowBuyNotice(0, getDiamond);
            }
            else if(getCoin>0)
            {
                   GameManager.Instance.ShowBuyNotice(1, getCoin);
            }
        }
    }
}
