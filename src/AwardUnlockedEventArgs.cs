/*
 * Event data carrying a single unlocked Award, fixed when it is constructed.
 */
using System;

namespace DoubleVision
{
    public class AwardUnlockedEventArgs : EventArgs
    {
        public Award Award { get; private set; }

        public AwardUnlockedEventArgs(Award award)
        {
            this.Award = award;
        }
    }
}
