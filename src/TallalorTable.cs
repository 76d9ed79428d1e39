/*
 * Shows a grid of WinForms controls whose rows share one set of columns, with a header row that
 * can resize those columns. TallalorTable keeps the column list and the row list. It listens to
 * its own ControlAdded and ControlRemoved events to register each TallalorTableRow and hand it the
 * table reference, the scroll offset and the shared column list. Each row's layoutControls puts
 * its i-th child into column i and calls back ColumnAdd when it has more children than columns.
 * Header drags and double-clicks go through ColumnWidthChange or ColumnRequiredWidthSet, which
 * shift the later columns and push the list back into every row. Painting an auto-scrolling direct
 * child sets XOffset, which moves every row sideways.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.BRARENIA.SPT.Widgets;

namespace Agilent.BRARENIA.SPT.Widgets
{

  /// <summary>
  /// One column's left edge in the table's client coordinates, its width, and its header text; the
  /// table keeps each ColumnStart equal to the previous column's start plus its width.
  /// </summary>
  public struct ColumnInfo {

    public int ColumnWidth;
    public int ColumnStart;
    public string Description;

    public ColumnInfo(int columnStart, int columnWidth, string description) {

      /* If Instantiating a 'default-constructor' struct, set it like
           ColumnInfo ci = new ColumnInfo(-1, -1, "");
         instead of 
           ColumnInfo ci = new ColumnInfo(); 
      */
      ColumnWidth = columnWidth;
      ColumnStart = columnStart;
      Description = description;  // column header string
    }

  }

  /// <summary>
  /// A Collection of rows, each of which contains a Collection of Controls in columns.
  /// If <code>AutoLayout</code> is <code>true</code>, then
  /// 		1) rows are positioned below one another.
  /// 		2) columns are positioned adjacent to each other according to the sizes set in ColumnList
  /// Otherwise, you will need to handle the layout yourself.
  /// </summary>
  public class TallalorTable : System.Windows.Forms.UserControl
  {
    public System.Windows.Forms.ImageList ImageList;		// images to be used in TableRows
    /// <summary>
    /// ColumnAdd raises narrower widths to this value, and ColumnWidthChange never shrinks a column
    /// below it.
    /// </summary>
    const int MIN_COLUMN_WIDTH = 20;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// These delegates are created once so that ControlAddedHandler can attach them to nested
    /// containers and ControlRemovedHandler can detach the same instances.
    /// </summary>
    private ControlEventHandler controlAddedHandler = null;
    private ControlEventHandler controlRemovedHandler = null;
    private PaintEventHandler controlPaintHandler = null;
    /// <summary>
    /// An offset that affects the columns and is synchronized with the Horizontal scroll position when the last
    /// auto-scrolling control ("table" or a parent scrollable container) is scrolled.
    /// </summary>
    int xOffset = 0;
    /// <summary>
    /// Rows in the order they were added to Controls; ControlAddedHandler appends them and
    /// ControlRemovedHandler, Clear and Dispose take them out.
    /// </summary>
    ArrayList rowList = new ArrayList();
    /// <summary>
    /// The same ArrayList instance is handed to every row, so a row sees column changes; because
    /// ColumnInfo is a struct, every change must write the element back into the list.
    /// </summary>
    ArrayList columnList = new ArrayList();
    /// <summary>
    /// Header texts by column index; ColumnAdd reads the entry at the new column's index, and the
    /// header row measures these strings when it fits a column to its text.
    /// </summary>
    ArrayList columnDescriptions = new ArrayList();
    bool _autoLayout = false;

    /// <summary>
    /// Write-only; it does something only when the value changes, and each row then relays out its
    /// controls to the new offset.
    /// </summary>
    public int XOffset {		// value <0 means scrolling to the right by that much
      set {
        if (value!=xOffset) {
          xOffset=value;
          this.SuspendLayout();
          // tell all Rows:
          foreach (TallalorTableRow row in rowList) {
            row.XOffset = xOffset;
          }
          this.ResumeLayout();
        }
      }
    }
    /// <summary>
    /// A new array on each call, in add order; changing it does not change the table.
    /// </summary>
    public TallalorTableRow[] Rows {		// return all the rows as an array - they should be added in display order
      get {
        return (TallalorTableRow[])rowList.ToArray(typeof(TallalorTableRow));
      }
    }
    /// <summary>
    /// Copies of the ColumnInfo values, so writing to an element has no effect on the table; use
    /// ColumnWidthSet or ColumnWidthChange instead.
    /// </summary>
    public ColumnInfo[] ColumnList {			// return all the columns as an array
      get {
        return (ColumnInfo[])columnList.ToArray(typeof(ColumnInfo));
      }
    }

    /// <summary>
    /// The live list is returned; replacing it does not retitle existing columns, because
    /// descriptions are copied into ColumnInfo only when a column is added.
    /// </summary>
    public ArrayList ColumnDescriptions {
      get {
        return columnDescriptions;
      }
      set {
        columnDescriptions = value;
      }
    }

    /// <summary>
    /// Read only when a row is added, so changing it does not reposition rows that are already in
    /// the table.
    /// </summary>
    public bool AutoLayout {
      get {
        return _autoLayout;
      }
      set {
        _autoLayout = value;
      }
    }

    private System.EventHandler totalColWidthChanged;
    /// <summary>
    /// Raised after ColumnAdd and ColumnWidthChange; add and remove lock on the instance through
    /// the Synchronized attribute.
    /// </summary>
    public event System.EventHandler TotalColWidthChanged {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add {totalColWidthChanged+=value;}
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove {totalColWidthChanged-=value;}
    }

    /// <summary>
    /// Hooks the table's own ControlAdded and ControlRemoved events, so that a row added with
    /// Controls.Add gets registered.
    /// </summary>
    public TallalorTable() {
      SetStyle(ControlStyles.DoubleBuffer, true);
      InitializeComponent();
      controlAddedHandler = new ControlEventHandler(ControlAddedHandler);
      controlRemovedHandler = new ControlEventHandler(ControlRemovedHandler);
      controlPaintHandler = new PaintEventHandler(ControlPaintHandler);
      ControlAdded += controlAddedHandler;
      ControlRemoved += controlRemovedHandler;
      Paint += new PaintEventHandler(paintHandler);
    }

    public void Clear() {
      Clear(true);
    }

    /// <summary>
    /// With clearRow false the rows are not disposed; Controls.Clear only removes them, and rowList
    /// is emptied either way.
    /// </summary>
    public void Clear(bool clearRow) {
      /* Clearing the containing control removes the row list but not the rows themselves.
       * This function removes and clears the rows.
       */
      if (this.ContainsFocus) {
        // Focus moves to the table so that it does not stay inside a row that is about to be
        // removed.
        this.Focus();
      }
      while (clearRow && rowList.Count > 0) {
        TallalorTableRow row = (TallalorTableRow) rowList[0];
        // The row leaves rowList before Controls.Remove, so the Remove in ControlRemovedHandler
        // finds nothing to take out.
        rowList.RemoveAt(0);
        base.Controls.Remove(row);
        row.Dispose();
      }
      rowList.Clear();
      ColumnClear();
      // Removes every other child and, when clearRow is false, the rows that are still there.
      this.Controls.Clear();
    }

    /// <summary>
    /// Clears the shared list in place and pushes it to each row. A row that still holds controls
    /// then finds more controls than columns in layoutControls, so it calls ColumnAdd and rebuilds
    /// the columns from its control widths.
    /// </summary>
    public void ColumnClear() {
      columnList.Clear();
      foreach (TallalorTableRow row in rowList) {
        row.ColumnList = columnList;		// clearing the table columns removes all columns of rows too.
      }
    }

    /// <summary>
    /// Changes one column's width and moves every later column by the same amount. Example: widths
    /// 100, 50, 80 and starts 0, 100, 150; ColumnWidthChange(1, -40) would give 10, so widthDiff is
    /// clamped to -30, column 1 becomes 20 wide and column 2 starts at 120. A colIndex outside the
    /// list makes ArrayList throw.
    /// </summary>
    public void ColumnWidthChange(int colIndex, int widthDiff) {
      this.SuspendLayout();
      ColumnInfo colInfo;

      // This unboxes a copy of the struct; the write-back below is what stores the new width.
      colInfo = (ColumnInfo) columnList[colIndex];

      // keeping a minimum width for the column.
      if (colInfo.ColumnWidth + widthDiff < MIN_COLUMN_WIDTH) {
        widthDiff = MIN_COLUMN_WIDTH - colInfo.ColumnWidth;
      }
      // modify the one right before - change its width
      colInfo.ColumnWidth = colInfo.ColumnWidth + widthDiff;
      columnList[colIndex] = colInfo;

      // change rest up to end
      for (int j = colIndex +1; j < columnList.Count; j++) { 
        colInfo = (ColumnInfo) columnList[j];
        colInfo.ColumnStart = colInfo.ColumnStart + widthDiff;
        columnList[j] = colInfo;
      }
      // sync. rows, then rows' controls to the updated column widths
      foreach (TallalorTableRow row in rowList) {
        row.ColumnList = columnList;
      }
      if (totalColWidthChanged != null) {
        totalColWidthChanged(this, new EventArgs());
      }
      this.ResumeLayout();
    }

    /// <summary>
    /// The diff is worked out from a copied array and then clamped by ColumnWidthChange. Example:
    /// newWidth 5 on a 50 px column gives -45, which is clamped to -30, so the result is 20, not 5.
    /// </summary>
    public void ColumnWidthSet(int colIndex, int newWidth) {
      int widthDiff = newWidth - ColumnList[colIndex].ColumnWidth;

      if (widthDiff != 0) {
        ColumnWidthChange(colIndex, widthDiff);
      }
    }

    /// <summary>
    /// Adds a column right after the last one. Example: the last column starts at 120 and is 80
    /// wide, so the new column starts at 200. It takes its description from columnDescriptions at
    /// index Count, or an empty string if there is none.
    /// </summary>
    public void ColumnAdd(int width) {
      ColumnInfo newColInfo;
      ColumnInfo lastColInfo;
      int lastColEnd = 0;
      string description = "";

      if (columnList.Count > 0) {
        lastColInfo = (ColumnInfo) columnList[columnList.Count-1];
        lastColEnd = lastColInfo.ColumnStart + lastColInfo.ColumnWidth;
      }
      if (columnDescriptions.Count > columnList.Count) {
        description = columnDescriptions[columnList.Count].ToString();
      }
      if (width < MIN_COLUMN_WIDTH)
        width = MIN_COLUMN_WIDTH;

      newColInfo = new ColumnInfo(lastColEnd, width, description);
      columnList.Add(newColInfo);

      // When a row's layoutControls made this call, this loop lays out that same row again while
      // it is still in its own layout.
      foreach (TallalorTableRow row in rowList) {
        row.ColumnList = columnList;
      }
      if (totalColWidthChanged != null) {
        totalColWidthChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Fits a column to the widest width any row reports. Rows return -1 when they have no control
    /// or no recorded width there, and width starts at 0. So if no row reports a width, the diff is
    /// minus the current width and ColumnWidthChange leaves the column at 20. An index past the
    /// last column is ignored.
    /// </summary>
    public void ColumnRequiredWidthSet(int colIndex) {
      int width = 0;

      if (colIndex >= columnList.Count)
        return;

      foreach (TallalorTableRow row in rowList) {
        // Need to find out how far the first widget is to the right of the row start location.
        if (colIndex == 0) {
          // Column 0 also has to cover the row's own X inside the table, because the row's first
          // control sits that far from the table's left edge.
          width = Math.Max(width, row.GetRequiredColumnWidth(colIndex) + row.Location.X);
        } else {
          width = Math.Max(width, row.GetRequiredColumnWidth(colIndex));
        }
      }
      int widthDiff = width - ColumnList[colIndex].ColumnWidth;

      if (widthDiff != 0) {
        ColumnWidthChange(colIndex, widthDiff);
      }
    }

    /// <summary>
    /// Removing each row fires ControlRemovedHandler, which already takes it out of rowList; the
    /// rowList.Remove afterwards then finds nothing, and the loop still ends.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
        while (rowList.Count > 0) {
          TallalorTableRow row = (TallalorTableRow) rowList[0];
          base.Controls.Remove(row);
          row.Dispose();
          rowList.Remove(row);
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Runs for the table and for every nested container it was attached to. A row gets XOffset
    /// while its table is still null, so layoutControls returns at once. It gets Table before
    /// ColumnList, so the ColumnList assignment does one full layout with the table known.
    /// </summary>
    private void ControlAddedHandler(object sender, ControlEventArgs ce) {
      if (ce.Control is TallalorTableRow) {
        rowList.Add(ce.Control);
        ((TallalorTableRow)ce.Control).XOffset = xOffset;
        ((TallalorTableRow)ce.Control).Table = this;
        ((TallalorTableRow)ce.Control).ColumnList = columnList;

        // With AutoLayout on, the new row goes directly below the previously added row, takes the
        // table's width and stretches when the table resizes.
        if (_autoLayout) {
          if (rowList.Count > 1) {
            Control prevRow = (Control) rowList[rowList.Count-2];
            ce.Control.Location = new Point(prevRow.Location.X, prevRow.Location.Y + prevRow.Size.Height);
          } else {  /* First row */
            ce.Control.Location = new Point(0,0);
          }
          ce.Control.Size = new Size(this.Width, ce.Control.Height);
          ce.Control.Anchor = ((AnchorStyles.Left | AnchorStyles.Top) | AnchorStyles.Right);
        }
      } else if (ce.Control is TallalorTable) {
        return;
      } else {
        if (!(ce.Control.Parent is TallalorTableRow)) {
          ce.Control.ControlAdded += controlAddedHandler;
          ce.Control.ControlRemoved += controlRemovedHandler;
        }
        // If this control is one of the parent control's children - not 2nd generation.
        if (ce.Control.Parent == this) {
          ce.Control.Paint += controlPaintHandler;
        }
      }
      
    }

    /// <summary>
    /// Removing a row does not move the rows below it up; only rowList changes.
    /// </summary>
    private void ControlRemovedHandler(object sender, ControlEventArgs ce) {
      if (ce.Control is TallalorTableRow) {
        rowList.Remove(ce.Control);
      } else if (ce.Control is TallalorTable) {
        return;
      } else {
        ce.Control.ControlAdded -= controlAddedHandler;
        ce.Control.ControlRemoved -= controlRemovedHandler;
        ce.Control.Paint -= controlPaintHandler;
      }
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.ImageList = new System.Windows.Forms.ImageList(this.components);
      // 
      // ImageList
      // 
      this.ImageList.ImageSize = new System.Drawing.Size(16, 16);
      this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // TallalorTable
      // 
      this.Name = "TallalorTable";
    }

    private void paintHandler(object sender, System.Windows.Forms.PaintEventArgs e)
    {

    }
    /// <summary>
    /// AutoScrollPosition.X is zero or negative. Example: a child scrolled 40 px to the right
    /// reports -40, so XOffset becomes -40 and every row draws its columns 40 px further left.
    /// </summary>
    private void ControlPaintHandler(object sender, System.Windows.Forms.PaintEventArgs e) {
      if (sender is ScrollableControl) {
        ScrollableControl sc = (ScrollableControl) sender;
        if (sc.AutoScroll) {
          if (xOffset!=sc.AutoScrollPosition.X) {
            this.XOffset = sc.AutoScrollPosition.X;
          }
        }
        
      }
    }

    /// <summary>
    /// Fits the columns from left to right; each change shifts only the columns after it, so
    /// earlier results stay put. The rows are repainted at the end.
    /// </summary>
    public void SetRequiredColumnWidths() {
      for (int col = 0; col < columnList.Count; col++) {
        ColumnRequiredWidthSet(col);
      }
      UpdateRows();
    }

    /// <summary>
    /// Invalidating each row runs its Invalidated handler, which sets its sizes; Update then paints
    /// the table right away.
    /// </summary>
    public void UpdateRows() {
      foreach (TallalorTableRow row in rowList) {
        row.Invalidate();
      }
      this.Update();
    }

    /// <summary>
    /// The right edge of the last column. Example: start 200 and width 60 give 260; with no columns
    /// it is 0. Each ColumnList access builds a new array.
    /// </summary>
    public int TotalColWidth{
      get{
        if(ColumnList !=null && ColumnList.Length>0){        
          return ColumnList[ColumnList.Length-1].ColumnStart+ColumnList[ColumnList.Length-1].ColumnWidth;
        }
        else{
          return 0;
        }
      }
    }
  } // end class TallalorTable


  /// <summary>
  /// A collection of Controls that are positioned horizontally.
  /// If <code>AutoLayout</code> is <code>true</code>, then
  /// 		1) controls are positioned adjacent to each other.
  /// 		2) controls are resized according to sizes set in ColumnList
  /// Otherwise, you will need to handle the layout yourself.
  /// </summary>
  public class TallalorTableRow : System.Windows.Forms.UserControl
  {

#region TallalorTableRow Member Variables
    /// <summary>
    /// For each child control, its width at the moment it was added, recorded before layout resized
    /// it; GetRequiredColumnWidth reports these values.
    /// </summary>
    private Hashtable _requiredWidths = new Hashtable();

    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Null until the table sets it when the row is added; until then layoutControls does nothing.
    /// </summary>
    protected TallalorTable table = null;
    protected ArrayList columnList = new ArrayList();
    protected int xOffset = 0;

    /// <summary>
    /// _neededWidth is the right edge of the last control laid out. _neededHeight is the tallest
    /// control seen, and nothing in this class ever lowers it.
    /// </summary>
    protected int _neededWidth = 0;
    protected int _neededHeight = 0;

    /// <summary>
    /// Set only by the Font setter below; the header row uses charWidth to size columns to their
    /// text.
    /// </summary>
    protected int charHeight = 0;
    protected int charWidth = 0;
    private bool _autoLayout = true;
    /// <summary>
    /// Stops OnControlAdded from running again when a control is added while it is already running.
    /// </summary>
    bool inControlAddedHandler = false;
#endregion // TallalorTableRow Member Variables

#region TallalorTableRow Member Properties
    public TallalorTable Table {
      set {table = value;}
    }

    /// <summary>
    /// Every assignment runs layoutControls, even with the same list; the table counts on this to
    /// push column changes into the row.
    /// </summary>
    public virtual ArrayList ColumnList {
      get{return columnList;}
      set {columnList = value; 
        this.layoutControls();
      }
    }

    public virtual int XOffset {
      set {
        if (value!=xOffset) {
          xOffset=value;
          this.layoutControls();
        }
      }
    }

    /// <summary>
    /// charWidth is the rounded-up average width of the 63 digits and letters. Example: if they
    /// measure 441 px, charWidth is 7. Font inherited from a parent does not pass through this
    /// setter.
    /// </summary>
    public override Font Font {
      get{return base.Font;}
      set {
        base.Font = value;
        charHeight = this.Font.Height;
        Graphics g = this.CreateGraphics();
        string uChars = "01234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        charWidth = (int) Math.Ceiling(g.MeasureString(uChars, this.Font,
          Int32.MaxValue, StringFormat.GenericTypographic).Width / uChars.Length);
        g.Dispose();
      }
    }

    protected bool AutoLayout {
      get {
        return _autoLayout;
      }
      set {
        _autoLayout = value;
      }
    }
#endregion // TallalorTableRow Member Properties

#region TallalorTableRow Member Methods
    /// <summary>
    /// Invalidating the row runs TallalorTableRow_Invalidated, which sizes the children and the row
    /// to the needed width and height.
    /// </summary>
    public TallalorTableRow()
    {
      // This call is required by the Windows.Forms Designer.
      components = new System.ComponentModel.Container();
      InitializeComponent();
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.StandardClick, true);
      SetStyle(ControlStyles.StandardDoubleClick, true);
      Invalidated += new InvalidateEventHandler(TallalorTableRow_Invalidated);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Layout is suspended while the children are cleared, and ResumeLayout(false) brings it back
      // without running a layout pass.
      SuspendLayout();
      this.Invalidated -= new InvalidateEventHandler(TallalorTableRow_Invalidated);
      if(disposing)
      {
        if (components != null) {
          components.Dispose();
          components = null;
        }
        if (this.Controls.Count > 0) {
          this.Controls.Clear();
        }
      }
      base.Dispose( disposing );
      ResumeLayout(false);
    }

    /// <summary>
    /// layoutControls for the Row:
    /// 1) resize and position each control according to the column definitions
    /// 2) keep track of max total width - neededWidth
    /// 3) keep track of max control height - neededHeight
    /// </summary>
    protected virtual void layoutControls() 
    {
      if (table == null || table.IsDisposed || this.IsDisposed) {
        return;
      }

      this.SuspendLayout();
      try {
        for (int i=0; i<this.Controls.Count; i++) {
          Control control = this.Controls[i];
          if (control.IsDisposed)
            continue;
          if (i>=columnList.Count) {   // no more columns definitions
            control.Visible = false;   //hide it.
            table.ColumnAdd(control.Width);
            break;
          }
          control.Visible = true;
          ColumnInfo colInfo = (ColumnInfo) columnList[i];
          // position column start relative to table
          int startPoint = this.PointToClient(table.PointToScreen(new Point(colInfo.ColumnStart,0))).X;
          startPoint += xOffset;

          int width = colInfo.ColumnWidth;
          if (startPoint < 0) {
            width -= Math.Abs(startPoint);
            startPoint = 0;
          }
          control.Width = width;
          control.Location = new Point(startPoint, 0);

          // keep track of max width & height
          if (control.Height > _neededHeight) {
            _neededHeight = control.Height;
          }
          _neededWidth = startPoint + width;
        }
      } finally {
        ResumeLayout(true);
      }

    }

    /// <summary>
    /// The control's first width goes into _requiredWidths before layoutControls resizes it to its
    /// column. When this runs again during itself, it returns before base.OnControlAdded, so that
    /// add raises no ControlAdded event.
    /// </summary>
    protected override void OnControlAdded(ControlEventArgs ce) {
      if (inControlAddedHandler)
        return;
      inControlAddedHandler = true;
      try {
        this.SuspendLayout();
        if (ce.Control.Height > _neededHeight) {
          _neededHeight = ce.Control.Height;
        }
        _requiredWidths[ce.Control] = ce.Control.Width;
        if (_autoLayout)
          layoutControls();
      } finally {
        inControlAddedHandler = false;
        ResumeLayout();
      }
      base.OnControlAdded(ce);
    }

    /// <summary>
    /// Looks the control up by its position in Controls; it returns -1 when there is no control at
    /// that index or no width was recorded for it.
    /// </summary>
    public virtual int GetRequiredColumnWidth(int index) {
      if (index >= this.Controls.Count)
        return -1;
      Control c = this.Controls[index];
      if (_requiredWidths[c] != null) {
        return (Int32)_requiredWidths[c];
      } else {
        return -1;
      }
    }

    private void InitializeComponent()
    {
      this.Name = "TallalorTableRow";
      this.Size = new System.Drawing.Size(150, 20);
    }

    /// <summary>
    /// Sets each child and the row to _neededHeight, and sets the row's width only when
    /// _neededWidth is positive. The inequality checks keep these resizes from repeating on every
    /// invalidate.
    /// </summary>
    private void TallalorTableRow_Invalidated(object sender, System.Windows.Forms.InvalidateEventArgs e) {
  
      foreach (Control control in this.Controls) {
        if (control.Height != _neededHeight) {
          control.Height = _neededHeight;
        }
      }
      
      if (this.Width != _neededWidth && _neededWidth>0) {
        this.Width = _neededWidth;
      }
      if (this.Height != _neededHeight) {
        this.Height = _neededHeight;
      }
 
    }

    /// <summary>
    /// Copies the row's Enabled state to each child when the row's state changes.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e) {
      base.OnEnabledChanged (e);
      foreach (Control child in this.Controls) {
        child.Enabled = this.Enabled;
      }
    }
