using System;
using tw.DataContract.SynchroIntegration;

namespace SynchroCOMWrapper.Class
{
    /// <summary>
    /// Wraps a Day_Plan row so that a list of them sorts by time of day, compared as hhmm integers.
    /// A null Hour or Minute counts as 0.
    /// </summary>
    public class SortedDayPlan : IComparable<SortedDayPlan>
    {
        public Day_Plan dayplan;

        public SortedDayPlan(Day_Plan dayplan)
        {
            this.dayplan = dayplan;
        }

        public int CompareTo(SortedDayPlan other)
        {
            return GetTime().CompareTo(other.GetTime());
        }

        private int GetTime()
        {
            return ((dayplan.Hour ?? 0) * 100) + (dayplan.Minute ?? 0);
        }
    }
}
