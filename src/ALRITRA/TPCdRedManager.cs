/*
 * Keeps one countdown red envelope (CdRed) per code, where the code is "GameBubble__" plus a
 * config Id. Init fetches dynamic data for every config entry that auto-starts or that StartCd has
 * flagged; each successful fetch stores the data in TPGlobalData.cdRedDataDict and builds a new
 * CdRed. The new CdRed receives every cached delegate and close-animation position for its code,
 * replaces any earlier entry and starts its countdown. Before Init, AddDelegate and SetCloseAnim
 * only cache, and ShowRed reports NoInitialized to the cached delegates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
    public class TPCdRedManager : MonoBehaviour
    {
        /// <summary>
        /// Only key presence is read; values are only ever set to true. Marks codes that Init must
        /// fetch even without autoStartCd.
        /// </summary>
        private static Dictionary<string, bool> initializedDict = new Dictionary<string, bool>();
        private static Dictionary<string, CdRed> cdRedDict = new Dictionary<string, CdRed>();
        private static bool initialized = false;

        /// <summary>
        /// Entries are never removed in the shown code, and each AddDelegate call adds another, so
        /// a delegate added twice is attached twice to every later CdRed for the code.
        /// </summary>
        private static List<CacheCdRedDelegate> cacheCdRedDelegateList = new List<CacheCdRedDelegate>();
        private class CacheCdRedDelegate
        {
            public string gameCode;
            public CdRedDelegate cdRedDelegate;
            public CacheCdRedDelegate(string code, CdRedDelegate RedDelegate)
            {
                gameCode = code;
                cdRedDelegate = RedDelegate;
            }
        }

        private static List<CacheCdRedAnimVector> cacheCdRedAnimVectorList = new List<CacheCdRedAnimVector>();
        private class CacheCdRedAnimVector
        {
            public string gameCode;
            public Vector3 position;
            public CacheCdRedAnimVector(string code, Vector3 pos)
            {
                gameCode = code;
                position = pos;
            }
        }

        /// <summary>
        /// Fetches are asynchronous; initialized turns true at once, before any CdRed exists, so
        /// ShowRed in that window still fails.
        /// </summary>
        public static void Init()
        {
            for (var i = 0; i < TPTemplateConfig.Instance.cdRedInfos.Count; i++)
            {
                string gameCode = "GameBubble__" + TPTemplateConfig.Instance.cdRedInfos[i].Id;
                if (TPTemplateConfig.Instance.cdRedInfos[i].autoStartCd || initializedDict.ContainsKey(gameCode))
                {
                    FetchGameInfoDynamic(gameCode);
                }
            }

            initialized = true;
        }

        // 自动开启cd
        public static void StartCd(string id, CdRedDelegate RedDelegate = null)
        {
            string gameCode = "GameBubble__" + id;
            // The flag is set even when the Id is not in the config; Init then fetches that code
            // anyway.
            if (initializedDict.ContainsKey(gameCode))
            {
                initializedDict[gameCode] = true;
            }
            else
            {
                initializedDict.Add(gameCode, true);
            }
            

            // The delegate is attached or cached first; before Init nothing else is done, as Init
            // will fetch this code because its flag is set.
            AddDelegate(id, RedDelegate);
            // Before Init this returns; after Init the code is fetched at once, replacing any
            // running CdRed when the fetch succeeds.
            if (!initialized)
            {
                return;
            }

            FetchGameInfoDynamic(gameCode);
        }

        private static void FetchGameInfoDynamic(string gameCode)
        {
            TPRequestMgr<GameNet>.Instance.FetchGameInfoDynamic(gameCode, (success, code, errMsg, gameServerData) =>
            {
                Debug.Log("GAME_CODE_Red gameCode:" + gameCode);
                // A failed fetch leaves no CdRed and no stored data for the code, and nothing
                // retries it here.
                if (success)
                {
                    if (TPGlobalData.cdRedDataDict.ContainsKey(gameCode))
                    {
                        TPGlobalData.cdRedDataDict[gameCode] = gameServerData;
                    }
                    else
                    {
                        TPGlobalData.cdRedDataDict.Add(gameCode, gameServerData);
                    }
                    StartCountdown(gameCode, gameServerData);
                }
            });
        }

        private static void StartCountdown(string gameCode, GameDataDynamic gameData)
        {
            // The type comes from the matching config entry, defaulting to Fix.
            CdRed cdRed = new CdRed(gameCode, gameData, GetGameType(gameCode));

            for(int i = 0; i < cacheCdRedDelegateList.Count; ++i)
            {
                if (cacheCdRedDelegateList[i].gameCode.Equals(gameCode))
                {
                    cdRed.Addelegate(cacheCdRedDelegateList[i].cdRedDelegate);
                }
            }

            for (int i = 0; i < cacheCdRedAnimVectorList.Count; ++i)
            {
                if (cacheCdRedAnimVectorList[i].gameCode.Equals(gameCode))
                {
                    cdRed.SetCloseAnim(cacheCdRedAnimVectorList[i].position);
                }
            }

            // A later fetch for the same code replaces the entry with the new CdRed.
            if (cdRedDict.ContainsKey(gameCode))
            {
                cdRedDict[gameCode] = cdRed;
            }
            else
            {
                cdRedDict.Add(gameCode, cdRed);
            }
            cdRed.StartCd();
        }

        public static void AddDelegate(string id, CdRedDelegate RedDelegate)
        {
            string gameCode = "GameBubble__" + id;
            // Before Init, a delegate for an Id in the config is only cached; an unknown Id gets
            // OnAddelegateError.
            if (!initialized)
            {
                if (HasGameCode(id))
                {
                    CacheCdRedDelegate cache = new CacheCdRedDelegate(gameCode, RedDelegate);
                    cacheCdRedDelegateList.Add(cache);
                }
                else
                {
                    if(RedDelegate != null)
                    {
                        RedDelegate.OnAddelegateError();
                    }
                }
                return;
            }

            // After Init, a code with no CdRed yet is cached for a CdRed built later, or rejected
            // when the Id is not in the config.
            if (cdRedDict.ContainsKey(gameCode))
            {
                cdRedDict[gameCode].Addelegate(RedDelegate);
                // Cached as well, so the CdRed that a later StartCd builds for the code keeps it.
                cacheCdRedDelegateList.Add(new CacheCdRedDelegate(gameCode, RedDelegate));
            }
            else
            {
                if (HasGameCode(id))
                {
                    CacheCdRedDelegate cache = new CacheCdRedDelegate(gameCode, RedDelegate);
                    cacheCdRedDelegateList.Add(cache);
                }
                else
                {
                    if (RedDelegate != null)
                    {
                        RedDelegate.OnAddelegateError();
                    }
                }
            }
        }

        public static void SetCloseAnim(string id, Vector3 position)
        {
            string gameCode = "GameBubble__" + id;
            if (!initialized)
            {
                if (HasGameCode(id))
                {
                    CacheCdRedAnimVector cache = new CacheCdRedAnimVector(gameCode, position);
                    cacheCdRedAnimVectorList.Add(cache);
                } 
                return;
            }

            // After Init the position goes only to an existing CdRed and is not cached, so a CdRed
            // built later for the code does not get it.
            if (cdRedDict.ContainsKey(gameCode))
            {
                cdRedDict[gameCode].SetCloseAnim(position);
            }
        }

        public static void ShowFixRed(string id)
        {
            Debug.Log("OpenFixRed:" + id);
            ShowRed(id);
        }

        public static void ShowAutoRed(string id)
        {
            Debug.Log("OpenAutoRed:" + id);
            ShowRed(id, true, true);
        }

        public static void ShowAutoRedTrigger(string id)
        {
            Debug.Log("ShowAutoRedTrigger:" + id);
            ShowRed(id, true, true, true);
        }

        /// <summary>
        /// The three flags pass straight to CdRed.OpenRed: ShowFixRed sends all false, ShowAutoRed
        /// sends true, true, false, and ShowAutoRedTrigger sends all true.
        /// </summary>
        public static void ShowRed(string id, bool useCloseAnim = false, bool fromUser = false, bool blockTime = false)
        {
            string gameCode = "GameBubble__" + id;
            Debug.Log("显示红包:   " + gameCode);
            if (!initialized)
            {
                CallBackOpenRedFailed(gameCode);
                return;
            }

            if (cdRedDict.ContainsKey(gameCode))
            {
                cdRedDict[gameCode].OpenRed(useCloseAnim, fromUser, blockTime);
            }
            else
            {
                CallBackOpenRedFailed(gameCode);
            }
        }

        /// <summary>
        /// Only cached delegates hear of the failure.
        /// </summary>
        private static void CallBackOpenRedFailed(string gameCode)
        {
            // A null cached delegate is skipped through the null-conditional call.
            for (int i = 0; i < cacheCdRedDelegateList.Count; ++i)
            {
                if (cacheCdRedDelegateList[i].gameCode.Equals(gameCode))
                {
                    cacheCdRedDelegateList[i].cdRedDelegate?.OnShowFailed(TPRedDismissReason.NoInitialized);
                }
            }
        }

        /// <summary>
        /// Compares the bare Id, whereas GetGameType compares the prefixed code.
        /// </summary>
        private static bool HasGameCode(string id)
        {
            bool hasId = false;
            for (var i = 0; i < TPTemplateConfig.Instance.cdRedInfos.Count; i++)
            {
                if (TPTemplateConfig.Instance.cdRedInfos[i].Id.Equals(id))
                {
                    hasId = true;
                    break;
                }
            }
            return hasId;
        }

        /// <summary>
        /// Returns the type of the first config entry whose prefixed Id equals the code, or Fix
        /// when none matches.
        /// </summary>
        private static TPCDRedType GetGameType(string gameCode)
        {
            TPCDRedType type = TPCDRedType.Fix;
            for (var i = 0; i < TPTemplateConfig.Instance.cdRedInfos.Count; i++)
            {
                if (("GameBubble__" + TPTemplateConfig.Instance.cdRedInfos[i].Id).Equals(gameCode))
                {
                    type = TPTemplateConfig.Instance.cdRedInfos[i].type;
                    break;
                }
            }
            return type;
        }
    }
}
