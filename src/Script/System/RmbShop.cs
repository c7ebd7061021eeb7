/*
 * Drives one shop tile. Awake labels the tile with the DataConst amount for its tier and wires the
 * button. OnEnable hides the tile if the payment shop list has no row for its index, and otherwise
 * shows that row's price and amount. A click opens the ShopUI confirm dialog for the same tier.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Devildom
{
    public class RmbShop : MonoBehaviour
    {
        /// <summary>
        /// 0–2 are the small, middle and large diamond tiers and 3–5 the gold tiers, the same row
        /// numbering ShopUI uses in myShopList.
        /// </summary>
        public int index;
        /// <summary>
        /// The payment row for this tile. It stays empty until OnEnable finds a row at index.
        /// </summary>
        private string[] prop = new string[0];
        // Use this for initialization
        void Awake()
        {
            // Any index outside 0–5 leaves the amount text unchanged.
            GetComponentInChildren<Button>().onClick.AddListener(onclick);
            switch (index)
            {
                case 0:
                    transform.FindChild("Text").GetComponent<Text>().text = "" + DataConst.Amount_Diomand_Small;
                    break;
                case 1:
                    transform.FindChild("Text").GetComponent<Text>().text = "" + DataConst.Amount_Diomand_Middle;
                    break;
                case 2:
                    transform.FindChild("Text").GetComponent<Text>().text = "" + DataConst.Amount_Diomand_Large;
                    break;
                case 3:
                    transform.FindChild("Text").GetComponent<Text>().text = "" + DataConst.Amount_Gold_Small;
                    break;
                case 4:
                    transform.FindChild("Text").GetComponent<Text>().text = "" + DataConst.Amount_Gold_Middle;
                    break;
                case 5:
                    transform.FindChild("Text").GetComponent<Text>().text = "" + DataConst.Amount_Gold_Large;
                    break;
            }
        }
        void OnEnable()
        {
            if(index < GSDKpay.GetInstance().myShopList.Length)
            {
                transform.gameObject.SetActive(true);
                prop = GSDKpay.GetInstance().myShopList[index];
                // Column 1 holds the price in hundredths, so 1200 shows "12元".
                transform.FindChild("Button/Text").GetComponent<Text>().text = (int.Parse(prop[1]) / 100f).ToString() + "元";
                // Column 4 is tried first, then column 5. If neither is positive, the amount set
                // in Awake remains.
                if(int.Parse(prop[4]) > 0) {
                    transform.FindChild("Text").GetComponent<Text>().text = prop[4];
                }
                else if(int.Parse(prop[5]) > 0)
                {
                    transform.FindChild("Text").GetComponent<Text>().text = prop[5];
                }
            }
            else
            {
                transform.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Opens the dialog with this tier's own amount and no shortage notice. If the DataConst
        /// amounts rise from Small to Large, GetNoticeWord picks the same myShopList row as this
        /// tile.
        /// </summary>
        private void onclick() {
            switch (index)
            {
                case 0:
                    ShopUI.GetInstance().ShowShop(0, DataConst.Amount_Diomand_Small, false);
                    break;
                case 1:
                    ShopUI.GetInstance().ShowShop(0, DataConst.Amount_Diomand_Middle, false);
                    break;
                case 2:
                    ShopUI.GetInstance().ShowShop(0, DataConst.Amount_Diomand_Large, false);
                    break;
                case 3:
                    ShopUI.GetInstance().ShowShop(1, DataConst.Amount_Gold_Small, false);
                    break;
                case 4:
                    ShopUI.GetInstance().ShowShop(1, DataConst.Amount_Gold_Middle, false);
                    break;
                case 5:
                    ShopUI.GetInstance().ShowShop(1, DataConst.Amount_Gold_Large, false);
                    break;
            }
        }
    }
}
