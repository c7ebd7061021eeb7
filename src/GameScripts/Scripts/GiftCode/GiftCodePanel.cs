/*
 * Lets the player enter a gift code and get gold or diamonds for it from a server. Pressing Yes
 * strips newlines from the text, then handles a test keyword or looks up the server account tied
 * to a per-device ID. If that account does not exist yet, it is created. The code is then sent
 * with a coroutine run on a MonoComponent. The reply either grants the reward and shows a notice,
 * or shows a message chosen by the error code.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib;

namespace Devildom
{
    public class GiftCodePanel : PanelBase
    {
        private MonoComponent mono;

        private static GiftCodePanel _instance;

        /// <summary>
        /// Base address for the code request; SubmitcdKey adds the account ID and the escaped code.
        /// </summary>
        private static string cdkurl = "http://gateway.game.example/api/activecode?";  

        public static GiftCodePanel GetInstance()
        {
            if (_instance == null)
            {
                _instance = new GiftCodePanel();
            }
            return _instance;
        }

        public void Init(Transform t)
        {
            this.transform = t;
            this.transform.FindChild("main/YesBtn").GetComponent<Button>().onClick.AddListener(ClickYes);

            // Needed because the panel is not a MonoBehaviour and has to run SubmitcdKey as a
            // coroutine on a component.
            mono = this.transform.gameObject.AddComponent<MonoComponent>();
            // On these channels the main box is centred and the "code" child is hidden.
            if (GSDK.Instance.GSDKChannelName == "cyberTV" || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "eGameINTV" || GSDK.Instance.GSDKChannelName == "tjltINTV" || GSDK.Instance.GSDKChannelName == "tjltTV" || GSDK.Instance.GSDKChannelName == "eGameTV" || GSDK.Instance.GSDKChannelName == "domyTV")
            {
                t.FindChild("main").localPosition = Vector3.zero; 
                t.FindChild("code").gameObject.SetActive(false);
            }

        }


        IEnumerator SubmitcdKey(string cdkey, string accountid)
        {
            // Only the code is escaped; the account ID comes from the server and is added as it
            // is.
            string url = cdkurl + "id=" + accountid + "&code=" + System.Uri.EscapeDataString(cdkey);
            WWW www = new WWW(url);
            Debug.Log(url);
            yield return www; if (www.error != null)
            {
                Debug.Log("提交失败" + www.error);
            }
            else { 

         JsonData json = JsonMapper.ToObject(www.text);
        
         
                Debug.Log("json ："+json.ToJson()); 
            // Here status is a boolean, unlike the integer status in the account replies.
            bool statu  = (bool)json["status"];



                  if(statu){


                  int num = int.Parse(json["data"]["num"].ToString());
                  int gift_type = int.Parse(json["data"]["gift_type"].ToString());
                  string gift_name = json["data"]["gift_name"].ToString();
                  string gift_no = json["data"]["gift_no"].ToString();
                  Debug.Log("领取成功："+"！num:"+num+" gift_type:"+gift_type+" gift_name:"+gift_name+" gift_no:"+gift_no);
                  // Type 1 grants gold and type 2 grants diamonds; any other type grants nothing
                  // and shows no notice.
                  if(gift_type == 1)
                  {
                     GameManager .Instance.savedata.SetGold(GameManager.Instance.savedata.gold+num);
                      GameManager.Instance.ShowNotice("恭喜您获得"+num+"金币"); 
                  }else if(gift_type == 2)
                  {
                      GameManager.Instance.savedata.SetDiomend(GameManager.Instance.savedata.diomend+num);
                     GameManager.Instance.ShowNotice("恭喜您获得"+num+"钻石");
                  }


                  }else{
                      // Shown when the code field is missing or holds a number not listed below.
                      string errorstr = "未知错误";
                      if (json.Keys.Contains("code"))
                      {
                      int errorcode = int.Parse(json["code"].ToString());
                      switch(errorcode)
                      {
                          case 400 :
                              errorstr = "账号不存在";
                              break;
                          case 500:
                              errorstr = "参数错误";
                              break;
                          case 501:
                              errorstr = "礼包码不正确";
                              break;
                          case 502:
                              errorstr = "礼包码已使用";
                              break;
                      }
                      }

                       GameManager.Instance.ShowNotice(errorstr);
                  }
            }



        }
        void ClickYes()
        {
            InputField input = this.transform.FindChild("main/Input").GetComponent<InputField>();
            // Newlines are stripped first, so text made only of newlines counts as empty and
            // returns.
            input.text = input.text.Replace("\n", string.Empty);
            if (input.text != null && input.text != string.Empty)
            {
                // This keyword turns on the fixed test price in GSDKpay and sends nothing to the
                // server.
                if (input.text == "paytestopen")
                {
                    GSDKpay.openTestPay = true;
                    return;
                }
            }
            else {
                return;
            }
        
            // One ID per device: a new GUID is saved on first use, and later presses reuse the
            // saved one as the account name.
            string uid = System.Guid.NewGuid().ToString()+string.Empty;
            if (PlayerPrefs.HasKey("cdk_uid"))
            {
                uid = PlayerPrefs.GetString("cdk_uid");
            }
            else
            {
                PlayerPrefs.SetString("cdk_uid", uid);
                PlayerPrefs.Save();
            }

            try
            {
            testHttp.GetInstance().getsave(uid, delegate(JsonData doc)
            {
                // When the lookup fails nothing else happens and no notice is shown.
                if ((int)doc["staut"] == 1)
                {
                    // "-1" together with status 1 means the lookup worked but found no account, so
                    // one is created first.
                    if ((string)doc["AccountID"] == "-1")
                    {
                       
                        testHttp.GetInstance().CreateNewCharacter( uid, delegate(JsonData doc1)
                        {
                            if ((int)doc1["staut"] == 1)
                            {
                                string accountid = (string)doc1["AccountID"];

                                // input.text is read when this callback runs, so text changed
                                // while the requests were pending is what gets sent.
                                if(accountid != "-1")
                                mono.StartCoroutine(SubmitcdKey(input.text, accountid));
                            }
                        });
                    }
                    else
                    {
                        string savepid = (string)doc["AccountID"];


                        mono.StartCoroutine(SubmitcdKey(input.text, savepid));
                    }
                }
            });
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
               
            }

        }


        public override void Show(bool b)
        {
            base.Show(b);

            if (b)
            {
                // Registers the panel with UIControl when shown and removes it when hidden.
                UIControl.GetInstance().addUI(transform.gameObject);
            }

            else
            {
                UIControl.GetInstance().closeUI(transform.gameObject);
            }


        }
    }

}
