using System;
using System.Collections.Generic;
using NLog;

namespace west
{
    /// <summary>
    /// Provides a 'custom property' -aka. an extension property which can be used to attach
    /// optional values to SupportCases.  Currently works with a CustomPropertyManager though should work
    /// with generalized framework when completed (and SupportCase's extensions are generalized).
    /// </summary>
    [Serializable]
    [DMSerialization]
    public class CustomProperty<T> : IComparable
    {
        #region PRIVATE_FIELDS
        private CustomPropertyManager<T> mManager;
        private string mPropName = "NewCustomProperty";
        private string mDescription = "New Custom Property";
        private Guid mId = Guid.NewGuid();
        private T mDefaultValue = default(T);
        private Dictionary<string, T> mInstanceValues = new Dictionary<string, T>();
        #endregion PRIVATE_FIELDS

        #region CONSTRUCTORS
        public CustomProperty( CustomPropertyManager<T> manager )
        {
            mManager = manager;
        }

        public CustomProperty( CustomPropertyManager<T> manager, string propName )
        {
            mManager = manager;
            mPropName = propName;
        }

        public CustomProperty( CustomPropertyManager<T> manager, string propName, T defaultVal )
        {
            mManager = manager;
            mPropName = propName;
            mDefaultValue = defaultVal;
        }
        #endregion CONSTRUCTORS

        #region PROPERTIES
        /// <summary>
        /// Taken from the default value, so a null default throws here.
        /// </summary>
        public Type ValueType { get { return this.mDefaultValue.GetType(); } }
        [DMSerialization]
        public T DefaultValue { get { return mDefaultValue; } set { mDefaultValue = value; } }
        [DMSerialization]
        public string PropName { get { return mPropName; } set  { mPropName = value; } }
        [DMSerialization]
        public string Description { get { return mDescription; } set { mDescription = value; } }
        public Guid Id { get { return mId; } set { mId = value; } }
        [DMSerialization]
        public Dictionary<string, T> InstanceValues { get { return mInstanceValues; } }
        public CustomPropertyManager<T> Manager { get { return mManager; } }
        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// Gets a custom property value by the targetId (generally a SupportCase id)
        /// </summary>
        /// <param name="targetId">The id of the SupportCase (usually)</param>
        /// <returns></returns>
        public T GetValue( string targetId )
        {
            if ( !mInstanceValues.ContainsKey( targetId ) )
            {
                AddInstances( targetId );
            }
            return mInstanceValues[targetId];
        }
        /// <summary>
        /// Sets the value for a targetId, automatically adds that id if it hasn't been added already.
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="val"></param>
        public void SetValue( string targetId, T val )
        {
            if ( !mInstanceValues.ContainsKey( targetId ) )
            {
                AddInstances( targetId );
            }
            mInstanceValues[targetId] = val;
        }

        /// <summary>
        /// Resets the value of this property to the DefaultValue for the specified target.
        /// </summary>
        /// <param name="targetId">the Id of the target, usually the SupportCase"</param>
        public void ResetValue( string targetId )
        {
            if ( !mInstanceValues.ContainsKey( targetId ) )
            {
                AddInstances( targetId );
            }
            mInstanceValues[targetId] = mDefaultValue;                        
        }

        /// <summary>
        /// Resets the value of this property to the DefaultValue for all targets.
        /// </summary>
        public void ResetValues()
        {
            foreach ( string id in new List<string>( mInstanceValues.Keys ) )
            {
                mInstanceValues[id] = mDefaultValue;
            }
        }

        public T this[string targetId]
        {
            get
            {
                return GetValue( targetId );
            }
            set
            {
                SetValue( targetId, value );
            }
        }

        /// <summary>
        /// Call this to add any new objects (usually SupportCases) which need to be part of this custom
        /// property.  It must be called any time there is a new SupportCase for which you want to track this
        /// custom property.
        /// </summary>
        /// <param name="tgtId"></param>
        /// <param name="moreTgts"></param>
        public void AddInstances( string tgtId, params string[] moreTgts )
        {
            if ( !mInstanceValues.ContainsKey( tgtId ) )
            {
                mInstanceValues[tgtId] = this.mDefaultValue;
            }
            foreach ( string targetId in moreTgts )
            {
                if ( !mInstanceValues.ContainsKey( targetId ) )
                {
                    mInstanceValues[targetId] = this.mDefaultValue;
                }
            }
        }

        public void AddInstances( string [] instanceIds ) 
        {
            foreach ( string targetId in instanceIds )
            {
                if ( !mInstanceValues.ContainsKey( targetId ) )
                {
                    mInstanceValues[targetId] = this.mDefaultValue;
                }
            }
        }
        #endregion METHODS

        #region ICompareable
        /// <summary>
        /// Orders by the text form of the id, which must match for strings. Any other object sorts
        /// this instance first.
        /// </summary>
        public int CompareTo( object obj )
        {
            if ( obj is CustomProperty<T> )
            {
                return this.Id.ToString().CompareTo( ( ( CustomProperty<T> ) obj ).Id.ToString() );
            }
            else if ( obj is string )
            {
                return this.Id.ToString().CompareTo( obj.ToString() );
            }
            // The result is -1 whichever way round, so the order is not symmetric.
            return -1;
        }
        #endregion ICompareable
    }

    [Serializable]
    [DMSerialization]
    public abstract class CustomPropertyManagerBase
    {
        public CustomPropertyManagerBase() { ; }

        public abstract Dictionary<object, object> getPropertyObjects( string target );

        public abstract void setPropertyObject( string target, Guid id, object val );

        public abstract int Count { get; }
    }
}
