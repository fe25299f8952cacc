using System;

namespace TORTEZA.SysMessagingItems
{
    public enum RecType { RecDaily, RecWeekly, RecMonthly, RecYearly }

    public enum RecSubType { RepeatDayOfMonthPattern, RepeatWeekDayOfMonthPattern }

    public enum MoveRecurrence { NoMove, MoveToWeekDay, MoveToFollowingWeekday, MoveToMondayOtherDays }

    /// <summary>
    /// A recurrence pattern (MS-OXOCAL RecurrencePattern); only the part named by RecurrencePattern is set.
    /// </summary>
    [Serializable]
    public class Recurrence
    {
        /// <summary>
        /// Which fields are set depends on the pattern type: WeekDays for week patterns, then
        /// Week_Day or DayOfMonth as RecSubType says. Occurrence is 0 whenever NoEndDate is true.
        /// </summary>
        [Serializable]
        public class Pattern
        {
            public int Occurrence { get; set; }
            public int Interval { get; set; }
            public string RepeatforUnit { get; set; }
            public bool NoEndDate { get; set; }
            public string[] WeekDays { get; set; }
            public RecSubType RecSubType { get; set; }
            public int DayOfMonth { get; set; }
            /// <summary>
            /// Written as week number, a dot, then weekday index, e.g. "3.2".
            /// </summary>
            public string Week_Day { get; set; }
        }

        /// <summary>
        /// Picks the one Pattern property below that is set; the other three stay null.
        /// </summary>
        public RecType RecurrencePattern { get; set; }
        public MoveRecurrence MoveRecurrence { get; set; }
        public DateTime RecurrenceStartDate { get; set; }
        public DateTime RecurrenceEndDate { get; set; }
        public Pattern DailyRecurrence { get; set; }
        public Pattern WeeklyRecurrence { get; set; }
        public Pattern MonthlyRecurrence { get; set; }
        public Pattern YearlyRecurrence { get; set; }
    }
}
