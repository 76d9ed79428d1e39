/*
 * Provides a button that paints itself: an optional image, two lines of text in separate fonts,
 * and an optional triangular arrow at its right edge. All of these shift one pixel right and down
 * while the left mouse button, Space or Enter is held. Each appearance setter and each press or
 * release event invalidates and repaints at once, and OnPaint recomputes the whole layout from the
 * current fields every time. A derived drop-down variant rebuilds a popup menu from its MenuItems
 * on every mouse down. Choosing an entry sets SelectedIndex, which copies the item's string into
 * Text and its position into ImageIndex, so the button shows the chosen item.
 */
namespace Agilent.BRARENIA.SPT.Widgets
{
  using System;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using System.ComponentModel;
  using Crownwood.DotNetMagic.Common	;
  using Crownwood.DotNetMagic.Menus;

  /// <summary>
  /// Chooses the arrow's shape in OnPaint; every direction is drawn at the right edge, and only the
  /// triangle and the width reserved for it change.
  /// </summary>
  public enum PictureButton_ArrowDirection
  {
    Down,
    Right,
    Up,
    Left
  }

  public class PictureButton : System.Windows.Forms.Button
  {
    private string   mytext        = "";
    private string   mytext2       = "";
    private Font     myfont2       = null;
    private bool     showarrow     = false;
    private PictureButton_ArrowDirection arrowDirection = PictureButton_ArrowDirection.Right;
    private int      myImageIndex  = 0;
    private ImageList myImageList   = null;
    private Image    myImage       = null;
    /// <summary>
    /// Pixel shift added to both coordinates of everything OnPaint draws: 1 while pressed, 0
    /// otherwise.
    /// </summary>
    private int      mouseDownOffs = 0;
    /// <summary>
    /// Built once from ForeColor in the constructor, so later ForeColor changes don't alter the
    /// enabled text and arrow color.
    /// </summary>
    private Brush    enabledBrush;

    /// <summary>
    /// The subclass subscribes its own MouseDown after these handlers, so mouse_down_raised runs
    /// first on each press.
    /// </summary>
    public PictureButton()
    {
      myfont2 = this.Font;
      enabledBrush = new SolidBrush(this.ForeColor);

      this.MouseDown += new MouseEventHandler(mouse_down_raised);
      this.MouseUp += new MouseEventHandler(mouse_up_raised);
      this.KeyDown += new KeyEventHandler(key_down_raised);
      this.KeyUp += new KeyEventHandler(key_up_raised);
    }
      
    /// <summary>
    /// An Image assigned to this button is disposed along with it, so an image still used by other
    /// controls becomes unusable there.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if (disposing)
      {
        if (enabledBrush != null)
        {
          enabledBrush.Dispose();
          enabledBrush = null;
        }

        if (myImage != null)
        {
          myImage.Dispose();
          myImage = null;
        }
        
        // Font2 starts as the control's Font, which at construction is the shared default font;
        // neither that nor the button's current Font is the button's to dispose.
        if (myfont2 != null && myfont2 != this.Font && myfont2 != Control.DefaultFont)
        {
          myfont2.Dispose();
          myfont2 = null;
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Declares a new Text that hides the inherited one: the value lives in mytext and is drawn
    /// only by OnPaint, while code reaching the button through a Control or Button reference uses
    /// the base property. Invalidate followed by Update repaints immediately rather than at the
    /// next idle paint.
    /// </summary>
    [DefaultValue("")]
    public string Text
    {
      get
      {
        return mytext;
      }
      set
      {
        mytext = value;
        Invalidate(false);
        Update();
      }
    }

    [Category("Appearance"),
    DefaultValue("")]
    public string Text2
    {
      get
      {
        return mytext2;
      }
      set
      {
        mytext2 = value;
        Invalidate(false);
        Update();
      }
    }

    [Category("Appearance")]
    public Font Font2
    {
      get
      {
        return myfont2;
      }
      set
      {
        myfont2 = value;
        Invalidate(false);
        Update();
      }
    }

    [Category("Appearance"),
    DefaultValue(false)]
    public bool ShowArrow
    {
      get
      {
        return showarrow;
      }
      set
      {
        showarrow = value;
        Invalidate(false);
        Update();
      }
    }

    public PictureButton_ArrowDirection ArrowDirection
    {
      get
      {
        return arrowDirection;
      }
      set
      {
        arrowDirection = value;
        Invalidate(false);
        Update();
      }
    }

    /// <summary>
    /// Used only when Image is null; the setter doesn't repaint, so a change shows at the next
    /// paint.
    /// </summary>
    public int ImageIndex
    {
      get
      {
        return myImageIndex;
      }
      set
      {
        myImageIndex = value;        
      }
    }

    public ImageList ImageList
    {
      get
      {
        return myImageList;
      }
      set
      {
        myImageList = value;
      }
    }

    /// <summary>
    /// Takes precedence over ImageList in OnPaint; setting it doesn't repaint.
    /// </summary>
    public Image Image
    {
      get
      {
        return myImage;
      }
      set
      {
        myImage = value;
      }
    }
  
    /// <summary>
    /// Only the left button sets the pressed offset, but any button repaints; releasing any button
    /// clears it.
    /// </summary>
    private void mouse_down_raised(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        mouseDownOffs = 1;
      }

      Invalidate(false);
      Update();
    }

    private void mouse_up_raised(object sender, MouseEventArgs e)
    {
      mouseDownOffs = 0;
      Invalidate(false);
      Update();
    }

    /// <summary>
    /// Space and Enter press the button visually; any key up releases it, even a key other than the
    /// one that pressed it.
    /// </summary>
    private void key_down_raised(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Space)
      {
        mouseDownOffs = 1;
      }
      if (e.KeyCode == Keys.Enter)
      {
        mouseDownOffs = 1;
      }

      Invalidate(false);
      Update();
    }

