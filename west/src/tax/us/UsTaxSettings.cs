/*
 * Enums for federal settings: the sales or income tax deduction choice, marital status, deduction
 * option, exemption counting and filing status, with Description and ShortDescription attributes
 * supplying display text.
 */
using System;
using System.ComponentModel;
using west.util;
using west.support;

namespace west.tax.us
{
    public enum StateSalesTaxDeductionOption
    {
        [Description("Automatic"), ShortDescription("Auto")]
        Automatic,
        [Description("Sales tax")]
        Sales,
        [Description("Income tax")]
        Income
    }

    public enum MaritalStatus
    {
        Unmarried,
        Married
    }

    public enum DeductionOption
    {
        Automatic,
        Standard,
        Itemized
    }

    /// <summary>
    /// Values are explicit and out of declaration order: default(ExemptionCountMethod) is User,
    /// which is 0, not Automatic, and casting Automatic to int gives 2.
    /// </summary>
    public enum ExemptionCountMethod
    {
        [Description("Automatic"), ShortDescription("Auto")]
        Automatic = 2,
        [ShortDescription("User"), Description("Override")]
        User = 0,
        [DmIgnore]
        AutomaticForDependents = 1,
        /// <summary>No exemptions are counted, so none can be released.</summary>
        [DmIgnore]
        None = 3
    }


    /// <summary>
    /// Underlying values follow declaration order, so Single is 0 and SurvivingSpouse is 4.
    /// </summary>
    public enum FilingStatus
    {
        Single,
        [ShortDescription("MFJ"), Description("Married Filing Jointly")]
        MarriedFilingJoint,
        [ShortDescription("MFS"), Description("Married Filing Separately")]
        MarriedFilingSeparate,
        [ShortDescription("HH/MLA"), Description("Head of Household")]
        HeadOfHousehold,
        [ShortDescription("SS"), Description("Surviving Spouse")]
        SurvivingSpouse,
    }
}
