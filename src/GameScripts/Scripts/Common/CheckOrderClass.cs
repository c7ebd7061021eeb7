/*
 * Keeps a list of purchase orders that still wait for server-side confirmation and saves it to
 * PlayerPrefs as a JSON array under "check_order_json". GSDKpay.RecordPayStr adds orders, and a
 * successful direct payment removes them. Budan sends each order that is idle and has been tried
 * fewer than three times to the SDK's order check. The callback either grants the item and removes
 * the order, or counts one more failed attempt and drops the order after the third failure. The
 * in-memory flag that marks an order as being checked is not saved, so every reload resets it to
 * false.
 */
using UnityEngine;
using System.Collections.Generic;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;
using LitJson;
using System;
using GSDKUnityLib.GCPC;
namespace Devildom
{
    public class CheckOrderClass
    {
    
        /// <summary>
        /// Each entry holds an order ID, a product ID, a count of failed checks, and a flag that is
        /// set while a check is in flight.
        /// </summary>
        public List<paystrInfo> paystrList = new List<paystrInfo>();
    

        private static CheckOrderClass _instance = new CheckOrderClass();

        public static CheckOrderClass GetInstance()
        {
            return _instance;
        }




  //从本地磁盘取得上次充值成功的订单号与商品ID
        public void GetDateFromPlayerPrefs()
        {
            paystrList.Clear();

            if(PlayerPrefs.HasKey("check_order_json")){
              // Each array element must have orderid, propid and count fields; a missing field or
              // a count that is not a number throws here.
              JsonData data =    JsonMapper.ToObject(PlayerPrefs.GetString("check_order_json","[]"));
              Debug.Log("check_order_json:"+data.ToJson());
              if(data!=null&&data.Count>0)
              {
                    for(int i =0;i<data.Count;i++)
                    {
                       paystrInfo info = new paystrInfo();
                       info.orderid = data[i]["orderid"].ToString();
                       info.propid = data[i]["propid"].ToString();
                       info.count = int.Parse(data[i]["count"].ToString());
                       info.hasSendMessage = false;
                       paystrList.Add(info);
                    }
              }


            }
        }


  /// <summary>
  /// Writes the whole list back on every change, so the stored JSON always matches the list after
  /// the change; hasSendMessage is left out on purpose because it is runtime-only.
  /// </summary>
  public void updateToPlayerPrefs()
        {
             //记录到磁盘
             JsonWriter writer = new JsonWriter();
             writer.WriteArrayStart();//jsonArray开始
            
             for (int i = 0; i < paystrList.Count; i++)
             {       
                {       
                    writer.WriteObjectStart();
                    writer.WritePropertyName("orderid");
                    writer.Write(paystrList[i].orderid);
                    writer.WritePropertyName("propid");
                    writer.Write(paystrList[i].propid);
                    writer.WritePropertyName("count");
                    writer.Write(paystrList[i].count);
                    writer.WriteObjectEnd();   
                }
             }
             writer.WriteArrayEnd();//jsonArray结束
             string s= writer.ToString();
             Debug.Log("updateToPlayerPrefs count:"+paystrList.Count+" json:"+s);
             PlayerPrefs.SetString("check_order_json",s);
             PlayerPrefs.Save();
        }



    //插入一个订单
    public void InsertPayStr(paystrInfo info)
    {
        try {
         // Order IDs are unique in the list: a second insert with the same ID is ignored and
         // nothing is written.
         foreach (paystrInfo i in paystrList) {

            if (i.orderid == info.orderid) {


                      return;
            }
            }
            paystrList.Add(info);
            updateToPlayerPrefs();

            }catch(Exception e){
                 Debug.Log(e.Message);
            }
    }

    //删除一个订单,
    public void DeletePayStr(string order)
    {
      bool hasfind = false;
        for(int i =0 ; i < paystrList.Count;i++){
            
            if(paystrList[i].orderid == order)
            {
                paystrList.RemoveAt(i);
                hasfind=true;
                break;
            }
        }

        // Nothing is written to disk when the order is not in the list.
        if(hasfind==false) return;

        updateToPlayerPrefs();
    }


    //修改一个订单的验证请求状态，send为true代表收据正在请求验证，为false代表请求完成
    public void UpdatePayStatus(string order, bool send)
    {
        for(int i =0 ; i < paystrList.Count;i++){
            
            if(paystrList[i].orderid == order)
            {
                Debug.Log("修改验证订单状态找到");
                // A fresh entry is built and put back at the same index, so the list keeps its
                // order; only the flag changes.
                paystrInfo info = new paystrInfo();
                info.orderid = order;
                info.propid = paystrList[i].propid;
                info.count = paystrList[i].count;
                info.hasSendMessage = send;


                paystrList.RemoveAt(i);
                paystrList.Insert(i,info);
                break;
            }
        }
    }




