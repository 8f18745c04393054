/*
 * Declares award kinds with explicit, non-consecutive values, and layout alignment options.
 */
namespace ALRITRA
{
    public enum AwardType
    {
        GOLD = 0,
        PROPS = 2,
        PUZZLE = 8,
    }

    public enum Alignment
    {
        Left = 0,
        Mid = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
    }
}
