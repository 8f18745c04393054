/*
 * Shows the result panel after a turntable spin and drives the follow-up reward requests made from
 * it. Show attaches the single view instance, sets the delegate and the particle sort order, then
 * calls Layout. Layout picks a coin, prop or fragment presentation from the GameData and wires the
 * two buttons. The button actions call GetFragment, GetFragmentEX or GetDoubleCoin, and each
 * successful response is fed back into Layout to redraw the same panel. currentStatus and
 * hasDouble persist across these Layout passes, so one pass's status shapes the next one and names
 * the tracking events.
 */
using System.Collections.Generic;
using Solrifen.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class TPTurntableSettleView : TPView<TPTurntableSettleView>
    {
        public Text titleText;
        public Image rewardImage;
        public Text rewardText;
        public GameObject closeBtn;
        public GameObject lightObj;
        public TPTurntableSettleButton topBtn;
        public TPTurntableSettleButton bottomBtn;
        /// <summary>
        /// Shown for coin results by LayoutCoin.
        /// </summary>
        public Sprite coinSprite;
        public Sprite fragmentSprite;
        /// <summary>
        /// Scaled and sorted above the parent canvas by SortingOrder, then replayed whenever a
        /// reward is laid out.
        /// </summary>
        public ParticleSystem confettiParticle;

        /// <summary>
        /// Callbacks the host supplies through Show. GetActivityId feeds each fragment request,
        /// OnGetProp and OnGetFragment report granted items, OnExpired handles server code 1007,
        /// and OnComplete runs when the panel closes.
        /// </summary>
        public interface DataSourceDelegate
        {
            string GetActivityId();
            void OnComplete();
            void OnExpired();
            void OnGetProp(string id, int count);
            void OnGetFragment(GameRoundTableFragmentItemInfo fragmentItemInfo);
        }
        /// <summary>
        /// Assigned by Show before Layout runs; Layout, Close and the request callbacks all
        /// dereference it, so it must be set before any of them.
        /// </summary>
        private DataSourceDelegate dataSourceDelegate = null;

        /// <summary>
        /// Game codes sent to FetchGameAward and also matched against each after-event's gameCode
        /// to decide which buttons the fragment layout offers.
        /// </summary>
        private const string GameCodeGetFragment = "GameRoundTableGetFragment";
        private const string GameCodeEXFragment = "GetGameRoundTableExFragment";

        /// <summary>
        /// Spin data from the latest Layout pass. Button lambdas read its token only when clicked,
        /// so they use whichever response was laid out last.
        /// </summary>
        private GameRoundTablePlay gameRoundTablePlay;
        /// <summary>
        /// Screen state used to build tracking names such as wheel_settlementcash_free_show. It is
        /// never reset because Layout reads the previous value; for example, settlementcash_free
        /// becomes settlementcash_double after a doubled coin response.
        /// </summary>
        private string currentStatus = string.Empty;
        /// <summary>
        /// Set true by GetDoubleCoin, or by GetFragment when isDouble is true; Layout then shows
        /// doubled amounts.
        /// </summary>
        private bool hasDouble = false;

        /// <summary>
        /// Spins the light graphic endlessly in linear three-second loops and wires the close
        /// button.
        /// </summary>
        private void Start()
        {
            // 动画
            lightObj.transform.DOLocalRotate(new Vector3(0, 0, 90), 3, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
            // 绑定事件
            ButtonClickHelper.AddClickEvent(closeBtn, OnCloseClicked);
        }

        /// <summary>
        /// Tracks the close under the current status, cancels the turntable and double video ads by
        /// their configured ids, then closes.
        /// </summary>
        private void OnCloseClicked(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_" + currentStatus + "_closeclick", null);
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.turntableVideoId);
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.turntableDoubleVideoId);
            Close();
        }

        /// <summary>
        /// OnComplete runs before RemoveFromSuperView, so the delegate is notified while the view
        /// still exists.
        /// </summary>
        private void Close()
        {
            dataSourceDelegate.OnComplete();
            RemoveFromSuperView();
        }

        /// <summary>
        /// Rebuilds the texts, image and buttons from one GameData. Spin data comes from
        /// gameRoundTablePlay, or from gameRoundTableGetFragment when the first is absent. With
        /// neither, the data is treated as a coin result from awards[0]. After the branch, the show
        /// event is tracked and the entry animations replay.
        /// </summary>
        private void Layout(GameData gameData)
        {
            gameRoundTablePlay = gameData.extensions?.gameRoundTablePlay;
            if (gameRoundTablePlay == null)
            {
                gameRoundTablePlay = gameData.extensions?.gameRoundTableGetFragment;
            }

            if (gameRoundTablePlay == null)
            {
                // Only a free coin screen followed by a doubled response becomes
                // settlementcash_double; every other case becomes settlementcash_product.
                if (hasDouble && currentStatus.Equals("settlementcash_free"))
                {
                    currentStatus = "settlementcash_double";
                }
                else
                {
                    currentStatus = "settlementcash_product";
                }
                // Needs at least one entry in awards.
                LayoutCoin(gameData.awards[0].amount);
                bottomBtn.gameObject.SetActive(false);
                confettiParticle.Play();
            }
            else
            {
                // 结算类型
                TurntableItemType itemType = (TurntableItemType)gameRoundTablePlay.awardCell.type;

                // awardCell.type selects the layout. An unlisted type leaves the panel content as
                // it was, but the show event and animations still run.
                switch (itemType)
                {
                    case TurntableItemType.GOLD:
                        currentStatus = "settlementcash_free";
                        LayoutCoin(gameRoundTablePlay.awardCell.count);
                        // The double button appears only when the response sets doubled. It is
                        // registered with the double video id and GetDoubleCoin as its action.
                        if (gameData.doubled)
                        {
                            bottomBtn.RegisterAction("奖励翻倍", TPTemplateConfig.Instance.turntableDoubleVideoId, this.GetDoubleCoin,
                                () =>
                                {
                                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_settlementcash_free_doubleclick", null);
                                }, "doublead");
                        }
                        else
                        {
                            bottomBtn.gameObject.SetActive(false);
                        }
                        confettiParticle.Play();
                        break;
                    case TurntableItemType.PROP:
                        confettiParticle.Play();
                        confettiParticle.Play();
                        currentStatus = "settlementprops";
                        titleText.text = "恭喜获得奖励";
                        // Picks the sprite of the configured prop whose Id equals bizId; with no
                        // match the previous sprite stays.
                        for (int i = 0; i < TPTemplateConfig.Instance.propInfos.Count; i++)
                        {
                            if (TPTemplateConfig.Instance.propInfos[i].Id.Equals(gameRoundTablePlay.awardCell.bizId))
                            {
                                rewardImage.sprite = TPTemplateConfig.Instance.propInfos[i].propSprite;
                                rewardImage.SetNativeSize();
                                break;
                            }
                        }
                        rewardText.text = "X " + gameRoundTablePlay.awardCell.count;
                        topBtn.RegisterAction("免费收下", null, Close,
                            () =>
                            {
                                EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_settlementprops_getclick", null);
                            }, "");
                        bottomBtn.gameObject.SetActive(false);
                        // Props are reported to the delegate as soon as the screen is laid out,
                        // with the count truncated to int.
                        dataSourceDelegate.OnGetProp(gameRoundTablePlay.awardCell.bizId, (int)gameRoundTablePlay.awardCell.count);
                        break;
                    case TurntableItemType.FRAGMENT:
                        // The fragment image loads asynchronously and replaces the sprite whenever
                        // the callback fires.
                        WebImageManager.Instance.LoadImage(gameRoundTablePlay.awardCell.imageUrl, (obj) =>
                        {
                            rewardImage.sprite = obj;
                            rewardImage.SetNativeSize();
                        });
                        GameAfterEvent fragmentEvent = GetFragmentAfterEvent(gameData.afterEvents);
                        GameAfterEvent fragmentEXEvent = GetFragmentEXAfterEvent(gameData.afterEvents);
                        // With a GetFragment after-event, the layout is a claim dialog whose top
                        // button requests GetFragment. Without one, it is a settlement screen for
                        // a claimed fragment.
                        if (fragmentEvent == null)
                        {
                            // Uses the status from the previous pass: a video claim dialog leads
                            // to settlementproduct_video and anything else to
                            // settlementproduct_free. hasDouble then overrides both with
                            // settlementproduct_double.
                            if (currentStatus.Equals("dialogvideo2product"))
                            {
                                currentStatus = "settlementproduct_video";
                            }
                            else
                            {
                                currentStatus = "settlementproduct_free";
                            }

                            if (hasDouble)
                            {
                                rewardText.text = gameRoundTablePlay.awardCell.mainTitle + " x2";
                                currentStatus = "settlementproduct_double";
                            }
                            else
                            {
                                rewardText.text = gameRoundTablePlay.awardCell.mainTitle + " x1";
                            }
                            titleText.text = "恭喜获得奖励";
                            topBtn.RegisterAction("继续抽奖", null, Close,
                                () =>
                                {
                                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_settlementproduct_goonclick", null);
                                }, "");
                            confettiParticle.Play();
                            // fragmentDouble offers a second GetFragment request with isDouble
                            // true. That request sets hasDouble, so the next Layout shows x2.
                            if (gameRoundTablePlay.fragmentDouble)
                            {
                                bottomBtn.gameObject.SetActive(true);
                                bottomBtn.RegisterAction("奖励翻倍", TPTemplateConfig.Instance.turntableDoubleVideoId,
                                () =>
                                {
                                    GetFragment(gameRoundTablePlay.token, true);
                                },
                                () =>
                                {
                                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_settlementproduct_doubleclick", null);
                                }, "");
                            }
                            else
                            {
                                bottomBtn.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            titleText.text = "恭喜抽中奖励";
                            rewardText.text = gameRoundTablePlay.awardCell.mainTitle;
                            // ads.actual.video chooses between a claim registered under
                            // turntableVideoId and a free claim; both send the same non-double
                            // GetFragment request.
                            if (fragmentEvent.ads.actual.video)
                            {
                                currentStatus = "dialogvideo2product";
                                topBtn.RegisterAction("立即领取", TPTemplateConfig.Instance.turntableVideoId,
                                () =>
                                {
                                    GetFragment(gameRoundTablePlay.token, false);
                                },
                                () =>
                                {
                                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_dialogvideo2product_videoclick", null);
                                }, "productad");
                            }
                            else
                            {
                                currentStatus = "dialogfree2product";
                                topBtn.RegisterAction("免费收下", null,
                                () =>
                                {
                                    GetFragment(gameRoundTablePlay.token, false);
                                },
                                () =>
                                {
                                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_dialogfree2product_getclick", null);
                                }, "");
                            }

                            // The cash-exchange button exists only when the response carries the
                            // exchange after-event, and it calls GetFragmentEX with the current
                            // token.
                            if (fragmentEXEvent == null)
                            {
                                bottomBtn.gameObject.SetActive(false);
                            }
                            else
                            {
                                bottomBtn.gameObject.SetActive(true);
                                bottomBtn.RegisterAction("碎片换现金", TPTemplateConfig.Instance.turntableExchangeVideoId,
                                () =>
                                {
                                    GetFragmentEX(gameRoundTablePlay.token);
                                },
                                () =>
                                {
                                    // currentStatus is read at click time, so the event is named
                                    // after dialogvideo2product or dialogfree2product.
                                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_" + currentStatus + "_cashclick", null);
                                }, "product2cashad");
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_" + currentStatus + "_show", null);
            // Text and buttons start clear and at half scale through zero-duration tweens, then
            // grow to full size. The buttons fade in after 0.2s and 0.3s, so they appear one after
            // another.
            rewardText.color = Color.clear;
            rewardText.transform.DOScale(0.5f, 0);
            rewardText.transform.DOScale(1, 0.3f);
            rewardText.DOColor(Color.white, 0.2f);
            // Each button must carry a CanvasGroup, because the result of GetComponent is used
            // directly.
            topBtn.transform.GetComponent<CanvasGroup>().alpha = 0;
            topBtn.transform.DOScale(0.5f, 0);
            topBtn.transform.DOScale(1f, 0.3f).SetDelay(0.2f);
            topBtn.transform.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetDelay(0.2f);
            bottomBtn.transform.GetComponent<CanvasGroup>().alpha = 0;
            bottomBtn.transform.DOScale(0.5f, 0);
            bottomBtn.transform.DOScale(1, 0.3f).SetDelay(0.3f);
            bottomBtn.transform.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetDelay(0.3f);
        }

        /// <summary>
        /// Fits the particles to the camera. Scale is orthographicSize / 5, so a size of 5 gives 1
        /// and a size of 10 gives 2. Each renderer sorts one above the parent Canvas so the effects
        /// draw over the panel.
        /// </summary>
        private void SortingOrder()
        {
            var size = TPView<TPCanvas>.Instance.gameObject.GetComponent<Canvas>().worldCamera.orthographicSize / 5;
            var vec = new Vector3(size, size, size);
            var order = base.transform.parent.GetComponent<Canvas>().sortingOrder;
            foreach (var item in base.transform.GetComponentsInChildren<ParticleSystem>())
            {
                item.transform.localScale = vec;
                item.GetComponent<Renderer>().sortingOrder = order + 1;
            }
        }

        /// <summary>
        /// Shows a coin reward in yuan by dividing count by 10000: 5000 shows 0.5元, and with
        /// hasDouble, 5000 * 2 / 10000 shows 1元. On every call, the count passed in is added to
        /// TPGlobalData.coinAmount.
        /// </summary>
        private void LayoutCoin(float count)
        {
            titleText.text = "恭喜获得奖励";
            // This top button tracks the click under the current status and closes; it passes no
            // separate tracking callback.
            topBtn.RegisterAction("继续抽奖", null,
            () =>
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_" + currentStatus + "_goonclick", null);
                Close();
            }, null, "");
            rewardImage.sprite = coinSprite;
            rewardImage.SetNativeSize();
            TPGlobalData.coinAmount += count;
            rewardText.text = (count / 10000).ToString() + "元";
            if (hasDouble)
            {
                rewardText.text = (count * 2 / 10000).ToString() + "元";
            }
        }

        /// <summary>
        /// Requests a fragment claim with the activity id and spin token. On success it sets
        /// hasDouble and lays out the response. It then increments the item with the same id in the
        /// global fragment list and reports it to the delegate. A doubled claim also completes the
        /// DoubleAward daily-task step.
        /// </summary>
        private void GetFragment(string token, bool isDouble = false)
        {
            GameServerRequestExtends requestExtends = new GameServerRequestExtends();
            requestExtends.activityId = dataSourceDelegate.GetActivityId();
            requestExtends.gameRoundTableToken = token;
            TPRequestMgr<GameNet>.Instance.FetchGameAward(GameCodeGetFragment, (bool success, string code, string errMsg, GameData gameServerData) =>
            {
                if (success)
                {
                    // Unity's == reports a destroyed object as null, so a response that arrives
                    // after the view was removed is dropped.
                    if (this == null)
                    {
                        return;
                    }
                    hasDouble = isDouble;
                    confettiParticle.Play();
                    Layout(gameServerData);
                    // Requires TPGlobalData.turntableData and the response's
                    // gameRoundTableGetFragment to be present. Only the first item with a matching
                    // id is incremented.
                    var fragmentItemList = TPGlobalData.turntableData.extensions.gameRoundTablePlay.fragmentActivityInfo.fragmentItemList;
                    for (int i = 0; i < fragmentItemList.Count; i++)
                    {
                        if (gameServerData.extensions.gameRoundTableGetFragment.awardCell.id.Equals(fragmentItemList[i].id))
                        {
                            fragmentItemList[i].currentCount++;
                            dataSourceDelegate.OnGetFragment(fragmentItemList[i]);
                            break;
                        }
                    }
                    if (isDouble)
                    {
                        DailyTaskManager.GetInstance().CompleteStep(TaskType.DoubleAward);
                    }
                }
                else
                {
                    // Code 1007 hands control to OnExpired instead of showing a retry toast.
                    // Either way, the failure is tracked with errMsg as the reason, as
                    // wheel_double_fail or wheel_product_fail depending on isDouble.
                    if (code.Equals("1007"))
                    {
                        dataSourceDelegate.OnExpired();
                    }
                    else
                    {
                        TPToastView.Show("网络开小差，请稍后重试～", false, 2f);
                    }

                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("reason", errMsg);
                    if (isDouble)
                    {
                        EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_double_fail", dict);
                    }
                    else
                    {
                        EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_product_fail", dict);
                    }
                }
            }, requestExtends);
        }

        /// <summary>
        /// Requests exchanging the fragment for cash. Success replays the confetti and lays out the
        /// response. If the response has neither turntable field, Layout shows it through the coin
        /// branch.
        /// </summary>
        private void GetFragmentEX(string token)
        {
            GameServerRequestExtends requestExtends = new GameServerRequestExtends();
            requestExtends.activityId = dataSourceDelegate.GetActivityId();
            requestExtends.gameRoundTableToken = token;
            TPRequestMgr<GameNet>.Instance.FetchGameAward(GameCodeEXFragment, (bool success, string code, string errMsg, GameData gameServerData) =>
            {
                if (success)
                {
                    if (this == null)
                    {
                        return;
                    }
                    confettiParticle.Play();
                    Layout(gameServerData);
                }
                else
                {
                    // Handles failure like GetFragment, with a single event name,
                    // wheel_product2cash_fail.
                    if (code.Equals("1007"))
                    {
                        dataSourceDelegate.OnExpired();
                    }
                    else
                    {
                        TPToastView.Show("网络开小差，请稍后重试～", false, 2f);
                    }

                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("reason", errMsg);
                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_product2cash_fail", dict);
                }
            }, requestExtends);
        }

        /// <summary>
        /// Requests the doubled coin award for the turntable game code, without request extends.
        /// Success sets hasDouble before Layout, so the coin display shows twice the amount. It
        /// also completes the DoubleAward daily-task step.
        /// </summary>
        private void GetDoubleCoin()
        {
            TPRequestMgr<GameNet>.Instance.FetchGameDouble(GameNet.GAME_CODE_TURNTABLE_PLAY, (bool success, string code, string errMsg, GameData gameServerData) =>
            {
                if (success)
                {
                    if (this == null)
                    {
                        return;
                    }
                    hasDouble = true;
                    Layout(gameServerData);
                    DailyTaskManager.GetInstance().CompleteStep(TaskType.DoubleAward);
                }
                else
                {
                    if (code.Equals("1007"))
                    {
                        dataSourceDelegate.OnExpired();
                    }
                    else
                    {
                        TPToastView.Show("网络开小差，请稍后重试～", false, 2f);
                    }

                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("reason", errMsg);
                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_double_fail", dict);
                }
            });
        }

        /// <summary>
        /// Returns the first after-event whose gameCode is GameRoundTableGetFragment, or null for a
        /// null list or no match.
        /// </summary>
        private GameAfterEvent GetFragmentAfterEvent(List<GameAfterEvent> gameAfterEvents)
        {
            if (gameAfterEvents == null)
            {
                return null;
            }

            for (int i = 0; i < gameAfterEvents.Count; i++)
            {
                if (gameAfterEvents[i].gameCode.Equals(GameCodeGetFragment))
                {
                    return gameAfterEvents[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first after-event with the exchange game code, or null for a null list or no
        /// match.
        /// </summary>
        private GameAfterEvent GetFragmentEXAfterEvent(List<GameAfterEvent> gameAfterEvents)
        {
            if (gameAfterEvents == null)
            {
                return null;
            }

            for (int i = 0; i < gameAfterEvents.Count; i++)
            {
                if (gameAfterEvents[i].gameCode.Equals(GameCodeEXFragment))
                {
                    return gameAfterEvents[i];
                }
            }
            return null;
        }

        #region 对外方法
        /// <summary>
        /// Null data shows nothing and returns null. The single instance is created on the canvas
        /// if missing. The delegate is assigned before Layout because Layout may call OnGetProp.
        /// SortingOrder runs first so the confetti is sized and ordered before it plays.
        /// </summary>
        public static TPTurntableSettleView Show(GameData gameData, DataSourceDelegate dataSourceDelegate)
        {
            if (gameData == null)
            {
                return null;
            }

            if (TPTurntableSettleView.Instance == null)
            {
                TPView<TPCanvas>.Instance.AddView<TPTurntableSettleView>(false);
            }
            TPTurntableSettleView.Instance.dataSourceDelegate = dataSourceDelegate;
            TPTurntableSettleView.Instance.SortingOrder();
            TPTurntableSettleView.Instance.Layout(gameData);

            return TPTurntableSettleView.Instance;
        }
        #endregion
    }
}
