/*
 * Puts the SDK calls the game uses behind one singleton: login, remote strategy switches,
 * red-packet and bubble views, feed and interactive ads, and event tracking. Init must run before
 * login, because its login-success listener is what fetches game info and strategies. Red-packet
 * registration and display pair up through the shared keys "PopUp" and "CountDown", so a show or
 * start call can only refer to a delegate added under the same key. Switch results are written
 * into TPGlobalData flags for other code to read.
 */
using System.Collections.Generic;
using ALRITRA;
using UnityEngine;
using Solrifen.Unity;

public class SDKMananger : Singleton<SDKMananger>
{
    /// <summary>
    /// This only registers listeners. Nothing is requested until an EVENT_LOGIN_SUCCESS event
    /// arrives.
    /// </summary>
    public void Init()
    {
        // The coin-balance listener has an empty body, so the event has no effect here.
        EventDispatcher.AddEventListener<float>(TPEventConst.EVENT_BALANCE_COIN_CHANGED, (float coinAmount) =>
        {

        });

        // Everything below runs each time the login-success event is dispatched, so a repeated
        // event issues every request again.
        EventDispatcher.AddEventListener<UserInfo>(TPEventConst.EVENT_LOGIN_SUCCESS, (UserInfo userInfo) =>
        {
            // Fetches the "Sign" custom game info. On success only the daily envelope maximum is
            // logged, and a failure is dropped without a message.
            GameNetCategory.FetchCustomGameInfo(TPRequestMgr<GameNet>.Instance, "Sign", (success, code, errMsg, gameRed) =>
            {
                if (success)
                {
                    Debug.Log(gameRed.dailyEnvelopeMax);

                }
            });
            Debug.Log("获取 Bubble_Reward_Control");
            //开关
            TPRequestMgr<StrategyNet>.Instance.FetchStrategy("Bubble_Reward_Control", null, (success, strategyItems) =>
            {
            });

            Debug.Log("获取 Eliminate_Score_Control");
            // These strategy requests have empty callbacks, so the requests are made but their
            // results are discarded.
            TPRequestMgr<StrategyNet>.Instance.FetchStrategy("Eliminate_Score_Control", null, (success, strategyItems) =>
            {
            });



            //积木样式控制接口
            Debug.Log("获取 Block_Form_Control");
            TPRequestMgr<StrategyNet>.Instance.FetchStrategy("Block_Form_Control", null, (success, strategyItems) =>
            {
            });
            Debug.Log("获取 Manual_Setting");
            TPRequestMgr<StrategyNet>.Instance.FetchStrategy("Manual_Setting", null, (success, strategyItems) =>
            {
            });


            // Ads are opened before the function-switch reply arrives. When that reply's "ad"
            // variable is not 1, the callback closes them again.
            Utils.OpenAd();

            //功能类开关接口
            TPRequestMgr<StrategyNet>.Instance.FetchStrategy("function-switch", null, (success, strategyItems) =>
            {
                // Walks every variable of every returned strategy item and matches var_key against
                // four keys. Unknown keys are skipped, and a key seen twice keeps its last value.
                if (success)
                {
                    for (int i = 0; i < strategyItems.Count; i++)
                    {
                        List<StrategyVar> variables = strategyItems[i].variables;
                        foreach (StrategyVar item in variables)
                        {
                            if (item.var_key == "ad")//看广告
                            {
                                // Any integer other than 1 yields false, for example "0" or "2". A
                                // value that int.Parse cannot read throws, which stops processing
                                // of the remaining variables.
                                TPGlobalData.isOpenAd = int.Parse(item.var_value) == 1 ? true : false;
                                if (TPGlobalData.isOpenAd)
                                {
                                    Utils.OpenAd();
                                }
                                else
                                {
                                    Utils.CloseAd();
                                }
                                Debug.Log("isOpenAd----------------------" + TPGlobalData.isOpenAd);
                            }
                            else if (item.var_key == "wz")//是否开启广告文字
                            {
                                TPGlobalData.isOpenWz = int.Parse(item.var_value) == 1 ? true : false;
                                Debug.Log("isOpenWz----------------------" + TPGlobalData.isOpenWz);
                            }
                            else if (item.var_key == "reward_ad_tips")//埋点开关，上报当天完整看完
                            {
                                TPGlobalData.isOpenRewardTip = int.Parse(item.var_value) == 1 ? true : false;
                                Debug.Log("isOpenRewardTip----------------------" + TPGlobalData.isOpenRewardTip);
                            }
                            else if (item.var_key == "reward_ad_close")//跳过视频的关闭按钮
                            {
                                TPGlobalData.isOpenRewardCloseBtn = int.Parse(item.var_value) == 1 ? true : false;
                                Debug.Log("isOpenRewardCloseBtn----------------------" + TPGlobalData.isOpenRewardCloseBtn);
                            }
                        }
                    }
                }
                // Set after success and failure alike, so it marks that the switch reply was
                // handled, not that the flags above were updated.
                TPGlobalData.isSwitch = true;
            });
            // Only logs the PlanCode value and stores nothing.
            TPRequestMgr<StrategyNet>.Instance.FetchStrategy("ClientSolution", null, (success, strategyItems) =>
            {
                if (success)
                {
                    for (int i = 0; i < strategyItems.Count; i++)
                    {
                        List<StrategyVar> variables = strategyItems[i].variables;
                        foreach (StrategyVar item in variables)
                        {
                            if (item.var_key == "PlanCode")//玩法
                            {
                                Debug.Log("------------PlanCode：" + item.var_value);
                            }

                        }
                    }
                }
            });


            // Logs the business code of each returned item and keeps no other data.
            TPRequestMgr<StrategyNet>.Instance.FetchStrategy("outAppController", null, (success, strategyItems) =>
            {
                if (success)
                {
                    for (int i = 0; i < strategyItems.Count; i++)
                    {
                        Debug.Log(strategyItems[i].business_code + "......请求成功！");
                    }
                }
            });
        });
        // The WeChat info listener is empty, so nickname and avatar changes are ignored.
        EventDispatcher.AddEventListener<string, string>(TPEventConst.EVENT_WX_INFO_CHANGED, (string nickname, string avatar) =>
        {

         });
    }

