using UnityEngine;
using UnityEngine.UI;
using LitJson;
using GSDKUnityLib;

namespace towerhero
{
    public class ChannelText : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            GetComponent<Text>().text = GSDK.Instance.GSDKChannelName + GSDK.Instance.PackageVersionName;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
