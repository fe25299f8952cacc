using System;
using System.Collections;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.SysReader2Helper
{
    /// <summary>The kind of item a reader hands to the filter: mail (Email, FilterParam), task, calendar or journal.</summary>
    public enum MailItemType { Email, FilterParam, TaskParam, CalParam, JournalParam }

    /// <summary>The item kinds a scan reports.</summary>
    [Serializable]
    public class scanObject
    {
        public bool m_bMail;
        public bool m_bContact;
        public bool m_bCalendar;
        public bool m_bTask;
        public bool m_bNote;
        public bool m_bJournal;
        public bool m_bDistList;
    }

    public class SysReader2CommanMethods
    {
        /// <summary>
        /// These sit at blob offset 4, and RECUR_FREQ_DAILY, _WEEKLY and _MONTHLY are matched
        /// exactly. Any other frequency is read as yearly.
        /// </summary>
        private const ushort RECUR_FREQ_DAILY = 0x200A, RECUR_FREQ_WEEKLY = 0x200B, RECUR_FREQ_MONTHLY = 0x200C;
        private const ushort PATTERN_WEEK = 0x1, PATTERN_MONTH_NTH = 0x3, PATTERN_MONTH_END = 0x4, PATTERN_HJ_MONTH_NTH = 0xB, PATTERN_HJ_MONTH_END = 0xC;
        private const uint END_NEVER = 0x2023, END_NEVER_2 = 0xFFFFFFFF;
        private static readonly DateTime MAPI_EPOCH = new DateTime(1601, 1, 1);

        /// <summary>
        /// Sets p_bPass to whether the item passes the search filter's dates: its date (received date
        /// for mail, start for calendar and journal, start or due date for tasks) must lie within
        /// ObjDateMailFrom..ObjDateMailTo, day by day. The reader checks the item's kind itself.
        /// </summary>
        public void applyFilter(ref bool p_bPass, GetParams p_objGetParams, object p_objItem, MailItemType p_enmType)
        {
            p_bPass = true;
            FilterOption l_objFilter = p_objGetParams?.ObjectFilter;
            if (l_objFilter == null)
                return;
            // Both bounds unset means there is no date filter. An unset From is no lower bound,
            // because every date is >= MinValue.
            if (l_objFilter.ObjDateMailFrom == DateTime.MinValue && l_objFilter.ObjDateMailTo == DateTime.MinValue)
                return;
            DateTime l_dtItem = GetFilterDate(p_objItem);
            // Once a filter is active, an item without a date fails. Only calendar days are
            // compared, so To includes its whole day.
            p_bPass = l_dtItem != DateTime.MinValue
                && l_dtItem.Date >= l_objFilter.ObjDateMailFrom.Date
                && (l_objFilter.ObjDateMailTo == DateTime.MinValue || l_dtItem.Date <= l_objFilter.ObjDateMailTo.Date);
        }

        private static DateTime GetFilterDate(object p_objItem)
        {
            switch (p_objItem)
            {
                case Mail l_objMail:
                    return l_objMail.ReceivedDateTime != DateTime.MinValue ? l_objMail.ReceivedDateTime : l_objMail.SentOn;
                case AppointmentItem l_objAppt:
                    return l_objAppt.Start;
                case TaskItem l_objTask:
                    return l_objTask.StartDate != DateTime.MinValue ? l_objTask.StartDate : l_objTask.DueDate;
                case JournalItem l_objJournal:
                    return l_objJournal.Start;
                // Must stay last, after the derived appointment and task types, or it would catch
                // them.
                case GenericMessageItem l_objItem:
                    return l_objItem.CreationTime;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Turns the scan list into scanObject flags. The list holds item kinds as ItemType values,
        /// item codes or ItemType names; a null list scans every kind.
        /// </summary>
        public void GetScanObject(object p_objScanObjectList, ref scanObject p_objScanObject)
        {
            if (p_objScanObject == null)
                p_objScanObject = new scanObject();
            IEnumerable l_objList = p_objScanObjectList as IEnumerable;
            // A string is IEnumerable of chars, so it is treated like a null list and turns on
            // every kind.
            if (l_objList == null || p_objScanObjectList is string)
            {
                p_objScanObject.m_bMail = p_objScanObject.m_bContact = p_objScanObject.m_bCalendar = p_objScanObject.m_bTask
                    = p_objScanObject.m_bNote = p_objScanObject.m_bJournal = p_objScanObject.m_bDistList = true;
                return;
            }
            // Flags are only ever set, never cleared, so an existing p_objScanObject keeps its
            // true flags. Unknown names and numbers are skipped.
            foreach (object l_objEntry in l_objList)
            {
                ItemType l_enmKind;
                if (l_objEntry is string l_strName)
                {
                    if (!Enum.TryParse(l_strName.Trim(), true, out l_enmKind))
                        continue;
                }
                else if (l_objEntry is Enum || l_objEntry is int)
                    l_enmKind = (ItemType)Convert.ToInt32(l_objEntry);
                else
                    continue;
                switch (l_enmKind)
                {
                    case ItemType.Mail: p_objScanObject.m_bMail = true; break;
                    case ItemType.Contact: p_objScanObject.m_bContact = true; break;
                    case ItemType.Calendar: p_objScanObject.m_bCalendar = true; break;
                    case ItemType.Task: p_objScanObject.m_bTask = true; break;
                    case ItemType.Note: p_objScanObject.m_bNote = true; break;
                    case ItemType.Journal: p_objScanObject.m_bJournal = true; break;
                    case ItemType.DistributionList: p_objScanObject.m_bDistList = true; break;
                }
            }
        }

        /// <summary>
        /// Reads the recurrence blob (hex in RecurrenceState; an MS-OXOCAL RecurrencePattern) of an
        /// appointment or a task into its Recurrence. A blob that cannot be read leaves it null.
        /// </summary>
        public void setRecuurence(GenericMessageItem p_objItem)
        {
            AppointmentItem l_objAppt = p_objItem as AppointmentItem;
            TaskItem l_objTask = p_objItem as TaskItem;
            string l_strHex = l_objAppt != null ? l_objAppt.RecurrenceState : l_objTask?.RecurrenceState;
            // An odd length cannot be whole hex byte pairs.
            if (string.IsNullOrEmpty(l_strHex) || l_strHex.Length % 2 != 0)
                return;
            Recurrence l_objRecurrence;
            try
            {
                byte[] l_arrBlob = new byte[l_strHex.Length / 2];
                for (int i = 0; i < l_arrBlob.Length; i++)
                    l_arrBlob[i] = Convert.ToByte(l_strHex.Substring(i * 2, 2), 16);
                l_objRecurrence = ParseRecurrence(l_arrBlob);
            }
            catch (Exception)
            {
                return;
            }
            if (l_objAppt != null)
                l_objAppt.RecurrenceObject = l_objRecurrence;
            else
                l_objTask.Recurrence = l_objRecurrence;
        }

        private static Recurrence ParseRecurrence(byte[] p_arrBlob)
        {
            // The first 4 bytes are skipped. Frequency is at 4, pattern type at 6, period at 14,
            // and pattern data starts at 22.
            int l_iPos = 4;
            ushort l_usFrequency = BitConverter.ToUInt16(p_arrBlob, l_iPos);
            ushort l_usPatternType = BitConverter.ToUInt16(p_arrBlob, l_iPos + 2);
            uint l_uiPeriod = BitConverter.ToUInt32(p_arrBlob, l_iPos + 10);
            l_iPos += 18;
            Recurrence.Pattern l_objPattern = new Recurrence.Pattern();
            switch (l_usPatternType)
            {
                case 0:
                    break;
                case PATTERN_WEEK:
                    l_objPattern.WeekDays = GetWeekDays(BitConverter.ToUInt32(p_arrBlob, l_iPos));
                    l_iPos += 4;
                    break;
                case PATTERN_MONTH_NTH:
                case PATTERN_HJ_MONTH_NTH:
                    string[] l_arrDays = GetWeekDays(BitConverter.ToUInt32(p_arrBlob, l_iPos));
                    l_objPattern.RecSubType = RecSubType.RepeatWeekDayOfMonthPattern;
                    l_objPattern.Week_Day = BitConverter.ToUInt32(p_arrBlob, l_iPos + 4) + "." + (l_arrDays.Length > 0 ? l_arrDays[0] : "0");
                    l_iPos += 8;
                    break;
                default:
                    l_objPattern.RecSubType = RecSubType.RepeatDayOfMonthPattern;
                    uint l_uiDay = BitConverter.ToUInt32(p_arrBlob, l_iPos);
                    // Month-end types store 31 whatever day the blob holds.
                    l_objPattern.DayOfMonth = (l_usPatternType == PATTERN_MONTH_END || l_usPatternType == PATTERN_HJ_MONTH_END) ? 31 : (int)l_uiDay;
                    l_iPos += 4;
                    break;
            }
            // Reads end type and occurrence count. The 12-byte step passes one more 4-byte field
            // after them.
            uint l_uiEndType = BitConverter.ToUInt32(p_arrBlob, l_iPos);
            l_objPattern.Occurrence = (int)BitConverter.ToUInt32(p_arrBlob, l_iPos + 4);
            l_objPattern.NoEndDate = l_uiEndType == END_NEVER || l_uiEndType == END_NEVER_2;
            l_iPos += 12;
            // These two lines skip counted lists: a 4-byte count, then that many 4-byte entries. A
            // count of 3 skips 16 bytes.
            l_iPos += 4 + 4 * (int)BitConverter.ToUInt32(p_arrBlob, l_iPos);
            l_iPos += 4 + 4 * (int)BitConverter.ToUInt32(p_arrBlob, l_iPos);

            Recurrence l_objRecurrence = new Recurrence();
            // Minutes after MAPI_EPOCH, so 1440 is one day later.
            l_objRecurrence.RecurrenceStartDate = MAPI_EPOCH.AddMinutes(BitConverter.ToUInt32(p_arrBlob, l_iPos));
            l_objRecurrence.RecurrenceEndDate = MAPI_EPOCH.AddMinutes(BitConverter.ToUInt32(p_arrBlob, l_iPos + 4));
            switch (l_usFrequency)
            {
                case RECUR_FREQ_DAILY:
                    l_objRecurrence.RecurrencePattern = RecType.RecDaily;
                    // With pattern type 0 the period is in minutes, e.g. 2880 / 1440 = 2 days. Any
                    // other daily pattern gets 1.
                    l_objPattern.Interval = (int)(l_usPatternType == 0 ? l_uiPeriod / 1440 : 1);
                    l_objRecurrence.DailyRecurrence = l_objPattern;
                    break;
                case RECUR_FREQ_WEEKLY:
                    l_objRecurrence.RecurrencePattern = RecType.RecWeekly;
                    l_objPattern.Interval = (int)l_uiPeriod;
                    l_objRecurrence.WeeklyRecurrence = l_objPattern;
                    break;
                case RECUR_FREQ_MONTHLY:
                    l_objRecurrence.RecurrencePattern = RecType.RecMonthly;
                    l_objPattern.Interval = (int)l_uiPeriod;
                    l_objRecurrence.MonthlyRecurrence = l_objPattern;
                    break;
                default:
                    l_objRecurrence.RecurrencePattern = RecType.RecYearly;
                    // The period is in months: 24 gives 2.
                    l_objPattern.Interval = (int)(l_uiPeriod / 12);
                    l_objRecurrence.YearlyRecurrence = l_objPattern;
                    break;
            }
            // This runs after the occurrence was read, so a pattern with no end always reports 0.
            if (l_objPattern.NoEndDate)
                l_objPattern.Occurrence = 0;
            return l_objRecurrence;
        }

        private static string[] GetWeekDays(uint p_uiMask)
        {
            ArrayList l_objDays = new ArrayList();
            // Bit i gives day index i, e.g. mask 0x41 gives {"0","6"}.
            for (int i = 0; i < 7; i++)
                if ((p_uiMask & (1u << i)) != 0)
                    l_objDays.Add(i.ToString());
            return (string[])l_objDays.ToArray(typeof(string));
        }

        /// <summary>
        /// Start and End hold local times: fills the UTC and own-time-zone fields from them.
        /// </summary>
        public void setTimeZone(ref AppointmentItem p_objAppointment)
        {
            if (p_objAppointment == null)
                return;
            if (p_objAppointment.Start != DateTime.MinValue)
            {
                // SpecifyKind forces Local so the machine's zone is applied even if Kind was Utc
                // or Unspecified. MinValue means unset, so that value is left alone.
                p_objAppointment.StartUTC = DateTime.SpecifyKind(p_objAppointment.Start, DateTimeKind.Local).ToUniversalTime();
                p_objAppointment.StartInStartTimeZone = p_objAppointment.Start;
            }
            if (p_objAppointment.End != DateTime.MinValue)
            {
                p_objAppointment.EndUTC = DateTime.SpecifyKind(p_objAppointment.End, DateTimeKind.Local).ToUniversalTime();
                p_objAppointment.EndInEndTimeZone = p_objAppointment.End;
            }
        }
    }
}
