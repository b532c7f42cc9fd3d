/*
 * Picks one plan number for a given date from a set of advanced schedules, each of which switches
 * on days of the week, days of the month and months of the year. GetActionFromSchedule first keeps
 * the schedules whose switched-on categories all include the date, treating a category with
 * nothing switched on as matching any date. It then scores each kept schedule by how many dates of
 * that year it would match, and the lowest score wins, so the narrowest schedule takes precedence.
 * Ties on the score are settled by the counting helpers: days of month first, then days of week,
 * then months.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tw.DataContract.SynchroIntegration;

namespace SynchroCOMWrapper.Class
{
    /// <summary>
    /// Holds no state; every method works only on its arguments, so one instance can serve any
    /// number of calls.
    /// </summary>
    public class AdvancedSchedule
    {
        /// <summary>
        /// Returns the Plan of the chosen schedule, or 0 when no schedule applies, which includes
        /// an empty array.
        /// </summary>
        public int GetActionFromSchedule(DateTime datetime, Adv_Schedule[] schedules)
        {
            var applicableSchedules = new List<Adv_Schedule>();

            foreach(Adv_Schedule schedule in schedules)
            {                
                // A schedule whose three categories are all empty is skipped, because empty
                // categories match anything and it would otherwise apply to every date.
                if (!IsDayOfWeekEmpty(schedule) || !IsDayOfMonthEmpty(schedule) || !IsMonthOfYearEmpty(schedule))
                {
                    // Example: a schedule with only MON and JUL switched on passes for a Monday in
                    // July and fails for a Monday in June.
                    if ((IsDayOfWeekIncluded(schedule, datetime) && IsDayOfMonthIncluded(schedule, datetime) && IsMonthOfYearIncluded(schedule, datetime)))
                    {
                        applicableSchedules.Add(schedule);
                        continue;
                    }                    
                }
            }

            // Keyed by the yearly match count. SortedDictionary keeps keys in ascending order, so
            // the first key after the loop is the smallest count, and each count holds only one
            // schedule.
            var sortedSchedules = new SortedDictionary<int, Adv_Schedule>();

            foreach (var schedule in applicableSchedules)
            {
                // Example: only day 31 switched on gives 7, because seven months have a 31st. Only
                // MON gives 52 or 53. JAN together with day 15 gives 1, so that last schedule
                // would win.
                var numdays = GetNumberOfQualifyingDaysInSchedule(schedule, datetime);
                if (!sortedSchedules.ContainsKey(numdays))
                {
                    sortedSchedules.Add(numdays, schedule);
                }
                else
                {
                    // On equal counts, the stored schedule is compared with the new one. The new
                    // one replaces it only if it has fewer days of month on; or the same number
                    // and fewer weekdays on; or both the same and fewer months on. On a full tie,
                    // the schedule that came earlier in the array stays.
                    var tempSchedule = sortedSchedules[numdays];

                    var tempDOW = GetUniqueDOW(tempSchedule);
                    var tempMonth = GetUniqueMonths(tempSchedule);
                    var tempDOM = GetUniqueDOM(tempSchedule);
                    var scheduleDOW = GetUniqueDOW(schedule);
                    var scheduleMonth = GetUniqueMonths(schedule);
                    var scheduleDOM = GetUniqueDOM(schedule);


                    // Example: "only day 1" and "day 1 plus all twelve months" both count 12
                    // dates. Days of month (1 and 1) and weekdays (0 and 0) tie, so months decide
                    // (0 against 12), and the schedule with no months on is kept.
                    if (tempDOM == scheduleDOM)
                    {
                        if (tempDOW == scheduleDOW)
                        {                            
                            if (tempMonth != scheduleMonth)
                            {
                                if (scheduleMonth < tempMonth)
                                {
                                    // Removal comes first because SortedDictionary.Add throws on a
                                    // key that is already present.
                                    sortedSchedules.Remove(numdays);
                                    sortedSchedules.Add(numdays, schedule);
                                }
                            }                            
                        }
                        else
                        {
                            if (scheduleDOW < tempDOW)
                            {
                                sortedSchedules.Remove(numdays);
                                sortedSchedules.Add(numdays, schedule);
                            }
                        }                        
                    }
                    else
                    {
                        if (scheduleDOM < tempDOM)
                        {
                            sortedSchedules.Remove(numdays);
                            sortedSchedules.Add(numdays, schedule);
                        }
                    }

                }                
            }

            if (sortedSchedules.Keys.Count > 0)
            {
                // The first key is the smallest count, i.e. the schedule matching the fewest dates
                // in the year.
                var key = sortedSchedules.Keys.First();
                return sortedSchedules[key].Plan.Value;
            }
            return 0;
        }

        /// <summary>
        /// Counts switched-on days of month, from 0 to 31; the result is used only for
        /// tie-breaking.
        /// </summary>
        private int GetUniqueDOM(Adv_Schedule schedule)
        {
            var dayCount = 0;

            if (schedule._01 == Toggle.ON)
                dayCount++;
            if (schedule._02 == Toggle.ON)
                dayCount++;
            if (schedule._03 == Toggle.ON)
                dayCount++;
            if (schedule._04 == Toggle.ON)
                dayCount++;
            if (schedule._05 == Toggle.ON)
                dayCount++;
            if (schedule._06 == Toggle.ON)
                dayCount++;
            if (schedule._07 == Toggle.ON)
                dayCount++;
            if (schedule._08 == Toggle.ON)
                dayCount++;
            if (schedule._09 == Toggle.ON)
                dayCount++;
            if (schedule._10 == Toggle.ON)
                dayCount++;
            if (schedule._11 == Toggle.ON)
                dayCount++;
            if (schedule._12 == Toggle.ON)
                dayCount++;
            if (schedule._13 == Toggle.ON)
                dayCount++;
            if (schedule._14 == Toggle.ON)
                dayCount++;
            if (schedule._15 == Toggle.ON)
                dayCount++;
            if (schedule._16 == Toggle.ON)
                dayCount++;
            if (schedule._17 == Toggle.ON)
                dayCount++;
            if (schedule._18 == Toggle.ON)
                dayCount++;
            if (schedule._19 == Toggle.ON)
                dayCount++;
            if (schedule._20 == Toggle.ON)
                dayCount++;
            if (schedule._21 == Toggle.ON)
                dayCount++;
            if (schedule._22 == Toggle.ON)
                dayCount++;
            if (schedule._23 == Toggle.ON)
                dayCount++;
            if (schedule._24 == Toggle.ON)
                dayCount++;
            if (schedule._25 == Toggle.ON)
                dayCount++;
            if (schedule._26 == Toggle.ON)
                dayCount++;
            if (schedule._27 == Toggle.ON)
                dayCount++;
            if (schedule._28 == Toggle.ON)
                dayCount++;
            if (schedule._29 == Toggle.ON)
                dayCount++;
            if (schedule._30 == Toggle.ON)
                dayCount++;
            if (schedule._31 == Toggle.ON)
                dayCount++;

            return dayCount;
        }

        /// <summary>
        /// Counts switched-on months, from 0 to 12, for the last tie-break.
        /// </summary>
        private int GetUniqueMonths(Adv_Schedule schedule)
        {
            var monthCount = 0;

            if (schedule.JAN == Toggle.ON)
                monthCount++;
            if (schedule.FEB == Toggle.ON)
                monthCount++;
            if (schedule.MAR == Toggle.ON)
                monthCount++;
            if (schedule.APR == Toggle.ON)
                monthCount++;
            if (schedule.MAY == Toggle.ON)
                monthCount++;
            if (schedule.JUN == Toggle.ON)
                monthCount++;
            if (schedule.JUL == Toggle.ON)
                monthCount++;
            if (schedule.AUG == Toggle.ON)
                monthCount++;
            if (schedule.SEP == Toggle.ON)
                monthCount++;
            if (schedule.OCT == Toggle.ON)
                monthCount++;
            if (schedule.NOV == Toggle.ON)
                monthCount++;
            if (schedule.DEC == Toggle.ON)
                monthCount++;

            return monthCount;
        }

        /// <summary>
        /// Counts switched-on weekdays, from 0 to 7, for the second tie-break.
        /// </summary>
        private int GetUniqueDOW(Adv_Schedule schedule)
        {
            var dowCount = 0;

            if (schedule.MON == Toggle.ON)
                dowCount++;
            if (schedule.TUE == Toggle.ON)
                dowCount++;
            if (schedule.WED == Toggle.ON)
                dowCount++;
            if (schedule.THU == Toggle.ON)
                dowCount++;
            if (schedule.FRI == Toggle.ON)
                dowCount++;
            if (schedule.SAT == Toggle.ON)
                dowCount++;
            if (schedule.SUN == Toggle.ON)
                dowCount++;

            return dowCount;
        }

        /// <summary>
        /// True only when all seven weekday toggles equal OFF.
        /// </summary>
        private bool IsDayOfWeekEmpty(Adv_Schedule schedule)
        {
            if (schedule.MON == Toggle.OFF && schedule.TUE == Toggle.OFF && schedule.WED == Toggle.OFF && schedule.THU == Toggle.OFF &&
                schedule.FRI == Toggle.OFF && schedule.SAT == Toggle.OFF && schedule.SUN == Toggle.OFF)
            {
                return true;
            }            
            return false;
        }

        private bool IsDayOfWeekIncluded(Adv_Schedule schedule, DateTime datetime)
        {
            // No weekday is switched on, which means no weekday restriction, so any date passes.
            if (IsDayOfWeekEmpty(schedule))
                return true;

            if (datetime.DayOfWeek == DayOfWeek.Monday && schedule.MON == Toggle.ON)
            {
                return true;
            }
            if (datetime.DayOfWeek == DayOfWeek.Tuesday && schedule.TUE == Toggle.ON)
            {
                return true;
            }
            if (datetime.DayOfWeek == DayOfWeek.Wednesday && schedule.WED == Toggle.ON)
            {
                return true;
            }
            if (datetime.DayOfWeek == DayOfWeek.Thursday && schedule.THU == Toggle.ON)
            {
                return true;
            }
            if (datetime.DayOfWeek == DayOfWeek.Friday && schedule.FRI == Toggle.ON)
            {
                return true;
            }
            if (datetime.DayOfWeek == DayOfWeek.Saturday && schedule.SAT == Toggle.ON)
            {
                return true;
            }
            if (datetime.DayOfWeek == DayOfWeek.Sunday && schedule.SUN == Toggle.ON)
            {
                return true;
            }

            return false;
        }

        private bool IsMonthOfYearEmpty(Adv_Schedule schedule)
        {

            if (schedule.JAN == Toggle.OFF && schedule.FEB == Toggle.OFF && schedule.MAR == Toggle.OFF && schedule.APR == Toggle.OFF &&
                schedule.MAY == Toggle.OFF && schedule.JUN == Toggle.OFF && schedule.JUL == Toggle.OFF && schedule.AUG == Toggle.OFF &&
                schedule.SEP == Toggle.OFF && schedule.OCT == Toggle.OFF && schedule.NOV == Toggle.OFF && schedule.DEC == Toggle.OFF)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// DateTime.Month runs from 1 to 12 and is matched to JAN through DEC in order; an empty
        /// month set lets every month pass.
        /// </summary>
        private bool IsMonthOfYearIncluded(Adv_Schedule schedule, DateTime datetime)
        {
            if (IsMonthOfYearEmpty(schedule))
                return true;

            if (datetime.Month == 1 && schedule.JAN == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 2 && schedule.FEB == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 3 && schedule.MAR == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 4 && schedule.APR == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 5 && schedule.MAY == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 6 && schedule.JUN == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 7 && schedule.JUL == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 8 && schedule.AUG == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 9 && schedule.SEP == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 10 && schedule.OCT == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 11 && schedule.NOV == Toggle.ON)
            {
                return true;
            }
            if (datetime.Month == 12 && schedule.DEC == Toggle.ON)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the properties _01 to _31 by name through reflection and stops at the first one
        /// that is ON.
        /// </summary>
        private bool IsDayOfMonthEmpty(Adv_Schedule schedule)
        {
            bool hasDayOn = false;
            for (int i = 1; i <= 31; ++i)
            {
                // The "00" format pads to two digits, so day 7 looks up the property _07.
                var index = i.ToString("00");
                var property = schedule.GetType().GetProperty("_" + index);
                // The value is cast to a nullable Toggle; a null never equals ON and so counts as
                // off here.
                var toggle = (Toggle?)property.GetValue(schedule);

                if (toggle == Toggle.ON)
                {
                    hasDayOn = true;
                    break;
                }
            }

            return !hasDayOn;
        }

        /// <summary>
        /// With nothing switched on, every date passes. Otherwise the method is true only when the
        /// toggle numbered like the date's day is ON, so day 31 alone never matches a 30-day month.
        /// </summary>
        private bool IsDayOfMonthIncluded(Adv_Schedule schedule, DateTime datetime)
        {
            if (IsDayOfMonthEmpty(schedule))
                return true;

            for (int i = 1; i <= 31; ++i)
            {
                var index = i.ToString("00");
                var property = schedule.GetType().GetProperty("_" + index);
                var toggle = (Toggle?)property.GetValue(schedule);

                if (datetime.Day == i && toggle == Toggle.ON)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts the dates in the calendar year of datetime that pass all three checks. Month and
        /// day of datetime do not affect the result, and leap years add one date to the walk.
        /// </summary>
        private int GetNumberOfQualifyingDaysInSchedule(Adv_Schedule schedule, DateTime datetime)
        {
            var days = 0;

            var start = new DateTime(datetime.Year, 1, 1);
            var end = new DateTime(datetime.Year, 12, 31);

            // Walks 365 or 366 dates. Each date can cost up to 62 reflective property reads
            // through the day-of-month checks, repeated for every applicable schedule.
            for (var day = start; day <= end; day = day.AddDays(1))
            {
                var isDayOfMonth = IsDayOfMonthIncluded(schedule, day);
                var isMonthOfYear = IsMonthOfYearIncluded(schedule, day);
                var isDayOfWeek = IsDayOfWeekIncluded(schedule, day);

                // A date counts only if it passes the day-of-month, month and weekday checks
                // together, the same test used to filter schedules at the start.
                if (isDayOfMonth && isMonthOfYear && isDayOfWeek)
                    days++;
            }

            return days;
        }
    }
}
