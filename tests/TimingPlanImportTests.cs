using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SynchroCOMWrapper.Class;
using tw.DataContract.SynchroIntegration;
using Xunit;

public class TimingPlanImportTests
{
    /// <summary>
    /// A Monday, 14 December 2026, at 08:00. Schedule, day plan and action must resolve to pattern
    /// 1 at this time.
    /// </summary>
    internal static readonly DateTime Morning = new DateTime(2026, 12, 14, 8, 0, 0);

    internal static JObject SamplePlan()
    {
        // The file is parsed afresh on every call, so callers may change the returned object
        // freely.
        return JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "plan.json")));
    }

    /// <summary>
    /// The example's sample plan with pattern 1 on split table 2 (phase 4 forced off, max recall on
    /// phase 7), Phase_Times_Alt and Phase_Options_Alt for phases 2 and 6, and Patternplus
    /// switching off the third overlap.
    /// </summary>
    internal static string CoordinatedPlan()
    {
        var plan = SamplePlan();
        // The clone keeps the Mode edits below from changing the TABLE1 rows as well.
        var splits = plan["Splits_Expanded"]["TABLE1"].DeepClone();
        splits[3]["Mode"] = 7;
        splits[6]["Mode"] = 4;
        plan["Splits_Expanded"]["TABLE2"] = splits;
        // Pattern 1 now reads split table 2, the copy with phase 4 forced off.
        plan["Patterns"]["TABLE1"][0]["Split"] = 2;
        plan["Pattern_Tran_CoorPhs"]["TABLE1"][0]["PTime"] = 1;
        plan["Pattern_Tran_CoorPhs"]["TABLE1"][0]["POpt"] = 1;
        // JObject.Parse accepts the single-quoted JSON used here.
        plan["Phase_Times_Alt"] = JObject.Parse("{'TABLE1': [{'Assign_Ph': 2, 'Min_Grn': 9}]}");
        plan["Phase_Options_Alt"] = JObject.Parse("{'TABLE1': [{'Assigned_P': 6, 'Max_2': 1, 'Dual_Entry': 0}]}");
        plan["Patternplus"] = JObject.Parse("{'TABLE1': [{'PATTERN': 1, 'OlpOff_3': 1}]}");
        return plan.ToString();
    }

    [Fact]
    public void ImportsThePatternInForceThroughScheduleDayPlanAndAction()
    {
        var intermediate = new SynchroIntermediate();

        Assert.Equal("", intermediate.ImportATMSJSON(CoordinatedPlan(), Morning));

        Assert.Equal(new int?[] { 1, 100, 10, 2 }, new[] { intermediate.Patterns_Number, intermediate.Patterns_Cycle, intermediate.Patterns_Offset, intermediate.Patterns_Split });
        Assert.Equal(0, intermediate.Phase_Times_And_Options_Enable_P[3]);
        Assert.Equal(1, intermediate.Phase_Times_And_Options_Max_Recall[6]);
        Assert.Equal(new int?[] { 5, 9 }, intermediate.Phase_Times_And_Options_Min_Grn.Take(2));
        Assert.Equal(new int?[] { 25, 40, 25, 40, 25, 50 }, intermediate.Phase_Times_And_Options_Max_Split.Take(6));
        // Overlap 3+4 loses disabled phase 4 and is emptied in place; OlpOff_3 empties 5+6.
        Assert.Equal(new int?[] { 1, 2, null }, intermediate.Overlap_Programming_Inc.Cast<int?>().Take(3));
        // Import keeps emptied overlaps as rows. Only export leaves them out.
        Assert.Equal(3, intermediate.Overlap_Programming_Inc.GetLength(0));
        // The array is flattened row by row, 32 cells per overlap, so Skip(32) covers overlaps 2
        // and 3.
        Assert.All(intermediate.Overlap_Programming_Inc.Cast<int?>().Skip(32), cell => Assert.Null(cell));
        // The flattened array has 16 cells per ring, as four barriers of four. Rings 3 and 4 stay
        // all zero.
        Assert.Equal(new[] { 1, 2, 0, 0, 3, 4, 0, 0 }, intermediate.SynchroRingAndBarrier.Cast<int>().Take(8));
        Assert.Equal(new[] { 5, 6, 0, 0, 7, 8, 0, 0 }, intermediate.SynchroRingAndBarrier.Cast<int>().Skip(16).Take(8));
        Assert.All(intermediate.SynchroRingAndBarrier.Cast<int>().Skip(32), cell => Assert.Equal(0, cell));
    }

    [Fact]
    public void ValidateReportsEachProblemAsAMessage()
    {
        var flash = SamplePlan();
        // Pattern 255 is rejected by name as Flash.
        flash["Actions"]["TABLE1"][0]["Pattern"] = 255;
        var badRing = SamplePlan();
        badRing["Ring_Sequences"]["TABLE1"][1]["RING"] = 5;
        // The pattern's own sequence picks the bad table, though Free_Ring_Sequence picks a good one.
        var badPatternRing = SamplePlan();
        badPatternRing["Patterns"]["TABLE1"][0]["Seqnc"] = 2;
        badPatternRing["Ring_Sequences"]["TABLE2"] = JArray.Parse("[{'RING': 5, 'Seq_1': 1}]");

        Assert.Equal("", new SynchroIntermediate().ValidateATMSJSON(CoordinatedPlan(), Morning));
        // JSON "null" gives the general invalid-input message instead of an exception.
        Assert.Equal("Timing plan input is not valid", new SynchroIntermediate().ValidateATMSJSON("null", Morning));
        Assert.Equal("Selected pattern can not be 255 (Flash)", new SynchroIntermediate().ValidateATMSJSON(flash.ToString(), Morning));
        Assert.Equal("Ring and barrier conversion failed. Ring 5 is not between 1 and 4.", new SynchroIntermediate().ValidateATMSJSON(badRing.ToString(), Morning));
        Assert.Equal("Ring and barrier conversion failed. Ring 5 is not between 1 and 4.", new SynchroIntermediate().ValidateATMSJSON(badPatternRing.ToString(), Morning));
    }

    static Adv_Schedule Schedule(int plan, params string[] on)
    {
        var schedule = new Adv_Schedule() { Plan = plan };
        // Every Toggle? property is set, so unlisted toggles are OFF rather than null.
        foreach (var toggle in typeof(Adv_Schedule).GetProperties().Where(p => p.PropertyType == typeof(Toggle?)))
            toggle.SetValue(schedule, on.Contains(toggle.Name) ? Toggle.ON : Toggle.OFF);
        return schedule;
    }

    [Fact]
    public void ScheduleWithFewestQualifyingDaysWins()
    {
        var schedule = new AdvancedSchedule();
        var weekdays = Schedule(1, "MON", "TUE", "WED", "THU", "FRI");
        var christmas = Schedule(2, "DEC", "_25");
        // Both hit 12 days a year; the one with fewer day-of-month toggles wins the tie.
        var firstTwoDaysOfHalfTheYear = Schedule(3, "_01", "_02", "JAN", "FEB", "MAR", "APR", "MAY", "JUN");
        var firstOfEachMonth = Schedule(4, "_01");

        // On a Friday in December both schedules qualify. Christmas wins with 1 day a year against
        // about 260 weekdays.
        Assert.Equal(2, schedule.GetActionFromSchedule(new DateTime(2026, 12, 25), new[] { weekdays, christmas }));
        Assert.Equal(4, schedule.GetActionFromSchedule(new DateTime(2026, 1, 1), new[] { firstTwoDaysOfHalfTheYear, firstOfEachMonth }));
        // A schedule with every toggle off never qualifies, and the result is 0.
        Assert.Equal(0, schedule.GetActionFromSchedule(new DateTime(2026, 1, 1), new[] { Schedule(5) }));
    }

    [Fact]
    public void RingThatNeedsAFifthBarrierThrows()
    {
        // Each phase lists a different concurrent phase, so the five phases of ring 1 need five
        // barriers, one more than the limit of four.
        var phases = Enumerable.Range(1, 5).Select(p => new Phase_Times_and_Options() { PHASE = p, Concur_1 = 10 + p }).ToArray();
        var ring = new Ring_Sequences() { RING = 1, Seq_1 = 1, Seq_2 = 2, Seq_3 = 3, Seq_4 = 4, Seq_5 = 5 };

        // Assert.Throws requires exactly System.Exception, not a subclass.
        var error = Assert.Throws<Exception>(() => new RingAndBarrierConversion(new[] { ring }, phases));
        Assert.Equal("Ring 1 needs more than 4 barriers.", error.Message);
    }
}
