/*
 * A scenery list entry: clicking it broadcasts its displayed name with the SceneryPanel button
 * code, and SetData switches it between its selected and unselected looks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CatGame
{
    public class Scenicltem : MonoBehaviour
    {
        public Text SceniclName;
        public Image nameBG;
        public Button thisBtn;
        public int ScenicID;
        private void Start()
        {
            // Replaces any button assigned in the Inspector with the Button on this object.
            thisBtn = GetComponent<Button>();
            thisBtn.onClick.AddListener(OnClick);
        }
        private void OnClick()
        {
            Notification notification = new Notification(FortuneEvent.UPCrtyName);
            notification.SetString("UPCrtyName", SceniclName.text);
            notification.SetInt("UPCrtyClick", (int)EventBtn.SceneryPanel);
            notification.Send();
        }
        /// <summary>
        /// 选中状态进行切换按钮效果
        /// </summary>
        public void SetData(bool b)
        {
            // true gives red text and the txt_bg_2 sprite; false gives white text and txt_bg_3.
            SceniclName.color = b ? new Color(255/255f, 0/255f, 0/255f, 1): new Color(255 / 255f, 255 / 255f, 255 / 255f, 1);
            nameBG.sprite = Manager<ResManager>.Instance.LoadSprite($"Texture/txt_bg_{(b ? 2 : 3)}");
        }
    }
}
