/*
 * Turns an ATMS timing plan in JSON into flat per-phase arrays held on one instance, and turns
 * those arrays back into a data-contract timing plan. ImportATMSJSON deserializes the plan and
 * picks the active pattern from the schedule or from the first pattern row. It then fills the
 * fields in a fixed order: pattern, coordination values, phase times, splits, enable overrides,
 * overlaps, recall overrides and the ring-and-barrier array. ConvertRingAndBarrier must run next,
 * since ToDataContract reads the rings, concurrency and ring sequences it sets. ValidateATMSJSON
 * checks the same kind of input and reports problems as one comma-joined string.
 */
using IntegrationAPI.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using tw.DataContract.SynchroIntegration;
using Newtonsoft.Json;

namespace SynchroCOMWrapper.Class
{
    /// <summary>
    /// Holds every imported value in a public field, so ToJson can serialize them directly. Several
    /// import steps set their fields only when a value or table is found, so an instance reused for
    /// a second plan can keep values from the first wherever the second sets nothing.
    /// </summary>
    public class SynchroIntermediate
    {
        private JsonSerializerSettings oSettings;
        /// <summary>
        /// Read from the first row of the first Coordination_Modes_Plus table, and null when that
        /// row has no ForceOffMode.
        /// </summary>
        public int? Coordination_Modes_Plus_ForceOffMode;

        /// <summary>
        /// Taken from the first row of the first Pattern_Tran_CoorPhs table whatever the pattern
        /// number is. On the coordinated path it is written back as the Off_Ref of the selected
        /// pattern's row.
        /// </summary>
        public int? Pattern_Tran_CoorPhs_Off_Ref;

        /// <summary>
        /// Each Phase_Times_And_Options array has one slot per row of the first
        /// Phase_Times_and_Options table. Slot i stands for phase i + 1 by position, not by the
        /// row's PHASE value. Enable_P is filled by ReadEnableP and the other arrays by
        /// ReadPhaseTimesAndOptions.
        /// </summary>
        public int?[] Phase_Times_And_Options_Enable_P;
        public int?[] Phase_Times_And_Options_Min_Recall;
        public int?[] Phase_Times_And_Options_Max_Recall;
        public int?[] Phase_Times_And_Options_Ped_Recall;
        public int?[] Phase_Times_And_Options_Dual_Entry;
        public int?[] Phase_Times_And_Options_Min_Grn;
        /// <summary>
        /// Holds the Max_1 or Max_2 value chosen by GetMaxGreen. It is exported as Max_1 only when
        /// the plan is not coordinated.
        /// </summary>
        public int?[] Phase_Times_And_Options_Max_Split;
        public float?[] Phase_Times_And_Options_Yel_Clr;
        public float?[] Phase_Times_And_Options_Red_Clr;
        public float?[] Phase_Times_And_Options_Gap_Ext;
        public float?[] Phase_Times_And_Options_Gap_Reduce_Min_Gap;
        public int?[] Phase_Times_And_Options_Gap_Reduce_Time_B4;
        public int?[] Phase_Times_And_Options_Gap_Reduce_Time_To;
        public int?[] Phase_Times_And_Options_Walk;
        public int?[] Phase_Times_And_Options_Ped_Clr;

        /// <summary>
        /// One row per input overlap, in input order, 32 columns wide. Each cell holds a 1-based
        /// phase number or null.
        /// </summary>
        public int?[,] Overlap_Programming_Inc;

        /// <summary>
        /// 0 means no pattern. Both an input pattern of 0 and an input pattern of 254 end up stored
        /// here as 0.
        /// </summary>
        public int Patterns_Number;
        /// <summary>
        /// Cycle, Offset, Split and Seqnc come from the Patterns row whose PATTERN matches, and all
        /// four are null when Patterns_Number is 0. Split is a 1-based table number into
        /// Splits_Expanded and Seqnc a 1-based number into Ring_Sequences.
        /// </summary>
        public int? Patterns_Cycle;
        public int? Patterns_Offset;
        public int? Patterns_Split;
        public int? Patterns_Seqnc;

        /// <summary>
        /// The three Splits_Expanded arrays are a single row of 32 columns. Column k holds the
        /// entry whose SPLIT_EXPANDED is k + 1. They stay null unless HasSplit was true at import.
        /// </summary>
        public int?[,] Splits_Expanded_Coord_Phase;
        public int?[,] Splits_Expanded_Mode;
        public int?[,] Splits_Expanded_Time;
        /// <summary>
        /// Concurrency and ring per phase, filled by ConvertRingAndBarrier. Concur is indexed
        /// [phase index, 0..31], and a 0 in a cell means no entry.
        /// </summary>
        public int?[,] Phase_Times_and_Options_Concur;
        public int?[] Phase_Times_and_Options_Ring;

        /// <summary>
        /// RingSequences is set by ConvertRingAndBarrier and written out as Ring_Sequences TABLE1.
        /// SynchroRingAndBarrier is produced by ReadRingAndBarrier and is the input that
        /// ConvertRingAndBarrier reads.
        /// </summary>
        public Ring_Sequences[] RingSequences;
        public int[,,] SynchroRingAndBarrier;

        public SynchroIntermediate()
        {
            oSettings = new JsonSerializerSettings();
            oSettings.Formatting = Formatting.Indented;
        }

        /// <summary>
        /// True for any stored pattern number other than 0, so false after an input of 0 or 254.
        /// </summary>
        private bool HasPattern()
        {
            return this.Patterns_Number != 0;
        }

        /// <summary>
        /// A null cycle and a cycle of 0 both count as no cycle; HasSplit applies the same rule to
        /// the split.
        /// </summary>
        private bool HasCycle()
        {
            if (this.Patterns_Cycle != null)
                return this.Patterns_Cycle != 0;

            return false;
        }

        private bool HasSplit()
        {
            if (this.Patterns_Split != null)
                return this.Patterns_Split != 0;

            return false;
        }

        /// <summary>
        /// Reads only the stored pattern fields, so it reflects the last import. ToDataContract
        /// uses it both to choose the export path and to decide whether the split arrays are read.
        /// </summary>
        private bool IsCoordinated()
        {
            return HasCycle() && HasSplit();
        }

        /// <summary>
        /// Sizes every per-phase array except the split and overlap arrays to the row count of the
        /// first Phase_Times_and_Options table, and returns that table. ReadPhaseTimesAndOptions
        /// and ReadEnableP then write into these arrays by index, so this must run before both.
        /// First throws when the dictionary is empty.
        /// </summary>
        private Phase_Times_and_Options[] InitializePhaseTimesAndOptions(TimingPlan timingPlan)
        {
            var firstPhaseTimesAndOptions = timingPlan.Phase_Times_and_Options.First();
            var phaseTimes = firstPhaseTimesAndOptions.Value;

            this.Phase_Times_And_Options_Enable_P = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Min_Recall = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Max_Recall = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Ped_Recall = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Dual_Entry = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Min_Grn = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Max_Split = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Yel_Clr = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Red_Clr = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Ext = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Reduce_Min_Gap = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Reduce_Time_B4 = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Reduce_Time_To = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Walk = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Ped_Clr = new int?[phaseTimes.Length];

            return phaseTimes;
        }

