/*
 * Property-only attribute carrying one flag, IsPeriodic, set by its constructor and readable later
 * through reflection.
 */
using System;

namespace west
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PeriodicAttribute : System.Attribute
    {
        public bool IsPeriodic;

        public PeriodicAttribute(bool isPeriodic)
        {
            this.IsPeriodic = isPeriodic;
        }

    }

}
