/*
 * Shows one Zhifubao withdraw amount in yuan, for example 5 as 5.00元. Selection is shown by
 * switching the text color and by graying the background of unselected items through the item's
 * own copy of the image material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class ZfbWithdrawItem : MonoBehaviour
    {
        public Text accountText;

        public Color grayColor;

        public Color blueColor;

        public Image bgImage;

        public float amount;

        Material ownMaterial;

        public void SetAmount(float amount)
        {
            this.amount = amount;
            accountText.text = amount.ToString("f2") + "元";
        }

        public void Selected(bool done)
        {
            SwitchToGray(bgImage,!done);
            accountText.color = done ? grayColor : blueColor;
        }

        private void SwitchToGray(Image image, bool gray)
        {
            //灰度系数（0--1）
            // Each item grays its own copy; the material from the prefab is shared by all items.
            if (ownMaterial == null) image.material = ownMaterial = Instantiate(image.material);
            // 1 makes the background gray, and 0 shows it normally.
            image.material.SetFloat("_GrayScale", gray ? 1 : 0);
        }
    }
}
