/*
 * Displays the cat entity passed as the first load argument: its description, its speed as text
 * and as a bar, and its icon from the cat/ sprites.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CatGame
{
    /// <summary>
    /// 解锁猫猫面板
    /// </summary>
    public class UnlockPanel : UIPanel
    {
        [SerializeField] private GameObject ImageClose;

        [SerializeField] private Image ImageCat;

        [SerializeField] private Text TextName;

        [SerializeField] private Text CatSpeed;

        public Slider SliderSpeed;

        void Awake()
        {
            AddClick(ImageClose, (go, item) =>
           {
               Close();
           });
        }

        public override void OnLoadData(params object[] args)
        {
            base.OnLoadData(args);
            Entity entity = args[0] as Entity;
            TextName.text = entity.describe;
            CatSpeed.text = entity.speed + "m/秒";

            // The bar treats a speed of 3 as full, so a speed of 1.5 fills it halfway. Values past
            // the slider's range are clamped by the Slider.
            SliderSpeed.value = entity.speed / 3.0f;

            ImageCat.sprite = Manager<ResManager>.Instance.LoadSprite("cat/" + entity.icon);
        }
    }

}
