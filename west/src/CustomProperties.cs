using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Runtime.CompilerServices;
using west;

namespace west
{
	/// <summary>
	/// Owns an ordered list of typed custom properties whose values are kept per target string, and
	/// raises events as properties are added or removed.
	/// </summary>
	[System.Serializable()]
	[DMSerialization()]
	public class CustomPropertyManager<T> : CustomPropertyManagerBase
	{
		protected List<CustomProperty<T>> mProps = new List<CustomProperty<T>>();
		public delegate void CustomPropertyManagerEvent(CustomPropertyManagerEventArgs<T> args);
		protected string mDefaultDescription;
		/// <summary>
		/// Handlers are not serialized, so after deserialization no listeners are attached until
		/// subscribers add themselves again.
		/// </summary>
		[NonSerialized] private CustomPropertyManagerEvent mPropertyAdded;
		[NonSerialized] private CustomPropertyManagerEvent mPropertyRemoved;
		public event CustomPropertyManagerEvent PropertyAdded
		{
			// Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
			// cannot lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { mPropertyAdded += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { mPropertyAdded -= value; }
		}
		public event CustomPropertyManagerEvent PropertyRemoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { mPropertyRemoved += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { mPropertyRemoved -= value; }
		}

		#region constructors
		public CustomPropertyManager()
		{}
		
		public CustomPropertyManager(string defDescription)
		{
			mDefaultDescription = defDescription;
		}
		#endregion
		
		/// <summary>
		/// The argument must be a GUID string; a malformed one makes the Guid constructor throw
		/// before any lookup, and an unknown id returns null.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("PropsById")]
		public CustomProperty<T> this[string guid]
		{
			get {
				return getProperty(new Guid(guid));
			}
		}

		public CustomProperty<T> Add()
		{
			return Add(string.Empty);
		}

		public CustomProperty<T> Add(string[] instances)
		{
			return Add(string.Empty, instances);
		}

		public CustomProperty<T> Add(string propName)
		{
			return Add(new CustomProperty<T>(this, propName));
		}

		public CustomProperty<T> Add(string propName, string[] instances)
		{
			return Add(new CustomProperty<T>(this, propName), instances);
		}

		/// <summary>
		/// The default description is applied here after the two-argument overload has applied it
		/// too, so it overwrites any description the caller set on the property.
		/// </summary>
		public CustomProperty<T> Add(CustomProperty<T> cp)
		{
			Add(cp, null);
			if( mDefaultDescription != null ) {
				cp.Description = mDefaultDescription;
			}
			return cp;
		}

		/// <summary>
		/// Duplicates are not checked, so the same property or id can be added twice; the event
		/// index is the new last position.
		/// </summary>
		public CustomProperty<T> Add(CustomProperty<T> cp, string[] instances)
		{
			mProps.Add(cp);
			if( instances != null ) {
				cp.AddInstances(instances);
			}
			firePropertyAdded(cp, mProps.Count - 1);
			if( mDefaultDescription != null ) {
				cp.Description = mDefaultDescription;
			}
			return cp;
		}

		/// <summary>
		/// An index out of range throws from the list itself; the exception below only fires when a
		/// null entry sits at that slot.
		/// </summary>
		public void RemoveByIndex(int index)
		{
			CustomProperty<T> cp = mProps[index];
			if( cp != null ) {
				Remove(cp);
			} else {
				throw new CustomPropertyManagerException("attempting to removing a custom property with an id that does not exist");
			}			
		}
		
		public void Remove(Guid id)
		{
			CustomProperty<T> cp = getProperty(id);
			if( cp != null ) {
				Remove(cp);
			} else {
				throw new CustomPropertyManagerException("attempting to removing a custom property with an id that does not exist");
			}
		}
		
		/// <summary>
		/// The index is taken before removal so listeners get the position the property occupied.
		/// </summary>
		public void Remove(CustomProperty<T> cp)
		{
			if( cp.Manager == this ) {
				int i = mProps.IndexOf(cp);
				mProps.Remove(cp);
				firePropertyRemoved(cp, i);
			} else {
				throw new CustomPropertyManagerException("attempting to remove a property that belongs to a different custom property manager");
			}
		}

