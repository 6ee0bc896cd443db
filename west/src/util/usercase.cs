using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Ionic.Zip;
using LitJson;
using NLog;

using west.util;
using west.support;
using Tactic = west.familysupport.FamilySupportCalculator.Tactic;
using Subtactic = west.familysupport.FamilySupportCalculator.Subtactic;

namespace west.util
{
/////////////////////////////////////////////////////////////////////////////////////////
/// Types
////
	public class SerializationOpts
	{
		/// <summary>
		/// Whether to serialize JSON in a pretty-printing multiline (with newlines and indentation) format or not.
		/// </summary>
		private bool mPrettyPrint;

		/// <summary>
		/// Whether to serialize JSON including computation details or not. 
		/// </summary>
		private bool mComputationDetails;

		public SerializationOpts()
		{
		}

		public bool PrettyPrint { get { return mPrettyPrint; } set { mPrettyPrint = value; } }
		public bool ComputationDetails { get { return mComputationDetails; } set { mComputationDetails = value; } }
	}

	public class CollatedFormLine
	{
		private string mLabel = "";
		/// <summary>
		/// The label to use for this line = effectively the column header.
		/// </summary>
		public string Label { get { return mLabel; } }

		private string mDesc = "";
		/// <summary>
		/// The description to use for this column - mage for a possible tooltip?.
		/// </summary>
		public string Description { get { return mDesc; } }

		private List<object> mValues = new List<object>();
		/// <summary>
		/// The 'values' to display in this column. The full list of values constitutes a line, and 0 or more objects may
		/// be supplied. These may be primitive values.
		/// </summary>
		public List<object> Values { get { return mValues; } }

		private Dictionary<object, List<string>> mAnnotations = new Dictionary<object, List<string>>();
		/// <summary>
		/// Annotations for the values in the list. If an value 'foo' has annotations
		/// 'bar' and 'baz', then the entry would be mAnnotations['foo'] = ['bar', 'baz'].
		/// </summary>
		public Dictionary<object, List<string>> Annotations { get { return mAnnotations; } }

		public List<string> GetAnnotation(int indexOfVal)
		{
			List<string> Annotations = null;
			// Annotations are keyed by the value object itself, so equal values such as two equal
			// decimals share one annotation list; null values never have one.
			object obj = mValues[indexOfVal];
			if(obj != null && mAnnotations.ContainsKey(obj))
			{
				Annotations = mAnnotations[obj];
			}
			return Annotations;
		}

		public CollatedFormLine()
		{			
		}

		public CollatedFormLine(string label, string description)
		{
			mLabel = label;
			mDesc = description;
		}
	}

	public class CollatedFormData
	{
		private string mID; // note that this is normalized version of the name - that is to say, the name with spaces and extraneous punctuation removed.

		private string[] replaceables = new string[] {
			"+", "&&", "||", "!", "(", ")", "{", "}", "[", "]",
			"^", "~", "*", "?", ":", "\\", "\"", " ", ",", "/" // removed "-" character
		};

		private List<CollatedFormLine> mData = new List<CollatedFormLine>(); // a collection of one or more FormColumns describing this form.

		public CollatedFormData() 
		{
		}

		// This is the name of this collection of data - to be used as a table header.
		public string Name { get; set; }

		// This is a versiony of name escaped such that it may be used as a shortname or an identifier in xml
		// or javascript (if one is willing to use the '$' syntax option for selecting ids).
		public string ID
		{
			get
			{
				// The ID is derived lazily from Name once and then cached; setting Name afterwards
				// does not change it unless ID is reset to empty.
				if( String.IsNullOrEmpty(mID) )
				{
					// Escapes each symbol so it matches literally in the alternation; each slot
					// is escaped in the copy.
					string[] escaped = (string[])replaceables.Clone();
					for(int i=0;i < replaceables.Length; i++)
					{
						String s = replaceables[i];
						// Only the copy is modified, so the symbol list stays unescaped and
						// this may run again whenever the ID is empty.
						escaped[i] = Regex.Escape(s); 
					}

					string pattern = String.Join( "|", escaped);
					// Example: a Name of "Net (monthly)" becomes "Netmonthly". A null Name throws
					// here.
					mID = Regex.Replace(Name, pattern,String.Empty);
				}
				return mID;
			}
			set { mID = value; }
		}

