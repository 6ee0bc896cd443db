// Stand-in for Xceed.Grid's cells (Xceed WinForms grid, not served by any registry), written from the callers in the
// case screen: a cell holds a value, shows it through its CellViewerManager and is edited through its
// CellEditorManager; it raises events for clicks, the mouse, value changes and the steps of an edit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace Xceed.Grid
{
  /// <summary>Widths of the grid lines drawn on each side of a cell, given as left, right, top, bottom.</summary>
  public class Borders
  {
    public Borders(int left, int right, int top, int bottom)
    {
      Left = left;
      Right = right;
      Top = top;
      Bottom = bottom;
    }

    internal int Left { get; private set; }
    internal int Right { get; private set; }
    internal int Top { get; private set; }
    internal int Bottom { get; private set; }
  }

  public class LeavingEditEventArgs : EventArgs
  {
    internal LeavingEditEventArgs(object newValue)
    {
      NewValue = newValue;
    }

    /// <summary>The value the edit will store; a handler may replace it.</summary>
    public object NewValue { get; set; }
  }

  public delegate void LeavingEditEventHandler(object sender, LeavingEditEventArgs e);

  public class EditLeftEventArgs : EventArgs
  {
    internal EditLeftEventArgs()
    {
    }
  }

  public delegate void EditLeftEventHandler(object sender, EditLeftEventArgs e);

  public class CellValidationErrorEventArgs : EventArgs
  {
    internal CellValidationErrorEventArgs(Exception error)
    {
      Error = error;
    }

    /// <summary>Set to true to end the edit and put back the value the cell had before it.</summary>
    public bool CancelEdit { get; set; }

    internal Exception Error { get; private set; }
  }

  public delegate void CellValidationErrorEventHandler(object sender, CellValidationErrorEventArgs e);

  /// <summary>A cell of a row, under one column.</summary>
  public abstract class Cell : GridElement
  {
    private static readonly Borders DefaultBorders = new Borders(0, 1, 0, 1);

    private CellRow mParentRow;
    private Column mParentColumn;
    private object mValue;
    private object mNullValue;
    private CellViewerManager mViewer;
    private CellEditorManager mEditor;
    private bool mReadOnly;
    private bool mCanBeCurrent = true;
    private CellEditorDisplayConditions? mDisplayConditions;
    private string mErrorDescription = string.Empty;
    private IFormatProvider mFormatProvider = CultureInfo.CurrentCulture;
    private string mFormatSpecifier;

    public event EventHandler Click;
    public event EventHandler MouseEnter;
    public event EventHandler MouseLeave;
    public event EventHandler ValueChanged;
    public event EventHandler FontChanged;
    public event LeavingEditEventHandler LeavingEdit;
    public event EditLeftEventHandler EditLeft;
    public event CellValidationErrorEventHandler ValidationError;

    protected Cell(Column parentColumn)
    {
      mParentColumn = parentColumn;
    }

    /// <summary>Copies everything of <paramref name="template"/>, its event handlers included.</summary>
    protected Cell(Cell template) : base(template)
    {
      mParentColumn = template.mParentColumn;
      mValue = template.mValue;
      mNullValue = template.mNullValue;
      mViewer = template.mViewer;
      mEditor = template.mEditor;
      mReadOnly = template.mReadOnly;
      mCanBeCurrent = template.mCanBeCurrent;
      mDisplayConditions = template.mDisplayConditions;
      mFormatProvider = template.mFormatProvider;
      mFormatSpecifier = template.mFormatSpecifier;
      Click = template.Click;
      MouseEnter = template.MouseEnter;
      MouseLeave = template.MouseLeave;
      ValueChanged = template.ValueChanged;
      FontChanged = template.FontChanged;
      LeavingEdit = template.LeavingEdit;
      EditLeft = template.EditLeft;
      ValidationError = template.ValidationError;
    }

    /// <summary>Makes the copy of this cell that a row made from a template gets.</summary>
    protected abstract Cell CreateInstance();

    internal Cell Clone()
    {
      return CreateInstance();
    }

    internal void Attach(CellRow row, Column column)
    {
      mParentRow = row;
      mParentColumn = column;
    }

    public override GridControl GridControl
    {
      get { return mParentRow != null ? mParentRow.GridControl : null; }
    }

    public GridControl ParentGrid
    {
      get { return GridControl; }
    }

    public CellRow ParentRow
    {
      get { return mParentRow; }
    }

    internal Column ParentColumn
    {
      get { return mParentColumn; }
    }

    public object Value
    {
      get { return mValue; }
      set
      {
        if (Equals(mValue, value))
        {
          return;
        }
        mValue = value;
        GridControl grid = GridControl;
        if (grid != null)
        {
          grid.OnCellValueChanged(this);
        }
        EventHandler handler = ValueChanged;
        if (handler != null)
        {
          handler(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>The value that stands for "no value".</summary>
    public object NullValue
    {
      get { return mNullValue; }
      set { mNullValue = value; }
    }

    public CellViewerManager CellViewerManager
    {
      get { return mViewer; }
      set
      {
        mViewer = value;
        GridControl grid = GridControl;
        if (grid != null)
        {
          grid.InvalidateLayout();
        }
      }
    }

    public CellEditorManager CellEditorManager
    {
      get { return mEditor; }
      set
      {
        GridControl grid = GridControl;
        if (grid != null)
        {
          grid.OnCellEditorChanging(this);
        }
        mEditor = value;
        if (grid != null)
        {
          grid.InvalidateLayout();
        }
      }
    }

    /// <summary>True when the cell, its row, its column or its grid is read-only.</summary>
    public bool ReadOnly
    {
      get
      {
        return mReadOnly
          || (mParentRow != null && mParentRow.ReadOnly)
          || (mParentColumn != null && mParentColumn.ReadOnly)
          || (GridControl != null && GridControl.ReadOnly);
      }
      set
      {
        mReadOnly = value;
        GridControl grid = GridControl;
        if (grid != null)
        {
          grid.InvalidateEditors();
        }
      }
    }

    /// <summary>Whether a click or the keyboard may make this cell the grid's current cell.</summary>
    public bool CanBeCurrent
    {
      get { return mCanBeCurrent; }
      set
      {
        mCanBeCurrent = value;
        GridControl grid = GridControl;
        if (grid != null)
        {
          grid.InvalidateEditors();
        }
      }
    }

    /// <summary>When the cell shows its editor; unless set on the cell, the grid's setting.</summary>
    public CellEditorDisplayConditions CellEditorDisplayConditions
    {
      get
      {
        if (mDisplayConditions.HasValue)
        {
          return mDisplayConditions.Value;
        }
        GridControl grid = GridControl;
        return grid != null ? grid.CellEditorDisplayConditions : CellEditorDisplayConditions.None;
      }
      set
      {
        mDisplayConditions = value;
        GridControl grid = GridControl;
        if (grid != null)
        {
          grid.InvalidateEditors();
        }
      }
    }

    /// <summary>Makes the cell follow the grid's CellEditorDisplayConditions again.</summary>
    public void ResetCellEditorDisplayConditions()
    {
      mDisplayConditions = null;
      GridControl grid = GridControl;
      if (grid != null)
      {
        grid.InvalidateEditors();
      }
    }

    /// <summary>The control shown over the cell while it is edited or shows its editor, else null.</summary>
    public System.Windows.Forms.Control CellEditorControl
    {
      get
      {
        GridControl grid = GridControl;
        return grid != null ? grid.GetHostedControl(this) : null;
      }
    }

    public bool IsBeingEdited
    {
      get
      {
        GridControl grid = GridControl;
        return grid != null && grid.EditedCell == this;
      }
    }

    public bool IsMouseOver
    {
      get
      {
        GridControl grid = GridControl;
        return grid != null && grid.MouseOverCell == this;
      }
    }

    /// <summary>Text of the error the cell shows; an empty text shows none.</summary>
    public string ErrorDescription
    {
      get { return mErrorDescription; }
      set
      {
        mErrorDescription = value ?? string.Empty;
        OnAppearanceChanged();
      }
    }

    public IFormatProvider FormatProvider
    {
      get { return mFormatProvider; }
      set { mFormatProvider = value ?? CultureInfo.CurrentCulture; }
    }

    /// <summary>Format string the viewer shows the value with (as in ToString(format)).</summary>
    public string FormatSpecifier
    {
      get { return mFormatSpecifier; }
      set
      {
        mFormatSpecifier = value;
        OnAppearanceChanged();
      }
    }

    /// <summary>Widths of the grid lines drawn around the cell.</summary>
    public virtual Borders Borders
    {
      get { return DefaultBorders; }
    }

    /// <summary>The cell's area inside its borders, in the grid's client coordinates.</summary>
    public Rectangle ClientRectangle
    {
      get
      {
        GridControl grid = GridControl;
        return grid != null ? grid.GetCellClientRectangle(this) : Rectangle.Empty;
      }
    }

    public StatelessVisualGridElementStyle GetDisplayVisualStyle(VisualGridElementState state)
    {
      GridControl grid = GridControl;
      Color fore = ForeColor;
      Color back = BackColor;
      if (grid != null && mErrorDescription.Length > 0 && (grid.ErrorBehaviors & ErrorBehaviors.Display) != 0)
      {
        fore = grid.ErrorForeColor;
        back = grid.ErrorBackColor;
      }
      return new StatelessVisualGridElementStyle(back, fore, Font, HorizontalAlignment, VerticalAlignment);
    }

    internal override Font AmbientFont
    {
      get { return mParentRow != null ? mParentRow.Font : base.AmbientFont; }
    }

    internal override Color AmbientBackColor
    {
      get { return mParentRow != null ? mParentRow.BackColor : base.AmbientBackColor; }
    }

    internal override Color AmbientForeColor
    {
      get { return mParentRow != null ? mParentRow.ForeColor : base.AmbientForeColor; }
    }

    internal override HorizontalAlignment AmbientHorizontalAlignment
    {
      get
      {
        if (mParentColumn != null && mParentColumn.LocalHorizontalAlignment.HasValue)
        {
          return mParentColumn.LocalHorizontalAlignment.Value;
        }
        return mParentRow != null ? mParentRow.HorizontalAlignment : base.AmbientHorizontalAlignment;
      }
    }

    internal override VerticalAlignment AmbientVerticalAlignment
    {
      get
      {
        if (mParentColumn != null && mParentColumn.LocalVerticalAlignment.HasValue)
        {
          return mParentColumn.LocalVerticalAlignment.Value;
        }
        return mParentRow != null ? mParentRow.VerticalAlignment : base.AmbientVerticalAlignment;
      }
    }

    internal override void OnFontChanged()
    {
      base.OnFontChanged();
      RaiseFontChanged();
    }

    internal override void OnAmbientFontChanged()
    {
      if (IsFontAmbient)
      {
        RaiseFontChanged();
      }
    }

    private void RaiseFontChanged()
    {
      EventHandler handler = FontChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    internal void RaiseClick()
    {
      EventHandler handler = Click;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    internal void RaiseMouseEnter()
    {
      EventHandler handler = MouseEnter;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    internal void RaiseMouseLeave()
    {
      EventHandler handler = MouseLeave;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    internal void RaiseLeavingEdit(LeavingEditEventArgs e)
    {
      LeavingEditEventHandler handler = LeavingEdit;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    internal void RaiseEditLeft()
    {
      EditLeftEventHandler handler = EditLeft;
      if (handler != null)
      {
        handler(this, new EditLeftEventArgs());
      }
    }

    internal void RaiseValidationError(CellValidationErrorEventArgs e)
    {
      CellValidationErrorEventHandler handler = ValidationError;
      if (handler != null)
      {
        handler(this, e);
      }
    }
  }

  /// <summary>A cell of a data row.</summary>
  public class DataCell : Cell
  {
    public DataCell(Column parentColumn) : base(parentColumn)
    {
    }

    protected DataCell(DataCell template) : base(template)
    {
    }

    protected override Cell CreateInstance()
    {
      return new DataCell(this);
    }
  }

  /// <summary>A cell of a column manager (header) row: it shows its value, or its column's field name.</summary>
  internal sealed class ColumnManagerCell : Cell
  {
    public ColumnManagerCell(Column parentColumn) : base(parentColumn)
    {
      CanBeCurrent = false;
    }

    private ColumnManagerCell(ColumnManagerCell template) : base(template)
    {
    }

    protected override Cell CreateInstance()
    {
      return new ColumnManagerCell(this);
    }
  }

  /// <summary>The cells of a row, one per column, in the order of the grid's columns.</summary>
  public class CellList : IEnumerable<Cell>
  {
    private readonly List<Cell> mCells = new List<Cell>();

    internal CellList()
    {
    }

    public Cell this[int index]
    {
      get { return mCells[index]; }
    }

    internal int Count
    {
      get { return mCells.Count; }
    }

    internal void Add(Cell cell)
    {
      mCells.Add(cell);
    }

    public IEnumerator<Cell> GetEnumerator()
    {
      return mCells.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
