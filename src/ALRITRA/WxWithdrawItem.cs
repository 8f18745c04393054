/*
 * Holds one Wechat withdraw option: its amount in ten-thousandths of a yuan, shown in yuan, and
 * the online seconds, ads and sign-in days it requires. TPWxWithdrawView checks these targets, and
 * 0 means none.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class WxWithdrawItem : MonoBehaviour
    {
        public float amount;

        public Text accountText;

        public GameObject newComerImage;

        public GameObject selectedImage;

        internal int targetOnlineTime;
        internal int targetAdsNum;
        internal int targetCheckinTime;

        public void InitSet(float amount, int targetSecond, int targetAdsNum, int targetCheckinTime)
        {
            targetOnlineTime = targetSecond;
            this.targetAdsNum = targetAdsNum;
            this.targetCheckinTime = targetCheckinTime;
            this.amount = amount;
            // No fixed decimals are used, so 3000 shows as 0.3元.
            accountText.text = (amount/10000f).ToString() + "元";
        }

        public void Selected(bool done)
        {
            selectedImage.SetActive(done);
        }

        public void SetNewComer(bool done)
        {
            newComerImage.SetActive(done);
        }
    }
}
