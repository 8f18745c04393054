/*
 * Random award block: a list of candidate awards and an integer interval.
 */
using System.Collections.Generic;

namespace ALRITRA
{
    public class GameRandomAward
    {
        public List<GameAward> list;
        public int interval;
    }
}
