/*
 * Runs the purchase-confirmation dialog for diamond and gold packs. Init must bind the panel's
 * Transform before use. ShowShop maps a currency type and amount to a pack tier. It stores the
 * payment callback, has GetNoticeWord set the shared row index and build the prompt, then fills
 * the amount from that row of the payment shop list. BuyAction closes the panel and runs the
 * stored callback, which calls GSDK payment with a product number one higher than the row index.
 */
using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib;
using GSDKUnityLib.Pay;

namespace Devildom
{
    public class ShopUI : PanelBase
    {
        /// <summary>
        /// Payment callback chosen by the last ShowShop call and run by BuyAction.
        /// </summary>
        UnityEngine.Events.UnityAction buy;
        private static ShopUI _instance;
        /// <summary>
        /// Row of myShopList for the chosen tier. It is written by GetNoticeWord and read
        /// afterwards in ShowShop.
        /// </summary>
        int index;
        /// <summary>
        /// Copy of the last ShowShop flag. It decides whether the prompt starts with a shortage
        /// line.
        /// </summary>
        bool notEnough;

        /// <summary>
        /// Lazily creates one instance with new. Init must still be called on it to attach the
        /// panel Transform.
        /// </summary>
        public static ShopUI GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ShopUI();
            }
            return _instance;
        }

        /// <summary>
        /// Type 0 is diamonds. Any other type is gold for pack selection and shows the gold icon.
        /// </summary>
        public void ShowShop(int type, int cha, bool ShowNotEnough = true)
        {
            if (ShowNotEnough)
            {
                AudioManager.Instance.PlayEffectMusic("quxiao");
                // The caller's amount is replaced before tier selection, so a shortage prompt no
                // longer depends on how much was missing.
                cha = 88888888;
            }
            notEnough = ShowNotEnough;
            buy = GetTargetAct(type, cha);
            // This call must come before the amount label below, because it sets index.
            transform.FindChild("Des").GetComponent<Text>().text = GetNoticeWord(type, cha);
            Show(true);
            if (type == 0)
            {
                transform.FindChild("Gold").gameObject.SetActive(false);
                transform.FindChild("Diamond").gameObject.SetActive(true);
                // Diamond rows show column 4. In the gold branch, type 1 shows column 5.
                transform.FindChild("Diamond/Amount").GetComponent<Text>().text = "X " + (type == 1 ? GSDKpay.GetInstance().myShopList[index][5] : GSDKpay.GetInstance().myShopList[index][4]);
            }
            else
            {
                transform.FindChild("Gold").gameObject.SetActive(true);
                transform.FindChild("Diamond").gameObject.SetActive(false);
                transform.FindChild("Gold/Amount").GetComponent<Text>().text = "X " + (type == 1 ? GSDKpay.GetInstance().myShopList[index][5] : GSDKpay.GetInstance().myShopList[index][4]);
            }
        }

        public void BuyAction()
        {
            Show(false);
            buy.Invoke();
        }
        /// <summary>
        /// Binds the panel to t and wires its close and buy buttons. Run this before ShowShop,
        /// which looks up children under transform.
        /// </summary>
        public void Init(Transform t)
        {
            transform = t;
            t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
            t.FindChild("Button").GetComponent<Button>().onClick.AddListener(BuyAction);
            if (!GSDKpay.IsCheckOrder)
            {
                t.FindChild("Tips").gameObject.SetActive(false);
            }
        }

        void Close()
        {
            Show(false);
        }
        /// <summary>
        /// Besides the base show or hide, it registers the panel with UIControl or removes it.
        /// </summary>
        public override void Show(bool b)
        {
            base.Show(b);
            if (b)
            {
                UIControl.GetInstance().addUI(transform.gameObject);
            }
            else
            {
                UIControl.GetInstance().closeUI(transform.gameObject);
            }
        }

        /// <summary>
        /// Picks the smallest pack whose amount covers cha. For gold, cha at or below
        /// Amount_Gold_Small selects buycoin01, which pays product 4. Every type other than 1 uses
        /// the diamond tiers.
        /// </summary>
        public UnityEngine.Events.UnityAction GetTargetAct(int type, int cha)
        {
            if (type == 1)
            {
                if (cha <= DataConst.Amount_Gold_Small)
                {
                    return buycoin01;
                }
                else if (cha <= DataConst.Amount_Gold_Middle)
                {
                    return buycoin02;
                }
                else
                {
                    return buycoin03;
                }
            }
            else
            {
                if (cha <= DataConst.Amount_Diomand_Small)
                {
                    return buydiamond01;
                }
                else if (cha <= DataConst.Amount_Diomand_Middle)
                {
                    return buydiamond02;
                }
                else
                {
                    return buydiamond03;
                }
            }
        }

        /// <summary>
        /// Uses the same thresholds as GetTargetAct to set index (0–2 diamonds, 3–5 gold). It
        /// builds the prompt from that row's column-1 price, prefixed by a shortage line when
        /// notEnough is set.
        /// </summary>
        public string GetNoticeWord(int type, int cha)
        {
            if (type == 1)
            {
                if (cha <= DataConst.Amount_Gold_Small)
                {
                    index = 3;
                }
                else if (cha <= DataConst.Amount_Gold_Middle)
                {
                    index = 4;
                }
                else
                {
                    index = 5;
                }

                if (GSDK.Instance.GetExchangeName() == "Currency")
                {
                    // Column 1 is in hundredths, so 600 is shown as 6.
                    return (notEnough ? "金币不足\n" : string.Empty) + "是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[index][1]) / 100f + "元购买";
                }
                else
                {
                    return (notEnough ? "金币不足\n" : string.Empty) + "是否花费" + GSDK.Instance.GetExchangePrice(int.Parse(GSDKpay.GetInstance().myShopList[index][1])) + GSDK.Instance.GetExchangeName() + "购买";
                }
            }
            else
            {
                if (cha <= DataConst.Amount_Diomand_Small)
                {
                    index = 0;
                }
                else if (cha <= DataConst.Amount_Diomand_Middle)
                {
                    index = 1;
                }
                else
                {
                    index = 2;
                }

                if (GSDK.Instance.GetExchangeName() == "Currency")
                {
                    return (notEnough ? "钻石不足\n" : string.Empty) + "是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[index][1]) / 100f + "元购买";
                }
                else
                {
                    return (notEnough ? "钻石不足\n" : string.Empty) + "是否花费" + GSDK.Instance.GetExchangePrice(int.Parse(GSDKpay.GetInstance().myShopList[index][1])) + GSDK.Instance.GetExchangeName() + "购买";
                }
            }
        }
        /// <summary>
        /// Product numbers 1–6 match rows 0–5 plus one. The callback only plays a sound.
        /// </summary>
        void buycoin01()
        {
            GSDKpay.GetInstance().CallPay(4, delegate(PayInfo payinfo, PayResultInfo payresult)
            {
                AudioManager.Instance.PlayEffectMusic("buySuccess");
            });
        }

        void buycoin02()
        {
            GSDKpay.GetInstance().CallPay(5, delegate(PayInfo payinfo, PayResultInfo payresult)
            {
                AudioManager.Instance.PlayEffectMusic("buySuccess");
            });
        }

        void buycoin03()
        {
            GSDKpay.GetInstance().CallPay(6, delegate(PayInfo payinfo, PayResultInfo payresult)
            {
                AudioManager.Instance.PlayEffectMusic("buySuccess");
            });
        }

        void buydiamond01()
        {

            GSDKpay.GetInstance().CallPay(1, delegate(PayInfo payinfo, PayResultInfo payresult)
            {
                AudioManager.Instance.PlayEffectMusic("buySuccess");
            });
        }

        void buydiamond02()
        {
            GSDKpay.GetInstance().CallPay(2, delegate(PayInfo payinfo, PayResultInfo payresult)
            {
                AudioManager.Instance.PlayEffectMusic("buySuccess");
            });
        }

        void buydiamond03()
        {
            GSDKpay.GetInstance().CallPay(3, delegate(PayInfo payinfo, PayResultInfo payresult)
            {
                AudioManager.Instance.PlayEffectMusic("buySuccess");
            });
        }
    }

}
