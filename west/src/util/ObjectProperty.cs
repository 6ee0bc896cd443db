/*
 * Pairs an object with one of its properties so the two can be passed around together and read
 * back through TargetObject and Property.
 */
using System;
using System.Reflection;
using west.support;

namespace west.util
{
    public class ObjectProperty
    {
        Object mTargetObject;
        PropertyInfo mProperty;

        public ObjectProperty(Object o, PropertyInfo p)
        {
            mTargetObject = o;
            mProperty = p;
        }

        /// <summary>
        /// Looks the property up on the object's runtime type. GetProperty gives null when no
        /// public property has that name, and a null object throws here.
        /// </summary>
        public ObjectProperty(Object o, String propName)
        {
            mTargetObject = o;
            mProperty = o.GetType().GetProperty(propName);
        }

        public Object TargetObject
        {
            get
            {
                return mTargetObject;
            }
        }

        public PropertyInfo Property
        {
            get
            {
                return mProperty;
            }
        }
    }
}
