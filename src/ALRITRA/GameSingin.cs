/*
 * Sign-in block: the day awards, the current day and whether today is signed.
 */
using System.Collections.Generic;

namespace ALRITRA
{
    public class GameSingin
    {
        public List<GameAward> awards;
        public int currentDay;
        public bool signToday;
    }
}