        /// <summary>
        /// Fills the per-phase values for the selected pattern. Recalls and the three gap-reduce
        /// values come straight from the main table. Dual entry and max green look at the
        /// Phase_Options_Alt table named by the pattern's POpt, and minimum green, clearances, gap
        /// extension, walk and pedestrian clearance look at the Phase_Times_Alt table named by its
        /// PTime. Both alt indexes are resolved once, before the loop.
        /// </summary>
        private void ReadPhaseTimesAndOptions(Phase_Times_and_Options[] phaseTimes, TimingPlan timingPlan, int patternNumber)
        {
            var phaseOptionsAltIndex = GetPhaseOptionsAltIndex(patternNumber, timingPlan);
            var phaseTimesAltIndex = GetPhaseTimesAltIndex(patternNumber, timingPlan);

            for (int i = 0; i < phaseTimes.Length; ++i)
            {
                // The recall values are provisional, because ReadRecallMode may later set them to
                // 1 from the split modes.
                this.Phase_Times_And_Options_Min_Recall[i] = phaseTimes[i].Min_Recall != null ? (int)phaseTimes[i].Min_Recall : (int?)null;

                this.Phase_Times_And_Options_Max_Recall[i] = phaseTimes[i].Max_Recall != null ? (int)phaseTimes[i].Max_Recall : (int?)null;

                this.Phase_Times_And_Options_Ped_Recall[i] = phaseTimes[i].Ped_Recall != null ? (int)phaseTimes[i].Ped_Recall : (int?)null;

                // GetDualEntryForPhase takes the 0-based index, while the other helpers take the
                // 1-based phase number.
                this.Phase_Times_And_Options_Dual_Entry[i] = GetDualEntryForPhase(i, phaseOptionsAltIndex, timingPlan);

                // Passing i + 1 makes GetValueForPhase read main-table row i, since it subtracts 1
                // again before indexing.
                this.Phase_Times_And_Options_Min_Grn[i] = (int?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Min_Grn", "Min_Grn");

                this.Phase_Times_And_Options_Max_Split[i] = GetMaxGreen(i + 1, phaseTimesAltIndex, phaseOptionsAltIndex, timingPlan, patternNumber);

                this.Phase_Times_And_Options_Yel_Clr[i] = (float?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Yel_Clr", "Yel_Clr");

                this.Phase_Times_And_Options_Red_Clr[i] = (float?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Red_Clr", "Red_Clr");

                this.Phase_Times_And_Options_Gap_Ext[i] = (float?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Gap_Ext", "Gap_Ext");

                // The three gap-reduce values are copied as they are, with no alt-table lookup.
                this.Phase_Times_And_Options_Gap_Reduce_Min_Gap[i] = phaseTimes[i].Gap_Reduce_Min_Gap;

                this.Phase_Times_And_Options_Gap_Reduce_Time_B4[i] = phaseTimes[i].Gap_Reduce_Time_B4;

                this.Phase_Times_And_Options_Gap_Reduce_Time_To[i] = phaseTimes[i].Gap_Reduce_Time_To;

                this.Phase_Times_And_Options_Walk[i] = (int?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Walk", "Walk");

                this.Phase_Times_And_Options_Ped_Clr[i] = (int?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Ped_Clr", "Ped_Clr");
            }
        }

        /// <summary>
        /// Chooses between the phase's Max_1 and Max_2, each already resolved through
        /// Phase_Times_Alt. A Phase_Options_Alt entry for the phase decides first, and the first
        /// such entry wins even when its Max_2 is off. Only when no entry names the phase can a
        /// Pattern_Tran_CoorPhs row for the pattern with Max_2 on select Max_2; otherwise Max_1 is
        /// returned. Example: an alt entry for phase 4 with Max_2 ON, and Max_2 resolving to 45,
        /// gives 45.
        /// </summary>
        private int? GetMaxGreen(int phaseNumber, int? phaseTimesAltIndex, int? phaseOptionsAltIndex, TimingPlan timingPlan, int patternNumber)
        {
            var max1 = (int?)GetValueForPhase(phaseNumber, phaseTimesAltIndex, timingPlan, "Max_1", "Max_1");
            var max2 = (int?)GetValueForPhase(phaseNumber, phaseTimesAltIndex, timingPlan, "Max_2", "Max_2");

            if (phaseOptionsAltIndex != null)
            {
                // ElementAt counts tables by enumeration position in the dictionary, not by key.
                // An index past the last table throws ArgumentOutOfRangeException.
                var phaseOptionsAlt = timingPlan.Phase_Options_Alt.ElementAt((int)phaseOptionsAltIndex);
                foreach (var po in phaseOptionsAlt.Value)
                {
                    if (po.Assigned_P == phaseNumber)
                    {
                        if (po.Max_2 == Toggle.ON)
                            return max2;

                        return max1;
                    }
                }
            }

            // First runs before the pattern check, so it throws on an empty dictionary even for
            // pattern 0. Pattern 0 then skips the loop and falls through to Max_1.
            var patternTable = timingPlan.Pattern_Tran_CoorPhs.First();
            if (patternNumber != 0)
            { 
                foreach (var pt in patternTable.Value)
                {
                    if (pt.PATTERN == patternNumber && pt.Max_2 != null && pt.Max_2 == Toggle.ON)
                        return max2;
                }
            }

            return max1;
        }

        /// <summary>
        /// Fills Overlap_Programming_Inc with one row per input overlap, holding up to 32 phase
        /// numbers per row, and no rows when the plan has no overlap table. Overlaps switched off
        /// for this pattern by Patternplus OlpOff_n stay as all-null rows, so their position in the
        /// array is kept.
        /// </summary>
        private void ReadOverlaps(TimingPlan timingPlan, int patternNumber)
        {
            // Starting with zero rows makes GetOverlapProgramming return an empty array when the
            // plan has no overlap table.
            this.Overlap_Programming_Inc = new int?[0, 32];
            if (timingPlan.Overlap_Programming != null)
            {
                var patternplusOverlaps = new List<int>();

                // OlpOff flags are read only when a pattern is selected. With no pattern, or with
                // no Patternplus table, every overlap stays in.
                if (HasPattern() && timingPlan.Patternplus != null)
                {
                    var patternplusTable = timingPlan.Patternplus.First();
                    foreach (var pp in patternplusTable.Value)
                    {
                        // Each OlpOff_n set to YES adds index n - 1, the 0-based overlap position
                        // used below. For example, OlpOff_3 YES adds 2, which blanks the third
                        // overlap row. Several matching rows may add the same index; the Contains
                        // test below treats that the same as adding it once.
                        if (pp != null && pp.PATTERN == patternNumber)
                        {
                            if (pp.OlpOff_1 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(0);

                            if (pp.OlpOff_2 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(1);

                            if (pp.OlpOff_3 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(2);

                            if (pp.OlpOff_4 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(3);

                            if (pp.OlpOff_5 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(4);

                            if (pp.OlpOff_6 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(5);

                            if (pp.OlpOff_7 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(6);

                            if (pp.OlpOff_8 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(7);

                            if (pp.OlpOff_9 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(8);

                            if (pp.OlpOff_10 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(9);

                            if (pp.OlpOff_11 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(10);

                            if (pp.OlpOff_12 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(11);

                            if (pp.OlpOff_13 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(12);

                            if (pp.OlpOff_14 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(13);

                            if (pp.OlpOff_15 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(14);

                            if (pp.OlpOff_16 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(15);

                            if (pp.OlpOff_17 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(16);

                            if (pp.OlpOff_18 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(17);

                            if (pp.OlpOff_19 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(18);

                            if (pp.OlpOff_20 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(19);

                            if (pp.OlpOff_21 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(20);

                            if (pp.OlpOff_22 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(21);

                            if (pp.OlpOff_23 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(22);

                            if (pp.OlpOff_24 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(23);

                            if (pp.OlpOff_25 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(24);

                            if (pp.OlpOff_26 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(25);

                            if (pp.OlpOff_27 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(26);

                            if (pp.OlpOff_28 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(27);

                            if (pp.OlpOff_29 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(28);

                            if (pp.OlpOff_30 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(29);

                            if (pp.OlpOff_31 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(30);

                            if (pp.OlpOff_32 == LOOKUP_16.YES)
                                patternplusOverlaps.Add(31);
                        }
                    }
                }

                // Only the first overlap table is read. GetOverlapPhases reads
                // Phase_Times_And_Options_Enable_P, so ReadEnableP must already have run.
                var overlapsToSearch = timingPlan.Overlap_Programming.First();
                var overlapPhases = GetOverlapPhases(overlapsToSearch.Value);

                // The row count follows the input overlap count, so row i always belongs to the
                // i-th input overlap.
                this.Overlap_Programming_Inc = new int?[overlapPhases.Count, 32];

                // i is the overlap's position in the input, which OlpOff_n also uses. An overlap
                // with fewer than two enabled phases comes back empty and stays an all-null row.
                for (int i = 0; i < overlapPhases.Count; ++i)
                {
                    if (!patternplusOverlaps.Contains(i))
                    {
                        // overlapPhases[i] has at most 32 entries, one per Inc_n, so j stays
                        // within the 32 columns.
                        for (int j = 0; j < overlapPhases[i].Count; ++j)
                        {
                            this.Overlap_Programming_Inc[i, j] = overlapPhases[i][j];
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Stores the pattern number, mapping 254 to 0 so that it and an input of 0 share the same
        /// no-pattern state. It then copies cycle, offset, split and sequence from the first
        /// matching row of the first Patterns table. If no row matches, those four fields keep
        /// their previous values, which on a new instance are null. ValidateATMSJSON also calls
        /// this on a separate instance.
        /// </summary>
        private void ReadPattern(int patternNumber, TimingPlan timingPlan)
        {
            if (patternNumber == 254)
                Patterns_Number = 0;
            else
                Patterns_Number = patternNumber;

            if (Patterns_Number == 0)
            {
                this.Patterns_Cycle = null;
                this.Patterns_Offset = null;
                this.Patterns_Split = null;
                this.Patterns_Seqnc = null;
                return;
            }

            // The lookup uses the caller's patternNumber. It equals Patterns_Number here, because
            // the 254 case has already returned.
            var firstPatternsItem = timingPlan.Patterns.First();
            var patterns = firstPatternsItem.Value;

            foreach (var patternItem in patterns)
            {
                if (patternItem.PATTERN == patternNumber)
                {
                    this.Patterns_Cycle = (int?)patternItem.Cycle;
                    this.Patterns_Offset = (int?)patternItem.Offset;
                    this.Patterns_Split = (int?)patternItem.Split;
                    this.Patterns_Seqnc = (int?)patternItem.Seqnc;

                    break;
                }
            }
        }

        /// <summary>
        /// Runs only with a nonzero split. Patterns_Split 2 selects the second Splits_Expanded
        /// table by enumeration position, not by key. ElementAt throws when the plan has fewer
        /// tables than the split number.
        /// </summary>
        private void ReadSplitsExpanded(TimingPlan timingPlan)
        {
            if (HasSplit())
            {
                var splitTableIndex = (int)this.Patterns_Split - 1;
                var splitsExpandedItem = timingPlan.Splits_Expanded.ElementAt(splitTableIndex);
                var splitsExpanded = splitsExpandedItem.Value;

                this.Splits_Expanded_Coord_Phase = new int?[1, 32];
                this.Splits_Expanded_Mode = new int?[1, 32];
                this.Splits_Expanded_Time = new int?[1, 32];

                foreach (var se in splitsExpanded)
                {
                    // SPLIT_EXPANDED is the 1-based phase slot, so entry 6 lands in column 5, and
                    // values outside 1..32 throw IndexOutOfRangeException. Slots with no entry
                    // stay null.
                    var indexIntoArray = (int)(se.SPLIT_EXPANDED - 1);

                    this.Splits_Expanded_Coord_Phase[0, indexIntoArray] = se.Coord_Phase != null ? (int)se.Coord_Phase : (int?)null;
                    this.Splits_Expanded_Mode[0, indexIntoArray] = se.Mode != null ? (int)se.Mode : (int?)null;
                    this.Splits_Expanded_Time[0, indexIntoArray] = (int?)se.Time;
                }
            }
        }

        /// <summary>
        /// Copies Enable_P from the main phase table, then lets the split row override it: split
        /// mode 7 forces a phase to 0 and mode 10 forces it to 1, while any other mode keeps the
        /// table value. Splits_Expanded_Mode is read by phase index whenever HasSplit is true, so
        /// ReadSplitsExpanded must have run first.
        /// </summary>
        private void ReadEnableP(int patternNumber, Phase_Times_and_Options[] phaseTimes)
        {
            for (int i = 0; i < phaseTimes.Length; ++i)
            {
                this.Phase_Times_And_Options_Enable_P[i] = phaseTimes[i].Enable_P != null ? (int)phaseTimes[i].Enable_P : (int?)null;

                // This value gets overridden by the Coordination table if the data requires it
                if (HasSplit())
                {
                    if (Splits_Expanded_Mode[0, i] == 7)
                    {
                        this.Phase_Times_And_Options_Enable_P[i] = 0;
                    }
                    else if (Splits_Expanded_Mode[0, i] == 10)
                    {
                        this.Phase_Times_And_Options_Enable_P[i] = 1;
                    }
                }
            }
        }

        /// <summary>
        /// With a pattern that has a cycle and a split, split modes 3, 4 and 5 set the phase's
        /// minimum, maximum or pedestrian recall to 1, on top of the values
        /// ReadPhaseTimesAndOptions copied. No mode clears a recall, so a recall already on in the
        /// phase table stays on. This must follow ReadPhaseTimesAndOptions, which would otherwise
        /// overwrite these values.
        /// </summary>
        private void ReadRecallMode(int patternNumber, Phase_Times_and_Options[] phaseTimes)
        {
            if (HasPattern() && HasCycle() && HasSplit())
            {
                for (int i = 0; i < phaseTimes.Length; ++i)
                {
                    if (Splits_Expanded_Mode[0, i] != 2)
                    {
                        if (Splits_Expanded_Mode[0, i] == 3)
                            this.Phase_Times_And_Options_Min_Recall[i] = 1;

                        if (Splits_Expanded_Mode[0, i] == 4)
                            this.Phase_Times_And_Options_Max_Recall[i] = 1;

                        if (Splits_Expanded_Mode[0, i] == 5)
                            this.Phase_Times_And_Options_Ped_Recall[i] = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the ring sequence number from the pattern's Seqnc, else from Free_Ring_Sequence in
        /// the first Unit_Parms row. It throws when neither exists or when the number is 0 or
        /// negative. The number is 1-based by enumeration position, so sequence 3 selects the third
        /// Ring_Sequences table. RingAndBarrierConversion builds SynchroRingAndBarrier from that
        /// ring table and the first phase table, and its exceptions reach the caller of
        /// ImportATMSJSON.
        /// </summary>
        private void ReadRingAndBarrier(TimingPlan timingPlan)
        {
            var ringSequenceNumber = 1;
            if (this.Patterns_Seqnc != null)
            {
                ringSequenceNumber = (int)this.Patterns_Seqnc;
            }
            else if (timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence != null)
            {
                ringSequenceNumber = (int)timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence;
            }
            else
                throw new Exception("Ring sequence could not be determined.");


            if (ringSequenceNumber > 0)
            {
                var ringSequenceRow = timingPlan.Ring_Sequences.ElementAt(ringSequenceNumber - 1);
                var ringTable = ringSequenceRow.Value;
                var firstPhaseTimesTable = timingPlan.Phase_Times_and_Options.First().Value;

                var ringAndBarrierConversion = new RingAndBarrierConversion(ringTable, firstPhaseTimesTable);
                this.SynchroRingAndBarrier = ringAndBarrierConversion.GetSynchroRingAndBarrier();
            }
            else
                throw new Exception("Ring sequence could not be determined from the JSON input.");

        }
        /// <summary>
        /// This method and ReadOffRef both read the first row of the first table and null the field
        /// first, so a missing value clears any earlier one. An empty table or row throws from
        /// First.
        /// </summary>
        private void ReadForceOffMode(TimingPlan timingPlan)
        {
            Coordination_Modes_Plus_ForceOffMode = null;
            if (timingPlan.Coordination_Modes_Plus.First().Value.First().ForceOffMode != null)
                Coordination_Modes_Plus_ForceOffMode = (int)timingPlan.Coordination_Modes_Plus.First().Value.First().ForceOffMode;
        }
        private void ReadOffRef(TimingPlan timingPlan)
        {
            Pattern_Tran_CoorPhs_Off_Ref = null;
            if (timingPlan.Pattern_Tran_CoorPhs.First().Value.First().Off_Ref != null)
                Pattern_Tran_CoorPhs_Off_Ref = (int)timingPlan.Pattern_Tran_CoorPhs.First().Value.First().Off_Ref;
        }

        /// <summary>
        /// Runs the import steps in the order each depends on. The pattern comes first because
        /// every later step reads its fields, then phase arrays before splits, splits before enable
        /// overrides, enable values before overlaps, and copied recalls before recall overrides.
        /// Returns an empty string on success and a message when the JSON deserializes to null.
        /// Exceptions from the steps are not caught here.
        /// </summary>
        public string ImportATMSJSON(string timingData, DateTime inputDateTime)
        {
            var timingPlan = JsonConvert.DeserializeObject<TimingPlan>(timingData);
            if (timingPlan != null)
            {
                // GetPatternNumber returns 0 when no pattern can be found, and the steps below
                // then treat the plan as having no pattern.
                var patternNumber = GetPatternNumber(timingPlan, inputDateTime);

                ReadPattern(patternNumber, timingPlan);
                ReadForceOffMode(timingPlan);
                ReadOffRef(timingPlan);

                var phaseTimes = InitializePhaseTimesAndOptions(timingPlan);
                ReadPhaseTimesAndOptions(phaseTimes, timingPlan, patternNumber);

                ReadSplitsExpanded(timingPlan);
                ReadEnableP(patternNumber, phaseTimes);
                ReadOverlaps(timingPlan, patternNumber);
                ReadRecallMode(patternNumber, phaseTimes);
                ReadRingAndBarrier(timingPlan);
            }
            else
                return "Timing plan input is not valid";

            return "";
        }

        /// <summary>
        /// Reports problems that would make an import fail, with messages joined by commas, so an
        /// empty string means none were found. Pattern 255 is rejected outright. Otherwise the ring
        /// sequence is chosen as in ReadRingAndBarrier, and a RingAndBarrierConversion is built
        /// only to see whether it throws. ElementAt and First failures are not caught and propagate
        /// to the caller.
        /// </summary>
        public string ValidateATMSJSON(string timingData, DateTime inputDateTime)
        {
            List<string> errors = new List<string>();
            var timingPlan = JsonConvert.DeserializeObject<TimingPlan>(timingData);
            if (timingPlan != null)
            {
                var patternNumber = GetPatternNumber(timingPlan, inputDateTime);
                // 0xff is 255, the pattern number this check reports as flash.
                if (patternNumber == 0xff)
                {
                    errors.Add("Selected pattern can not be 255 (Flash)");
                }
                else
                {
                    var ringSequenceNumber = 1;
                    // ReadPattern runs on a separate instance, so the selected pattern's sequence
                    // is used and this instance's imported fields stay as they are.
                    var selectedPattern = new SynchroIntermediate();
                    selectedPattern.ReadPattern(patternNumber, timingPlan);
                    if (selectedPattern.Patterns_Seqnc != null)
                    {
                        ringSequenceNumber = (int)selectedPattern.Patterns_Seqnc;
                    }
                    else if (timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence != null)
                    {
                        ringSequenceNumber = (int)timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence;
                    }

                    else
                    {
                        // The error is added but ringSequenceNumber stays 1. The conversion below
                        // is therefore still tried with the first ring table and may add a second
                        // message.
                        errors.Add("Ring sequence could not be determined.");
                    }

                    if (ringSequenceNumber > 0)
                    {
                        var ringSequenceRow = timingPlan.Ring_Sequences.ElementAt(ringSequenceNumber - 1);
                        var ringTable = ringSequenceRow.Value;
                        var firstPhaseTimesTable = timingPlan.Phase_Times_and_Options.First().Value;

                        try
                        {
                            // The object is discarded; only whether the constructor throws
                            // matters.
                            new RingAndBarrierConversion(ringTable, firstPhaseTimesTable);
                        }
                        catch (Exception ex)
                        {
                            errors.Add("Ring and barrier conversion failed. " + ex.Message);
                        }
                    }
                    else
                        errors.Add("Ring sequence could not be determined.");
                }

            }
            else
            {
                errors.Add("Timing plan input is not valid");
            }

            return String.Join(",", errors);
        }

        private List<int> GetEnabledPhases(TimingPlan timingPlan, int patternNumber)
        {
            var firstPhaseTimes = timingPlan.Phase_Times_and_Options.First();
            var phaseTimes = firstPhaseTimes.Value;
            var enabledPhasesList = new List<int>();

            foreach (var phaseTime in phaseTimes)
                if (phaseTime.Enable_P == Toggle.ON)
                    enabledPhasesList.Add(phaseTime.PHASE);

            int? splitNumber = null;

            switch (patternNumber)
            {
                case 0:
                    break;
                case 0xfe: // Free
                    break;
                default:

                    var firstPatterns = timingPlan.Patterns.First();

                    foreach (var pattern in firstPatterns.Value)
                        if (pattern.PATTERN == patternNumber)
                        {
                            splitNumber = pattern.Split;
                            break;
                        }
                    break;
            }

            if (splitNumber != null)
            {
                var splitTableIndex = (int)this.Patterns_Split - 1;
                var splitsExpandedRow = timingPlan.Splits_Expanded.ElementAt(splitTableIndex);
                var splitsExpanded = splitsExpandedRow.Value;

                foreach (var se in splitsExpanded)
                {
                    var indexIntoArray = (int)(se.SPLIT_EXPANDED - 1);
                    if (se.Mode != null)
                    {
                        if (se.Mode == LOOKUP_136.FORCE_OFF)
                        {
                            if (enabledPhasesList.Contains(indexIntoArray))
                                enabledPhasesList.Remove(indexIntoArray);
                        }
                        else if (se.Mode == LOOKUP_136.FORCE_OFF_SKIP)
                        {
                            if (!enabledPhasesList.Contains(indexIntoArray))
                                enabledPhasesList.Add(indexIntoArray);
                        }
                    }
                }

            }
            return enabledPhasesList;
        }

        /// <summary>
        /// Without an advanced schedule, the PATTERN of the first row of the first Patterns table
        /// is used. With a schedule, AdvancedSchedule picks a 1-based day-plan table for the date
        /// and time, GetActionFromDayPlans picks an action in that table, and GetPatternFromAction
        /// maps the action to a pattern. Any step yielding 0 ends in 0. Example: the schedule gives
        /// 2, the second Day_Plan table gives action 5, and action 5's row names pattern 3, so 3 is
        /// returned.
        /// </summary>
        private int GetPatternNumber(TimingPlan timingPlan, DateTime inputDateTime)
        {
            if (timingPlan.Adv_Schedule == null)
            {
                // A pattern number of 0 in that row falls through to return 0.
                var patternNumber = timingPlan.Patterns.First().Value.First().PATTERN;
                if (patternNumber != 0)
                    return patternNumber;
            }
            else
            {
                var advancedScheduleRow = timingPlan.Adv_Schedule.First().Value;
                var advancedSchedule = new AdvancedSchedule();
                var actionInt = advancedSchedule.GetActionFromSchedule(inputDateTime, advancedScheduleRow);

                if (actionInt != 0)
                {
                    // actionInt is 1-based into the Day_Plan tables, counted by enumeration
                    // position.
                    var dayPlansRow = timingPlan.Day_Plan.ElementAt(actionInt - 1);
                    var dayPlansArray = dayPlansRow.Value;
                    var actionFromDayPlans = this.GetActionFromDayPlans(inputDateTime, dayPlansArray);

                    if (actionFromDayPlans != 0)
                    {
                        var actionsData = timingPlan.Actions.First();
                        var actionsArray = actionsData.Value;

                        var patternFromActions = this.GetPatternFromAction(actionFromDayPlans, actionsArray);
                        if (patternFromActions != 0)
                            return patternFromActions;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Sorts the entries with SortedDayPlan's ordering and walks them, comparing times as hour
        /// * 100 + minute. Example: entries 06:00 action 2 and 15:30 action 3, with input 14:10,
        /// compare 1410 against 600 and then against 1530, and return 2. An input earlier than
        /// every entry returns 0. If no entry is later than the input, the result is the action of
        /// the final entry, which is 0 when that entry has none.
        /// </summary>
        private int GetActionFromDayPlans(DateTime inputDateTime, Day_Plan[] dayPlans)
        {
            int currentAction = 0;
            int action = 0;
            int lastAction = 0;
            int time = 0;
            int hour, minute, inputTime;

            var sortedDayPlans = new List<SortedDayPlan>();
            foreach (var d in dayPlans)
                sortedDayPlans.Add(new SortedDayPlan(d));
            sortedDayPlans.Sort();
            
            var dayPlansList = new List<Day_Plan>();
            foreach (var d in sortedDayPlans)
                dayPlansList.Add(d.dayplan);
            dayPlans = dayPlansList.ToArray();

            foreach (var dayPlan in dayPlans)
            {
                // A missing action, hour or minute counts as 0. Entries with action 0 skip the
                // time test but still overwrite currentAction.
                action = dayPlan.Action != null ? (int)dayPlan.Action : 0;
                currentAction = action;
                hour = dayPlan.Hour != null ? (int)dayPlan.Hour : 0;
                minute = dayPlan.Minute != null ? (int)dayPlan.Minute : 0;

                if (action != 0)
                {
                    inputTime = (inputDateTime.Hour * 100) + inputDateTime.Minute;

                    time = (hour * 100) + minute;
                    if (inputTime < time)
                    {
                        currentAction = lastAction;
                        break;
                    }

                    lastAction = action;
                }
            }
            return currentAction;
        }

        /// <summary>
        /// The first row whose ACTION matches decides. A null Pattern in that row, or no matching
        /// row, gives 0, which GetPatternNumber treats as no pattern.
        /// </summary>
        private int GetPatternFromAction(int actionNumber, Actions[] actions)
        {
            foreach (var currentAction in actions)
            {
                if (currentAction.ACTION == actionNumber)
                {
                    if (currentAction.Pattern != null)
                        return (int)currentAction.Pattern;
                    else
                        return 0;
                }

            }
            return 0;
        }

        /// <summary>
        /// Reads a property by name from main-table row phaseNumber - 1, by position. When an alt
        /// table is selected, it also reads the Phase_Times_Alt entry whose Assign_Ph equals
        /// phaseNumber. The last matching alt entry wins, and a null alt value falls back to the
        /// main value. GetProperty returns null for an unknown name, which makes the next call
        /// throw NullReferenceException, so names must match the contract properties exactly.
        /// </summary>
        private object GetValueForPhase(int phaseNumber, int? phaseTimesAltIndex, TimingPlan timingPlan, string variableNameMainTable, string variableNameAltTable)
        {
            var phaseTimesTable = timingPlan.Phase_Times_and_Options.First();
            var mainTableProperty = phaseTimesTable.Value[phaseNumber - 1].GetType().GetProperty(variableNameMainTable);
            var defaultValue = mainTableProperty.GetValue(phaseTimesTable.Value[phaseNumber - 1]);

            if (phaseTimesAltIndex != null)
            {
                var phaseTimesAlt = timingPlan.Phase_Times_Alt.ElementAt((int)phaseTimesAltIndex);
                object value = null;
                foreach (var pta in phaseTimesAlt.Value)
                {
                    if (pta.Assign_Ph == phaseNumber)
                    {
                        value = pta.GetType().GetProperty(variableNameAltTable).GetValue(pta);

                    }
                }
                if (value != null)
                    return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Starts from the main table's Dual_Entry at phaseIndex and replaces it with the value
        /// from the last Phase_Options_Alt entry for phase phaseIndex + 1. Unlike GetValueForPhase,
        /// a null alt value is kept and replaces the main value.
        /// </summary>
        private int? GetDualEntryForPhase(int phaseIndex, int? phaseOptionsAltIndex, TimingPlan timingPlan)
        {
            var phaseTimesAndOptions = timingPlan.Phase_Times_and_Options.First();
            var dualEntry = phaseTimesAndOptions.Value.ElementAt(phaseIndex).Dual_Entry;

            if (phaseOptionsAltIndex != null)
            {
                var phaseOptionsAlt = timingPlan.Phase_Options_Alt.ElementAt((int)phaseOptionsAltIndex);
                foreach (var po in phaseOptionsAlt.Value)
                {
                    if (po.Assigned_P == phaseIndex + 1)
                    {
                        dualEntry = po.Dual_Entry;
                    }
                }
            }

            return dualEntry != null ? (int)dualEntry : (int?)null;
        }
        /// <summary>
        /// PTime is a 1-based table number. The first Pattern_Tran_CoorPhs row for the pattern with
        /// a PTime above 0 gives the 0-based index, so PTime 2 gives 1. Null means only the main
        /// table is used.
        /// </summary>
        private int? GetPhaseTimesAltIndex(int patternNumber, TimingPlan timingPlan)
        {
            var patternTranTable = timingPlan.Pattern_Tran_CoorPhs.First();
            foreach (var patternTran in patternTranTable.Value)
            {
                if (patternTran != null && patternTran.PATTERN == patternNumber && patternTran.PTime != null && patternTran.PTime > 0)
                {
                    return patternTran.PTime - 1;
                }
            }
            return null;
        }

        /// <summary>
        /// Same rule as GetPhaseTimesAltIndex, with POpt choosing the Phase_Options_Alt table.
        /// </summary>
        private int? GetPhaseOptionsAltIndex(int patternNumber, TimingPlan timingPlan)
        {
            var patternTranTable = timingPlan.Pattern_Tran_CoorPhs.First();
            foreach (var patternTran in patternTranTable.Value)
            {
                if (patternTran != null && patternTran.PATTERN == patternNumber && patternTran.POpt != null && patternTran.POpt > 0)
                {
                    return patternTran.POpt - 1;
                }
            }
            return null;
        }
        /// <summary>
        /// Each Inc_n holds a 1-based phase number and is kept only when that phase's Enable_P is
        /// 1. An overlap with fewer than two such phases left gives an empty list, so every overlap
        /// keeps its position. Phase numbers above the length of the Enable_P array throw an
        /// IndexOutOfRangeException.
        /// </summary>
        private List<List<int>> GetOverlapPhases(Overlap_Programming[] overlaps)
        {
            var overlapArray = new List<List<int>>();

            foreach (var overlap in overlaps)
            {
                var individualOverlapList = new List<int>();
                // The null and zero tests short-circuit first, so the ?? 0 fallback never produces
                // an index of -1.
                if (overlap.Inc_1 != null && overlap.Inc_1 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_1 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_1);
                if (overlap.Inc_2 != null && overlap.Inc_2 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_2 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_2);
                if (overlap.Inc_3 != null && overlap.Inc_3 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_3 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_3);
                if (overlap.Inc_4 != null && overlap.Inc_4 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_4 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_4);
                if (overlap.Inc_5 != null && overlap.Inc_5 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_5 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_5);
                if (overlap.Inc_6 != null && overlap.Inc_6 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_6 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_6);
                if (overlap.Inc_7 != null && overlap.Inc_7 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_7 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_7);
                if (overlap.Inc_8 != null && overlap.Inc_8 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_8 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_8);
                if (overlap.Inc_9 != null && overlap.Inc_9 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_9 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_9);
                if (overlap.Inc_10 != null && overlap.Inc_10 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_10 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_10);
                if (overlap.Inc_11 != null && overlap.Inc_11 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_11 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_11);
                if (overlap.Inc_12 != null && overlap.Inc_12 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_12 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_12);
                if (overlap.Inc_13 != null && overlap.Inc_13 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_13 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_13);
                if (overlap.Inc_14 != null && overlap.Inc_14 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_14 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_14);
                if (overlap.Inc_15 != null && overlap.Inc_15 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_15 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_15);
                if (overlap.Inc_16 != null && overlap.Inc_16 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_16 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_16);
                if (overlap.Inc_17 != null && overlap.Inc_17 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_17 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_17);
                if (overlap.Inc_18 != null && overlap.Inc_18 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_18 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_18);
                if (overlap.Inc_19 != null && overlap.Inc_19 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_19 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_19);
                if (overlap.Inc_20 != null && overlap.Inc_20 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_20 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_20);
                if (overlap.Inc_21 != null && overlap.Inc_21 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_21 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_21);
                if (overlap.Inc_22 != null && overlap.Inc_22 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_22 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_22);
                if (overlap.Inc_23 != null && overlap.Inc_23 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_23 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_23);
                if (overlap.Inc_24 != null && overlap.Inc_24 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_24 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_24);
                if (overlap.Inc_25 != null && overlap.Inc_25 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_25 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_25);
                if (overlap.Inc_26 != null && overlap.Inc_26 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_26 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_26);
                if (overlap.Inc_27 != null && overlap.Inc_27 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_27 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_27);
                if (overlap.Inc_28 != null && overlap.Inc_28 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_28 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_28);
                if (overlap.Inc_29 != null && overlap.Inc_29 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_29 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_29);
                if (overlap.Inc_30 != null && overlap.Inc_30 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_30 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_30);
                if (overlap.Inc_31 != null && overlap.Inc_31 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_31 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_31);
                if (overlap.Inc_32 != null && overlap.Inc_32 != 0 && Phase_Times_And_Options_Enable_P[(overlap.Inc_32 ?? 0) - 1] == 1)
                    individualOverlapList.Add((int)overlap.Inc_32);

                // Example: Inc_1 = 2 and Inc_2 = 6, with both phases enabled, keep [2, 6]. If
                // phase 6 is disabled, only [2] is left, and that list is replaced by an empty
                // one.
                overlapArray.Add(individualOverlapList.Count > 1 ? individualOverlapList : new List<int>());
            }

            return overlapArray;
        }

        public string ExportValidate()
        {
            return "";
        }

        /// <summary>
        /// Turns SynchroRingAndBarrier and the imported Enable_P values into ring sequences, a ring
        /// per phase and concurrency per phase. It must follow ImportATMSJSON, which sets both
        /// inputs, and precede ToDataContract, which reads all three outputs. It always returns an
        /// empty string.
        /// </summary>
        public string ConvertRingAndBarrier()
        {
            var ringAndBarrierConversion = new RingAndBarrierConversion(this.SynchroRingAndBarrier, this.Phase_Times_And_Options_Enable_P);
            this.RingSequences = ringAndBarrierConversion.GetRingSequence();
            this.Phase_Times_and_Options_Ring = ringAndBarrierConversion.GetPhase_Times_and_Options_Ring();
            this.Phase_Times_and_Options_Concur = ringAndBarrierConversion.GetPhase_Times_and_Options_Concur();
            return "";
        }

        /// <summary>
        /// Serializes this instance's public fields through Json.NET, which gives the imported
        /// state as flat arrays.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
   

        /// <summary>
        /// Builds the outgoing timing plan from the imported fields. A coordinated plan also gets a
        /// Pattern_Tran_CoorPhs row, the split entries with a positive time, and a force-off row
        /// when one was imported. Every plan gets one Patterns row, the phase table, the ring
        /// sequences as TABLE1 and, when any overlap still has phases, the overlap table.
        /// </summary>
        public DataContractAccess ToDataContract()
        {
            DataContractAccess dataContractAccess = new DataContractAccess("");

            // Only a pattern with both a cycle and a split is coordinated. Free mode and no pattern
            // leave the cycle null and skip this branch.
            if (IsCoordinated())
            {
                // A null or 0 ForceOffMode writes no Coordination_Modes_Plus table.
                if (this.Coordination_Modes_Plus_ForceOffMode != 0 && this.Coordination_Modes_Plus_ForceOffMode != null)
                {
                    // Written as a single row with PARM 1 under the key TABLE1.
                    Coordination_Modes_Plus[] pc = new Coordination_Modes_Plus[1];
                    Coordination_Modes_Plus p1 = new Coordination_Modes_Plus()
                    {
                        PARM = 1,
                        ForceOffMode = (LOOKUP_135)this.Coordination_Modes_Plus_ForceOffMode,
                    };
                    pc[0] = p1;

                    dataContractAccess.FTimingPlan.Coordination_Modes_Plus = new Dictionary<string, Coordination_Modes_Plus[]>();
                    if (pc.Length > 0)
                        dataContractAccess.FTimingPlan.Coordination_Modes_Plus.Add("TABLE1", pc);
                }

                // Off_Ref is cast straight to LOOKUP_140 and stays null when none was imported.
                Pattern_Tran_CoorPhs[] ptcpData = new Pattern_Tran_CoorPhs[1];
                Pattern_Tran_CoorPhs ptcp = new Pattern_Tran_CoorPhs()
                {
                    PATTERN = this.Patterns_Number,
                    Off_Ref = (LOOKUP_140?)this.Pattern_Tran_CoorPhs_Off_Ref,
                };
                ptcpData[0] = ptcp;

                dataContractAccess.FTimingPlan.Pattern_Tran_CoorPhs = new Dictionary<string, Pattern_Tran_CoorPhs[]>();
                if (ptcpData.Length > 0)
                    dataContractAccess.FTimingPlan.Pattern_Tran_CoorPhs.Add("TABLE1", ptcpData);

                // One candidate is built per phase slot 1..32. Slots with a null or non-positive
                // time stay null and are filtered out, so the table lists only timed phases.
                // Example: times only in slots 2 and 6 give two entries, SPLIT_EXPANDED 2 and 6,
                // under TABLE plus the split number, such as TABLE4 for split 4.
                var splitsExp = new Splits_Expanded[32];
                for (int i = 1; i <= 32; ++i)
                {
                    var splitExpanded = GetSplitExpandedForPhase(i);

                    if (splitExpanded.Time > 0)
                        splitsExp[i - 1] = splitExpanded;
                }

                splitsExp = splitsExp.Where(s => s != null).ToArray();
                if (splitsExp.Length > 0)
                {
                    dataContractAccess.FTimingPlan.Splits_Expanded = new Dictionary<string, Splits_Expanded[]>();
                    dataContractAccess.FTimingPlan.Splits_Expanded.Add($"TABLE{this.Patterns_Split}", splitsExp);
                }
            }

            // Cycle and offset are copied on both paths. On the uncoordinated path they may be
            // null, for instance when no pattern was selected.
            Patterns[] patternData = new Patterns[1];
            Patterns p = new Patterns();
            // Split and sequence are emitted only on the coordinated path.
            if (IsCoordinated())
            {
                p.PATTERN = this.Patterns_Number;
                p.Cycle = this.Patterns_Cycle;
                p.Offset = this.Patterns_Offset;
                p.Split = this.Patterns_Split;
                p.Seqnc = this.Patterns_Seqnc;
            }
            else
            {
                p.PATTERN = this.Patterns_Number;
                p.Cycle = this.Patterns_Cycle;
                p.Offset = this.Patterns_Offset;
            }
           
            patternData[0] = p;

            dataContractAccess.FTimingPlan.Patterns = new Dictionary<string, Patterns[]>();
            dataContractAccess.FTimingPlan.Patterns.Add("TABLE1", patternData);

            var phase_Times_and_Options = new List<Phase_Times_and_Options>();

            // Each phase of the imported phase table is offered. GetPhaseTimesAndOptionsForPhase
            // returns null for disabled phases above 8, which are then left out.
            for (int i = 0; i < this.Phase_Times_And_Options_Enable_P.Length; ++i)
            {
                var phaseOptions = GetPhaseTimesAndOptionsForPhase(i, IsCoordinated());

                if (phaseOptions != null)
                    phase_Times_and_Options.Add(phaseOptions);
            }

            // The phase table is always written, even when no phase row was produced.
            dataContractAccess.FTimingPlan.Phase_Times_and_Options = new Dictionary<string, Phase_Times_and_Options[]>();
            dataContractAccess.FTimingPlan.Phase_Times_and_Options.Add("TABLE1", phase_Times_and_Options.ToArray());

            dataContractAccess.FTimingPlan.Ring_Sequences = new Dictionary<string, Ring_Sequences[]>();
            // RingSequences is null unless ConvertRingAndBarrier has run; without that call,
            // TABLE1 is added with a null value.
            dataContractAccess.FTimingPlan.Ring_Sequences.Add("TABLE1", RingSequences);

            // GetOverlapProgramming is built twice, once to test for rows and once to store them.
            // Both calls give the same result, since no field changes between them.
            if (GetOverlapProgramming().Length > 0)
            {
                dataContractAccess.FTimingPlan.Overlap_Programming = new Dictionary<string, Overlap_Programming[]>();
                dataContractAccess.FTimingPlan.Overlap_Programming.Add("TABLE1", GetOverlapProgramming());
            }

            return dataContractAccess;
        }

        /// <summary>
        /// Builds a split entry from row 0 of the split arrays for a 1-based phase. ToDataContract
        /// calls this only when coordinated, which requires a nonzero split, the same condition
        /// under which ReadSplitsExpanded filled these arrays.
        /// </summary>
        private Splits_Expanded GetSplitExpandedForPhase(int phaseNumber)
        {
            Splits_Expanded splitExpanded = new Splits_Expanded();
            var splitsIndex = 0;
            splitExpanded.Coord_Phase = (LOOKUP_16?)this.Splits_Expanded_Coord_Phase[splitsIndex, phaseNumber - 1];
            if (this.Splits_Expanded_Mode != null)
                splitExpanded.Mode = (LOOKUP_136?)this.Splits_Expanded_Mode[splitsIndex, phaseNumber - 1];
            splitExpanded.Time = this.Splits_Expanded_Time[splitsIndex, phaseNumber - 1];
            splitExpanded.SPLIT_EXPANDED = phaseNumber;

            return splitExpanded;
        }

        /// <summary>
        /// Builds one outgoing phase row. Timing and recall values are copied only for enabled
        /// phases, and Max_1 only when not coordinated, because a coordinated plan carries phase
        /// time in its split table. Ring and concurrency are set for any phase with a ring above 0.
        /// The ring array is read for every phase, so ConvertRingAndBarrier must have run.
        /// </summary>
        private Phase_Times_and_Options GetPhaseTimesAndOptionsForPhase(int phaseIndex, bool coordinated)
        {
            Phase_Times_and_Options phaseTimesAndOptions = new Phase_Times_and_Options();

            phaseTimesAndOptions.Enable_P = (Toggle?)this.Phase_Times_And_Options_Enable_P[phaseIndex];
            phaseTimesAndOptions.PHASE = phaseIndex + 1;

            if (phaseTimesAndOptions.Enable_P == Toggle.ON)
            {
                if (!coordinated)
                {
                    phaseTimesAndOptions.Max_1 = this.Phase_Times_And_Options_Max_Split[phaseIndex];
                }
                phaseTimesAndOptions.Min_Recall = (Toggle?)this.Phase_Times_And_Options_Min_Recall[phaseIndex];
                phaseTimesAndOptions.Max_Recall = (Toggle?)this.Phase_Times_And_Options_Max_Recall[phaseIndex];
                phaseTimesAndOptions.Ped_Recall = (Toggle?)this.Phase_Times_And_Options_Ped_Recall[phaseIndex];
                phaseTimesAndOptions.Dual_Entry = (Toggle?)this.Phase_Times_And_Options_Dual_Entry[phaseIndex];
                phaseTimesAndOptions.Min_Grn = this.Phase_Times_And_Options_Min_Grn[phaseIndex];
                phaseTimesAndOptions.Yel_Clr = this.Phase_Times_And_Options_Yel_Clr[phaseIndex];
                phaseTimesAndOptions.Red_Clr = this.Phase_Times_And_Options_Red_Clr[phaseIndex];
                phaseTimesAndOptions.Gap_Ext = this.Phase_Times_And_Options_Gap_Ext[phaseIndex];
                phaseTimesAndOptions.Gap_Reduce_Min_Gap = this.Phase_Times_And_Options_Gap_Reduce_Min_Gap[phaseIndex];
                phaseTimesAndOptions.Gap_Reduce_Time_B4 = this.Phase_Times_And_Options_Gap_Reduce_Time_B4[phaseIndex];
                phaseTimesAndOptions.Gap_Reduce_Time_To = this.Phase_Times_And_Options_Gap_Reduce_Time_To[phaseIndex];
                phaseTimesAndOptions.Walk = this.Phase_Times_And_Options_Walk[phaseIndex];
                phaseTimesAndOptions.Ped_Clr = this.Phase_Times_And_Options_Ped_Clr[phaseIndex];
            }

            if (Phase_Times_and_Options_Ring[phaseIndex] > 0)
            {
                phaseTimesAndOptions.Ring = Phase_Times_and_Options_Ring[phaseIndex];

                // Each Concur cell of 0 is written as null rather than 0; a nonzero cell is copied
                // as it is.
                phaseTimesAndOptions.Concur_1 = (Phase_Times_and_Options_Concur[phaseIndex, 0] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 0];
                phaseTimesAndOptions.Concur_2 = (Phase_Times_and_Options_Concur[phaseIndex, 1] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 1];
                phaseTimesAndOptions.Concur_3 = (Phase_Times_and_Options_Concur[phaseIndex, 2] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 2];
                phaseTimesAndOptions.Concur_4 = (Phase_Times_and_Options_Concur[phaseIndex, 3] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 3];
                phaseTimesAndOptions.Concur_5 = (Phase_Times_and_Options_Concur[phaseIndex, 4] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 4];
                phaseTimesAndOptions.Concur_6 = (Phase_Times_and_Options_Concur[phaseIndex, 5] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 5];
                phaseTimesAndOptions.Concur_7 = (Phase_Times_and_Options_Concur[phaseIndex, 6] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 6];
                phaseTimesAndOptions.Concur_8 = (Phase_Times_and_Options_Concur[phaseIndex, 7] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 7];
                phaseTimesAndOptions.Concur_9 = (Phase_Times_and_Options_Concur[phaseIndex, 8] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 8];
                phaseTimesAndOptions.Concur_10 = (Phase_Times_and_Options_Concur[phaseIndex, 9] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 9];
                phaseTimesAndOptions.Concur_11 = (Phase_Times_and_Options_Concur[phaseIndex, 10] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 10];
                phaseTimesAndOptions.Concur_12 = (Phase_Times_and_Options_Concur[phaseIndex, 11] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 11];
                phaseTimesAndOptions.Concur_13 = (Phase_Times_and_Options_Concur[phaseIndex, 12] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 12];
                phaseTimesAndOptions.Concur_14 = (Phase_Times_and_Options_Concur[phaseIndex, 13] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 13];
                phaseTimesAndOptions.Concur_15 = (Phase_Times_and_Options_Concur[phaseIndex, 14] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 14];
                phaseTimesAndOptions.Concur_16 = (Phase_Times_and_Options_Concur[phaseIndex, 15] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 15];
                phaseTimesAndOptions.Concur_17 = (Phase_Times_and_Options_Concur[phaseIndex, 16] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 16];
                phaseTimesAndOptions.Concur_18 = (Phase_Times_and_Options_Concur[phaseIndex, 17] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 17];
                phaseTimesAndOptions.Concur_19 = (Phase_Times_and_Options_Concur[phaseIndex, 18] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 18];
                phaseTimesAndOptions.Concur_20 = (Phase_Times_and_Options_Concur[phaseIndex, 19] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 19];
                phaseTimesAndOptions.Concur_21 = (Phase_Times_and_Options_Concur[phaseIndex, 20] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 20];
                phaseTimesAndOptions.Concur_22 = (Phase_Times_and_Options_Concur[phaseIndex, 21] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 21];
                phaseTimesAndOptions.Concur_23 = (Phase_Times_and_Options_Concur[phaseIndex, 22] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 22];
                phaseTimesAndOptions.Concur_24 = (Phase_Times_and_Options_Concur[phaseIndex, 23] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 23];
                phaseTimesAndOptions.Concur_25 = (Phase_Times_and_Options_Concur[phaseIndex, 24] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 24];
                phaseTimesAndOptions.Concur_26 = (Phase_Times_and_Options_Concur[phaseIndex, 25] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 25];
                phaseTimesAndOptions.Concur_27 = (Phase_Times_and_Options_Concur[phaseIndex, 26] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 26];
                phaseTimesAndOptions.Concur_28 = (Phase_Times_and_Options_Concur[phaseIndex, 27] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 27];
                phaseTimesAndOptions.Concur_29 = (Phase_Times_and_Options_Concur[phaseIndex, 28] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 28];
                phaseTimesAndOptions.Concur_30 = (Phase_Times_and_Options_Concur[phaseIndex, 29] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 29];
                phaseTimesAndOptions.Concur_31 = (Phase_Times_and_Options_Concur[phaseIndex, 30] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 30];
                phaseTimesAndOptions.Concur_32 = (Phase_Times_and_Options_Concur[phaseIndex, 31] == 0) ? (int?)null : Phase_Times_and_Options_Concur[phaseIndex, 31];
            }

            // Example: a disabled phase 5 (index 4) is kept with only PHASE, Enable_P, ring and
            // concurrency set. A disabled phase 12 (index 11) fails both tests and gives null.
            if (phaseTimesAndOptions.Enable_P == Toggle.ON || phaseIndex < 8)
                return phaseTimesAndOptions;
            else
                return null;

        }

        /// <summary>
        /// Turns each Overlap_Programming_Inc row into an Overlap_Programming entry, copying only
        /// nonzero, non-null cells into the matching Inc_n. Rows with no such cell are dropped,
        /// including overlaps switched off by OlpOff or left with fewer than two enabled phases,
        /// while OVERLAP keeps the row's 1-based position. Example: rows 0 and 2 filled and row 1
        /// empty give entries with OVERLAP 1 and 3.
        /// </summary>
        private Overlap_Programming[] GetOverlapProgramming()
        {
            var overlapProgramming = new List<Overlap_Programming>();

            for (int currentOverlap = 0; currentOverlap < this.Overlap_Programming_Inc.GetLength(0); ++currentOverlap)
            {
                var overlap = new Overlap_Programming();

                if (this.Overlap_Programming_Inc[currentOverlap, 0] != 0 && this.Overlap_Programming_Inc[currentOverlap, 0] != null)
                    overlap.Inc_1 = this.Overlap_Programming_Inc[currentOverlap, 0];

                if (this.Overlap_Programming_Inc[currentOverlap, 1] != 0 && this.Overlap_Programming_Inc[currentOverlap, 1] != null)
                    overlap.Inc_2 = this.Overlap_Programming_Inc[currentOverlap, 1];

                if (this.Overlap_Programming_Inc[currentOverlap, 2] != 0 && this.Overlap_Programming_Inc[currentOverlap, 2] != null)
                    overlap.Inc_3 = this.Overlap_Programming_Inc[currentOverlap, 2];

                if (this.Overlap_Programming_Inc[currentOverlap, 3] != 0 && this.Overlap_Programming_Inc[currentOverlap, 3] != null)
                    overlap.Inc_4 = this.Overlap_Programming_Inc[currentOverlap, 3];

                if (this.Overlap_Programming_Inc[currentOverlap, 4] != 0 && this.Overlap_Programming_Inc[currentOverlap, 4] != null)
                    overlap.Inc_5 = this.Overlap_Programming_Inc[currentOverlap, 4];

                if (this.Overlap_Programming_Inc[currentOverlap, 5] != 0 && this.Overlap_Programming_Inc[currentOverlap, 5] != null)
                    overlap.Inc_6 = this.Overlap_Programming_Inc[currentOverlap, 5];

                if (this.Overlap_Programming_Inc[currentOverlap, 6] != 0 && this.Overlap_Programming_Inc[currentOverlap, 6] != null)
                    overlap.Inc_7 = this.Overlap_Programming_Inc[currentOverlap, 6];

                if (this.Overlap_Programming_Inc[currentOverlap, 7] != 0 && this.Overlap_Programming_Inc[currentOverlap, 7] != null)
                    overlap.Inc_8 = this.Overlap_Programming_Inc[currentOverlap, 7];

                if (this.Overlap_Programming_Inc[currentOverlap, 8] != 0 && this.Overlap_Programming_Inc[currentOverlap, 8] != null)
                    overlap.Inc_9 = this.Overlap_Programming_Inc[currentOverlap, 8];

                if (this.Overlap_Programming_Inc[currentOverlap, 9] != 0 && this.Overlap_Programming_Inc[currentOverlap, 9] != null)
                    overlap.Inc_10 = this.Overlap_Programming_Inc[currentOverlap, 9];

                if (this.Overlap_Programming_Inc[currentOverlap, 10] != 0 && this.Overlap_Programming_Inc[currentOverlap, 10] != null)
                    overlap.Inc_11 = this.Overlap_Programming_Inc[currentOverlap, 10];

                if (this.Overlap_Programming_Inc[currentOverlap, 11] != 0 && this.Overlap_Programming_Inc[currentOverlap, 11] != null)
                    overlap.Inc_12 = this.Overlap_Programming_Inc[currentOverlap, 11];

                if (this.Overlap_Programming_Inc[currentOverlap, 12] != 0 && this.Overlap_Programming_Inc[currentOverlap, 12] != null)
                    overlap.Inc_13 = this.Overlap_Programming_Inc[currentOverlap, 12];

                if (this.Overlap_Programming_Inc[currentOverlap, 13] != 0 && this.Overlap_Programming_Inc[currentOverlap, 13] != null)
                    overlap.Inc_14 = this.Overlap_Programming_Inc[currentOverlap, 13];

                if (this.Overlap_Programming_Inc[currentOverlap, 14] != 0 && this.Overlap_Programming_Inc[currentOverlap, 14] != null)
                    overlap.Inc_15 = this.Overlap_Programming_Inc[currentOverlap, 14];


                if (this.Overlap_Programming_Inc[currentOverlap, 15] != 0 && this.Overlap_Programming_Inc[currentOverlap, 15] != null)
                    overlap.Inc_16 = this.Overlap_Programming_Inc[currentOverlap, 15];

                if (this.Overlap_Programming_Inc[currentOverlap, 16] != 0 && this.Overlap_Programming_Inc[currentOverlap, 16] != null)
                    overlap.Inc_17 = this.Overlap_Programming_Inc[currentOverlap, 16];

                if (this.Overlap_Programming_Inc[currentOverlap, 17] != 0 && this.Overlap_Programming_Inc[currentOverlap, 17] != null)
                    overlap.Inc_18 = this.Overlap_Programming_Inc[currentOverlap, 17];

                if (this.Overlap_Programming_Inc[currentOverlap, 18] != 0 && this.Overlap_Programming_Inc[currentOverlap, 18] != null)
                    overlap.Inc_19 = this.Overlap_Programming_Inc[currentOverlap, 18];

                if (this.Overlap_Programming_Inc[currentOverlap, 19] != 0 && this.Overlap_Programming_Inc[currentOverlap, 19] != null)
                    overlap.Inc_20 = this.Overlap_Programming_Inc[currentOverlap, 19];

                if (this.Overlap_Programming_Inc[currentOverlap, 20] != 0 && this.Overlap_Programming_Inc[currentOverlap, 20] != null)
                    overlap.Inc_21 = this.Overlap_Programming_Inc[currentOverlap, 20];

                if (this.Overlap_Programming_Inc[currentOverlap, 21] != 0 && this.Overlap_Programming_Inc[currentOverlap, 21] != null)
                    overlap.Inc_22 = this.Overlap_Programming_Inc[currentOverlap, 21];

                if (this.Overlap_Programming_Inc[currentOverlap, 22] != 0 && this.Overlap_Programming_Inc[currentOverlap, 22] != null)
                    overlap.Inc_23 = this.Overlap_Programming_Inc[currentOverlap, 22];

                if (this.Overlap_Programming_Inc[currentOverlap, 23] != 0 && this.Overlap_Programming_Inc[currentOverlap, 23] != null)
                    overlap.Inc_24 = this.Overlap_Programming_Inc[currentOverlap, 23];

                if (this.Overlap_Programming_Inc[currentOverlap, 24] != 0 && this.Overlap_Programming_Inc[currentOverlap, 24] != null)
                    overlap.Inc_25 = this.Overlap_Programming_Inc[currentOverlap, 24];

                if (this.Overlap_Programming_Inc[currentOverlap, 25] != 0 && this.Overlap_Programming_Inc[currentOverlap, 25] != null)
                    overlap.Inc_26 = this.Overlap_Programming_Inc[currentOverlap, 25];

                if (this.Overlap_Programming_Inc[currentOverlap, 26] != 0 && this.Overlap_Programming_Inc[currentOverlap, 26] != null)
                    overlap.Inc_27 = this.Overlap_Programming_Inc[currentOverlap, 26];

                if (this.Overlap_Programming_Inc[currentOverlap, 27] != 0 && this.Overlap_Programming_Inc[currentOverlap, 27] != null)
                    overlap.Inc_28 = this.Overlap_Programming_Inc[currentOverlap, 27];

                if (this.Overlap_Programming_Inc[currentOverlap, 28] != 0 && this.Overlap_Programming_Inc[currentOverlap, 28] != null)
                    overlap.Inc_29 = this.Overlap_Programming_Inc[currentOverlap, 28];

                if (this.Overlap_Programming_Inc[currentOverlap, 29] != 0 && this.Overlap_Programming_Inc[currentOverlap, 29] != null)
                    overlap.Inc_30 = this.Overlap_Programming_Inc[currentOverlap, 29];

                if (this.Overlap_Programming_Inc[currentOverlap, 30] != 0 && this.Overlap_Programming_Inc[currentOverlap, 30] != null)
                    overlap.Inc_31 = this.Overlap_Programming_Inc[currentOverlap, 30];

                if (this.Overlap_Programming_Inc[currentOverlap, 31] != 0 && this.Overlap_Programming_Inc[currentOverlap, 31] != null)
                    overlap.Inc_32 = this.Overlap_Programming_Inc[currentOverlap, 31];

                // This scan only decides whether the row has any phase. The first hit sets Type
                // and OVERLAP, adds the entry once and stops.
                for (int i = 0; i < 32; ++i)
                {
                    if (this.Overlap_Programming_Inc[currentOverlap, i] != 0 && this.Overlap_Programming_Inc[currentOverlap, i] != null)
                    {
                        overlap.Type = LOOKUP_219.MINIMUM_RECALL;
                        overlap.OVERLAP = currentOverlap + 1;
                        overlapProgramming.Add(overlap);
                        break;
                    }
                }
            }

            return overlapProgramming.ToArray();
        }

    }
}