		public List<CollatedFormLine> Data
		{
			get { return mData; }
		}
	}
}


/////////////////////////////////////////////////////////////////////////////////////////
/// Object composites - for usability in GUI bindings.
////
namespace west.util
{
	public class UserPaymentComposite : CompositeBase
	{
		private SupportCaseComposite mCase;

		public UserPaymentComposite( SupportCaseComposite suppCase )
		{
			mCase = suppCase;
		}

		public virtual decimal Payment
		{
			get { return 0; }
			set {}
		}

		public virtual PartnerComposite Payor
		{
			// A new wrapper is built on every read, so compare payors via their Partner rather
			// than by wrapper identity.
			get { return (RawPayor==null) ? null : new PartnerComposite(RawPayor, mCase); }
			set { RawPayor = (value==null) ? null : value.Partner; }
		}

		public PartnerComposite Partner { get { return Payor; } set { Payor = value; } }

		public SupportCaseComposite SupportCase { get { return mCase; } set { mCase = value; } }
		public virtual Partner RawPayor { get { return null; } set {} }
		public List<string> PayorOptions { get { return mCase.PartnerOptions; } }

		[OptionsList("PayorOptions")]
		public string PayorNameOrRole
		{
			get { return (Payor==null) ? null : Payor.NameOrRole; }
			// An unknown name or role clears the payor rather than keeping the old one.
			set { PartnerComposite op = mCase.GetByNameOrRole( value ); RawPayor = (op==null) ? null : op.Partner; }
		}

		////////////////////////////////////////

		public CaseRole PartnerRole
		{
			get
			{
				return (Payor == null) ? CaseRole.None : mCase.SupportCase.GetRole( Payor.Partner );
			}
			set
			{
				if( Payor != null ) Payor.Role = value;
			}
		}

		public decimal GetRelativePayment( Partner p )
		{
			if( Payor == null ) return 0;
			// Positive when p is the payor and negative otherwise. With Payment 500, the payor
			// sees 500 and the other partner -500.
			return ((Object.ReferenceEquals(p, Payor.Partner)) ? 1 : -1) * Payment;
		}

		public override TimePeriod TargetPeriod { get { return mCase.DisplayPeriod; } }
	}

	public class UserCsPaymentComposite : UserPaymentComposite
	{
		public UserCsPaymentComposite( SupportCaseComposite suppCase ) : base(suppCase) {}

		public override decimal Payment
		{
			get { return SupportCase.UserDefinedChildSupportPayment; }
			set { SupportCase.UserDefinedChildSupportPayment = value; }
		}

		public override Partner RawPayor
		{
			get { return SupportCase.UserDefinedChildSupportPayer; }
			set { SupportCase.UserDefinedChildSupportPayer = value; }
		}

		public override PartnerComposite Payor
		{
			get { return base.Payor; }
			// A null value throws here instead of clearing the payor; use PayorNameOrRole or
			// RawPayor to clear it.
			set { RawPayor = value.Partner; }
		}
	}

	public class UserSsPaymentComposite : UserPaymentComposite
	{
		public UserSsPaymentComposite( SupportCaseComposite suppCase ) : base(suppCase) {}

		public override decimal Payment
		{
			get { return SupportCase.UserDefinedSpousalSupportPayment; }
			set { SupportCase.UserDefinedSpousalSupportPayment = value; }
		}

		public override Partner RawPayor
		{
			get { return SupportCase.UserDefinedSpousalSupportPayer; }
			set { SupportCase.UserDefinedSpousalSupportPayer = value; }
		}

		public override PartnerComposite Payor
		{
			get { return base.Payor; }
			set { RawPayor = value.Partner; }
		}
	}

