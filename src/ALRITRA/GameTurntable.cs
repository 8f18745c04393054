/*
 * Turntable block holding its award list.
 */
using System.Collections.Generic;

namespace ALRITRA
{
    public class GameTurntable
    {
        public List<GameAward> awards;
    }
}
