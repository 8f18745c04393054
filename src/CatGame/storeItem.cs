/*
 * StoreItem shows one store entry either revealed, with name, speed and cat icon, or hidden behind
 * placeholders and a lock sprite. StoreService takes its entities from the Store config and hands
 * out clones by level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CatGame
{
    public class StoreItem : MonoBehaviour
    {
        public Image icon;
        public Text nameText;
        public Text speedText;
        public Text cucoloris;
        public Button button;
        public Text UnlocklevelText;

        public Entity entity { get; private set; }

        private void Awake()
        {
            button.onClick.AddListener(onClick);
        }

        private void onClick() { }
        public void SetData(Entity entity, bool set = true)
        {
            // & evaluates both sides; with set false the entry is hidden even for a non-null
            // entity, and this.entity keeps its previous value.
            if (entity != null & set)
            {
                this.entity = entity;
                nameText.text = entity.describe;
                speedText.text = entity.speed.ToString()+ "m/秒";
                SetColor(true);
                LoadTexture(entity);

            }
            else
            {
                nameText.text = "???";
                speedText.text = "???";
                SetColor(false);
                LoadTexture(null);

            }
            // The unlock level is shown in both states whenever an entity is given.
            if (entity != null)
                UnlocklevelText.text = string.Format("{0}级解锁" , entity.level);
        }

        public void SetColor(bool onShow = true)
        {
            // Hidden items get a half-transparent black icon and show the cucoloris overlay.
            icon.color = onShow ? new Color(1, 1, 1, 1) : new Color(0, 0, 0, 0.5f);
            cucoloris.gameObject.SetActive(!onShow);
        }
        public void LoadTexture(Entity entity)
        {
            if (entity != null)
            {
                icon.sprite = Manager<ResManager>.Instance.LoadSprite("cat/" + entity.icon);
            }
            else
            {
                icon.sprite = Manager<ResManager>.Instance.LoadSprite("Store/lock #15380");
            }
        }
    }

    public class StoreService
    {
        public List<Entity> storeItemList { get; private set; }
        /// <summary>
        /// Needs GameConfig to have registered Store already, since its entity list is read here.
        /// </summary>
        public StoreService()
        {
            //通过配置获取数据
            Store store = Game.instance.gameConfig.GetConfig<Store>();
            storeItemList = store.storeConfigs;
        }
        public Entity GetEntity(int level)
        {
            // Returns Clone() of the first entity with that level; with no match, Find returns
            // null and calling Clone throws NullReferenceException.
            return storeItemList.Find(p => p.level == level).Clone();
        }
    }
}
