/*
 * Slot game block: the award list and the available tickets, each with a type, a cost and a
 * countdown.
 */
using System.Collections.Generic;

namespace ALRITRA
{
    public class GameLuckySlot
    {
        public List<GameAward> awards;
        public List<GameLuckySlotTicket> tickets;
    }

    public class GameLuckySlotTicket
    {
        public string type;
        public int cost;
        public int countdown;
    }
}