		public void Clear()
		{
			// Removes one at a time rather than clearing the list so a PropertyRemoved event fires
			// for each property, always with index 0.
			while( (mProps.Count) > 0 ) {
				Remove(mProps[ 0 ]);
			}
		}

		[DMSerialization(Recurse = true)]
		public List<CustomProperty<T>> Properties {
			get { return mProps; }
		}

		public Hashtable getPropertyValues(string target)
		{
			Hashtable ht = new Hashtable(mProps.Count);
			foreach( CustomProperty<T> cp in mProps ) {
				ht[cp.Id] = cp.GetValue(target);
			}
			return ht;
		}

		public override int Count {
			get {
				return mProps.Count;
			}
		}

		public override Dictionary<object, object> getPropertyObjects(string target)
		{
			Dictionary<object, object> ht = new Dictionary<object, object>(mProps.Count);
			foreach( CustomProperty<T> cp in mProps ) {
				ht[cp.Id] = cp.GetValue(target);
			}
			return ht;
		}

		public bool propertyExists(string id) {
			return (getProperty(id) != null);
		}
		
		public bool propertyExists(Guid id) {
			return (getProperty(id) != null);
		}
		
		/// <summary>
		/// Compares against Guid.ToString, which is lowercase hyphenated, so an uppercase or braced
		/// id string will not match.
		/// </summary>
		public CustomProperty<T> getProperty(string id) {
			foreach( CustomProperty<T> cp in mProps ) {
				if( cp.Id.ToString() == id ) {
					return cp;
				}
			}
			return null;
		}
		
		public CustomProperty<T> getProperty(Guid id) {
			foreach( CustomProperty<T> cp in mProps ) {
				if( cp.Id == id ) {
					return cp;
				}
			}
			return null;
		}
		
		public T getPropertyValue(string target, string id) {
			CustomProperty<T> cp = getProperty(id);
			if( cp != null ) {
				return cp[target];
			}
			throw new CustomPropertyManagerException("Property does not exist.");
		}

		public T getPropertyValue(string target, Guid id) {
			CustomProperty<T> cp = getProperty(id);
			if( cp != null ) {
				return cp[target];
			}
			throw new CustomPropertyManagerException("Property does not exist.");
		}

		/// <summary>
		/// Converts through the property's ValueType, so a value like the string "12" can be stored
		/// into an int property; an incompatible value throws from Convert.ChangeType.
		/// </summary>
		public override void setPropertyObject(string target, Guid id, object val) {
			CustomProperty<T> cp = getProperty(id);
			if( cp != null ) {
				cp[target] = (T)Convert.ChangeType(val, cp.ValueType);
			} else {
				throw new CustomPropertyManagerException("Property does not exist.");				
			}
		}
		
		public void setPropertyValue(string target, Guid id, T val) {
			CustomProperty<T> cp = getProperty(id);
			if( cp != null ) {
				cp[target] = val;
			} else {
				throw new CustomPropertyManagerException("Property does not exist.");
			}
		}

		public void setPropertyValue(string target, string id, T val) {
			CustomProperty<T> cp = getProperty(id);
			if( cp != null ) {
				cp[target] = val;
			} else {
				throw new CustomPropertyManagerException("Property does not exist.");				
			}
		}

		/// <summary>
		/// With create set, a missing id becomes the new property's name and its id, so a later
		/// lookup by that same id string finds it; without create a missing id is silently ignored.
		/// </summary>
		public void setPropertyValue(string target, string id, T val, bool create) {
			CustomProperty<T> cp = getProperty(id);
			if( cp == null ) {
				if( create ) {
					cp = Add(new CustomProperty<T>(this, id) { Id = new Guid(id) });
				}
			}
			if( cp != null ) {
				cp[target] = val;
			}
		}

		public void resetProperties(string target)
		{
			foreach( CustomProperty<T> cp in mProps  ) {
				cp.ResetValue(target);
			}
		}

		public void resetAll()
		{
			foreach( CustomProperty<T> cp in mProps  ) {
				cp.ResetValues();
			}
		}

		/// <summary>
		/// Handlers run synchronously on the caller's thread, so an exception in a handler
		/// propagates out of Add or Remove after the list has already changed.
		/// </summary>
		protected void firePropertyAdded(CustomProperty<T> cp, int index)
		{
			if( mPropertyAdded != null ) {
				mPropertyAdded(new CustomPropertyManagerEventArgs<T>(cp, index));
			}
		}

