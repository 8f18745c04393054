/*
 * Persists the red-envelope flags and per-day counters in PlayerPrefs, so they survive restarts.
 * The bool properties store 1 for true and 0 for false. The int counters build their key from the
 * current local month and day, so each new calendar day reads a fresh key that starts at 0.
 * Nothing is cached: every get and set goes straight to PlayerPrefs.
 */
using UnityEngine;

namespace ALRITRA
{
    public class TPArchiveManager
    {
        public const string ARCHIVE_RED_WAIT = "TPARCHIVE_RED_WAIT";
        public const string ARCHIVE_HAS_REWARD = "TPARCHIVE_HAS_REWARD";
        public const string ARCHIVE_HAS_VIDEO = "TPARCHIVE_HAS_VIDEO";
        public const string ARCHIVE_HAS_BUBBLE = "ARCHIVE_HAS_BUBBLE";
        public const string ARCHIVE_PASS_CLOSE_COUNT = "ARCHIVE_PASS_CLOSE_COUNT";
        public const string ARCHIVE_PASS_CLOSE_INS_COUNT = "ARCHIVE_PASS_CLOSE_INS_COUNT";
        public const string ARCHIVE_TURNTABLE_HAS_REWARD = "ARCHIVE_TURNTABLE_HAS_REWARD";

        public static bool WaitRed
        {
            get
            {
                // Any stored value other than 1 reads as false, including a missing key, which
                // returns the default 0.
                if (PlayerPrefs.GetInt(ARCHIVE_RED_WAIT, 0) == 1)
                {
                    return true;
                }
                return false;
            }

            set => PlayerPrefs.SetInt(ARCHIVE_RED_WAIT, value ? 1 : 0);
        }

        public static bool HasWatchVideo
        {
            get
            {
                if (PlayerPrefs.GetInt(ARCHIVE_HAS_VIDEO, 0) == 1)
                {
                    return true;
                }
                return false;
            }

            set => PlayerPrefs.SetInt(ARCHIVE_HAS_VIDEO, value ? 1 : 0);
        }

        public static bool HasReward
        {
            get
            {
                if (PlayerPrefs.GetInt(ARCHIVE_HAS_REWARD, 0) == 1)
                {
                    return true;
                }
                return false;
            }

            set => PlayerPrefs.SetInt(ARCHIVE_HAS_REWARD, value ? 1 : 0);
        }

        public static bool HasBubble
        {
            get
            {
                if (PlayerPrefs.GetInt(ARCHIVE_HAS_BUBBLE, 0) == 1)
                {
                    return true;
                }
                return false;
            }

            set => PlayerPrefs.SetInt(ARCHIVE_HAS_BUBBLE, value ? 1 : 0);
        }

        public static int PassCloseCount
        {
            // The key appends the month and day without padding. On March 7 it is
            // ARCHIVE_PASS_CLOSE_COUNT3_7, so the count starts again at 0 the next day.
            get => PlayerPrefs.GetInt(ARCHIVE_PASS_CLOSE_COUNT + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString(), 0);

            set => PlayerPrefs.SetInt(ARCHIVE_PASS_CLOSE_COUNT + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString(), value);
        }

        public static int PassCloseInsCount
        {
            get => PlayerPrefs.GetInt(ARCHIVE_PASS_CLOSE_INS_COUNT + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString(), 0);

            set => PlayerPrefs.SetInt(ARCHIVE_PASS_CLOSE_INS_COUNT + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString(), value);
        }

        public static int GetCdBoxInsCount(string gameCode)
        {
            // The caller's game code is the key prefix, with no separator before the month. Code
            // ABC on March 7 gives the key ABC3_7.
            return PlayerPrefs.GetInt(  gameCode + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString(), 0);
        }

        public static void SetCdBoxInsCount(string gameCode, int value)
        {
            // Writes the same daily key that GetCdBoxInsCount reads. A write just before midnight
            // and a read just after it use different keys, so the read returns 0.
            PlayerPrefs.SetInt(gameCode + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString(), value);
        }

        public static bool HasTurntableReward
        {
            get => PlayerPrefs.GetInt(ARCHIVE_TURNTABLE_HAS_REWARD, 0) == 1;

            set =>PlayerPrefs.SetInt(ARCHIVE_TURNTABLE_HAS_REWARD, value ? 1 : 0);
        }
    }
}
