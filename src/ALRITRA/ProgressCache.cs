/*
 * Step count for one task type on the current day, saved as JSON.
 */
using UnityEngine;
namespace ALRITRA
{
    public class ProgressCache
    {
        public int completedTimes;
    }
}
