namespace west
{
    /// <summary>
    /// Enumeration of tax tables available,
    /// including recalculated tables.
    /// </summary>
    public enum SupportTaxTable
    {
        /// <summary>
        /// Numbered and renamed members are recalculated variants of the base tables.
        /// </summary>
        Common,
        Husband,
        Husband1,
        Wife,
        Wife1,
        Husband1Renamed,
        Custody,
    }
}
