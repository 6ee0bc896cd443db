// Stand-in for Xceed.Editors' WinNumericTextBox (Xceed WinForms editors, not served by any registry): a text box
// that accepts numbers only, written from the callers in the case screen (Value, ValueChanged, TextBoxArea,
// BorderStyle, InputMode, TextPadding). It is a UserControl around a borderless TextBox, so Enter, Leave,
// Validating and Validated work as for any WinForms container.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Xceed.UI;

namespace Xceed.Editors
{
  /// <summary>How the box draws its edge.</summary>
  public enum EnhancedBorderStyle
  {
    Fixed3D,
    None,
  }

  /// <summary>Which numbers the box accepts.</summary>
  public enum NumericInputModes
  {
    /// <summary>Numbers with a decimal part.</summary>
    Float,
  }

  /// <summary>The text part of an editor; RawText is the text exactly as typed.</summary>
  public class TextBoxArea : TextBox
  {
    public string RawText
    {
      get { return Text; }
      set { Text = value; }
    }
  }

  /// <summary>The text part of a <see cref="WinNumericTextBox"/>: it refuses characters that cannot be part of a number.</summary>
  public class NumericTextBoxArea : TextBoxArea
  {
    private readonly WinNumericTextBox mOwner;

    internal NumericTextBoxArea(WinNumericTextBox owner)
    {
      mOwner = owner;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (!char.IsControl(e.KeyChar) && !mOwner.AcceptsChar(e.KeyChar, SelectionStart, SelectionLength))
      {
        e.Handled = true;
      }
      base.OnKeyPress(e);
    }
  }

  /// <summary>
  /// A numeric input box. <see cref="Value"/> is the typed number as a double, 0 while the box is empty; it
  /// accepts any number type when set.
  /// </summary>
  public class WinNumericTextBox : UserControl
  {
    private readonly NumericTextBoxArea mArea;
    private decimal? mValue;
    private bool mSettingText;
    private EnhancedBorderStyle mBorderStyle = EnhancedBorderStyle.Fixed3D;
    private NumericInputModes mInputMode = NumericInputModes.Float;
    private Margins mTextPadding = new Margins(2);

    public event EventHandler ValueChanged;

    public WinNumericTextBox()
    {
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
      BackColor = SystemColors.Window;
      mArea = new NumericTextBoxArea(this);
      mArea.BorderStyle = System.Windows.Forms.BorderStyle.None;
      mArea.TextChanged += area_TextChanged;
      Controls.Add(mArea);
      Size = new Size(100, Font.Height + mTextPadding.Top + mTextPadding.Bottom);
      layoutArea();
    }

    /// <summary>The number shown, as a double, or 0 when the box is empty.</summary>
    public object Value
    {
      get { return decimal.ToDouble(mValue ?? 0m); }
      set
      {
        decimal? newValue = null;
        if (value != null && value != DBNull.Value)
        {
          string s = value as string;
          if (s != null)
          {
            newValue = parse(s);
          }
          else
          {
            // Dividing by 1.000… drops trailing zeros, so 24.00m shows as "24".
            newValue = Convert.ToDecimal(value, CultureInfo.InvariantCulture) / 1.000000000000000000000000000000000m;
          }
        }
        mSettingText = true;
        try
        {
          mArea.Text = newValue.HasValue ? newValue.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }
        finally
        {
          mSettingText = false;
        }
        setValue(newValue);
      }
    }

    /// <summary>The inner text box.</summary>
    public NumericTextBoxArea TextBoxArea
    {
      get { return mArea; }
    }

    /// <summary>The box's edge: a sunken border or none.</summary>
    public new EnhancedBorderStyle BorderStyle
    {
      get { return mBorderStyle; }
      set
      {
        mBorderStyle = value;
        Invalidate();
      }
    }

    public NumericInputModes InputMode
    {
      get { return mInputMode; }
      set { mInputMode = value; }
    }

    /// <summary>Space between the box's edge and its text.</summary>
    public Margins TextPadding
    {
      get { return mTextPadding; }
      set
      {
        mTextPadding = value;
        layoutArea();
        Invalidate();
      }
    }

    /// <summary>The typed text as a number (group separators allowed); null for empty or unreadable text.</summary>
    internal decimal? ParsedText
    {
      get { return parse(mArea.Text); }
    }

    internal bool AcceptsChar(char c, int selectionStart, int selectionLength)
    {
      NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
      if (char.IsDigit(c))
      {
        return true;
      }
      string text = mArea.Text.Remove(selectionStart, Math.Min(selectionLength, mArea.Text.Length - selectionStart));
      string s = c.ToString();
      if (s == nfi.NegativeSign)
      {
        return selectionStart == 0 && !text.Contains(nfi.NegativeSign);
      }
      if (s == nfi.NumberDecimalSeparator)
      {
        return mInputMode == NumericInputModes.Float && !text.Contains(nfi.NumberDecimalSeparator);
      }
      return s == nfi.NumberGroupSeparator;
    }

    private static decimal? parse(string text)
    {
      decimal d;
      if (text != null && decimal.TryParse(text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out d))
      {
        return d;
      }
      return null;
    }

    private void area_TextChanged(object sender, EventArgs e)
    {
      if (!mSettingText)
      {
        setValue(parse(mArea.Text));
      }
    }

    private void setValue(decimal? newValue)
    {
      if (newValue == mValue)
      {
        return;
      }
      mValue = newValue;
      OnValueChanged(EventArgs.Empty);
    }

    protected virtual void OnValueChanged(EventArgs e)
    {
      EventHandler handler = ValueChanged;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    private void layoutArea()
    {
      if (mArea == null)
      {
        return;
      }
      Rectangle r = ClientRectangle;
      int width = Math.Max(0, r.Width - mTextPadding.Left - mTextPadding.Right);
      int height = mArea.PreferredHeight;
      int inner = r.Height - mTextPadding.Top - mTextPadding.Bottom;
      int top = mTextPadding.Top + Math.Max(0, (inner - height) / 2);
      mArea.SetBounds(mTextPadding.Left, top, width, height);
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);
      layoutArea();
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      layoutArea();
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
      layoutArea();
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
      base.OnBackColorChanged(e);
      if (mArea != null)
      {
        mArea.BackColor = BackColor;
      }
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
      base.OnForeColorChanged(e);
      if (mArea != null)
      {
        mArea.ForeColor = ForeColor;
      }
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      Invalidate();
    }

    /// <summary>A click on the padding puts the caret into the text.</summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (mArea != null)
      {
        mArea.Focus();
      }
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      if (mArea != null)
      {
        mArea.Focus();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (mBorderStyle == EnhancedBorderStyle.Fixed3D)
      {
        ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.SunkenOuter);
      }
    }
  }
}