    /// <summary>
    /// Registers under "PopUp" with the two-action constructor, so this delegate's countdown-tick
    /// and show-failure events do nothing. ShowAutoRed and ShowAutoRedTrigger look up the same key.
    /// </summary>
    public void AddAutoRedEvent(System.Action getRewardSuccessCb, System.Action countDownfinishCb)
    {
        TPCdRedManager.AddDelegate("PopUp", new RedPackDelegate(getRewardSuccessCb, countDownfinishCb));
    }

    /// <summary>
    /// Registers under "CountDown", the key that ShowFixRed and CdRedManagerView use. faild may be
    /// null, in which case show failures are ignored.
    /// </summary>
    public void AddFixRedEvent(System.Action countDownfinishCb, System.Action<int> countDownCb, System.Action getRewardSuccessCb,System.Action faild=null)
    {
        TPCdRedManager.AddDelegate("CountDown", new RedPackDelegate(countDownfinishCb, countDownCb, getRewardSuccessCb,faild));
    }
    public void OpenPassRedAd()
    {
        // ADLifeDelegate arguments are positional. The first lambda runs on destroy with any
        // dismiss reason and the second on failure; show and open are null; the last runs on
        // OnInsFinish and shows a toast.
        TPPassRedView.Triggered(new ADLifeDelegate((TPRedDismissReason success) =>
        {
            // Every listed reason falls through to break, so no dismiss reason triggers an action
            // here.
            switch (success)
            {
                case TPRedDismissReason.UserClose:
                    break;
                case TPRedDismissReason.SettleComplete:
                    break;
                case TPRedDismissReason.SettleFailed:
                    break;
                case TPRedDismissReason.AdErr:
                    break;
                case TPRedDismissReason.DataEmpty:
                    break;
                case TPRedDismissReason.NetErr:
                    break;
                case TPRedDismissReason.DeveloperClose:
                    break;
                case TPRedDismissReason.TimeNoYet:
                    break;
            }
        }, (TPRedDismissReason fail) =>
        {

        }, null, null, () =>
        {
            TPToastView.Show("再过1关可获得过关红包");
        }));

    }


