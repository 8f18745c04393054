/*
 * One award as the game server returns it; GameLuckyScratch reads hit to choose which amount it
 * reports.
 */
using UnityEngine;

namespace ALRITRA
{
    public class GameAward
    {
        public int awardType;
        public string currency;
        public float amount;

        public int day;

        public string id;

        public bool hit;
        public bool isNew;
    }
}
