// Small replacement for the outside timing-plan data-contract library (tw.DataContract.SynchroIntegration,
// IntegrationAPI.Model): only the members that the library's code uses.
using System.Collections.Generic;

namespace tw.DataContract.SynchroIntegration
{
    // Timing-plan JSON carries these enums as numbers.
    public enum Toggle { OFF = 0, ON = 1 }
    public enum LOOKUP_16 { YES = 1 }
    public enum LOOKUP_136 { FORCE_OFF = 7, FORCE_OFF_SKIP = 10 }
    public enum LOOKUP_219 { MINIMUM_RECALL = 1 }
    public enum LOOKUP_135 { }
    public enum LOOKUP_140 { }

    // One property a table; a table's key (e.g. "TABLE1") names one table of that kind.
    public class TimingPlan
    {
        public Dictionary<string, Phase_Times_and_Options[]> Phase_Times_and_Options { get; set; }
        public Dictionary<string, Phase_Times_Alt[]> Phase_Times_Alt { get; set; }
        public Dictionary<string, Phase_Options_Alt[]> Phase_Options_Alt { get; set; }
        public Dictionary<string, Pattern_Tran_CoorPhs[]> Pattern_Tran_CoorPhs { get; set; }
        public Dictionary<string, Patternplus[]> Patternplus { get; set; }
        public Dictionary<string, Overlap_Programming[]> Overlap_Programming { get; set; }
        public Dictionary<string, Patterns[]> Patterns { get; set; }
        public Dictionary<string, Splits_Expanded[]> Splits_Expanded { get; set; }
        public Dictionary<string, Unit_Parms[]> Unit_Parms { get; set; }
        public Dictionary<string, Ring_Sequences[]> Ring_Sequences { get; set; }
        public Dictionary<string, Coordination_Modes_Plus[]> Coordination_Modes_Plus { get; set; }
        public Dictionary<string, Adv_Schedule[]> Adv_Schedule { get; set; }
        public Dictionary<string, Day_Plan[]> Day_Plan { get; set; }
        public Dictionary<string, Actions[]> Actions { get; set; }
    }

    public class Phase_Times_and_Options
    {
        public int PHASE { get; set; }
        public Toggle? Enable_P { get; set; }
        public Toggle? Min_Recall { get; set; }
        public Toggle? Max_Recall { get; set; }
        public Toggle? Ped_Recall { get; set; }
        public Toggle? Dual_Entry { get; set; }
        public int? Min_Grn { get; set; }
        public int? Max_1 { get; set; }
        public int? Max_2 { get; set; }
        public int? Walk { get; set; }
        public int? Ped_Clr { get; set; }
        public int? Gap_Reduce_Time_B4 { get; set; }
        public int? Gap_Reduce_Time_To { get; set; }
        public int? Ring { get; set; }
        public float? Yel_Clr { get; set; }
        public float? Red_Clr { get; set; }
        public float? Gap_Ext { get; set; }
        public float? Gap_Reduce_Min_Gap { get; set; }
        public int? Concur_1 { get; set; }
        public int? Concur_2 { get; set; }
        public int? Concur_3 { get; set; }
        public int? Concur_4 { get; set; }
        public int? Concur_5 { get; set; }
        public int? Concur_6 { get; set; }
        public int? Concur_7 { get; set; }
        public int? Concur_8 { get; set; }
        public int? Concur_9 { get; set; }
        public int? Concur_10 { get; set; }
        public int? Concur_11 { get; set; }
        public int? Concur_12 { get; set; }
        public int? Concur_13 { get; set; }
        public int? Concur_14 { get; set; }
        public int? Concur_15 { get; set; }
        public int? Concur_16 { get; set; }
        public int? Concur_17 { get; set; }
        public int? Concur_18 { get; set; }
        public int? Concur_19 { get; set; }
        public int? Concur_20 { get; set; }
        public int? Concur_21 { get; set; }
        public int? Concur_22 { get; set; }
        public int? Concur_23 { get; set; }
        public int? Concur_24 { get; set; }
        public int? Concur_25 { get; set; }
        public int? Concur_26 { get; set; }
        public int? Concur_27 { get; set; }
        public int? Concur_28 { get; set; }
        public int? Concur_29 { get; set; }
        public int? Concur_30 { get; set; }
        public int? Concur_31 { get; set; }
        public int? Concur_32 { get; set; }
    }

