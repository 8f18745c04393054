/*
 * Scene-level entry for login and background timers. Start restores saved counters, optionally
 * logs in, and runs a 5-second step timer. Init performs the guest login, loads balances into
 * TPGlobalData, starts fire-and-forget fetches of the withdraw, bubble, pass, register and
 * turntable configs, and raises the login-success event. InitWithWX and BindWX add WeChat binding
 * on top of Init. startRedTimer later uses the fetched pass config to decide when a normal red
 * envelope may appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
    public class TPSDK : MonoBehaviour
    {
        private static TPSDK _instance;
        private Timer normalRedTimer;
        private Timer reviveTimer;
        private Timer stepTimer;
        public bool autoLogin;
        private bool isLoginFinished = false;
        public bool isLogged = false;

        public static TPSDK Instance
        {
            get => _instance;
        }

        private void Awake()
        {
            // The last instance to wake becomes the static Instance; no earlier instance is
            // destroyed.
            _instance = this;
        }

        private void Start()
        {
            // Counters default to 0 when nothing is saved. Assigning through the properties also
            // writes them straight back.
            TPGlobalData.CurOnlineTime = PlayerPrefs.GetInt("当前玩家在线时长");
            TPGlobalData.CurAdsNum = PlayerPrefs.GetInt("当前玩家观看广告次数");
            if (autoLogin)
            {
                Init(null);
            }
            gameObject.AddComponent<WebImageManager>();
            // EachSeconds adds 5 per tick to match this 5-second interval, so changing one means
            // changing the other.
            stepTimer = new Timer(5f, -1, EachSeconds, true);
            stepTimer.Start();
        }

        public bool IsLoginFinished() {
            return isLoginFinished;
        }

        public void Init(NetDelegate.LoginComplete loginComplete)
        {
            // A cached user short-circuits the request, so the fetches below do not run again
            // while userInfo is set.
            if (TPGlobalData.userInfo != null)
            {
                loginComplete?.Invoke(true, TPGlobalData.userInfo);
                return;
            }

            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, "login_guestlogin_click");

            Net.Init((success, userInfo) =>
            {
                if (success)
                {
                    EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, "login_guestlogin_success");
                    TPGlobalData.userInfo = userInfo;

                    foreach (var balanceInfo in TPGlobalData.userInfo.balanceInfos)
                    {
                        // Balances are applied in list order. A Coin entry sets coinAmount, which
                        // overwrites moneyAmount with coins/10000, so a CoinText amount only
                        // survives if it comes after the Coin entry.
                        if (balanceInfo.assetType == (int)TPRewardType.Coin)
                        {
                            TPGlobalData.coinAmount = balanceInfo.amount;
                        }
                        else if (balanceInfo.assetType == (int)TPRewardType.CoinText)
                        {
                            TPGlobalData.moneyAmount = balanceInfo.amount;
                        }
                    }
                    // These requests are not awaited. isLoginFinished and the success event come
                    // before their responses, so bubbleData, passData and the others may still be
                    // null when listeners run.
                    FetchWithdrawList();
                    if (TPTemplateConfig.Instance.randomRedPreload)
                    {
                        FetchBubbleInfo();
                    }
                    FetchPassRedInfo();
                    // Balances are already loaded at this point, so the new-user award is fetched
                    // only when both coin and money read 0.
                    if (TPTemplateConfig.Instance.registerAwardEnable && TPGlobalData.coinAmount == 0 && TPGlobalData.moneyAmount == 0)
                    {
                        FetchRegisterAwardInfo();
                    }
                    if (!string.IsNullOrEmpty(TPTemplateConfig.Instance.turntableVideoId))
                    {
                        FetchTurntableInfo();
                    }
                    TimeUtil.SetServerTime(userInfo.loginTimeStamp);
                    TPCdRedManager.Init();
                    isLoginFinished = true;
                    EventDispatcher.TriggerEvent(TPEventConst.EVENT_LOGIN_SUCCESS, userInfo);
                    loginComplete?.Invoke(true, userInfo);
                }
                else
                {
                    if (autoLogin)
                    {
                        // A second failure while a retry timer exists destroys it and stops
                        // retrying; the fail tracking and callback still run.
                        if (reviveTimer != null) {
                            reviveTimer.Destroy();
                            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, "login_guestlogin_fail");
                            loginComplete?.Invoke(false, null);
                            return;
                        }
                        // On a first failure, a retry timer is created with interval 10 and count
                        // 1. It calls Init again only if the network is reachable when it fires.
                        reviveTimer = new Timer(10f, 1, () =>
                        {
                            if (Application.internetReachability != NetworkReachability.NotReachable)
                            {
                                reviveTimer.Stop();
                                Init(null);
                            }
                        }, true);
                        reviveTimer.Start();
                    }

                    EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, "login_guestlogin_fail");
                    loginComplete?.Invoke(false, null);
                }
            });
        }
        //请求提现配置
        private void FetchWithdrawList()
        {
            // An empty WeChat app id selects the Zhifubao list. Only one of the two global lists
            // is filled per login; the other keeps its previous value.
            if (string.IsNullOrEmpty(TPConfig.Instance.wxAppId))
            {
                TPRequestMgr<UmkNet>.Instance.FetchWithdrawList("Zhifubao", (success, withdrawDatas) =>
                {
                    if (success)
                    {
                        TPGlobalData.aliWithdrawDatas = withdrawDatas;
                    }
                });
            }
            else
            {
                TPRequestMgr<UmkNet>.Instance.FetchWithdrawList("Wechat", (success, withdrawDatas) =>
                {
                    if (success)
                    {
                        TPGlobalData.wxWithdrawDatas = withdrawDatas;
                    }
                });
            }
        }
        //请求气泡红包配置
        private void FetchBubbleInfo()
        {
            TPRequestMgr<GameNet>.Instance.FetchGameInfo(GameNet.GAME_CODE_RED_BUBBLE, (success, code, errMsg, gameServerData) =>
            {
                if (success)
                {
                    TPGlobalData.bubbleData = gameServerData;
                }
            });
        }
        //请求大奖红包配置
        private void FetchPassRedInfo()
        {
            TPRequestMgr<GameNet>.Instance.FetchGameInfo(GameNet.GAME_CODE_RED_PASS, (success, code, errMsg, gameServerData) =>
            {
                if (success)
                {
                    TPGlobalData.passData = gameServerData;
                }
            });
        }
        //请求新人奖励
        private void FetchRegisterAwardInfo()
        {
            TPRequestMgr<GameNet>.Instance.FetchGameInfo(GameNet.GAME_CODE_REGISTER, (success, code, errMsg, gameServerData) =>
            {
                if (success)
                {
                    TPGlobalData.gameRegister = gameServerData;
                }
            });
        }
        //转盘
        private void FetchTurntableInfo()
        {
            // Unlike the other fetches, this calls Net.game directly instead of going through
            // TPRequestMgr<GameNet>.
            Net.game.FetchGameInfo(GameNet.GAME_CODE_TURNTABLE_PLAY, (success, code, errMsg, gameServerData) =>
            {
                if (success)
                {
                    TPGlobalData.turntableData = gameServerData;
                }
            });
        }

        //红包刷新间隔计时器初始化
        public void startRedTimer()
        {
            // Destroying the previous timer keeps a single countdown pending, so a restart
            // replaces it rather than adding another.
            if (normalRedTimer != null)
            {
                normalRedTimer.Destroy();
            }
            // Needs TPGlobalData.passData from login. WaitRed selects unclaimedInterval, otherwise
            // normalInterval. For example, WaitRed true with unclaimedInterval 30 sets
            // canShowNormalRed when a timer of 30 fires, while a value of 0 or less sets it at
            // once. This method only ever sets the flag to true.
            int nextTime = TPArchiveManager.WaitRed ? TPGlobalData.passData.extensions.gameRedEnvelope.unclaimedInterval : TPGlobalData.passData.extensions.gameRedEnvelope.normalInterval;
            if (nextTime <= 0)
            {
                TPGlobalData.canShowNormalRed = true;
                Debug.Log("吉时已到，可以触发红包");
            }
            else
            {
                normalRedTimer = new Timer(nextTime, 1, () =>
                {
                    TPGlobalData.canShowNormalRed = true;
                    Debug.Log("吉时已到，可以触发红包");
                }, true);
                normalRedTimer.Start();
            }
        }

        public void InitWithWX(NetDelegate.LoginComplete loginComplete)
        {
            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, "login_wechatlogin_click");

            Init((success, userInfo) =>
            {
                Debug.Log("TPSDK.Init:");
                Debug.Log(success);
                if (success)
                {
                    // Only a user with thirdPartType 0 goes through BindWX, which sets it to 1.
                    // Any other value reports success straight away.
                    if (userInfo.thirdPartType == 0)
                    {
                        Debug.Log("TPSDK.thirdPartType:");
                        BindWX("login_wechatlogin", (bindSuccess, wxUserInfo) =>
                        {
                            if (bindSuccess)
                            {
                                loginComplete?.Invoke(true, userInfo);
                            }
                            else
                            {
                                loginComplete?.Invoke(false, null);
                            }
                        });
                    }
                    else
                    {
                        loginComplete?.Invoke(true, userInfo);
                    }
                }
                else
                {
                    loginComplete?.Invoke(false, null);
                }
            });
        }

        public void BindWX(string target, NetDelegate.BindWXComplete bindWXComplete)
        {
            Debug.Log("TPWx.BindWX:");

            // Binding has two steps: get the WeChat auth code, then send it to the server. A
            // failure at either step calls back with false.
            TPWx.SendAuth(code =>
            {
                Debug.Log("TPWx.SendAuth code:" + code);
                TPRequestMgr<UmkNet>.Instance.BindWXCode(code, (success, userInfo) =>
                {
                    if (success) //没有异常
                    {
                        Debug.Log("TPWx.BindWXCode:" + code);
                        // Requires a logged-in user, because the cached TPGlobalData.userInfo is
                        // updated in place with the bound nickname and avatar.
                        TPGlobalData.userInfo.nickname = userInfo.nickname;
                        TPGlobalData.userInfo.avatar = userInfo.avatar;
                        TPGlobalData.userInfo.thirdPartType = 1;

                        EventDispatcher.TriggerEvent(TPEventConst.EVENT_THIRD_PART_TYPE_CHANGED, 1);
                        EventDispatcher.TriggerEvent(TPEventConst.EVENT_WX_INFO_CHANGED, userInfo.nickname, userInfo.avatar);

                        bindWXComplete?.Invoke(true, userInfo);
                        Debug.Log("TPWx.BindWXCode Success");
                        EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, target + "_success");
                        DailyTaskManager.GetInstance().CompleteStep(TaskType.BindingWX);
                    }
                    else
                    {
                        this.Track(target + "_fail", "result", "2");

                        Debug.Log("TPWx.BindWXCode Failure");
                        bindWXComplete?.Invoke(false, null);
                    }
                });
            }, msg =>
            {
                Debug.Log("TPWx.SendAuth errorMsg:" + msg);
                // A user cancel or denial is tracked as result 0. Any other auth error is tracked
                // as result 2, the same as a server bind failure.
                if (msg.Equals("ERR_USER_CANCEL") || msg.Equals("ERR_AUTH_DENIED"))
                {
                    Track(target + "_fail", "result", "0");
                }
                else
                {
                    Track(target + "_fail", "result", "2");
                }
                bindWXComplete?.Invoke(false, null);
            });
        }

        /// <summary>
        /// Wraps a single key/value pair as the event's properties.
        /// </summary>
        private void Track(string eventName, string dictKey, string dictValue)
        {
            Dictionary<string, string> props = new Dictionary<string, string>();
            props.Add(dictKey, dictValue);
            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, eventName, props);
        }

        private void EachSeconds()
        {
            // Online time grows by 5 per tick, and the property setter saves it on each tick.
            TPGlobalData.CurOnlineTime += 5;
            if (TimeUtil.IsNextDay())
            {
                EventDispatcher.TriggerEvent(TPEventConst.EVENT_DAY_CHANGED);
            }
        }

        /// <summary>
        /// Forwards pause and resume to EventDispatcher listeners as a bool.
        /// </summary>
        private void OnApplicationPause(bool isPause)
        {
            EventDispatcher.TriggerEvent(TPEventConst.EVENT_ON_APPLICATION_PAUSE, isPause);
        }
    }
}
