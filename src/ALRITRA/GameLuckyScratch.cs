/*
 * Scratch card block with a main award and an extra award.
 */
using UnityEngine;

namespace ALRITRA
{
    public class GameLuckyScratch
    {
        public GameAward award;
        public GameAward awardExt;

        /// <summary>
        /// Returns award.amount when award.hit is true, otherwise awardExt.amount; whichever award
        /// the branch reads must be non-null.
        /// </summary>
        public float GetAllAmount()
        {
            if (award.hit)
            {
                return award.amount;
            }

            return awardExt.amount;
        }
    }
}