    public class Phase_Times_Alt
    {
        public int? Assign_Ph { get; set; }
        public int? Min_Grn { get; set; }
        public int? Max_1 { get; set; }
        public int? Max_2 { get; set; }
        public int? Walk { get; set; }
        public int? Ped_Clr { get; set; }
        public float? Yel_Clr { get; set; }
        public float? Red_Clr { get; set; }
        public float? Gap_Ext { get; set; }
    }

    public class Phase_Options_Alt
    {
        public int? Assigned_P { get; set; }
        public Toggle? Max_2 { get; set; }
        public Toggle? Dual_Entry { get; set; }
    }

    public class Pattern_Tran_CoorPhs
    {
        public int PATTERN { get; set; }
        public Toggle? Max_2 { get; set; }
        public int? PTime { get; set; }
        public int? POpt { get; set; }
        public LOOKUP_140? Off_Ref { get; set; }
    }

    public class Patternplus
    {
        public int PATTERN { get; set; }
        public LOOKUP_16? OlpOff_1 { get; set; }
        public LOOKUP_16? OlpOff_2 { get; set; }
        public LOOKUP_16? OlpOff_3 { get; set; }
        public LOOKUP_16? OlpOff_4 { get; set; }
        public LOOKUP_16? OlpOff_5 { get; set; }
        public LOOKUP_16? OlpOff_6 { get; set; }
        public LOOKUP_16? OlpOff_7 { get; set; }
        public LOOKUP_16? OlpOff_8 { get; set; }
        public LOOKUP_16? OlpOff_9 { get; set; }
        public LOOKUP_16? OlpOff_10 { get; set; }
        public LOOKUP_16? OlpOff_11 { get; set; }
        public LOOKUP_16? OlpOff_12 { get; set; }
        public LOOKUP_16? OlpOff_13 { get; set; }
        public LOOKUP_16? OlpOff_14 { get; set; }
        public LOOKUP_16? OlpOff_15 { get; set; }
        public LOOKUP_16? OlpOff_16 { get; set; }
        public LOOKUP_16? OlpOff_17 { get; set; }
        public LOOKUP_16? OlpOff_18 { get; set; }
        public LOOKUP_16? OlpOff_19 { get; set; }
        public LOOKUP_16? OlpOff_20 { get; set; }
        public LOOKUP_16? OlpOff_21 { get; set; }
        public LOOKUP_16? OlpOff_22 { get; set; }
        public LOOKUP_16? OlpOff_23 { get; set; }
        public LOOKUP_16? OlpOff_24 { get; set; }
        public LOOKUP_16? OlpOff_25 { get; set; }
        public LOOKUP_16? OlpOff_26 { get; set; }
        public LOOKUP_16? OlpOff_27 { get; set; }
        public LOOKUP_16? OlpOff_28 { get; set; }
        public LOOKUP_16? OlpOff_29 { get; set; }
        public LOOKUP_16? OlpOff_30 { get; set; }
        public LOOKUP_16? OlpOff_31 { get; set; }
        public LOOKUP_16? OlpOff_32 { get; set; }
    }

    public class Overlap_Programming
    {
        public int OVERLAP { get; set; }
        public LOOKUP_219? Type { get; set; }
        public int? Inc_1 { get; set; }
        public int? Inc_2 { get; set; }
        public int? Inc_3 { get; set; }
        public int? Inc_4 { get; set; }
        public int? Inc_5 { get; set; }
        public int? Inc_6 { get; set; }
        public int? Inc_7 { get; set; }
        public int? Inc_8 { get; set; }
        public int? Inc_9 { get; set; }
        public int? Inc_10 { get; set; }
        public int? Inc_11 { get; set; }
        public int? Inc_12 { get; set; }
        public int? Inc_13 { get; set; }
        public int? Inc_14 { get; set; }
        public int? Inc_15 { get; set; }
        public int? Inc_16 { get; set; }
        public int? Inc_17 { get; set; }
        public int? Inc_18 { get; set; }
        public int? Inc_19 { get; set; }
        public int? Inc_20 { get; set; }
        public int? Inc_21 { get; set; }
        public int? Inc_22 { get; set; }
        public int? Inc_23 { get; set; }
        public int? Inc_24 { get; set; }
        public int? Inc_25 { get; set; }
        public int? Inc_26 { get; set; }
        public int? Inc_27 { get; set; }
        public int? Inc_28 { get; set; }
        public int? Inc_29 { get; set; }
        public int? Inc_30 { get; set; }
        public int? Inc_31 { get; set; }
        public int? Inc_32 { get; set; }
    }