#endregion // TallalorTableRow Member Methods
  }


   public class TallalorTableHeaderRow : TallalorTableRow {
     #region TallalorTableHeaderRow Member Properties
    /// <summary>
    /// The base relayouts, which here repaints the bitmap, only when the value changes; Invalidate
    /// and Update then put the result on screen at once.
    /// </summary>
    public override int XOffset {		// value <0 means scrolling to the right by that much
      set {
        base.XOffset = value;
        this.Invalidate();
        this.Update();
      }
    }
    /// <summary>
    /// Recreated at the control's size on every Resize; layoutControls draws into it and OnPaint
    /// copies it to the screen.
    /// </summary>
    protected Bitmap offScreenImage = null; // for double-buffering, created on resize.

    /// <summary>
    /// Padding in pixels around the header text; the header height is the font height plus twice
    /// this value.
    /// </summary>
    private int headerInset = 3;
    private Cursor saveCursor = null;
    /// <summary>
    /// Each column's left edge in this header's coordinates, with xOffset included, as of the last
    /// draw; findColumn and the drag code read these.
    /// </summary>
    private int[] columnStarts = null;

    private bool inColResize = false;	// in the process of resizing a column
    private int colResizeIndex = -1;	// zero-based index of the column to the right of a separator that is being dragged.

    #endregion // TallalorTableHeaderRow

#region TallalorTableHeaderRow Member Methodss
    /// <summary>
    /// Setting _neededWidth to -1 stops the inherited Invalidated handler from changing the
    /// header's width; its height stays at font height plus padding.
    /// </summary>
    public TallalorTableHeaderRow() {
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.StandardClick, true);
      SetStyle(ControlStyles.StandardDoubleClick, true);

      ControlAdded += new ControlEventHandler(ControlAddedHandler);
      MouseMove += new MouseEventHandler(MouseMoveHandler);
      MouseDown += new MouseEventHandler(MouseDownHandler);
      MouseUp += new MouseEventHandler(MouseUpHandler);
      DoubleClick += new EventHandler(DoubleClickHandler);
      Resize += new EventHandler(TallalorTableHeaderRow_Resize);

      _neededHeight = this.Font.Height + (2*headerInset);
      Height = _neededHeight;
      _neededWidth = -1;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && offScreenImage != null) {
        offScreenImage.Dispose();
      }
      base.Dispose (disposing);
    }

    /// <summary>
    /// Draws instead of laying out: each column becomes a raised 3D box holding its description,
    /// cut short with an ellipsis, and any space to the right is filled with an empty box. It
    /// returns early until the first Resize has made the bitmap.
    /// </summary>
    protected override void layoutControls() {

      if (table == null || offScreenImage==null) {
        return;
      }
      Graphics g = null;
      SuspendLayout();
      // Reset on every draw so that the Invalidated handler never resizes the header's width.
      _neededWidth = -1;

      try {
        g = Graphics.FromImage(offScreenImage);
        Brush backBrush = new SolidBrush(BackColor);
        g.FillRectangle(backBrush, 0, 0, this.Width, this.Height); // erase the background
        backBrush.Dispose();

        Brush textBrush = new SolidBrush(this.ForeColor); // header text brush.

        columnStarts = new int[columnList.Count];
        int lastColEnd = 0;

        for (int i=0; i<columnList.Count; i++)
        {
          ColumnInfo colInfo = (ColumnInfo) columnList[i];
          // position column start relative to table
          int colStart = this.PointToClient(table.PointToScreen(new Point(colInfo.ColumnStart,0))).X;
          colStart += xOffset;
          columnStarts[i] = colStart;

          int colWidth = colInfo.ColumnWidth;

          // draw a raised border around the column:        
          ControlPaint.DrawBorder3D(g, colStart, this.Location.Y, colWidth, this.Height, 
            Border3DStyle.Raised, Border3DSide.Left | Border3DSide.Right | Border3DSide.Top | Border3DSide.Bottom | Border3DSide.Middle);

          // draw text:        
          StringFormat stringFormat = new StringFormat();
          stringFormat.FormatFlags = StringFormatFlags.NoWrap;
          stringFormat.Trimming = StringTrimming.EllipsisCharacter;
          stringFormat.Alignment = StringAlignment.Near;

          // The text box sits inside the border by headerInset on each side. Example: a 100 px
          // column leaves 94 px for the text.
          Rectangle colRect = new Rectangle(colStart+headerInset, this.Location.Y+headerInset, colWidth-2*headerInset, this.Height-2*headerInset);
          g.DrawString(colInfo.Description, this.Font, textBrush, colRect, stringFormat);
          stringFormat.Dispose();

          lastColEnd = colStart + colWidth;
        }
        textBrush.Dispose();

        // fill rest of header row with empty columns to the end:
        if (lastColEnd < this.Width) {
          ControlPaint.DrawBorder3D(g, lastColEnd, this.Location.Y, 
            this.Width-lastColEnd, this.Height, 
            Border3DStyle.Raised, Border3DSide.Left | Border3DSide.Right | Border3DSide.Top | Border3DSide.Bottom | Border3DSide.Middle);
        }

      } finally {
        if (g != null) {
          g.Dispose();
        }

        Invalidate();
        Update();

        ResumeLayout();
      }


    }
    /// <summary>
    /// The header keeps no child controls: anything added is removed at once, and the header is
    /// redrawn.
    /// </summary>
    private void ControlAddedHandler(object sender, ControlEventArgs ce) {
      Controls.Clear();
      this.layoutControls();
    }

    /// <summary>
    /// return the index of the column whose right-most border matches the xPosition (with a little leeway)
    /// </summary>
    /// <param name="xPosition"></param>
    /// <returns></returns>
    private int findColumn(int xPosition) {
      int leeway = 5;

      if (columnStarts == null) {
        return -1;
      }
      for (int i=0; i<columnStarts.Length; i++) {
        if (i>=columnList.Count)
          break;
        int borderPos = columnStarts[i] + ((ColumnInfo)columnList[i]).ColumnWidth;
        if ((xPosition >= borderPos-leeway) && (xPosition <= borderPos+leeway)) {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// During a drag, the new width is the mouse x minus the column's start, and any change is
    /// applied straight away. Otherwise it shows the VSplit cursor over a border and brings back
    /// the saved cursor when the mouse moves off it.
    /// </summary>
    private void MouseMoveHandler(object sender, MouseEventArgs me) {
      if (this.inColResize && colResizeIndex >= 0) {
        if (columnList != null && columnStarts != null) {
          // The new width is the distance from the dragged column's start to the mouse. A drag
          // left of the start is ignored. Below the minimum, the table clamps it.
          int newColWidth = me.X - columnStarts[colResizeIndex];
          if (newColWidth < 0) {
            return;
          }
          int widthDiff = newColWidth - (((ColumnInfo)columnList[colResizeIndex]).ColumnWidth);
          if (widthDiff != 0) {
            table.ColumnWidthChange(colResizeIndex, widthDiff);
            table.UpdateRows();
          }
        }
      } else {
        if (columnStarts != null) {
          int colIndex = this.findColumn(me.X);
          if (colIndex >= 0) {
            if (saveCursor == null) {
              saveCursor = this.Cursor;
              this.Cursor = Cursors.VSplit;
            }
          } else {
            if (saveCursor != null) {
              this.Cursor = saveCursor;
              saveCursor = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// A drag starts only when the cursor is already VSplit, which means an earlier mouse move
    /// found a border.
    /// </summary>
    private void MouseDownHandler(object sender, MouseEventArgs me) {
      if (this.Cursor == Cursors.VSplit) {
        colResizeIndex = this.findColumn(me.X);
        if (colResizeIndex >= 0) {
          inColResize = true;
        }
      }
    }
    /// <summary>
    /// Every mouse-up ends the drag, wherever the button is released.
    /// </summary>
    private void MouseUpHandler(object sender, MouseEventArgs me) {
      inColResize = false;
      colResizeIndex = -1;
    }

    /// <summary>
    /// If making the Bitmap throws, for example for a zero width or height, offScreenImage is null
    /// and painting and drawing are skipped until the next resize.
    /// </summary>
    protected virtual void TallalorTableHeaderRow_Resize(object sender, EventArgs ea) {
      try {
        if (offScreenImage != null) {
          offScreenImage.Dispose();
        }
        offScreenImage = new System.Drawing.Bitmap(Size.Width, Size.Height);
      } catch (Exception) { 
        offScreenImage = null; 
      }
      this.layoutControls();
    }

    /// <summary>
    /// Shows only the bitmap made in layoutControls; if there is none yet, it writes a message to
    /// the console and draws nothing.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pe) {
      if (offScreenImage == null) {
        Console.WriteLine("TallalorTableHeaderRow: OnPaint(): cannot paint");
        return;
      }
      pe.Graphics.DrawImage(offScreenImage, 0, 0);
    }

    /// <summary>
    /// The description's character count times charWidth. Example: "Name" at 7 px per character
    /// needs 28. charWidth stays 0 until Font is set, and the row must already belong to a table.
    /// </summary>
    public override int GetRequiredColumnWidth(int index) {
      if (index >= table.ColumnDescriptions.Count)
        return -1;

      return table.ColumnDescriptions[index].ToString().Length * charWidth;

    }

    /// <summary>
    /// Double-clicking a border fits that column to the widest width any row reports, the header's
    /// own text included, then repaints the rows.
    /// </summary>
    private void DoubleClickHandler(object sender, System.EventArgs e) {
      if (this.Cursor == Cursors.VSplit) {
        Point pt = this.PointToClient(Control.MousePosition);
        int colIndex = this.findColumn(pt.X);
        if (colIndex >= 0) {
          table.ColumnRequiredWidthSet(colIndex);
        }
        table.UpdateRows();
      }
    }
#endregion // TallalorTableHeaderRow
  } // TallalorTableHeaderRow
}
