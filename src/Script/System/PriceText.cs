/*
 * Shows a price stored in hundredths. With the "Currency" exchange it is divided by 100 with a 元
 * suffix, so 600 shows "6元". Otherwise GSDK converts it and appends its exchange name.
 */
using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib;

namespace Devildom
{
    public class PriceText : MonoBehaviour
    {
        public int pricermb;
        // Use this for initialization
        void Start()
        {
            if (GSDK.Instance.GetExchangeName() == "Currency")
            {
                GetComponent<Text>().text = pricermb * 0.01f + "元";
            }
            else 
            {
                GetComponent<Text>().text = GSDK.Instance.GetExchangePrice(pricermb) + GSDK.Instance.GetExchangeName();
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
