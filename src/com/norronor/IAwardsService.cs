/*
 * Contract for a service that shows, grants and checks awards by unsigned integer id.
 */
using UnityEngine;

namespace com.norronor
{
    public interface IAwardsService
    {
        void ShowAward(uint awardId);
        void GiveAward(uint awardId);
        void HasAward(uint awardId);
    }
}