		protected void firePropertyRemoved(CustomProperty<T> cp, int index)
		{
			if( mPropertyRemoved != null ) {
				mPropertyRemoved(new CustomPropertyManagerEventArgs<T>(cp, index));
			}
		}

	}

	public class CustomPropertyManagerException : Exception
	{
		public CustomPropertyManagerException() : base()
		{}

		public CustomPropertyManagerException(string msg) : base(msg)
		{}

		protected CustomPropertyManagerException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext sc) : base(si, sc)
		{}

		public CustomPropertyManagerException(string msg, Exception inner) : base(msg, inner)
		{}
	}

	public class CustomPropertyManagerEventArgs<T> : EventArgs
	{
		private CustomProperty<T> mCp;
		private int mIndex;
		public CustomPropertyManagerEventArgs(CustomProperty<T> cp, int index)
		{
			mCp = cp;
			mIndex = index;
		}

		public CustomProperty<T> Property {
			get { return mCp; }
		}

		public int Index {
			get { return mIndex; }
			set { mIndex = value; }
		}
	}
	

	/// <summary>
	/// This attribute is used to flag a property on a class as persistable. This 
	/// allows all properties marked as DMSerialization to be written to a serialization
	/// backing-store (such as XML) WITHOUT having to define the properties to
	/// specific serialization backing-stores.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class DMSerializationAttribute : System.Attribute
	{
		/// <summary>
		/// By default, storable property names match the name of the property
		/// declared in the class. Sometimes it is useful for the storable 
		/// property name is unique from the property name. Setting the Name
		/// field allows the developer to specify an external name. 
		/// </summary>
		public string Name = "";
		/// <summary>
		/// Used by serialization containers that support X-path. When specified
		/// this value is perpened to the field name returned by getName()
		/// if Name is not set.
		/// </summary>
		public string NamePrefix = "";
		/// <summary>
		/// Some property containers support the first letter in property names to be
		/// converted to lower case. 
		/// </summary>
		public bool FirstLetterLc = false;
		/// <summary>
		/// Serialize properties that ard marked as DMSerialization inside of this
		/// property.
		/// </summary>
		public bool Recurse = false;
		public bool Ref = false;
		public bool NoRefs = false;
		public bool KeyIsOid = false;
		/// <summary>
		/// Notifies the serialization engine that this property depends on one of
		/// its child objects. DataModelBase will place these properties last for
		/// an attempt to resolve the reference after the child object has been 
		/// serialized.
		/// </summary>
		public bool ChildDependant = false;

		/// <summary>
		/// Fetches the value of this.Name. If unset, this method will return
		/// the name of the property passed to it.
		/// </summary>
		/// <param name="fieldName">The name of the property in the DataModelBase instance</param>
		/// <returns>
		/// If the value of this.Name is set then it is returned. Otherwise the 
		/// name of the property (fieldName) is returned.
		/// </returns>
		public string getName(string fieldName)
		{
			return getName(fieldName, "");
		}

		/// <summary>
		/// A non-empty Name wins outright and ignores both prefixes; lowercasing applies only when
		/// no prefix is in effect, e.g. "Personal" with FirstLetterLc and no prefix gives
		/// "personal", with prefix "exemptions" gives "exemptionsPersonal".
		/// </summary>
		public string getName(string fieldName, string prefix)
		{
			string s = fieldName;
			string p = prefix + NamePrefix;
			if( Name != null && Name != "" ) {
				return Name;
			}
			if( FirstLetterLc ) {
				if( p == null || p == "" ) {
					// An empty fieldName throws here from Substring.
					s = s.Substring(0, 1).ToLower() + s.Substring(1);
				}
			}
			return p + s;
		}

		public DMSerializationAttribute()
		{}

		public DMSerializationAttribute(string n)
		{
			Name = n;
		}

	}

	[AttributeUsage(AttributeTargets.Property)]
	public class XCpmSerialAttrib : DMSerializationAttribute
	{
		public XCpmSerialAttribCtl Control = XCpmSerialAttribCtl.All;

		public XCpmSerialAttrib() : base()
		{}
		
		public XCpmSerialAttrib(string n) : base(n)
		{}
	}
	
	/// <summary>
	/// Declaratively specify the format of a property. The exact format
	/// depends on the property type. Strings can be used for culture specific
	/// properties such as decimals and DateTime.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DmFormatAttribute : System.Attribute
	{

		/// <summary>
		/// The format specification.
		/// </summary>
		public string Format = "";
		public DmFormatAttribute()
		{}

		public DmFormatAttribute(string format)
		{
			Format = format;
		}
	}
}

