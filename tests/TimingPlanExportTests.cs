using System.Linq;
using Newtonsoft.Json.Linq;
using SynchroCOMWrapper.Class;
using tw.DataContract.SynchroIntegration;
using Xunit;

public class TimingPlanExportTests
{
    /// <summary>
    /// This helper skips ExportValidate, so plans passed here need not pass it.
    /// </summary>
    static TimingPlan Export(JObject plan)
    {
        var intermediate = new SynchroIntermediate();
        intermediate.ImportATMSJSON(plan.ToString(), TimingPlanImportTests.Morning);
        intermediate.ConvertRingAndBarrier();
        return intermediate.ToDataContract().FTimingPlan;
    }

    [Fact]
    public void ExportsTheImportedCoordinatedPlanToTheDataContract()
    {
        var intermediate = new SynchroIntermediate();
        intermediate.ImportATMSJSON(TimingPlanImportTests.CoordinatedPlan(), TimingPlanImportTests.Morning);

        Assert.Equal("", intermediate.ExportValidate());
        intermediate.ConvertRingAndBarrier();
        var plan = intermediate.ToDataContract().FTimingPlan;

        var pattern = Assert.Single(plan.Patterns["TABLE1"]);
        Assert.Equal(new int?[] { 1, 100, 10, 2, 1 }, new[] { pattern.PATTERN, pattern.Cycle, pattern.Offset, pattern.Split, pattern.Seqnc });
        Assert.Equal((LOOKUP_135)1, Assert.Single(plan.Coordination_Modes_Plus["TABLE1"]).ForceOffMode);
        Assert.Equal((LOOKUP_140)1, Assert.Single(plan.Pattern_Tran_CoorPhs["TABLE1"]).Off_Ref);

        // Only the split table picked by pattern 1's Split (2) is exported. TABLE1 is left out.
        var splits = Assert.Single(plan.Splits_Expanded);
        Assert.Equal("TABLE2", splits.Key);
        Assert.Equal(Enumerable.Range(1, 8), splits.Value.Select(s => s.SPLIT_EXPANDED));
        // Row 4 is forced off (Mode 7, set in CoordinatedPlan) and keeps its time of 30. Row 6 is
        // the coordinated phase.
        Assert.Equal((LOOKUP_16.YES, (LOOKUP_136?)7, (int?)30), (splits.Value[5].Coord_Phase.Value, splits.Value[3].Mode, splits.Value[3].Time));

        var phases = plan.Phase_Times_and_Options["TABLE1"];
        Assert.Equal(Enumerable.Range(1, 8), phases.Select(p => p.PHASE));
        // A coordinated plan exports no Max_1. The free plan below exports 25.
        Assert.All(phases, p => Assert.Null(p.Max_1));
        // Min_Grn 9 comes from the Phase_Times_Alt row for phase 2.
        Assert.Equal((Toggle.ON, (int?)9, (int?)1, (int?)5, (int?)6), (phases[1].Enable_P.Value, phases[1].Min_Grn, phases[1].Ring, phases[1].Concur_1, phases[1].Concur_2));
        // Disabled phase 4 keeps its ring and concurrency but no timings, and leaves the other
        // rings' concurrency lists.
        Assert.Equal((Toggle.OFF, (int?)null, (int?)1, (int?)7, (int?)8), (phases[3].Enable_P.Value, phases[3].Min_Grn, phases[3].Ring, phases[3].Concur_1, phases[3].Concur_2));
        // Phase 8 on ring 2 keeps only phase 3 as concurrent, because disabled phase 4 is dropped
        // from its list.
        Assert.Equal(((int?)2, (int?)3, (int?)null), (phases[7].Ring, phases[7].Concur_1, phases[7].Concur_2));
        Assert.Equal(Toggle.ON, phases[6].Max_Recall);

        var rings = plan.Ring_Sequences["TABLE1"];
        Assert.Equal(new[] { 1, 2 }, rings.Select(r => r.RING));
        // Disabled phase 4 is dropped from ring 1's sequence.
        Assert.Equal(new int?[] { 1, 2, 3, null }, new[] { rings[0].Seq_1, rings[0].Seq_2, rings[0].Seq_3, rings[0].Seq_4 });
        Assert.Equal(new int?[] { 5, 6, 7, 8 }, new[] { rings[1].Seq_1, rings[1].Seq_2, rings[1].Seq_3, rings[1].Seq_4 });

        var overlap = Assert.Single(plan.Overlap_Programming["TABLE1"]);
        // Overlaps that import emptied are not exported, which leaves only the 1+2 overlap.
        Assert.Equal((1, (int?)1, (int?)2, (int?)null), (overlap.OVERLAP, overlap.Inc_1, overlap.Inc_2, overlap.Inc_3));
    }

    [Fact]
    public void ExportsACoordinatedPlanWithOptionalTablesAndValuesLeftOut()
    {
        var plan = TimingPlanImportTests.SamplePlan();
        // Trimmed to 8 rows so that the split and phase tables match the 8 exported phases.
        plan["Splits_Expanded"]["TABLE1"] = new JArray(plan["Splits_Expanded"]["TABLE1"].Take(8));
        plan["Phase_Times_and_Options"]["TABLE1"] = new JArray(plan["Phase_Times_and_Options"]["TABLE1"].Take(8));
        ((JObject)plan["Phase_Times_and_Options"]["TABLE1"][0]).Remove("Min_Recall");
        ((JObject)plan["Phase_Times_and_Options"]["TABLE1"][7]).Remove("Enable_P");
        ((JObject)plan["Coordination_Modes_Plus"]["TABLE1"][0]).Remove("ForceOffMode");
        ((JObject)plan["Pattern_Tran_CoorPhs"]["TABLE1"][0]).Remove("Off_Ref");
        plan.Remove("Overlap_Programming");

        var exported = Export(plan);

        // A table whose only value was removed is left out as null instead of exported empty.
        Assert.Null(exported.Coordination_Modes_Plus);
        Assert.Null(exported.Overlap_Programming);
        Assert.Null(Assert.Single(exported.Pattern_Tran_CoorPhs["TABLE1"]).Off_Ref);
        Assert.Equal(8, exported.Splits_Expanded["TABLE1"].Length);
        var phases = exported.Phase_Times_and_Options["TABLE1"];
        Assert.Equal(8, phases.Length);
        Assert.Equal(((Toggle?)null, (Toggle?)null), (phases[0].Min_Recall, phases[7].Enable_P));
    }

    [Fact]
    public void ExportsAFreePlanWithMaxGreenAndNoCoordinationTables()
    {
        var plan = TimingPlanImportTests.SamplePlan();
        // Pattern 254 makes the plan free: pattern 0 with no cycle and no coordination tables.
        plan["Actions"]["TABLE1"][0]["Pattern"] = 254;

        var exported = Export(plan);

        Assert.Equal((0, (int?)null), (exported.Patterns["TABLE1"][0].PATTERN, exported.Patterns["TABLE1"][0].Cycle));
        Assert.Null(exported.Splits_Expanded);
        Assert.Null(exported.Pattern_Tran_CoorPhs);
        Assert.Equal(25, exported.Phase_Times_and_Options["TABLE1"][0].Max_1);
    }
}