	public class FsPaymentComposite : UserPaymentComposite
	{
		private west.familysupport.FsPayment mFsPayment;

		public FsPaymentComposite( SupportCaseComposite suppCase, west.familysupport.FsPayment fsPayment ) : base(suppCase)
		{
			mFsPayment = fsPayment;
		}

		public override decimal Payment
		{
			// The stored amount is converted into the display period on read and normalized back
			// on write, so bound screens show amounts in DisplayPeriod.
			get { return display(mFsPayment.Payment); }
			set { mFsPayment.Payment = normalize(value); }
		}

		public override Partner RawPayor
		{
			get { return mFsPayment.Payor; }
			set { mFsPayment.Payor = value; }
		}
	}

	public class FsSettingsComposite : CompositeBase
	{
		protected SupportCaseComposite mCase;

		public FsSettingsComposite( SupportCaseComposite suppCase ) { mCase = suppCase; }

		////////////////////////////////////////////////////////////////////////////////////////

		public override TimePeriod TargetPeriod { get { return mCase.DisplayPeriod; } }

		/////////////////////////////////////////////////////////////////////////////////////////
		/// Front-end to the underlying model object
		////

		public west.familysupport.FsSettings FsSettings
		{
			get { return mCase.SupportCase.FamilySupportSettings; }
		}

		public Tactic Tactic
		{
			get { return FsSettings.Tactic; }
			set { FsSettings.Tactic = value; }
		}

		public Subtactic Subtactic
		{
			get { return FsSettings.Subtactic; }
			set { FsSettings.Subtactic = value; }
		}

		public FsPaymentComposite T1DeductiblePayment
		{
			// A fresh wrapper each read, but it edits the shared settings payment, so changes stay
			// in place.
			get { return new FsPaymentComposite( mCase, FsSettings.T1DeductiblePayment ); }
		}

		public FsPaymentComposite T1NondeductiblePayment
		{
			get { return new FsPaymentComposite( mCase, FsSettings.T1NondeductiblePayment ); }
		}

		/////////////////////////////////////////////////////////////////////////////////////////

		public decimal T2Nsi { get { return display(FsSettings.T2Nsi); } set { FsSettings.T2Nsi = normalize(value); } }
		public decimal T3Nsi { get { return display(FsSettings.T3Nsi); } set { FsSettings.T3Nsi = normalize(value); } }
		/// <summary>
		/// The screen shows percentages and the settings hold fractions; entering 25 stores 0.25.
		/// These values are not converted by period.
		/// </summary>
		public decimal T4PercentCombinedNsiToParty1 { get { return FsSettings.T4PercentCombinedNsiToParty1*100; } set { FsSettings.T4PercentCombinedNsiToParty1 = value/100; } }
		public decimal T5PercentCombinedNsiToParty2 { get { return FsSettings.T5PercentCombinedNsiToParty2*100; } set { FsSettings.T5PercentCombinedNsiToParty2 = value/100; } }
		public decimal T6PercentIncreaseOverGdlToParty1 { get { return FsSettings.T6PercentIncreaseOverGdlToParty1*100; } set { FsSettings.T6PercentIncreaseOverGdlToParty1 = value/100; } }
		public decimal T7PercentIncreaseOverGdlToParty2 { get { return FsSettings.T7PercentIncreaseOverGdlToParty2*100; } set { FsSettings.T7PercentIncreaseOverGdlToParty2 = value/100; } }

		public FsPaymentComposite SubtacticCPayment { get { return new FsPaymentComposite( mCase, FsSettings.SubtacticCPayment ); } }
		public FsPaymentComposite SubtacticDPayment { get { return new FsPaymentComposite( mCase, FsSettings.SubtacticDPayment ); } }
		public FsPaymentComposite SubtacticEPayment { get { return new FsPaymentComposite( mCase, FsSettings.SubtacticEPayment ); } }

		public bool ReleaseDependentExemptions
		{
			get { return FsSettings.ReleaseDependentExemptions; }
			set { FsSettings.ReleaseDependentExemptions = value; }
		}
	}
}
