using System.ComponentModel;
using west.util;

namespace west.support.state.ca
{
    /// <summary>
    /// Temporary spousal support methods. A case stores the method as its display text (the
    /// Description, or the name where there is none); the aliases are the texts that imported
    /// SupportTax cases store.
    /// </summary>
    public enum SpousalSupportMethod
    {
        [Description("Santa Clara")] SantaClara,
        Alameda,
        Kings,
        Humboldt,
        Marin,
        Yolo,
        [Description("User-specified Payment"), EnumAlias("UserSpecified")] UserPayment,
        [Description("User-specified Formula"), EnumAlias("Formula")] UserFormula
    }
}
