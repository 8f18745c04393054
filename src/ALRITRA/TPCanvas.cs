/*
 * Root canvas that survives scene loads. It creates views from prefabs named after their class and
 * keeps an ordered list of subviews that the back button dismisses from the end.
 */
using UnityEngine;

namespace ALRITRA
{
    public class TPCanvas : TPView<TPCanvas>
    {
        void Awake()
        {
            base.Awake();
            // GameHeight is the CanvasScaler reference height, not the screen height.
            TPGlobalData.GameHeight = GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.y;
            DontDestroyOnLoad(this.gameObject);
        }
        
        public T AddView<T>(bool god = false) where T : TPView<T>,ITPView
        {
            T view = TPCanvas.Create<T>();
            // With god set, the view is created but never added as a subview, so OnEscapeClicked
            // cannot dismiss it.
            if (god == false)
            {
                this.AddSubview(view);
            }
            return  view;
        }

        public static T Create<T>()
        {
            var view = PrefabManager.New(typeof(T).Name).GetComponent<T>();
            return view;
        }

        public static bool OnEscapeClicked()
        {
            if (TPCanvas.Instance.subViews.Count == 0)
            {
                return false;
            }
            return TPCanvas.Instance.subViews[TPCanvas.Instance.subViews.Count - 1].Dismiss();
        }
    }
}
