/*
 * A grid cell editor that shows one of two values as link-label text and flips between them on a
 * click or on releasing Space or Return. Activation stores the cell in the control's Tag and
 * attaches the click and key handlers, and deactivation clears the Tag and detaches them, so
 * toggling depends on activation having run first. Values pass between cell and label as text:
 * SetControlValueCore maps the cell value to Text1 or Text2, toggle swaps the text and writes the
 * translated value back, and GetControlValueCore converts the text to the requested type.
 * CustomBoolEditor fixes the pair to true and false, shown as Yes and No.
 */
using System;
using Xceed.Grid;
using Xceed.Grid.Editors;
using System.Windows.Forms;
using System.Drawing;
using west.util;

namespace dissomaster
{
	/// <summary>
	/// Possible values: true, false
	/// </summary>
	/// <remarks>
	/// Contrast with BoolEditor, which does not handle the activation mouse click.
	/// This editor activates on single click and toggles value.
	///  Inspired by
	/// http://www.codeproject.com/Articles/13682/Xceed-DataGrid-for-Winforms-Code-Project-Tips-Tric.aspx#_Toc108998305
	/// </remarks>
	public class ToggleEditor<T> : CellEditorManager
	{
		#region constructors

		/// <summary>
		/// The chained constructor first sets both values to default(T), and this body then
		/// replaces them with the first two keys StringEnumerator gives for T, so T must yield at
		/// least two keys.
		/// </summary>
		public ToggleEditor()
			: this(default(T), default(T))
		{
			T[] keys = StringEnumerator<T>.GetKeys();
			mValue1 = keys[0];
			mValue2 = keys[1];
			mText1 = StringEnumerator<T>.ToShortString(mValue1);
			mText2 = StringEnumerator<T>.ToShortString(mValue2);
		}

		public ToggleEditor(T value1, T value2)
			: this(value1, value2, null, null)
		{ }

		public ToggleEditor(T value1, T value2, string text1, string text2)
			: this(value1, value2, text1, text2, new LinkLabel())
		{ }

		public ToggleEditor(T value1, T value2, LinkLabel template)
			: this(value1, value2, null, null, template, true)
		{ }

		public ToggleEditor(T value1, T value2, string text1, string text2, LinkLabel template)
			: this(value1, value2, text1, text2, template, true)
		{ }

		/// <summary>
		/// A null text falls back to the value's ToString, so ToggleEditor&lt;bool&gt;(true, false)
		/// shows "True" and "False".
		/// </summary>
		protected ToggleEditor(T value1, T value2, string text1, string text2, LinkLabel templateControl, bool handleActivationClick)
			: base(templateControl, "", true, handleActivationClick)
		{
			mValue1 = value1;
			mValue2 = value2;
			mText1 = (text1 != null) ? text1 : value1.ToString();
			mText2 = (text2 != null) ? text2 : value2.ToString();
		}
		#endregion

		#region protected data
		/// <summary>
		/// Every constructor overwrites these initial values; only mValue1 is matched by text, and
		/// any other text maps to mValue2.
		/// </summary>
		protected T mValue1 = default(T); // acts as true
		protected T mValue2 = default(T); // acts as false
		protected string mText1 = "Yes"; // displayed text for true
		protected string mText2 = "No"; // displayed text for false
		#endregion

		protected override void ActivateControlCore(Control control, Xceed.Grid.Cell cell)
		{
			base.ActivateControlCore(control, cell);
			// The handlers only receive the sender, so the Tag is how toggle finds the cell to
			// write back to.
			control.Tag = cell;
			(control as LinkLabel).Click += new EventHandler(ToggleEditor_Click);
			(control as LinkLabel).KeyUp += new KeyEventHandler(ToggleEditor_KeyUp);
		}

		private void ToggleEditor_KeyUp(object sender, KeyEventArgs e)
		{
			// Only a Space or Return release toggles.
			if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
				toggle(sender as LinkLabel);
		}

		protected override void DeactivateControlCore(Control control, Xceed.Grid.Cell cell)
		{
			// Removing with new delegate instances still detaches the handlers, because delegates
			// compare by target and method, so repeated activations do not stack handlers.
			control.Tag = null;
			(control as LinkLabel).Click -= new EventHandler(ToggleEditor_Click);
			(control as LinkLabel).KeyUp -= new KeyEventHandler(ToggleEditor_KeyUp);
			base.DeactivateControlCore(control, cell);
		}

		private void ToggleEditor_Click(object sender, EventArgs e)
		{
			toggle(sender as LinkLabel);
		}

		private void toggle(LinkLabel control)
		{
			// The text is flipped first and then translated back into the value: with Yes/No,
			// "Yes" becomes "No" and the cell gets mValue2, while an empty label becomes "Yes" and
			// gets mValue1.
			Cell cell = control.Tag as Cell;
			control.Text = toggleText(control.Text);
			cell.Value = translateText(control.Text);
		}

		protected override bool IsInputKeyCore(Control control, Xceed.Grid.Cell cell, Keys keyData)
		{
			// Only Return is reported as an input key for the control.
			return (keyData == Keys.Return);
		}

		protected override bool IsActivationKeyCore(Xceed.Grid.Cell cell, Keys keyData)
		{
			// Space or Return starts editing from the grid.
			if (keyData == Keys.Space || keyData == Keys.Return)
				return true;
			else
				return false;
		}

		protected string Text1
		{
			get { return mText1; }
			set { mText1 = value; }
		}

		protected string Text2
		{
			get { return mText2; }
			set { mText2 = value; }
		}

