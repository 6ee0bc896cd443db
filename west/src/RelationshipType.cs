/*
 * Relationship states between partners; DomesticPartners is zero, so it is the default value.
 */
namespace west
{       
    public enum RelationshipType
    {
        DomesticPartners
        , Married
        , Separated
        , Divorced
        , Unmarried
    }    
}
