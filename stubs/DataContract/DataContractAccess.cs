// Small replacement for the outside timing-plan data-contract library (tw.DataContract.SynchroIntegration,
// IntegrationAPI.Model): only the members that the library's code uses.
using Newtonsoft.Json;
using tw.DataContract.SynchroIntegration;

namespace IntegrationAPI.Model
{
    public class DataContractAccess
    {
        public TimingPlan FTimingPlan { get; set; }

        /// <summary>
        /// Reads the timing-plan JSON into FTimingPlan; an empty string gives an empty TimingPlan.
        /// </summary>
        public DataContractAccess(string timingData)
        {
            FTimingPlan = JsonConvert.DeserializeObject<TimingPlan>(timingData) ?? new TimingPlan();
        }
    }
}