		protected T translateText(string boolText)
		{
			// The comparison ignores case, and any text that is not Text1, including an empty
			// string, yields mValue2.
			return boolText.ToLower() == Text1.ToLower() ? mValue1 : mValue2;
		}

		protected string toggleText(string boolText)
		{
			// Returns the text opposite to the value the given text stands for.
			return translateText(boolText).Equals(mValue1) ? Text2 : Text1;
		}
		protected override object GetControlValueCore(Control control, Xceed.Grid.Cell cell, Type returnDataType)
		{
			LinkLabel labelControl = control as LinkLabel;
			T labelValue = translateText(labelControl.Text);
			// For a bool? column the conversion targets bool, since Convert.ChangeType cannot
			// produce a Nullable type directly.
			Type underlyingType = Nullable.GetUnderlyingType(returnDataType);
			if (underlyingType != null)
				returnDataType = underlyingType;
			return Convert.ChangeType(labelValue, returnDataType, cell.FormatProvider);
		}

		protected override void SetControlValueCore(Control control, Xceed.Grid.Cell cell)
		{
			object cellValue = cell.Value;
			LinkLabel labelControl = control as LinkLabel;
			// A null, DBNull, empty-string or grid null value shows blank text rather than either
			// choice.
			if (cellValue == null || cellValue == DBNull.Value
			 || String.Empty.Equals(cellValue)
			 || cellValue.Equals(cell.NullValue))
			{
				labelControl.Text = String.Empty;
				return;
			}

			// Any value not equal to mValue1 is shown as Text2.
			labelControl.Text = cellValue.Equals(mValue1) ? Text1 : Text2;
		}

		protected override void SetControlAppearanceCore(Control control, Cell cell)
		{
			CommonSetControlAppearance(control as LinkLabel, cell);
		}

		protected override void CalculateEditorBoundsCore(Control control, Xceed.Grid.Cell cell,
			ref Rectangle bounds)
		{
			// Shrinks the editor by one pixel on each side inside the cell.
			bounds.Inflate(-1, -1);
		}

		/// <summary>
		/// Copies the cell's display font, colors and alignment onto the label; it is static and
		/// internal so other editors can reuse it.
		/// </summary>
		internal static void CommonSetControlAppearance(LinkLabel control, Cell cell)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			StatelessVisualGridElementStyle displayStyle = cell.GetDisplayVisualStyle(VisualGridElementState.None);
			control.Font = displayStyle.Font;

			// If the control rejects the style color, the catch retries with the same color made
			// fully opaque (alpha 255).
			Color testColor = displayStyle.BackColor;
			try
			{
				control.BackColor = testColor;
			}
			catch
			{
				control.BackColor = Color.FromArgb(255, testColor);
			}

			testColor = displayStyle.ForeColor;
			try
			{
				// Setting the visited and active link colors to LinkColor keeps the label's color
				// from changing after it is clicked.
				control.VisitedLinkColor = control.ActiveLinkColor = control.LinkColor;
				control.ForeColor = testColor;
			}
			catch
			{
				control.ForeColor = Color.FromArgb(255, testColor);
			}

			// Justify is treated like Center on both axes, and any alignment not matched below
			// keeps MiddleCenter.
			ContentAlignment textAlign = ContentAlignment.MiddleCenter;
			switch (displayStyle.HorizontalAlignment)
			{
				case Xceed.Grid.HorizontalAlignment.Center:
				case Xceed.Grid.HorizontalAlignment.Justify:
					switch (displayStyle.VerticalAlignment)
					{
						case Xceed.Grid.VerticalAlignment.Center:
						case Xceed.Grid.VerticalAlignment.Justify:
							textAlign = ContentAlignment.MiddleCenter;
							break;

						case Xceed.Grid.VerticalAlignment.Bottom:
							textAlign = ContentAlignment.BottomCenter;
							break;

						case Xceed.Grid.VerticalAlignment.Top:
							textAlign = ContentAlignment.TopCenter;
							break;
					}
					break;

				case Xceed.Grid.HorizontalAlignment.Left:
					switch (displayStyle.VerticalAlignment)
					{
						case Xceed.Grid.VerticalAlignment.Center:
						case Xceed.Grid.VerticalAlignment.Justify:
							textAlign = ContentAlignment.MiddleLeft;
							break;

						case Xceed.Grid.VerticalAlignment.Bottom:
							textAlign = ContentAlignment.BottomLeft;
							break;

						case Xceed.Grid.VerticalAlignment.Top:
							textAlign = ContentAlignment.TopLeft;
							break;
					}
					break;

				case Xceed.Grid.HorizontalAlignment.Right:
					switch (displayStyle.VerticalAlignment)
					{
						case Xceed.Grid.VerticalAlignment.Center:
						case Xceed.Grid.VerticalAlignment.Justify:
							textAlign = ContentAlignment.MiddleRight;
							break;

						case Xceed.Grid.VerticalAlignment.Bottom:
							textAlign = ContentAlignment.BottomRight;
							break;

						case Xceed.Grid.VerticalAlignment.Top:
							textAlign = ContentAlignment.TopRight;
							break;
					}
					break;
			}

			control.TextAlign = textAlign;
		}


		/// <summary>
		/// The activation click is always reported as handled.
		/// </summary>
		protected override bool HandleActivationClick(Control control, Cell cell, Point mousePosition)
		{
			return true;
		}
	}
	/// <summary>
	/// Pairs true with "Yes" and false with "No".
	/// </summary>
	public class CustomBoolEditor : ToggleEditor<bool>
	{
		public CustomBoolEditor() :base(true, false, "Yes", "No"){}
	}
}
