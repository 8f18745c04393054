/*
 * Registration reward block: the award and whether it has already been taken.
 */
namespace ALRITRA
{
    public class GameRegister
    {
        public GameAward award;
        public bool taked;
    }
}
