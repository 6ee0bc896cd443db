/*
 * Read-only view of a whole case's settings, all members get-only: the primary relationship,
 * per-partner and per-child settings, year, display period, jurisdiction and calculation date.
 * These are followed by grouped settings for child support, spousal support, child care and
 * hardship. User-defined payment amounts and payers sit beside each method choice, and the Custom
 * values sit beside the spousal adjustment settings.
 */
using System;
using System.Collections.Generic;
using west.tax;
using west.support.timeshare;
using west.support;
using west.geopoli;

namespace west.support.state
{
    public interface ICaseSettings
    {
        PersonalRelationship PrimaryRelationship { get; }
        /// <summary>
        /// These dictionaries are keyed by Partner and Child objects directly, unlike the
        /// string-keyed dictionaries in IGdlSupportFinances.
        /// </summary>
        Dictionary<Partner, IPartnerSettings> PartnerSettings { get; }
        Dictionary<Child, IChildSettings> ChildSettings { get; }
        int Year { get; }
        TimePeriod DisplayPeriod { get; }
        west.tax.Jurisdiction Jurisdiction { get; }
        
        bool IncludeChildSupport { get; }
        ChildSupportMethod ChildSupportMethod { get; }
        decimal UserDefinedChildSupportPayment { get; }
        Partner UserDefinedChildSupportPayer { get; }
        bool UseAdjustedGlnForCsFormula { get; }
        bool DeductChildSupportFromHardship { get; }
        ChildSupportLirAdjustment ChildSupportLirAdjustment { get; }
        bool UseCalculatedLir { get; }
        decimal CustomLIR { get; }
        DateTime CalculationDate { get; }

        bool IncludeSpousalSupport{ get; }
        /// <summary>
        /// A plain string rather than an enum; IGdlSupportCalculator.SpousalSupportMethods exposes
        /// a list of such strings.
        /// </summary>
        string SpousalSupportMethod { get; }
        SSAdjustmentMethod SSAdjustmentMethod { get; }
        decimal UserDefinedSpousalSupportPayment { get; }
        Partner UserDefinedSpousalSupportPayer { get; }
        SSCsAdjustment SSCsAdjustment { get; }
        decimal SsFloatAdjIterThreshold { get; }
        decimal CustomSsHeMultiple { get; }
        decimal CustomSsLeMultiple { get; }
        decimal CustomSsMultiple { get; }
        SSCsAdjustment CustomSsCsAdjustment { get; }

        bool IncludeChildCare { get; }

        ChildCareMethod ChildCareMethod { get; }

        HardshipMethod HardshipMethod { get; }
        decimal HardshipMatchPercentage { get; }
    }
}