    //修改一个订单的验证次数信息，count为次数
    public void UpdatePayStr(string order, int count)
    {
      
      // If no entry matches, tinfo keeps default values, and the propid check below treats that as
      // not found.
      paystrInfo  tinfo = new paystrInfo();
         foreach (paystrInfo i in paystrList)
            {

                if (i.orderid == order)
                {
                    tinfo = i;
                    break;
                }
            }

         if(tinfo.propid == string.Empty)
         {
        //没找到不处理
            return;
         }

        // Worked example with count 1 per failure: stored counts 0 and 1 step up to 1 and 2, and
        // at 2 the sum 3 exceeds 2, so the order is removed. This matches the count below 3 that
        // Budan requires.
        if (tinfo.count + count > 2)
            {
                //达到最大次数，删掉这个购买的信息即可
                for (int i = 0; i < paystrList.Count; ++i)
                {
                    if (paystrList[i].orderid == tinfo.orderid)
                    {
                        paystrInfo info = new paystrInfo();
                        info.orderid = tinfo.orderid;
                        info.propid = tinfo.propid;
                        info.count = 100;

                        paystrList.RemoveAt(i);
                        break;
                    }
                }
                updateToPlayerPrefs();
           }else{

                 for (int i = 0; i < paystrList.Count; ++i)
                {
                if (paystrList[i].orderid == tinfo.orderid)
                {
                    paystrInfo info = new paystrInfo();
                    info.orderid = tinfo.orderid;
                    info.propid = tinfo.propid;
                    // Adds the increment and saves the entry at its old index.
                    info.count = tinfo.count + count;

                    paystrList.RemoveAt(i);

                    paystrList.Insert(i,info);
                    break;
                }
                }
                updateToPlayerPrefs();

           }


    }

    //点击补单按钮后进行的操作
    public void Budan()
    {
        Debug.Log("点击补单~~~~~~~"+paystrList.Count);
       if(paystrList.Count == 0){
           return;
           }

        

          // Goes backwards from the end of the list, so each entry present at the start is visited
          // once.
          for (int i = paystrList.Count - 1 ; i >= 0 ; i--)
          {
                // Skips orders whose check is still pending, so pressing the button twice does not
                // send the same order twice.
                if (paystrList[i].hasSendMessage == false)
                {

                   if (paystrList[i].count < 3)
                     {

                        if(!string.IsNullOrEmpty(paystrList[i].orderid))
                        {
                           Debug.Log("开始补单~~~orderid:"+paystrList[i].orderid);
                        // The flag is set before the async call; the callback clears it again
                        // whatever the result.
                        UpdatePayStatus(paystrList[i].orderid, true);                            
                            GSDK.Instance.StartCheckOrderAsync(paystrList[i].orderid, callback);
                        }
                       }
                }

        }

    }



    //补单验证完成后的回调操作
    private void callback(CheckOrderResultInfo result)
    {

          Debug.Log("收到回调"+result.Status+"订单号"+result.Order);
        // Runs first for both results, so a failed order can be retried on the next Budan.
        UpdatePayStatus(result.Order,false);
        if (result.Status == ECheckOrderResultStatus.SUCCESS)
        {
           
          Debug.Log("验证成功，发货: " + result.Order);
           //自家发货逻辑


           if (result.Order != string.Empty)
              {
                  // The product ID has to be read before DeletePayStr removes the entry; an order
                  // not in the list leaves it empty.
                  string prop = string.Empty;

                   foreach (paystrInfo i in paystrList)
                   {

                       if (i.orderid == result.Order)
                     {
                        prop = i.propid;
                        break;
                      }
                    }

                 

                  DeletePayStr(result.Order);
                 PayInfo payinfo = new PayInfo();
                 payinfo.PropID = prop;
                   // Grants the item through the same path as a direct successful payment.
                   GSDKpay.GetInstance().BuySuccess(payinfo);




              }
           
                
            }

        else
        {
         // Counts one more failed attempt, which may drop the order entirely.
         UpdatePayStr(result.Order,1);
          Debug.Log( string.Format("验证失败 {0} {1}", result.Status, (int)result.Status));
        }
    }




    }
}
