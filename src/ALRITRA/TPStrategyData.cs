/*
 * Plain data holders for strategy settings: one random-award entry with amount and level, and a
 * list of normal red entries with level and interval.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
    public class TPStrategyData
    {
        public TPRandomAwardStrategy radomAward;//随机数据结构
        public List<TPNormalRedStrategy> normalRed;
    }

    public class TPRandomAwardStrategy
    {
        public int amount;
        public int level;
    }

    public class TPNormalRedStrategy
    {
        public int level;
        public int interval;
    }
}
