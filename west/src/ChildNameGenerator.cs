/*
 * Produces default display names for new children. The base class returns "Child", while the two
 * subclasses scan the existing children and return the first "Child N" or "Child X" name that no
 * child's Name matches exactly. Each candidate is compared against every child in the list.
 */
using System;
using System.Collections.Generic;

namespace west
{
    [Serializable]
    public class ChildNameGeneratorBase
    {
        public ChildNameGeneratorBase() { }
        public virtual string GenerateName(IEnumerable<Child> childList)
        {
            return "Child";
        }
    }

    [Serializable]
    public class ChildNameGeneratorNumeric : ChildNameGeneratorBase
    {
        public ChildNameGeneratorNumeric() { }
        public override string GenerateName( IEnumerable<Child> childList )
        {
            string newName = "Child";
            // Tries "Child 1" through "Child 999" in order; if "Child 1" and "Child 2" exist, the
            // loop stops at "Child 3".
            for ( int i = 1; i < 1000; i++ )
            {
                newName = "Child " + i.ToString();
                bool match = false;
                foreach( Child kid in childList )
                {
                    if(kid.Name==newName)
                    {
                        match = true;
                        break;
                    }
                }
                if(!match)
                {
                    break;
                }
            }
            return newName;
        }
    }

    [Serializable]
    public class ChildNameGeneratorAlpha : ChildNameGeneratorBase
    {
        public ChildNameGeneratorAlpha() { }
        public override string GenerateName( IEnumerable<Child> childList )
        {
            string newName = "Child";
            int overFlowCount = 0;
            string overFlow = "";
            for ( char c = 'A'; c <= 'Z'; c++ )
            {
                newName = "Child " + c.ToString() + overFlow;
                bool match = false;
                foreach ( Child kid in childList )
                {
                    if ( kid.Name == newName )
                    {
                        match = true;
                        break;
                    }
                }
                if ( !match )
                {
                    break;
                }

                // Once "Child Z" is taken, a numeric suffix starting at 0 is appended and the
                // letters restart, so the next candidates are "Child A0", "Child B0" and so on.
                // Setting c to one before 'A' lets the loop's increment land on 'A'.
                if ( c == 'Z' ) 
                {
                    overFlow = overFlowCount.ToString();
                    overFlowCount++;
                    c = ( char )( 'A' - 1 );
                }
            }
            return newName;
        }
    }
}
