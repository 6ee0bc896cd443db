/*
 * Wraps a property item for report layout. It holds a shallow copy of the item's field values, a
 * link back to the original, and the form, grid and row where the item is placed.
 */
using System.Windows.Controls;
using Propertizer.Domain;

namespace Propertizer.Presentation.ReportTemplates
{
    public class PropertyItemReportDecorator : PropertyItem
    {
        private PropertyItem mBaseItem;
        
        /// <summary>
        /// Passing false skips numbering, so the static ID counter is not advanced, and Number then
        /// comes from the copied fields.
        /// </summary>
        public PropertyItemReportDecorator(PropertyItem item) : base(false)
        {
            mBaseItem = item;

            System.Reflection.FieldInfo[] fields = item.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            foreach (var field in fields)
                field.SetValue(this, field.GetValue(item));
        }

        public PropertyItem BaseItem
        {
            get { return mBaseItem; }
            set { mBaseItem = value; }
        }
        public FamilyLawFormBase ReportForm {get;set;}
        public Grid ItemGrid { get; set; }
        public int Row {get;set;}
    }
}
