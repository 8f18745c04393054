/*
 * Shows one item per entry of the store service's list, all marked available. Item views created
 * on earlier loads are reused, and the StoreItem prefab is loaded only for entries beyond the
 * views already held.
 */
using System.Collections.Generic;
using ALRITRA;
using UnityEngine;

namespace CatGame
{
    /// <summary>
    /// 商店面板
    /// </summary>
    public class StorePanel : UIPanel
    {
        public GameObject CloseImage;

        public Transform itemParent;
        private List<StoreItem> storeItemList = new List<StoreItem>();
        void Start()
        {
            AddClick(CloseImage, (go, arg1) => { Close(); });
        }

        public override void OnLoad()
        {
            base.OnLoad();
            for (int i = 0; i < Game.instance.storeService.storeItemList.Count; i++)
            {
                StoreItem tmpitem;
                if (storeItemList.Count < i + 1)
                {
                    GameObject tmpgo = Manager<ResManager>.Instance.LoadPrefab("Store/StoreItem");
                    tmpgo.transform.SetParent(itemParent);
                    tmpgo.transform.localScale = Vector3.one;
                    tmpitem = tmpgo.GetComponent<StoreItem>();
                    storeItemList.Add(tmpgo.GetComponent<StoreItem>());
                }
                else
                {
                    tmpitem = storeItemList[i];
                }

                // Here availability is not tied to the player's level: every entry is passed true.
                tmpitem.SetData(Game.instance.storeService.storeItemList[i], true);
            }
        }
    }
}
