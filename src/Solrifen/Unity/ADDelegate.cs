/*
 * Declares the per-ad callback types; each one receives the ad ID the event concerns, so a handler
 * can tell placements apart.
 */
namespace Solrifen.Unity
{
    public class ADDelegate
    {
        public delegate void DidClick(string adId);


        public delegate void DidFail(string adId);


        public delegate void DidHide(string adId);


        public delegate void DidLoadFail(string adId);


        public delegate void DidLoaded(string adId);


        public delegate void DidReward(string adId);


        public delegate void DidShow(string adId);
    }
}
