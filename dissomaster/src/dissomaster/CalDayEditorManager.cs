/*
 * Plugs the CalDay control into an Xceed grid as a cell editor, moving CalDayValue data between a
 * cell and the control and re-raising the control's edits as a DayChanged event. When the grid
 * activates the editor for a cell, it subscribes to the control's Changed event, and deactivation
 * unsubscribes it, so the handler is attached only while a cell is being edited. Values go into
 * the control through SetControlValueCore and come back out through GetControlValueCore. Only
 * digit characters start or feed an edit.
 */
using System;
using Xceed.Grid.Editors;
using System.Windows.Forms;
using Xceed.Grid;

namespace dissomaster
{
    /// <summary>
    /// Carries the CalDay editor control whose value changed, exposed through the CalDay
    /// property.
    /// </summary>
    public class CalDayChangedEventArgs : System.EventArgs
    {
        private CalDay mCalDay;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="calDayControl">The changed CalDay control.</param>
        public CalDayChangedEventArgs(CalDay calDayControl)
        {
            mCalDay = calDayControl;
        }
        /// <summary>
        /// Get the changed CalDay control.
        /// </summary>
        public CalDay CalDay
        {
            get
            {
                return mCalDay;
            }
        }
    }
    internal class CalDayEditorManager : CellEditorManager
    {
        public delegate void DayChangedHandler(object sender, CalDayChangedEventArgs args);
        public event DayChangedHandler DayChanged;
        /// <summary>
        /// fireCalDayChanged reports this field, not the sending control, as the changed CalDay,
        /// and raises nothing while it is null.
        /// </summary>
        public CalDay mCalDayEditor;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CalDayEditorManager()
            : base(new CalDay(),
                true,   //System.Boolean controlSupportsMultilineText
                true)   //System.Boolean treatControlAsTextInput
        {
        }
        protected override void DeactivateControlCore(Control control, Cell cell)
        {
            base.DeactivateControlCore(control, cell);
            // Assumes the grid passes a CalDay. Removing the handler here balances the one added
            // in ActivateControlCore, so repeated activations do not stack handlers that would
            // raise DayChanged several times per edit.
            CalDay calDayEditor = control as CalDay;
            calDayEditor.Changed -= new CalDay.ChangedEventHandler(mCalDayEditor_Changed);
        }

        protected override void ActivateControlCore(Control control, Cell cell)
        {
            base.ActivateControlCore(control, cell);
            CalDay calDayEditor = control as CalDay;
            calDayEditor.Changed += new CalDay.ChangedEventHandler(mCalDayEditor_Changed);
        }
        protected override bool IsInputCharCore(Control control, Cell cell, char charCode)
        {
            return charCode >= '0' && charCode <= '9';
        }
        protected override bool IsActivationCharCore(Cell cell, char charCode)
        {
            return charCode >= '0' && charCode <= '9';
        }
        protected override bool IsActivationKeyCore(Cell cell, Keys keyData)
        {
            // Top-row digits (D0 to D9) and keypad digits both count. A key with a modifier, such
            // as Shift+D1, carries high modifier bits, so it falls outside both ranges and does
            // not activate the editor.
            return (keyData >= Keys.NumPad0 && keyData <= Keys.NumPad9)
                      || (keyData >= Keys.D0 && keyData <= Keys.D9);
        }

        protected override void SetControlAppearanceCore(Control control, Cell cell)
        {
            base.SetControlAppearanceCore(control, cell);
            CalDay calDayEditor = control as CalDay;
            // The cast requires the cell's viewer to be a CalDayViewerManager, and it keeps the
            // editor's day label colour matching what the viewer shows.
            calDayEditor.LblDay.ForeColor = ((CalDayViewerManager)cell.CellViewerManager).CalDayViewer.LblDay.ForeColor;
        }
        private void mCalDayEditor_Changed(object sender, EventArgs args)
        {
            fireCalDayChanged();
        }
        public void fireCalDayChanged()
        {
            if (DayChanged != null && mCalDayEditor != null)
            {
                DayChanged(this, new CalDayChangedEventArgs(mCalDayEditor));
            }
        }

        protected override void SetControlValueCore(Control control, Cell cell)
        {
            // A null value or one that is not a CalDayValue leaves the control holding a new empty
            // CalDayValue rather than a previous cell's value.
            Object calDay = cell.Value;
            if (calDay == null)
            {
                ((CalDay)control).Value = new CalDayValue();
                return;
            }
            if ((object)cell == cell.NullValue)
            {
                ((CalDay)control).Value = new CalDayValue();
                return;
            }

            if (calDay is CalDayValue)
            {
                ((CalDay)control).Value = (CalDayValue)calDay;
            }
            else
            {
                ((CalDay)control).Value = new CalDayValue();
                return;
            }
        }
        protected override Object GetControlValueCore(Control control, Cell cell, Type returnDataType)
        {
            // Returns the control's value unchanged, whatever returnDataType the grid asks for.
            return ((CalDay)control).Value;
        }
    }
}
