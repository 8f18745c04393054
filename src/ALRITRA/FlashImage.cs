/*
 * Cycles an Image's override sprite through a list on a repeating timer. Play restarts from the
 * first sprite, while Stop and OnDestroy destroy the timer so no tick touches the image
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    [RequireComponent(typeof(Image))]
    public class FlashImage : MonoBehaviour
    {
        public List<Sprite> sprites = new List<Sprite>();

        public float duration;

        private Image image;
        private Timer timer;

        private int index = 0;

        private void Awake()
        {
            image = this.gameObject.GetComponent<Image>();
        }

        /// <summary>
        /// An empty sprite list still destroys any running timer but starts none.
        /// </summary>
        public void Play(float duration = 0.2f)
        {
            this.duration = duration;
            if(timer != null)
            {
                timer.Destroy();
            }
            if(sprites.Count == 0)
            {
                return;
            }
            index = 0;
            timer = new Timer(duration, -1, () =>
            {
                // The modulo wraps the index: with three sprites the ticks show sprites 0, 1, 2,
                // 0, 1 and so on.
                image.overrideSprite = sprites[index%sprites.Count];
                index ++ ;
            }, true);
            timer.Start();
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Destroy();
            }
        }

        private void OnDestroy()
        {
            if (timer != null)
            {
                timer.Destroy();
            }
        }
    }
}
