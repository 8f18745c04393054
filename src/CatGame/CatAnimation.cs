/*
 * Drives the clickable cat on the main screen. A click counts only while the isTouch flag is
 * clear: it starts a sideways back-and-forth tween and broadcasts a cat speed of 2. Timer then
 * restores speed 1 and stops the tween after 60 seconds, and runs TouchCat every 180 seconds.
 * TouchCat clears the flag and shows the hand hint a few seconds later, so the hint marks when the
 * next click will count. SetCatImage swaps the sprite to the exhibition cat's icon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace CatGame
{
    public class catAnimation : MonoBehaviour
    {
        public GameObject handImage;
        private Animation thisAnim;
        Button thisBtn;
        bool isTouch;
        private void Start()
        {
            // Deactivating does not end Start; the click listener and the first TouchCat call
            // still run.
            if (Game.instance.dataService.playerData.exhibitionCat == null) 
            {
                gameObject.SetActive(false);
            }
            isTouch = false;
            handImage.SetActive(false);
            thisAnim = GetComponent<Animation>();
            thisBtn = GetComponent<Button>();
            thisBtn.onClick.AddListener(onClick);
            TouchCat();
        }

        public void OnEnable()
        {
            print("播放猫行走动画");
        }
        public void OnDisable()
        {
            print("停止猫行走动画");
        }
        public void Anim()
        {

        }
        /// <summary>
        /// Moves local x to zhon over one second, then calls itself with the ends swapped, so
        /// starting at x 0 with zhon 10 it goes to 10, back to 0, and so on until DOKill stops it.
        /// </summary>
        void MyPingPong(float qi,float zhon)
        {
            transform.DOLocalMoveX(zhon, 1).OnComplete(() =>
            {
                MyPingPong(zhon, qi);
            })  ;
            
        }

        public void onClick()
        {

            print("播放撸猫动画，冷却180");

            handImage.SetActive(false);
            // isTouch stays true from a counted click until TouchCat next runs, so clicks in that
            // window do nothing.
            if (!isTouch)
            {
                isTouch = true;
                MyPingPong(transform.localPosition.x, transform.localPosition.x+10);
                Notification notification = new Notification(FortuneEvent.SetCatSpeed);
                notification.SetInt("SetCatSpeed", 2);
                notification.Send();
                Timer.instance.RegisterAction(() =>
                {
                    print("撸猫效果结束60秒");
                    transform.DOKill();
                    notification.SetInt("SetCatSpeed", 1);
                    notification.Send();

                }, 60);
                // Timer ignores a delegate equal to one still registered, and this repeating one
                // stays registered, so a later click does not start a second 180-second cycle.
                Timer.instance.RegisterAction(TouchCat, 180, true);             
            }
           
        }

        //换猫图
        public void SetCatImage()
        {
            print("换猫");
            Image image = GetComponent<Image>();

            if (Game.instance.dataService.playerData.exhibitionCat != null) 
            {
                image.sprite = Manager<ResManager>.Instance.LoadSprite("cat/" + Game.instance.dataService.playerData.exhibitionCat.icon);
            }
          
        }
        void TouchCat()
        {
            print("撸猫效果冷却结束");
            isTouch = false;
            // Random.Range with ints excludes the upper bound, so the hand appears after 5 to 9
            // whole seconds.
            Timer.instance.RegisterAction(() =>
            {
                handImage.SetActive(true);
            }, UnityEngine.Random.Range(5, 10), false);
        }
    }
}
