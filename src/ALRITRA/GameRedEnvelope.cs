/*
 * Red envelope block: one award, two interval values and a new flag.
 */
namespace ALRITRA
{
    public class GameRedEnvelope
    {
        public GameAward award;
        public int normalInterval;
        public int unclaimedInterval;
        public bool isNew;
    }
}