    private void key_up_raised(object sender, KeyEventArgs e)
    {
      mouseDownOffs = 0;
      Invalidate(false);
      Update();
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      // The base Button paints its background and border first, and everything below is drawn over
      // it.
      base.OnPaint(e);

      // When disabled, the arrow uses the fixed DarkGray brush, while the text goes through
      // DrawStringDisabled further down.
      Brush c = this.Enabled ? enabledBrush : Brushes.DarkGray ;

      // Any exception during layout or drawing is swallowed by the outer catch, leaving whatever
      // was already drawn.
      try
      {
        // As the DrawImage call shows, y carries the image's horizontal position and x its
        // vertical one; x is also reused below as the gap before the text.
        int y          = 3;
        int x          = 3;
        int imgW       = 0;
        int imgH       = 0;
        int arrowW     = 0;
        int arrOffsY   = 0;
        int arrOffsX   = 0;

        // arrOffsX + arrowW is the width reserved at the right edge: 15 pixels for Left and Right,
        // 13 for Up and Down. arrOffsY is the height of the Up and Down triangles.
        if (showarrow)
        {
          switch (arrowDirection)
          {
            case PictureButton_ArrowDirection.Up:
            {
              arrowW          = 5;
              arrOffsX        = 8;
              arrOffsY        = 5;
              break;
            }
            case PictureButton_ArrowDirection.Down:
            {
              arrowW          = 5;
              arrOffsX        = 8;
              arrOffsY        = 4;
              break;
            }
            case PictureButton_ArrowDirection.Left:
            {
              arrowW          = 5;
              arrOffsX        = 10;
              break;
            }
            case PictureButton_ArrowDirection.Right:
            {
              arrowW          = 5;
              arrOffsX        = 10;
              break;
            }
            default:
            {
              arrowW          = 5;
              arrOffsX        = 10;
              break;
            }
          }
        }

        if (this.ImageList != null || this.Image != null)
        {
          try
          {
            Image img = null;

            // An explicit Image wins over ImageList. An index outside the list throws here, and
            // the inner catch skips the image, leaving imgW and imgH at 0 so the text is laid out
            // as if there were no image.
            if (this.Image != null)
            {
              img       = this.Image;
            }
            else if (this.ImageList != null)
            {
              img       = this.ImageList.Images[this.ImageIndex];
            }

            imgW      = img.Size.Width;
            imgH      = img.Size.Height;

            switch (this.ImageAlign)
            {
              // Centers the image vertically and uses the same gap as its left inset: with Height
              // 30 and a 16-pixel image both are (30 - 16) / 2 = 7, so the image lands at (7, 7),
              // or at (8, 8) while pressed.
              case ContentAlignment.MiddleCenter:
              {
                x   = (this.Height - img.Size.Height) / 2;
                y   = (this.Height - img.Size.Height) / 2;
                break;
              }
              case ContentAlignment.MiddleLeft:
              {
                y   = 0;
                x   = (this.Height - img.Size.Height) / 2;
                break;
              }
              // Places the image 3 pixels from the right edge; the default case keeps the initial
              // 3-pixel left inset.
              case ContentAlignment.MiddleRight:
              {
                y   = this.Width - imgW - 3;
                x   = (this.Height - img.Size.Height) / 2;
                break;
              }
              default:
              {
                x   = (this.Height - img.Size.Height) / 2;
                break;
              }
            }

            if (this.Enabled == true)
            {
              e.Graphics.DrawImage(img, y + mouseDownOffs, x + mouseDownOffs);
            }
            else
            {
              ControlPaint.DrawImageDisabled(e.Graphics, img, y + mouseDownOffs, x + mouseDownOffs, this.BackColor);
            }
          }
          catch(Exception)
          {
          }
        }

        SizeF textSz1 = e.Graphics.MeasureString(this.Text, this.Font);
        SizeF textSz2 = e.Graphics.MeasureString(this.Text2, this.Font2);

        RectangleF r1 = new RectangleF(0, 0, 0, 0);
        RectangleF r2 = new RectangleF(0, 0, 0, 0);

        switch (this.TextAlign)
        {
          // The text starts at the image's right edge (inset plus image width), and both lines are
          // centered as one block: Height 30 with two 13-pixel lines gives Y = 2 for the first
          // line and 15 for the second.
          case ContentAlignment.MiddleCenter:
          {
            r1.X          = imgW  + x + mouseDownOffs;
            r1.Y          = (this.Height - (textSz1.Height + textSz2.Height)) / 2 + mouseDownOffs;
            r1.Width      = textSz1.Width;

            if (showarrow)
            {
              // Ends the text before the reserved arrow area: with Width 100, X 23 and a right
              // arrow, the width is capped at 100 - 23 - 15 = 62, plus the pressed offset.
              r1.Width = Math.Min(r1.Width, (this.Width - r1.X - (arrOffsX + arrowW)) + mouseDownOffs);
            }

            r1.Height     = textSz1.Height;

            r2.X          = imgW  + x + mouseDownOffs;
            r2.Y          = (this.Height - (textSz1.Height + textSz2.Height)) / 2 + mouseDownOffs + textSz1.Height;
            r2.Width      = textSz2.Width;

            if (showarrow)
            {
              r2.Width = Math.Min(r2.Width, (this.Width - r2.X - (arrOffsX + arrowW)) + mouseDownOffs);
            }

            r2.Height     = textSz2.Height;
            break;
          }
          case ContentAlignment.MiddleLeft:
          {
            // Both lines start 3 pixels from the left whatever image is shown, so this position
            // doesn't depend on imgW.
            r1.X          = 3 + mouseDownOffs;
            r1.Y          = (this.Height - (textSz1.Height + textSz2.Height)) / 2 + mouseDownOffs;
            r1.Width      = textSz1.Width;

            if (showarrow)
            {
              r1.Width = Math.Min(r1.Width, (this.Width - r1.X - (arrOffsX + arrowW)) + mouseDownOffs);
            }

            r1.Height     = textSz1.Height;

            r2.X          = 3 + mouseDownOffs;
            r2.Y          = (this.Height - (textSz1.Height + textSz2.Height)) / 2 + mouseDownOffs + textSz1.Height;
            r2.Width      = textSz2.Width;

            if (showarrow)
            {
              r2.Width = Math.Min(r2.Width, (this.Width - r2.X - (arrOffsX + arrowW)) + mouseDownOffs);
            }

            r2.Height     = textSz2.Height;
            break;
          }
          // Stacks the text below the image and centers the first line horizontally. The second
          // line reuses the first line's left edge, so Text2 is left-aligned with Text rather than
          // centered on its own. The arrow caps here leave out the pressed offset.
          default:
          {
            r1.X          = (this.Width - textSz1.Width) / 2;
            r1.Y          = imgH  + x + mouseDownOffs;
            r1.Width      = textSz1.Width;

            if (showarrow)
            {
              r1.Width = Math.Min(r1.Width, (this.Width - r1.X - (arrOffsX + arrowW)));
            }

            r1.Height     = textSz1.Height;

            r2.X          = (this.Width - textSz1.Width) / 2;
            r2.Y          = imgH  + x + mouseDownOffs + textSz1.Height;
            r2.Width      = textSz2.Width;

            if (showarrow)
            {
              r2.Width = Math.Min(r2.Width, (this.Width - r2.X - (arrOffsX + arrowW)));
            }

            r2.Height     = textSz2.Height;
            break;
          }
        }

        // Disabled text is drawn in the InactiveCaptionText system color, not the DarkGray used
        // for the arrow.
        if (this.Enabled == true)
        {
          e.Graphics.DrawString(this.Text,
          this.Font,
          c,
          r1);

          e.Graphics.DrawString(this.Text2,
          this.Font2,
          c,
          r2);
        }
        else
        {
          ControlPaint.DrawStringDisabled(e.Graphics,
          this.Text,
          this.Font,
          System.Drawing.SystemColors.InactiveCaptionText,
          r1,
          StringFormat.GenericDefault);

          ControlPaint.DrawStringDisabled(e.Graphics,
          this.Text2,
          this.Font2,
          System.Drawing.SystemColors.InactiveCaptionText,
          r2,
          StringFormat.GenericDefault);
        }

        if (showarrow == true)
        {
          Point[] pts = null;

          // Each point list repeats its first point to close the triangle. Right (the default
          // case) has its base at W - 15, from y 5 to H - 5, and its tip at W - 5 at mid-height,
          // and Left mirrors it. Down has its base from W - 12 to W - 5 at H/2 and its tip at W -
          // 9, H/2 + 4. Up puts the base at H/2 + 5 and the tip at H/2.
          switch (arrowDirection)
          {
            default:
            {
              pts = new Point[]
              {
                new Point(this.Width - arrowW + mouseDownOffs                                                   , (this.Height / 2) + mouseDownOffs),
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs                                      , arrowW + mouseDownOffs),
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs                                      , this.Height - arrowW + mouseDownOffs),
                new Point(this.Width - arrowW + mouseDownOffs                                                   , (this.Height / 2) + mouseDownOffs),
              };
              break;
            }
            case PictureButton_ArrowDirection.Left:
            {
              pts = new Point[]
              {
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs                                      , (this.Height / 2) + mouseDownOffs),
                new Point(this.Width - arrowW + mouseDownOffs                                                   , arrowW + mouseDownOffs),
                new Point(this.Width - arrowW + mouseDownOffs                                                   , this.Height - arrowW + mouseDownOffs),
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs                                      , (this.Height / 2) + mouseDownOffs),
              };
              break;
            }
            case PictureButton_ArrowDirection.Down:
            {
              pts = new Point[]
              {
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs + 1                                  , (this.Height / 2) + mouseDownOffs),
                new Point(this.Width - arrowW + mouseDownOffs                                                   , (this.Height / 2) + mouseDownOffs),
                new Point(this.Width - arrowW - arrOffsX / 2 + mouseDownOffs                                    , (this.Height / 2) + mouseDownOffs + arrOffsY),
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs + 1                                  , (this.Height / 2) + mouseDownOffs),
              };
              break;
            }
            case PictureButton_ArrowDirection.Up:
            {
              pts = new Point[]
              {
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs                                      , (this.Height / 2) + mouseDownOffs + arrOffsY),
                new Point(this.Width - arrowW + mouseDownOffs                                                   , (this.Height / 2) + mouseDownOffs + arrOffsY),
                new Point(this.Width - arrowW - arrOffsX / 2 + mouseDownOffs                                    , (this.Height / 2) + mouseDownOffs),
                new Point(this.Width - (arrOffsX + arrowW) + mouseDownOffs                                      , (this.Height / 2) + mouseDownOffs + arrOffsY),
              };
              break;
            }
          }

          e.Graphics.FillPolygon(c, pts, FillMode.Winding);
        }
      }
      catch(Exception)
      {
      }
    }
  }

  /// <summary>
  /// Shows MenuItems in a popup below the button on each press and reflects the chosen entry in
  /// Text and ImageIndex.
  /// </summary>
  public class DropDownPictureButton : PictureButton
  {
    public DropDownPictureButton()
    {
      // One delegate instance is shared by every menu command, and the handler tells commands
      // apart by the sender.
      this.menuCommand_ClickHandler = new System.EventHandler(MenuCommand_ClickHandler);
      this.MouseDown += new MouseEventHandler(DropDownPictureButton_MouseDown);
    }

    /// <summary>
    /// Entries are shown by their ToString, and entry i uses ImageList image i in the popup.
    /// Replacing the list doesn't change SelectedIndex or Text.
    /// </summary>
    public System.Collections.ArrayList MenuItems
    {
      get
      {
        return this._menuItems;
      }
      set
      {
        this._menuItems = value;
      }
    }

    public int SelectedIndex
    {
      get
      {
        return this._selectedIndex;
      }
      set
      {
        // Unchecks the previously checked command first. A value outside MenuItems leaves the
        // index, Text and ImageIndex unchanged and raises no event. The new command gets its check
        // mark only when the popup is next rebuilt.
        if (this._selectedIndex != value)
        {
          if (this._dropDown != null && this._selectedIndex >= 0 && this._selectedIndex < this._dropDown.MenuCommands.Count)
          {
            this._dropDown.MenuCommands[this._selectedIndex].Checked = false;
          }
          
          if (value >= 0 && value < this._menuItems.Count)
          {
            this._selectedIndex  = value;
            this.ImageIndex      = this._selectedIndex;
            // Setting Text repaints at once; ImageIndex doesn't repaint by itself, so the new
            // image appears with that repaint.
            this.Text            = this._menuItems[this._selectedIndex].ToString();
            
            if (this.SelectedIndexChanged != null)
            {
              this.SelectedIndexChanged(this, new EventArgs());
            }            
          }

          Invalidate(false);
          Update();
        }
      }
    }      

    public event System.EventHandler SelectedIndexChanged;                      
           
    /// <summary>
    /// Clears the popup's commands and destroys its window handle before the base class disposes
    /// the brush, image and font.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if (disposing)
      {
        if (this._dropDown != null)
        {
          this._dropDown.MenuCommands.Clear();
          this._dropDown.DestroyHandle();
        }
      }

      base.Dispose(disposing);
    }
    
    private void DropDownPictureButton_MouseDown(object sender, MouseEventArgs e)
    {
      // The popup is created on the first press and reused after that.
      if (this._dropDown == null)
      {
        this._dropDown = new PopupMenu();
        this._dropDown.Style              = Crownwood.DotNetMagic.Common	.VisualStyle.Office2003;
        this._dropDown.AllowLayered       = false;
        this._dropDown.Animate            = Crownwood.DotNetMagic.Menus.Animate.System;
        this._dropDown.AnimateStyle       = Crownwood.DotNetMagic.Menus.Animation.System;
      }

      // Tests the current cursor position rather than e.Location. A press with the cursor outside
      // the button's client rectangle opens no menu, though the base handler has already set the
      // pressed offset.
      Point      p   = this.PointToClient(Cursor.Position);
      Rectangle  r   = new Rectangle(new Point(0, 0), this.Size);

      if (r.Contains(p) == false)
      {
        return;
      }

      // Commands are rebuilt from MenuItems on every press, so list edits show the next time the
      // menu opens. Position i in the list equals command index i, which MenuCommand_ClickHandler
      // relies on.
      this._dropDown.MenuCommands.Clear();

      object o;

      for (int i = 0; i < this._menuItems.Count; i++)
      {
        o = this._menuItems[i];
        this._dropDown.MenuCommands.Add(new MenuCommand(o.ToString(),
            this.ImageList,
            i,
            Shortcut.None,
            this.menuCommand_ClickHandler));
      }

      if (this._selectedIndex >= 0 && this._selectedIndex < this._dropDown.MenuCommands.Count)
      {
          this._dropDown.MenuCommands[this._selectedIndex].Checked = true;
      }
      
      // The button's bottom-left corner in screen coordinates, so the menu opens just below it.
      Point q = this.PointToScreen(new Point(0, this.Height));

      this._dropDown.TrackPopup(q);
    }
        
    /// <summary>
    /// OnMouseUp raises MouseUp, whose handler resets the pressed offset set by the opening click.
    /// The next two calls raise MouseLeave and LostFocus so their handlers run as if pointer and
    /// focus had left.
    /// </summary>
    private void MenuCommand_ClickHandler(object sender, System.EventArgs ea)
    {
      this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
      this.OnMouseLeave(new System.EventArgs());
      this.OnLostFocus(new System.EventArgs());

      int index = -1;

      if (sender is MenuCommand)
      {
        if (this._dropDown == null)
        {
          return;
        }

        MenuCommand c = (MenuCommand)sender;

        // Finds the command by reference among the current commands; a sender that isn't in the
        // menu leaves index at -1 and changes nothing.
        if (this._dropDown.MenuCommands.Contains(c))
        {
          for(int i = 0;i < this._dropDown.MenuCommands.Count;i++)
          {
            if (c == this._dropDown.MenuCommands[i])
            {
              index = i;
              break;
            }
          }
        }

        if (index >= 0)
        {
          this.SelectedIndex = index;
        }
      }
    }

    private System.EventHandler             menuCommand_ClickHandler;
    private PopupMenu                       _dropDown                 = null;
    private System.Collections.ArrayList    _menuItems                = new System.Collections.ArrayList();
    /// <summary>
    /// -1 means no selection; the popup then shows no check mark and Text keeps whatever was set
    /// directly.
    /// </summary>
    private int                             _selectedIndex            = -1;
  }
}
