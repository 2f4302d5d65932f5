/*
 * Outcome of a social login flow, and whether a conflict arose.
 */
namespace Game
{
    public class SNSLogInFlowResult
    {
        public bool LogInSuccessful { get; set; }
        public bool HadConflicts { get; set; } = false;
    }
}