    public class Patterns
    {
        public int PATTERN { get; set; }
        public int? Cycle { get; set; }
        public int? Offset { get; set; }
        public int? Split { get; set; }
        public int? Seqnc { get; set; }
    }

    public class Splits_Expanded
    {
        public int SPLIT_EXPANDED { get; set; }
        public LOOKUP_16? Coord_Phase { get; set; }
        public LOOKUP_136? Mode { get; set; }
        public int? Time { get; set; }
    }

    public class Unit_Parms
    {
        public int? Free_Ring_Sequence { get; set; }
    }

    public class Ring_Sequences
    {
        public int RING { get; set; }
        public int? Seq_1 { get; set; }
        public int? Seq_2 { get; set; }
        public int? Seq_3 { get; set; }
        public int? Seq_4 { get; set; }
        public int? Seq_5 { get; set; }
        public int? Seq_6 { get; set; }
        public int? Seq_7 { get; set; }
        public int? Seq_8 { get; set; }
        public int? Seq_9 { get; set; }
        public int? Seq_10 { get; set; }
        public int? Seq_11 { get; set; }
        public int? Seq_12 { get; set; }
        public int? Seq_13 { get; set; }
        public int? Seq_14 { get; set; }
        public int? Seq_15 { get; set; }
        public int? Seq_16 { get; set; }
    }

    public class Coordination_Modes_Plus
    {
        public int PARM { get; set; }
        public LOOKUP_135? ForceOffMode { get; set; }
    }

    public class Adv_Schedule
    {
        public int? Plan { get; set; }
        public Toggle? MON { get; set; }
        public Toggle? TUE { get; set; }
        public Toggle? WED { get; set; }
        public Toggle? THU { get; set; }
        public Toggle? FRI { get; set; }
        public Toggle? SAT { get; set; }
        public Toggle? SUN { get; set; }
        public Toggle? JAN { get; set; }
        public Toggle? FEB { get; set; }
        public Toggle? MAR { get; set; }
        public Toggle? APR { get; set; }
        public Toggle? MAY { get; set; }
        public Toggle? JUN { get; set; }
        public Toggle? JUL { get; set; }
        public Toggle? AUG { get; set; }
        public Toggle? SEP { get; set; }
        public Toggle? OCT { get; set; }
        public Toggle? NOV { get; set; }
        public Toggle? DEC { get; set; }
        public Toggle? _01 { get; set; }
        public Toggle? _02 { get; set; }
        public Toggle? _03 { get; set; }
        public Toggle? _04 { get; set; }
        public Toggle? _05 { get; set; }
        public Toggle? _06 { get; set; }
        public Toggle? _07 { get; set; }
        public Toggle? _08 { get; set; }
        public Toggle? _09 { get; set; }
        public Toggle? _10 { get; set; }
        public Toggle? _11 { get; set; }
        public Toggle? _12 { get; set; }
        public Toggle? _13 { get; set; }
        public Toggle? _14 { get; set; }
        public Toggle? _15 { get; set; }
        public Toggle? _16 { get; set; }
        public Toggle? _17 { get; set; }
        public Toggle? _18 { get; set; }
        public Toggle? _19 { get; set; }
        public Toggle? _20 { get; set; }
        public Toggle? _21 { get; set; }
        public Toggle? _22 { get; set; }
        public Toggle? _23 { get; set; }
        public Toggle? _24 { get; set; }
        public Toggle? _25 { get; set; }
        public Toggle? _26 { get; set; }
        public Toggle? _27 { get; set; }
        public Toggle? _28 { get; set; }
        public Toggle? _29 { get; set; }
        public Toggle? _30 { get; set; }
        public Toggle? _31 { get; set; }
    }

    public class Day_Plan
    {
        public int? Hour { get; set; }
        public int? Minute { get; set; }
        public int? Action { get; set; }
    }

    public class Actions
    {
        public int ACTION { get; set; }
        public int? Pattern { get; set; }
    }
}
