/*
 * Source of SupportTax data: ExportFile, the zero default, or Database.
 */
namespace west
{
    public enum SupportTaxDatabaseSource
    {
        ExportFile, Database
    }
}
