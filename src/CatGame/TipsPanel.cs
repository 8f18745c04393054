/*
 * Tip popup that shows the string passed as its first argument and closes itself three seconds
 * after loading.
 */
using UnityEngine;
using UnityEngine.UI;
namespace CatGame
{
    public class TipsPanel : UIPanel
    {
        [SerializeField] private Image imagebg;
        [SerializeField] private Text tipsText;
        public override void OnLoad()
        {
            base.OnLoad();
            Timer.instance.RegisterAction(() =>
            {
                Close(false);
            }, 3);
        }
        public override void OnLoadData(object[] args)
        {
            base.OnLoadData(args);
            // A non-string argument becomes null text.
            tipsText.text = args[0] as string;

        }

    }
}