namespace west.util
{
	/// <summary>
	/// Provides a way to easilly retrieve a property from a DataModelBase 
	/// instance from an id string compliant with the "Descriptor Specification Notation", 
	/// whose syntax is as followa
	/// 
	///     dmid := property [":" property]*
	///     property := name ["[" index "]"]
	///     name := identifier | "$"identifier
	///     index := string | integer
	///     string := "{" .* "}"
	/// 
	/// The property ID is defines the property and context data required to 
	/// retrieve the property.
	/// 
	/// The first parameter must always be a name and always resolves to a
	/// singular divisor. The next set of parameters are optional.
	/// 
	/// Divisors names always start with a lower case letter. Divisors may 
	/// be indexable. If the divisor is a collection that supports indexing using
	/// strings (indexers with either an integer or a string parameter) then it may
	/// be necessary to specify which property to lookup. An example might be "Grandparents["Paternal"]".
	/// 
	/// Properties names always start with an upper case letter. They may be
	/// indexible. For example, a relationship can contain more that one partner.
	/// Its partner property allows it to be referred to by an index. Partner1 and
	/// partner2 can simply be referred to as "Partner1" and "Partner2", imitating
	/// the syntax of properties accessed in an object:
	/// 
	///     PersonalRelationship pr;
	///     pr.Partner1;
	///     pr.Partner2;
	/// </summary>
	public class DmidDesciptor
	{
		public class DmidInfo
		{
			private string mName = "";
			private string mIndex = null;

			public DmidInfo(string name, string index)
			{
				mName = name;
				mIndex = index;
			}

			public DmidInfo(string name)
			{
				mName = name;
				mIndex = null;
			}

			public string Name {
				get { return mName; }
				set { mName = value; }
			}

			public string Index {
				get { return mIndex; }
				set { mIndex = value; }
			}
		}
		                             
		#region static initialization
		private static NLog.Logger mLogger = NLog.LogManager.GetCurrentClassLogger();
		#endregion
	
		/// <summary>
		/// Matches one path segment: an optional "$", word characters, then an optional bracketed
		/// index with no "]" inside, so "Partner[1]" yields name "Partner" and index "1".
		/// </summary>
		private static System.Text.RegularExpressions.Regex mPropPattern = new System.Text.RegularExpressions.Regex("^(?:(?<name>\\$?\\w+)(?:\\[(?<index>[^\\]]+)\\])?)$");
		private string mDescriptor = "";
		private List<DmidInfo> mDmidInfoPath = new List<DmidInfo>();
		public DmidDesciptor()
		{}

		/// <summary>
		/// Splits on every colon, so an index containing ":" cannot be expressed; any segment
		/// failing the pattern aborts the whole parse.
		/// </summary>
		public static DmidDesciptor Parse(string dmid)
		{
			string[] parts = dmid.Split(':');
			DmidDesciptor d = new DmidDesciptor();
			d.mDescriptor = dmid;
			System.Text.RegularExpressions.Match m;
			foreach( string comp in parts ) {
				m = mPropPattern.Match(comp);
				if( m.Success ) {
					// An absent index becomes an empty string, not null, despite the DmidInfo
					// default.
					d.DmidInfoPath.Add(new DmidInfo(m.Groups["name"].Value, m.Groups["index"].Value));
				} else {
					throw new Exception(string.Format("Cannot parse {0} from {1}", comp, dmid));
				}
			}
			return d;
		}

		public List<DmidInfo> DmidInfoPath {
			get { return mDmidInfoPath; }
		}

		/// <summary>
		/// Property is the last segment and Context the first; for a single segment both are the
		/// same entry.
		/// </summary>
		public DmidInfo Property {
			get { return mDmidInfoPath[mDmidInfoPath.Count - 1]; }
		}

		public DmidInfo Context {
			get { return mDmidInfoPath[0]; }
		}

		public string Descriptor {
			get { return mDescriptor; }
		}
	}
}
