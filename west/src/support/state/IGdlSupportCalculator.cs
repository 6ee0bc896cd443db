/*
 * Produces IGdlSupportResults, either for a given SupportCase or with no argument, and lists
 * spousal support method names.
 */
using System.Collections.Generic;

namespace west.support.state
{
    public interface IGdlSupportCalculator
    {
        IGdlSupportResults CalculateSupportResults(SupportCase suppCase);
        IGdlSupportResults CalculateSupportResults();
        
        List<string> SpousalSupportMethods { get; }
    }
}
