/*
 * Declares callback interfaces and enums with no logic of their own. Implementers receive
 * lifecycle events such as show, open, hide or destroy and finish, plus failures.
 * TPRedDismissReason is shared by several of these interfaces to report why something ended.
 * TPTurntableDelegate extends TPRedLifeDelegate, so its implementers must supply both method sets.
 */
namespace ALRITRA
{
    public interface CdRedDelegate
    {
        void OnAddelegateError();
        void OnStartCd();
        /// <summary>
        /// Receives the current countdown as an int; this declaration does not fix its units.
        /// </summary>
        void OnCd(int countdown);
        void OnFinishCd();
        void OnShow();
        void OnShowFailed(TPRedDismissReason dismissReason);
        void OnOpen();
        void OnHide();
        void OnInsFinish();
    }

    public enum Layout
    {
        Vertical,
        Horizontal
    }

    public enum TPCDRedType
    {
        Fix,
        Auto,
        General
    }

    public interface TPDailyTaskDelegate
    {
        void OnFailed(TPRedDismissReason dismissReason);
        void OnShow();
        void OnOpen(string gameCode);
        void OnDestory(TPRedDismissReason dismissReason);
        void OnInsFinish();

    }
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so UserClose is the default value,
    /// and reordering changes any stored or compared numbers.
    /// </summary>
    public enum TPRedDismissReason
    {
        UserClose,
        SettleComplete,
        SettleFailed,
        AdErr,
        DataEmpty,
        NetErr,
        DeveloperClose,
        TimeNoYet,
        ServerNo,
        MaxLimit,
        NoInitialized
    }

    public interface TPRedLifeDelegate
    {
        void OnFailed(TPRedDismissReason dismissReason);
        void OnShow();
        void OnOpen();
        void OnDestory(TPRedDismissReason dismissReason);
        void OnInsFinish();
    }

    public interface TPTurntableDelegate : TPRedLifeDelegate
    {
        void OnGetProp(string id, int count);
    }

    public interface ITPRequest
    {
        /// <summary>
        /// Init is declared alongside the other members, but the interface itself enforces no call
        /// order.
        /// </summary>
        void Init();

        string Encrypt(string input);

        string Decrypt(string input);

        string GetUrl();
    }

    public interface TaskDataCallback
    {
        void OnSuccess();
        void OnFailure(string msg);
    }

    public interface TaskStatusListener
    {
        void OnCallback(bool IsCanReceive);
    }

    /// <summary>
    /// Explicit values start at 1, so this enum's default value of 0 matches no named member.
    /// </summary>
    internal enum TurntableItemType : int
    {
        GOLD = 1,
        FRAGMENT = 2,
        PROP = 3,
        NULL = 4
    }

    public enum ReceiveStatus
    {
        Received,
        UnReceived
    }
}
