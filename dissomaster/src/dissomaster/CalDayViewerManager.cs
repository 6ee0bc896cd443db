/*
 * Displays CalDay values in grid cells that are not being edited, using one CalDay control bound
 * through its Value property, with the hours box border removed. SetControlValueCore maps a null
 * or non-CalDayValue cell value to a new empty CalDayValue, so no cell shows another cell's day.
 * CalDayEditorManager reads this viewer's day label colour through CalDayViewer.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using Xceed.Grid.Viewers;
using Xceed.Grid;

namespace dissomaster
{
    internal class CalDayViewerManager : CellViewerManager
    {
        public CalDayViewerManager()
            : base(new CalDay(), "Value")
        {
            CalDayViewer.NumHours.BorderStyle = Xceed.Editors.EnhancedBorderStyle.None;
        }
        public CalDay CalDayViewer
        {
            get
            {
                return (CalDay)this.Control;
            }
        }

        protected override void SetControlValueCore(Cell cell)
        {
            Object calDay = cell.Value;
            if (calDay == null)
            {
                this.CalDayViewer.Value = new CalDayValue();
                return;
            }
            if ((object)cell == cell.NullValue)
            {
                this.CalDayViewer.Value = new CalDayValue();
                return;
            }

            if (calDay is CalDayValue)
            {
                this.CalDayViewer.Value = (CalDayValue)calDay;
            }
            else
            {
                this.CalDayViewer.Value = new CalDayValue();
                return;
            }
        }
    }
}
