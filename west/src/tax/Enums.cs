/*
 * Enumerations of tax jurisdictions, credits and taxability modes; Description attributes give
 * each jurisdiction its display name.
 */
using System.ComponentModel;

namespace west.tax
{
	public enum Jurisdiction
	{
		[Description("Federal")]
		US,
		[Description("California")]
		CA,
		[Description("Kentucky")]
		KY,
		[Description("New York")]
		NY
	}

	public enum TaxCredit
	{
		EIC,
		CDCC,
		CTC
	}

    public enum TaxabilityMode
    {
        Taxable,
        Nontaxable
    }
}