    /// <summary>
    /// 获取签到领取
    /// </summary>
    /// <param name="callback"></param>
    public void GetSingAward(System.Action callback)
    {
        // callback runs only on success, so on failure the caller is never notified.
        GameNetCategory.FetchCustomGameAward(TPRequestMgr<GameNet>.Instance, "Sign", (success, code, errMsg, awards) =>
        {
            if (success)
            {
                callback();
            }
        });
    }

    public void OpenBubbleRedAd(Vector3 worldPosition)
    {
        // Here the third argument is an empty show handler and the fourth, run by OnOpen, logs the
        // click. The destroy and failure handlers only log the reason.
        TPBubbleRedView.Triggered(worldPosition, new ADLifeDelegate((TPRedDismissReason success) =>
        {
            Debug.Log("OpenBubbleRedAd:" + success.ToString());
            switch (success)
            {
                case TPRedDismissReason.UserClose:
                    break;
                case TPRedDismissReason.SettleComplete:
                    break;
                case TPRedDismissReason.SettleFailed:
                    break;
                case TPRedDismissReason.AdErr:
                    break;
                case TPRedDismissReason.DataEmpty:
                    break;
                case TPRedDismissReason.NetErr:
                    break;
                case TPRedDismissReason.DeveloperClose:
                    break;
                case TPRedDismissReason.TimeNoYet:
                    break;
            }
        }, (TPRedDismissReason fail) =>
        {

            Debug.Log("CloseBubbleRedAd:" + fail.ToString());
        },
        () =>
        {

        }, () =>
        {
            Debug.Log("Click Bubble red");
        }));
    }

    public void MoveBubbleRed(Vector3 worldPosition, float duration = 0.1f)
    {
        // Returns quietly when no bubble view instance exists, so it can be called before
        // OpenBubbleRedAd.
        if (TPView<TPBubbleRedView>.Instance == null)
        {
            return;
        }
        TPView<TPBubbleRedView>.Instance.Move(worldPosition, duration);
    }

    public NetworkReachability NetWork()
    {
        // Returns Unity's reachability flag, which reports the kind of network available, not
        // whether a given server can be reached.
        return Application.internetReachability;
    }

    public void HideBubbleRed()
    {
        // Uses the same null guard as MoveBubbleRed, so hiding before any bubble was shown does
        // nothing.
        if (TPView<TPBubbleRedView>.Instance == null)
        {
            return;
        }
        TPView<TPBubbleRedView>.Instance.Hide();
    }

    public bool IsOpenedBubbleRed()
    {
        if (TPView<TPBubbleRedView>.Instance == null)
        {
            return false;
        }
        // activeSelf reads only the view object's own active flag, so it can be true while an
        // inactive parent keeps the view off screen.
        return TPView<TPBubbleRedView>.Instance.gameObject.activeSelf;
    }

    public void OpenWithdrawEntranceView()
    {
        // Opens the withdraw entrance with the source label "other".
        TPWithdrawEntranceView.Show("other");
    }

   
    //显示信息流广告
    public void ShowMixtureView(string adName, float withPercent, float yPointPercent, ADDelegate.DidShow didShow = null, ADDelegate.DidFail didFail = null, ADDelegate.DidHide didHide = null)
    {
        Debug.Log("open信息流广告: " + adName);

        // Each SDK callback logs first, then forwards the ad id to the matching optional delegate
        // through ?.Invoke, so didShow, didFail and didHide may each be null.
        SdkMgr.MixtureView.ShowMixtureView(adName, yPointPercent,0,  delegate (string adId)
        {
            Debug.Log("展示成功");
            didShow?.Invoke(adId);

        },
          delegate (string adId)
          {
              Debug.Log("展示失败");
              didFail?.Invoke(adId);

          },
          delegate (string adId)
          {
              Debug.Log("⼴告关闭");
              didHide?.Invoke(adId);

          }, null);
    }
    //关闭信息流广告
    public void DismissMixtureView(string adName)
    {
        Debug.Log("close信息流广告: " + adName);
        SdkMgr.MixtureView.DismissMixtureView(adName);
    }




