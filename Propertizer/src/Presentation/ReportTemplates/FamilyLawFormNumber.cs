/*
 * Defines a callback taking a FamilyLawFormBase, and three form-number enum values.
 */
namespace Propertizer.Presentation.ReportTemplates
{
    public delegate void FamilyLawFormDelegate(FamilyLawFormBase form);

    public enum FamilyLawFormNumber
    {
        FL142,
        FL160,
        FL161
    }
}
