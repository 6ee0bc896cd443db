/*
 * Explicit values 1, 2 and 255; All sets every low bit, so All & Values equals Values.
 */
namespace west
{
    public enum XCpmSerialAttribCtl
    {
        Values = 1
        , Properties = 2
        , All = 255
    };
}