    //互动广告

    public void ShowMixtureAd(string adName)
    {

        // The show and failure handlers map the three block tool ad ids to tracking events, for
        // example "block_hammer" to "Hammer_Tool_Video_Suc" on show. Other ids are logged but not
        // tracked, and the reward and close handlers only log.
        SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, adName,
             delegate (string adId)
             {
                 Debug.Log("展示成功:" + adId);
                 if (adId == "block_refresh")
                 {
                     Track("Refresh_Tool_Video_Suc");
                 }
                 else if (adId == "block_hammer")
                 {
                     Track("Hammer_Tool_Video_Suc");
                 }
                 else if (adId == "block_colorchange")
                 {
                     Track("Change_Tool_Video_Suc");
                 }
             },
              delegate (string adId)
              {
                  Debug.Log("展示失败");
                  if (adId == "block_refresh")
                  {
                      Track("Refresh_Tool_Video_Failed");
                  }
                  else if (adId == "block_hammer")
                  {
                      Track("Hammer_Tool_Video_Failed");
                  }
                  else if (adId == "block_colorchange")
                  {
                      Track("Change_Tool_Video_Failed");
                  }
              },
              delegate (string adId)
              {
                  Debug.Log("激励回调");
              },
                 delegate (string adId)
                 {
                     Debug.Log("⼴告关闭");
                    

                 }, null);
    }




    public void Track(string key)
    {
        EventTrackCategory.Track(SdkMgr.EventTracker, key);
    }
    public void Track(string key,string count)
    {
        // Builds a one-entry dictionary keyed by the event name itself, so Track("Level", "3")
        // sends event "Level" with data {"Level": "3"}.
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add(key, count);
        EventTrackCategory.Track(SdkMgr.EventTracker, key, data);
    }

    public void NewRewardView()
    {
        // Writes the "NewGame" key only once. Later calls find it and leave PlayerPrefs unchanged,
        // so the key only marks that this method ran at least once.
        if (!PlayerPrefs.HasKey("NewGame"))
        {
            PlayerPrefs.SetString("NewGame", "NewGame");
        }
    }

    public void CdRedManagerView()
    {
        // Starts the countdown for the delegate that AddFixRedEvent registers under the same key.
        TPCdRedManager.StartCd("CountDown");
    }


    public void VisitorLogin(System.Action<int, bool> loginCallback)
    {
        // Passes 1 for this visitor path (WeiXinLogin passes 2) together with the SDK's success
        // flag. userInfo is not passed on.
        TPSDK.Instance.Init((bool success, UserInfo userInfo) =>
        {
            if (loginCallback != null)
            {
                loginCallback(1, success);
            }
        });
    }

    public void WeiXinLogin(System.Action<int, bool> loginCallback)
    {
        TPSDK.Instance.InitWithWX((bool success, UserInfo userInfo) =>
        {
            if (loginCallback != null)
            {
                loginCallback(2, success);
            }
        });
    }

    //转盘UI展示
    public void ShowTurnTable(string tips = null)
    {
        // The prop handler is empty, so granted props are not handled here. The failure action
        // shows tips as a toast only when tips is given.
        TurntableLifeDelegate turntableLifeDelegate = new TurntableLifeDelegate((string id, int count) =>
        {
        }, () =>
        {
            if (tips != null)
            {
                TPToastView.Show(tips);
            }
        });
        TPTurntableView.Show(turntableLifeDelegate);
    }

    //主动唤起可提现红包
    public void ShowAutoRed()
    {
        // Looks up the delegate by the "PopUp" key that AddAutoRedEvent registers under.
        TPCdRedManager.ShowAutoRed("PopUp");
    }

    public void ShowFixRed()
    {
        TPCdRedManager.ShowFixRed("CountDown");
    }

    //预判 是否收到主动唤起广告
    public void ShowAutoRedTrigger()
    {
        // Uses the same "PopUp" key as ShowAutoRed.
        TPCdRedManager.ShowAutoRedTrigger("PopUp");
    }
 }
