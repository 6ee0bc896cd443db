/*
 * Base for tax forms addressed by line index. Subclasses supply Name, Type and the Lines array,
 * and the base adds clearing and summing of line values by index. Each sum reads Lines once into a
 * local array and indexes that array directly.
 */
using west.tax;
using System;

namespace west.tax
{
    [Serializable]
    public abstract class CTaxForm
    {
        public static readonly string FormId = string.Empty;
        public static readonly string FormName = "Form";

        private int mYear;
        public abstract string Name { get; }
        public abstract string Type { get; }
        private bool mUsed;

        public abstract FormLine[] Lines { get; }

        /// <summary>
        /// Only the year is kept; Id comes from the static FormId unless a subclass overrides it.
        /// </summary>
        public CTaxForm( string id, short year )
        {
            this.mYear = year;
        }

        /// <summary>
        /// provided for compatibility with other forms, e.g. pdf forms.
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public CTaxForm performStringSubstitution( TaxPackage tp )
        {
            return this;
        }

        [Obsolete( "This constructor is obsolete as of 2010-1. Use CTaxForm(string id, short year) instead" )]
        public CTaxForm( short year ) { this.mYear = year; }

        public bool Used { get { return mUsed; } set { mUsed = value; } }
        public int Year { get { return mYear; } }
        public virtual string Id { get { return FormId; } }

        public virtual void Clear()
        {
            this.mUsed = false;
            FormLine[] lines = Lines;
            foreach ( FormLine f in lines )
            {
                f.ClearValue();
            }
        }

        public virtual decimal SumDec( int line1, int line2, params int[] lines )
        {
            decimal result = 0.0M;
            FormLine[] fl = Lines;
            result += ((decimal)fl[line1].Value) + ((decimal)fl[line2].Value);
            foreach ( int l in lines ) // params
            {
                result += (decimal)fl[l].Value;
            }
            return result;
        }

        public virtual decimal SumRangeDec( int firstLine, int lastLine )
        {
            return SumRangeDec( firstLine, lastLine, true );
        }

        public virtual decimal SumRangeDec( int firstLine, int lastLine, bool skipNonDecimals )
        {
            return SumRange<decimal>( firstLine, lastLine, skipNonDecimals );
        }

        public virtual int SumRangeInt( int firstLine, int lastLine, bool skipNonDecimals )
        {
            // The decimal total is converted to int with an explicit cast, which drops any
            // fractional part.
            return ( int )SumRange<int>( firstLine, lastLine, skipNonDecimals );
        }

        public virtual decimal SumRange<T>( int firstLine, int lastLine, bool skipNonDecimals )
        {
            decimal result = 0.0M;
            FormLine[] fl = Lines;
            for ( int i = firstLine; i <= lastLine; i++ )
            {
                object objLine = fl[i].Value ;
                // Both ends of the range are included. A line whose value's runtime type is not
                // exactly T is skipped, unless skipNonDecimals is false, in which case every line
                // is parsed from its string form.
                if ( objLine.GetType() == typeof( T ) || ! skipNonDecimals )
                {
                    result += decimal.Parse( fl[i].Value.ToString() );
                }
            }
            return result;
        }

        public FormLine this[int i] { get { return Lines[i]; } }
    }
}
