/*
 * Lists every store configuration entry as a guide item, marking an entry available when its level
 * is at or below the player's level. Item views are created the first time they are needed and
 * reused on later loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CatGame
{

    public class GuidePanel : UIPanel
    {
        public GameObject closeImage;

        public Transform itemParent;
        private List<StoreItem> storeItemList = new List<StoreItem>();
        private void Start()
        {
            AddClick(closeImage, (go, arg1) => { Close(); });
        }

        public override void OnLoad()
        {
            base.OnLoad();
            var tmpStore = Game.instance.gameConfig.GetConfig<Store>();
            for (int i = 0; i < tmpStore.storeConfigs.Count; i++)
            {
                StoreItem tmpitem;
                // A new view is created only when fewer than i+1 views exist. Views left over from
                // a longer earlier list are not touched.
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

                // For example, at player level 3, entries of levels 1 to 3 get true and higher
                // levels get false.
                if (tmpStore.storeConfigs[i].level <= Game.instance.dataService.level)
                {
                    tmpitem.SetData(tmpStore.storeConfigs[i], true);
                }
                else
                {
                    tmpitem.SetData(tmpStore.storeConfigs[i], false);
                }
            }
        }

    }
}
