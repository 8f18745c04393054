/*
 * Invitation payload: the user's invite code and link with two award lists, plus status data with
 * an invited-friend count and an integer status.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
    public class InviteConfig
    {
        public InviteInfo invitation;
        public InviteStatus inviteStatus;
    }

    public class InviteInfo
    {
        public string inviteCode;
        public string inviteLink;
        public List<GameAward> awards;
        public List<GameAward> beAwards;
    }

    /// <summary>
    /// Holds its own pair of award lists, separate from the pair in InviteInfo.
    /// </summary>
    public class InviteStatus
    {
        public int inviteFriendCount;
        public int status;
        public List<GameAward> awards;
        public List<GameAward> beAwards;
    }
}
