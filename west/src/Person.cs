using System;

using west.tax.us;

namespace west
{
    /// <summary>
    /// Base type for objects identified by a unique id.
    /// </summary>
    [Serializable()]
    public class ObjId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjId"/> class.
        /// </summary>
        public ObjId () { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjId"/> class.
        /// </summary>
        public ObjId ( string id )
        {
            // Throws FormatException if the string is not a valid Guid. The Id setter behaves the
            // same way.
            mId = new Guid (id);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjId"/> class.
        /// </summary>
        public ObjId ( Guid id )
        {
            mId = id;
        }

        /// <summary>
        /// Every new object gets a fresh Guid unless a constructor or the Id setter replaces it.
        /// </summary>
        protected Guid mId = Guid.NewGuid ();

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [DMSerialization()]
        public string Id
        {
            get { return mId.ToString (); }
            set { mId = new Guid (value); }
        }
    }

    /// <summary>
    /// Represents a economic agent who is used in support calculations.
    /// </summary>
    [Serializable()]
    public class Person : ObjId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Person"/> class.
        /// </summary>
        public Person () { }

        public static readonly int DefaultAge = 30;
        protected bool mBlind = false;
        protected string mName = "";
        protected string mSurname = "";
        /// <summary>
        /// By default the birth date is January 1, DefaultAge years before the current year, so a
        /// default person is about 30.
        /// </summary>
        protected DateTime mDateOfBirth = new DateTime ( DateTime.Now.Year - DefaultAge, 1, 1 );	// crude apporach
        protected PostalAddress mAddress = new PostalAddress ();

        /// <summary>
        /// Gets or sets the name of the person.
        /// </summary>
        /// <value>The name of the person.</value>
        [DMSerialization ()]
        [PropertyMetaAttrib ( ShortDescription = "First name of party.", Calculate = false )]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Gets or sets the Surname of the person.
        /// </summary>
        /// <value>The surname of the person.</value>
        [DMSerialization ()]
        [PropertyMetaAttrib ( ShortDescription = "Surname of party.", Calculate = false )]
        public string Surname
        {
            get { return mSurname; }
            set { mSurname = value; }
        }

        /// <summary>
        /// Gets or sets the person's address.
        /// </summary>
        /// <value>The address.</value>
        [DMSerialization ( Recurse = true )]
        public PostalAddress Address
        {
            get { return mAddress; }
            set { mAddress = value; }
        }

        /// <summary>
        /// Gets or sets the date of birth.
        /// </summary>
        /// <value>The date of birth.</value>
        [DMSerialization ()]
        public DateTime DateOfBirth
        {
            get { return mDateOfBirth; }
            set { mDateOfBirth = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Person"/> is blind.
        /// </summary>
        /// <value><c>true</c> if blind; otherwise, <c>false</c>.</value>
        [DMSerialization ()]
        public bool Blind
        {
            get { return mBlind; }
            set { mBlind = value; }
        }

        public short GetAgeAsOf ( DateTime date )
        {
            // The age starts one below the year difference and gains the year back only once the
            // birthday's day of year has been reached. Born on day 100 of 1990, on day 99 of 2020
            // this gives 29 and on day 100 it gives 30. Comparing day of year can shift by a day
            // across leap years. The birthday is added back at every age, including when the
            // starting value is not positive.
            int age = date.Year - mDateOfBirth.Year - 1;

            return (short)((date.DayOfYear - mDateOfBirth.DayOfYear >= 0) ? age + 1 : age);
        }
    }

    /// <summary>
    /// Represents a party with attorney information.
    /// </summary>
    [Serializable()]
    [DMSerialization()]
    public class Attorney : Person, IAttorney, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Attorney"/> class.
        /// </summary>
        public Attorney () { }

        private CaseRole mClientRole;

        private string mAgency = "";
        private string mPone = "";
        private string mBarNumber = "";

        /// <summary>
        /// Gets or sets the name of the agency.
        /// </summary>
        /// <value>The name of the agency.</value>
        [DMSerialization ( Recurse = true )]
        public string Agency
        {
            get { return mAgency; }
            set { mAgency = value; }
        }

        /// <summary>
        /// Gets or sets the pone.
        /// </summary>
        /// <value>The pone.</value>
        [DMSerialization ( Recurse = true )]
        public string Phone
        {
            get { return mPone; }
            set { mPone = value; }
        }

        /// <summary>
        /// Gets or sets the bar number.
        /// </summary>
        /// <value>The bar number.</value>
        [DMSerialization ( Recurse = true )]
        public string BarNumber
        {
            get { return mBarNumber; }
            set { mBarNumber = value; }
        }

        /// <summary>
        /// Gets or sets the client role.
        /// </summary>
        /// <value>The client role.</value>
        [DMSerialization ()]
        public CaseRole ClientRole
        {
            get { return mClientRole; }
            set { mClientRole = value; }
        }

        #region ICloneable Members

        public object Clone ()
        {
            // This is a shallow copy: Address and other reference fields stay shared with the
            // original.
            return this.MemberwiseClone ();
        }

        #endregion
    }
}	// end namespace west
