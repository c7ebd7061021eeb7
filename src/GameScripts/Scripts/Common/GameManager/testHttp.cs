/*
 * Sends signed HTTP GET requests to a game server to look up or create an account by name. Get
 * begins an async request, and the response callback, which runs off the main thread, puts the
 * body into a locked queue. Update, given to a MonoComponent that Init adds to the "Main Camera"
 * object, empties that queue and runs each caller's action. Init therefore has to run before
 * responses can reach callers; getsave calls it, while CreateNewCharacter depends on an earlier
 * call. Requests are signed with an MD5 token built from the request data, a Unix time and the
 * key.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using LitJson;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using GSDKUnityLib.GCPC;
using Devildom;

using System.Collections.Generic;
/// <summary>
/// Carries a request from Get to the response callback and then through the queue to Update.
/// </summary>
struct HttpGetStringQueueInfo
{
    public HttpWebRequest request;
    public System.Action<string> action;
    /// <summary>
    /// Stays empty when the request fails, so the action still runs and gets an empty string.
    /// </summary>
    public string html;

    public HttpGetStringQueueInfo(HttpWebRequest rs, System.Action<string> a)
    {
        action = a;
        request = rs;
        html = string.Empty;
    }
}
public class testHttp
{

   
    /// <summary>
    /// Created lazily by GetInstance, so every caller shares one queue and one MonoComponent.
    /// </summary>
    private static testHttp _instance;  
    private MonoComponent mono; 
    private Queue<HttpGetStringQueueInfo> httpgetstringqueue = new Queue<HttpGetStringQueueInfo>();
    string baseurl = "http://gateway.game.example/";
    string key = "YOUR_API_SIGN_KEY";
    public testHttp()
    {

    }
    public void Init()
    {
        if (mono == null)
        {
            // Throws if no object named "Main Camera" exists; getsave catches that and reports
            // failure.
            mono = GameObject.Find("Main Camera").AddComponent<MonoComponent>();
            mono.OnUpdate = Update;
        }

    }

    public static testHttp GetInstance()
    {
        if (_instance == null)
        {
            _instance = new testHttp();
        }
        return _instance;
    }
    public void Get(string url, System.Action<string> action)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);//把Get中相关信息push进requet
        // The info struct travels as AsyncState and comes back in GetResponseCallback.
        request.BeginGetResponse(GetResponseCallback, new HttpGetStringQueueInfo(request, action));//创建异步访问，GetResponseCallback为回调函数
    }

    void Update()
    {

        // Runs every action that is queued at this point, all within one frame.
        while (0 < httpgetstringqueue.Count)
        {
            HttpGetStringQueueInfo info;
            // The lock is needed because GetResponseCallback enqueues from another thread.
            lock (httpgetstringqueue) info = httpgetstringqueue.Dequeue();
             info.action(info.html);
        }
    }

    void GetResponseCallback(IAsyncResult asyncResult)
    {

        // Unboxing gives a copy of the struct, so setting html below changes only this copy, and
        // that copy is the one queued.
        HttpGetStringQueueInfo info = (HttpGetStringQueueInfo)asyncResult.AsyncState;
        try
        {
            HttpWebRequest request = info.request;
            using HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asyncResult);
            Stream resStream = response.GetResponseStream();
            using StreamReader sr = new StreamReader(resStream, System.Text.Encoding.UTF8);
            string html = sr.ReadToEnd();

            resStream.Close();
            info.html = html;
            
        }
        catch(Exception e)
        {
            Debug.Log(e.Message);    
        }
        // Queued after both success and failure, so each Get ends in exactly one call to its
        // action.
        lock (httpgetstringqueue) httpgetstringqueue.Enqueue(info);

    }
 
    /// <summary> 
        /// 将c# DateTime时间格式转换为Unix时间戳格式 
        /// </summary> 
        /// <param name="time">时间</param> 
        /// <returns>int</returns>  
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // Turns 1970-01-01 UTC into local time, so subtracting it from a local time gives seconds
        // since the Unix epoch.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Cast to int, so the result only fits while it stays below int.MaxValue.
        return (int)(time - startTime).TotalSeconds;
    }
    //MD5加密
    public static string GetMD5Hash(String input)
    {
        //创建MD5对象
        MD5 md5Hasher = MD5.Create();

        //取得字节数组
        byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(input));

        //创建字符串构造器
        StringBuilder sBuilder = new StringBuilder();

        for (int i = 0; i < data.Length; i++)
            sBuilder.Append(data[i].ToString("X2"));

        // The 16 hash bytes become 32 hex characters, written in upper case and then lowered.
        return sBuilder.ToString().ToLower();
    }

  



    /// <summary>
    /// Http请求存档
    /// </summary>
    public void getsave(string accountName, Action<JsonData> backAction)
    {
        // Returns without calling backAction, so callers get no answer at all on an internal
        // network.
        if(GSDKpay.IsInternalNetwork) {
            return;
        }

        // Defaults to failure; only a response with status 1 changes these fields.
        JsonData returndate = new JsonData();
        returndate["staut"] = -1;
        returndate["AccountID"] = "-1"; 



        try
        {
            GetInstance().Init();
            int time = ConvertDateTimeInt(System.DateTime.Now);

             //检查账号是否存在
            string key = this.key;

            Dictionary<string,string> dic = new Dictionary<string,string>();

         
            dic["AccountName"]= accountName;

            // Gives a JSON object string such as {"AccountName":"abc"}, used both in the signature
            // and in the query.
            JsonData where = JsonMapper.ToJson(dic);

            // The token covers the table name, the JSON filter, the time and the key, in that
            // order.
            string md5data = "account" + where.ToString() + time + key;
         
            string md5 = GetMD5Hash(md5data);

            string url = baseurl + "api/getdata1?TableName=account&Where="+Uri.EscapeDataString(where.ToString())+"&time="+time+"&token="+md5;
            Debug.Log(" getsave url:"+url);
            GetInstance().Get(url, delegate(string doc)
            {
                Debug.Log( " getsave doc:"+doc);

                JsonData json = null;
                 int staut = -1;
                 // A body that cannot be parsed, including the empty string from a failed request,
                 // leaves staut at -1 and takes the failure branch.
                 try { json = JsonMapper.ToObject(doc); staut = (int)json["status"]; } catch (Exception e) { Debug.Log(e.Message); }
                 if(  staut == 1)
                { 
                            returndate["staut"] = 1; 

                  //获取之前保存的角色数据  
                  if(json["data"].Count>0){
                     // Only the first matching row is used.
                     string SaveAccountID   = json["data"][0]["AccountID"].ToString();
                      returndate["AccountID"] = SaveAccountID;

                      Debug.Log("该账户已存在:"+SaveAccountID);
                       backAction(returndate);   
                  }else{
                     // staut stays 1 while AccountID stays "-1", which tells the caller to create
                     // the account.
                     Debug.Log("没有账号");
                     backAction(returndate);
                  }



                            
               }else
               {
                    Debug.Log("获取帐号失败");
                    backAction(returndate);
               }

            });
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
           
            // Errors while building the request are reported as failure at once, before any
            // response arrives.
            backAction(returndate);
        }
    }


    public void CreateNewCharacter( string accoutName, Action<JsonData> backAction)
    {
        if(GSDKpay.IsInternalNetwork) { 
            return;
         }
        
        JsonData returndate = new JsonData();
        returndate["staut"] = -1;
        returndate["AccountID"] = "-1";
        try
        {

            
            // This token signs the account name, time and key, without a table name.
            string time = ConvertDateTimeInt(System.DateTime.Now).ToString();
            string token = GetMD5Hash(accoutName + time + key);
            string url = baseurl + "account/createrole?AccountName=" + Uri.EscapeDataString(accoutName) + "&time=" + time + "&token=" + token;
            Debug.Log("提交创建新角色" + url);
            GetInstance().Get(url, delegate(string doc)
            {
                Debug.Log("CreateNewCharacter doc:" + doc);

                JsonData json = null;

                int statu = -1;
                try { json = JsonMapper.ToObject(doc); statu = (int)json["status"]; } catch (Exception e) { Debug.Log(e.Message); }
                // The server status is passed on as it is, so callers can tell -2 apart from other
                // failures.
                returndate["staut"] =statu;
                if (statu == 1)
                {
                    // Here the ID is read from a data object, not from a data array as in getsave.
                    returndate["AccountID"] = json["data"]["accountID"].ToString();
                    backAction(returndate);
                }
                else if (statu == -2)
                {
                    Debug.Log("账户已存在");
                    backAction(returndate);
                }else{
                    backAction(returndate);
                }
            });
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            backAction(returndate);
        }
    }

}
