/*
 * A Windows Forms control that lays out an ordered list of field packs side by side, paints them,
 * and sends mouse, keyboard and focus input to a single selected field. Packs live in _fieldPacks.
 * RepositionFields walks them left to right, narrowing a clipping rectangle as it goes.
 * SortFieldsInDisplayOrder then builds a flat list of fields sorted by screen position, which hit
 * testing, arrow and Tab navigation and the drop-down search all read. The Show* properties and
 * AddButton create button, check-box and text-box packs on demand. Border painting and non-client
 * sizing are handed to a replaceable CustomDrawManager. Layout runs at once through RecalcLayout,
 * or is deferred to the next paint by setting _repositionFieldsDirty.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Microsoft.Win32;
using ThemeRenderer = Skybound.Windows.Forms.ThemeRenderer;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Implements ISupportInitialize so that designer-generated code can bracket property
	/// assignments with BeginInit and EndInit; EndInit performs the first layout and the first
	/// selection.
	/// </summary>
	[Designer(typeof(RenbeTra.SmartFieldPackEditor.FieldPackEditorDesigner))]
	public class FieldPackEditor : System.Windows.Forms.Control, ISupportInitialize
	{
    #region Events

    public delegate void FieldPackRemovingEventHandler(object sender, FieldPackRemovingEventArgs e);
    public delegate void FieldAddedEventHandler(object sender, FieldAddedEventArgs e);
    public delegate void TextBoxVisibleEventHandler(object sender, TextBoxVisibleEventArgs e);

    #endregion

    #region Public members

    /// <summary>
    /// Raised by RemoveFieldPack and by ClearFieldPacks while the pack is still in the list, so
    /// handlers can still reach it through the editor.
    /// </summary>
    public event FieldPackRemovingEventHandler FieldPackRemoving;
    /// <summary>
    /// DropDown and CloseUp relay the events of the DropDownButtonField added by ShowDropDown, with
    /// this editor as the sender.
    /// </summary>
    public event DropDownButtonField.DropDownEventHandler DropDown;
    public event DropDownButtonField.DropDownEventHandler CloseUp;

    /// <summary>
    /// Raised only through OnFieldAdded, which is protected internal so that other types in the
    /// assembly can trigger it.
    /// </summary>
    public event FieldAddedEventHandler FieldAdded;


    /// <summary>
    /// Raised both when the text box is shown and when it is hidden; the arguments carry the box
    /// text as it was at that moment.
    /// </summary>
    public event TextBoxVisibleEventHandler TextBoxVisible;
    /// <summary>
    /// Raised only after the new culture has been stored, the text reassigned and the layout
    /// recalculated.
    /// </summary>
    public event System.EventHandler CultureInfoChanged;

    public FieldPackEditor()
    {
      // All setup runs in FieldPackEditor_init; the field initializers below have already run by
      // then, so _cultureInfo, _offset and the colours hold their defaults.
      FieldPackEditor_init();
    }

    [Category("Appearance")]
    [Description("Culture used by the editor and by the dropdown calendar.")]
    [TypeConverter(typeof(CultureInfoConverter))]
    public CultureInfo CultureInfo
    {
      get
      {
        return _cultureInfo;
      }
      set
      {
        // Assigning the current culture again does nothing. A neutral culture (such as "fr" rather
        // than "fr-FR") is ignored without error, and the previous culture stays. The value must
        // not be null, because IsNeutralCulture is read on it.
        if (CultureInfo != value)
        {
          if (!value.IsNeutralCulture)
          {
            _cultureInfo = value;

            // reaffect Text in order updated fields using the new Culture
            Text = this.GetText();

            // Field widths can change with culture-dependent text, so positions are recomputed
            // before listeners are told.
            RecalcLayout();

            if (this.CultureInfoChanged != null)
              this.CultureInfoChanged(this, EventArgs.Empty);
          }
        }
      }
    }

    // Not to be directly called
    //  but next method is necessary for designer serialization
    public bool ShouldSerializeCultureInfo()
    {
      // The designer writes the property only when it differs from the current culture. Because
      // _cultureInfo starts as a clone of CurrentCulture, which compares equal, a fresh editor
      // serializes nothing.
      return !CultureInfo.Equals(CultureInfo.CurrentCulture); 
    }

    [Category("Appearance")]
    [Description("Border style that can be 3D (2 pixels), flat (1 pixel) or none.")]
    [DefaultValue(typeof(BorderStyle), "Fixed3D")]
    public BorderStyle BorderStyle
    {
      get
      {
        return this._borderStyle;
      }
      // The setter does no equality check, so every assignment recreates the handle. That makes
      // Windows read CreateParams again with the new border flags. AdjustSize then fits the outer
      // height to the draw manager's border. Both steps sit inside BeginUpdate and EndUpdate, so
      // redrawing is suspended and a single Invalidate follows.
      set
      {
        // if different, recalc layout
        this._borderStyle = value;
        this.BeginUpdate();
        this.RecreateHandle();
        this.AdjustSize();
        this.EndUpdate();
      }
    }
    #endregion

    #region Private members

    private void FieldPackEditor_init()
    {
      // Assigned through the DrawManager property rather than the field, so the manager gets its
      // Editor set and its NonClientAreaMustBeResized event is hooked from the start.
      DrawManager = new CustomDrawManager();

      // With UserPaint and AllPaintingInWmPaint set, background erasing is skipped and OnPaint
      // draws everything, including the background fill.
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true); // see msdn lib for more details
      SetStyle(Utilities.DoubleBufferStyle, true);
      // Lets BackColor be given a transparent colour, which a control rejects without this style.
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      UpdateStyles();

      BackColor = SystemColors.Window;
      // Called directly so that the initial font is measured and RecalcLayout runs once before any
      // pack exists.
      OnFontChanged(System.EventArgs.Empty);

      // Register SystemEvents.
      SystemEvents.UserPreferenceChanged += new 
        UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
	  }

		/// <summary>
		/// SystemEvents.UserPreferenceChanged is a static event, so the handler has to be removed
		/// here or the static event keeps this control reachable. The editor disposes whichever
		/// draw manager it holds at this point.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
        // Unregister SystemEvents.
        SystemEvents.UserPreferenceChanged -= new 
          UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
          
    		this._drawManager.Dispose();
			}

			base.Dispose( disposing );
		}

    private BorderStyle _borderStyle = BorderStyle.Fixed3D;
    /// <summary>
    /// The order of this list is the order in which RepositionFields lays packs out and OnPaint
    /// draws them, from left to right.
    /// </summary>
    private ArrayList _fieldPacks = new ArrayList();
    /// <summary>
    /// Width is the left margin before the first pack, and also the first separator width used in
    /// the layout walk. Height is the top of the clipping area in RepositionFields.
    /// </summary>
    private Size _offset = new Size(3, 0);
    /// <summary>
    /// A clone of CurrentCulture, so that changes to the editor's culture object do not touch the
    /// thread culture.
    /// </summary>
    private CultureInfo _cultureInfo = (CultureInfo) CultureInfo.CurrentCulture.Clone();

    /// <summary>
    /// Used by GetForeColor and GetBackColor when the control is disabled. The read-only colour is
    /// only stored here and triggers a Refresh when it changes.
    /// </summary>
    private Color _disabledForeColor = SystemColors.GrayText;
    private Color _disabledBackColor = SystemColors.Control;
    private Color _readonlyForeColor = SystemColors.GrayText;

    /// <summary>
    /// Only a visual-style change matters here. Recreating the handle makes CreateParams
    /// re-evaluate theming support and choose between a thin border and a client edge.
    /// </summary>
    private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
    {
      // If a VisualStyleChange has occured, reinitialize
      // the ThmemRenderer class and recreate the handle.
      if (e.Category == UserPreferenceCategory.VisualStyle)
      {
        ThemeRenderer.ResetInitialization();
        this.RecreateHandle();
      }
    }

    protected override CreateParams CreateParams
    {
      [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
      get 
      {
        CreateParams createParams = base.CreateParams;

        bool themingIsSupported;
        // Runtime major version 1 has no VisualStyles namespace, so ThemeRenderer decides. On
        // later runtimes VisualStyleRenderer.IsSupported is read through reflection, which avoids
        // a compile-time reference to that type.
        if (System.Environment.Version.Major == 1)
          themingIsSupported = ThemeRenderer.Enabled;
        else
        {
          themingIsSupported = (bool)
            typeof(System.Windows.Forms.Form).Assembly.GetType(
            "System.Windows.Forms.VisualStyles.VisualStyleRenderer").GetProperty("IsSupported").GetValue(
            null, null);
        }


        // BorderStyle.None adds no flag at all. FixedSingle always gets WS_BORDER, whether or not
        // theming is supported.
        switch (_borderStyle)
        {
          case BorderStyle.FixedSingle:
            createParams.Style |= Win32Calls.WS_BORDER;
            break;
          case BorderStyle.Fixed3D:
            if (themingIsSupported)
              // If XP theme are supported, must setup a thin border, Fixed3D border will be drawn when
              // handling WM_NCPAINT.
              createParams.Style |= Win32Calls.WS_BORDER;
            else
              createParams.ExStyle |= Win32Calls.WS_EX_CLIENTEDGE;
            break;
        }
                
        return createParams;
      }
    }

    /// <summary>
    /// Read only by ProcessDialogKey. With None, Tab moves focus out of the control as usual.
    /// </summary>
    private TabKeyNavigationModes _tabKeyNavigationMode = TabKeyNavigationModes.None;

    [Category("Behavior")]
    [DefaultValue(TabKeyNavigationModes.None)]
    public TabKeyNavigationModes TabKeyNavigationMode
    {
      get
      {
        return _tabKeyNavigationMode;
      }
      set
      {
        _tabKeyNavigationMode = value;
      }
    }

    /// <summary>
    /// With EachField, Tab steps field by field and leaves the control after the last one. With
    /// EachPack, Tab jumps to the first qualifying field of another pack.
    /// </summary>
    public enum TabKeyNavigationModes
    {
      None,
      EachField,
      EachPack
    }

    public enum CheckBoxModes
    {
      Disable,
      Nullify
    }

    /// <summary>
    /// Read by OnKeyDown for Home and End, and by OnKeyPress after a field reports that it is
    /// complete or after a unique auto-completion.
    /// </summary>
    private bool _jumpToNextFieldOnEdition = false;

    [Category("Behavior")]
    [DefaultValue(false)]
    public bool JumpToNextFieldOnEdition
    {
      get
      {
        return _jumpToNextFieldOnEdition;
      }
      set
      {
        _jumpToNextFieldOnEdition = value;
      }
    }


    private bool _showTextBox = false;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool ShowTextBox
    {
      get
      {
        return _showTextBox;
      }
      set
      {
        if (_showTextBox!= value)
        {
          // The flag is set before anything else, so the TextBox getter already looks for the
          // text-box pack while it is being added.
          if (value)
          {
            _showTextBox = value;


            // Hide the other packs when TextBox is showing
            // ExtremityButtonPack
            ExtremityButtonPack fp = GetFieldPack(ExtremityButtonPack.FieldPackName) as ExtremityButtonPack;
            if (fp != null)
            {
              fp.GetField(TextBoxButtonField.TextBoxButtonFieldName);
            }
            // Other FieldPacks
            foreach(FieldPack f in this.FieldPackCollection)
            {
              if (!(f is ExtremityButtonPack))
                f.Visible = false;
            }

            // Add the TextBox
            TextboxFieldPack tfp = new TextboxFieldPack();
            AddFieldPack(tfp);
            this.RecalcLayout();

            // Init and the Value assignment run after RecalcLayout, so the pack already has its
            // display rectangle at that point.
            tfp.Init();
            // The starting text comes from GetInitialTextBoxValue, which subclasses can override;
            // the base version returns Text.
            tfp.Value = this.GetInitialTextBoxValue();

            this.OnTextBoxVisible(new TextBoxVisibleEventArgs(this.TextBox.Text));
          }
          else
          {
            // The text is captured before the flag is cleared, because the TextBox getter returns
            // null once ShowTextBox is false.
            string oldText = this.TextBox.Text;

            _showTextBox = value;

            TextboxFieldPack tfp = (TextboxFieldPack) GetFieldPack(TextboxFieldPack.FieldPackName);
            tfp.Deinit();
            // Uses the Index that AddFieldPack stored when it appended the pack.
            RemoveFieldPack(tfp.Index);

            // Show other FieldPacks
            foreach(FieldPack f in this.FieldPackCollection)
            {
              f.Visible = true;
            }

            this.RecalcLayout();

            this.OnTextBoxVisible(new TextBoxVisibleEventArgs(oldText));
          }

        }
      }
    }


    private bool _showTextBoxButton = false;

		[DefaultValue(false)]
		[Category("Appearance")]
    public bool ShowTextBoxButton
    {
      get
      {
        return  _showTextBoxButton;
      }
      set
      {
        if (_showTextBoxButton!= value)
        {
          // A hard cast, so fp is null when there is no extremity pack; turning the button off
          // therefore expects that pack to exist.
          ExtremityButtonPack fp = (ExtremityButtonPack) this.GetFieldPack(ExtremityButtonPack.FieldPackName);

          if (value)
          {
            // The button is inserted at position 0 inside the extremity pack, so it comes before
            // the up-down and drop-down buttons, which are appended.
            TextBoxButtonField ubf = new TextBoxButtonField();
            ubf.Clicked += new EventHandler(OnTextBoxButtonClicked);

            if (fp == null)
            {
              fp= new ExtremityButtonPack();
              // The extremity pack always goes to index 0 of _fieldPacks, the first position in
              // the layout walk.
              this.InsertFieldPack(fp, 0);
              fp.InsertField(ubf, 0);
            }
            else
              fp.InsertField(ubf, 0);

          }
          else
          {
			  TextBoxButtonField ubf = (TextBoxButtonField) fp.GetField(TextBoxButtonField.TextBoxButtonFieldName);
            ubf.Clicked -= new EventHandler(OnTextBoxButtonClicked);

            // When the button is the pack's only field, the whole pack at index 0 is removed;
            // otherwise only the button field is removed.
            if (fp.Count == 1)
              this.RemoveFieldPack(0);
            else
              fp.RemoveField(ubf.Index);
          }

          _showTextBoxButton = value;
          this.RecalcLayout();

        }
      }
    }

    /// <summary>
    /// Each click toggles the text box, so the same button both shows and hides it.
    /// </summary>
    private void OnTextBoxButtonClicked(object sender, EventArgs e)
    {
      this.ShowTextBox = !this.ShowTextBox;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TextBox TextBox
    {
      get
      {
        // Returns null whenever the text box is hidden, so callers must check ShowTextBox first.
        if (this.ShowTextBox)
        {
          TextboxFieldPack fp = (TextboxFieldPack) GetFieldPack(TextboxFieldPack.FieldPackName);
          return fp.TextBox;
        }
        else
          return null;
      }
    }

    protected virtual string GetInitialTextBoxValue()
    {
      return this.Text;
    }

    private bool _showUpDown = false;
    
		[Category("Appearance")]
		[DefaultValue(false)]
    public bool ShowUpDown
    {
      get
      {
        return  _showUpDown;
      }
      set
      {
        if (_showUpDown != value)
        {
          ExtremityButtonPack fp = GetFieldPack(ExtremityButtonPack.FieldPackName) as ExtremityButtonPack;

          if (value)
          {
            if (fp == null)
            {
              fp= new ExtremityButtonPack();
              this.InsertFieldPack(fp, 0);
              // The up-down button is appended, so it ends up after any text-box button already in
              // the extremity pack.
              fp.AddField(new UpDownButtonField());
            }
            else
              fp.AddField(new UpDownButtonField());

          }
          else
          {
            // Removing the last field of the extremity pack removes the pack from index 0 instead
            // of leaving an empty pack.
            if (fp.Count == 1)
              this.RemoveFieldPack(0);
            else
            {
              int i = fp.GetFieldIndex(UpDownButtonField.UpDownButtonFieldName);
              fp.RemoveField(i);
            }
          }

          _showUpDown = value;
          this.RecalcLayout();
        }
      }
    }

    private bool _showDropDown = false;

		[DefaultValue(false)]
		[Category("Appearance")]
    public virtual bool ShowDropDown
    {
      get
      {
        return  _showDropDown;
      }
      set
      {
        if (_showDropDown!= value)
        {
          ExtremityButtonPack fp = (ExtremityButtonPack) this.GetFieldPack(ExtremityButtonPack.FieldPackName);

          if (value)
          {
            if (fp == null)
            {
              fp= new ExtremityButtonPack();
              this.InsertFieldPack(fp, 0);
            }

            DropDownButtonField ddbf = new DropDownButtonField();
            fp.AddField(ddbf);

            // The handlers are removed below with new delegate instances. That works because
            // delegates compare equal when their target and method match.
            ddbf.CloseUp += new DropDownButtonField.DropDownEventHandler(OnDropDownButtonFieldCloseUp);
            ddbf.DropDown += new DropDownButtonField.DropDownEventHandler(OnDropDownButtonFieldDropDown);
          }
          else
          {
            // The button is found by DropDownButtonField.FieldName, so the extremity pack holds at
            // most one usable drop-down button for this lookup.
            DropDownButtonField ddbf = (DropDownButtonField) fp.GetField(DropDownButtonField.FieldName);
            ddbf.CloseUp -= new DropDownButtonField.DropDownEventHandler(OnDropDownButtonFieldCloseUp);
            ddbf.DropDown -= new DropDownButtonField.DropDownEventHandler(OnDropDownButtonFieldDropDown);

            if (fp.Count == 1)
              this.RemoveFieldPack(0);
            else
            {
              int i = fp.GetFieldIndex(DropDownButtonField.FieldName);
              fp.RemoveField(i);
            }
          }

          _showDropDown = value;
          this.RecalcLayout();

        }
      }
    }

    public ButtonField AddButton(string label)
    {
      // Creates the extremity pack at index 0 if needed, then appends the button. The caller hooks
      // events on the ButtonField it gets back.
      ExtremityButtonPack fp = (ExtremityButtonPack) this.GetFieldPack(ExtremityButtonPack.FieldPackName);
      if (fp == null)
      {
        fp= new ExtremityButtonPack();
        this.InsertFieldPack(fp, 0);
      }

      ButtonField bf = new ButtonField(label);
      fp.AddField(bf);

      this.RecalcLayout();

      return bf;
    }

    public ButtonField AddButton(Image image)
    {
      // Same as the label overload except that the button shows an image.
      ExtremityButtonPack fp = (ExtremityButtonPack) this.GetFieldPack(ExtremityButtonPack.FieldPackName);
      if (fp == null)
      {
        fp= new ExtremityButtonPack();
        this.InsertFieldPack(fp, 0);
      }

      ButtonField bf = new ButtonField(image);
      fp.AddField(bf);

      this.RecalcLayout();

      return bf;
    }

    public void RemoveButton(Field field)
    {
    }

    /// <summary>
    /// Both relays go through the virtual On* methods, so subclasses can intercept them before the
    /// public events fire.
    /// </summary>
    private void OnDropDownButtonFieldCloseUp(object sender, DropDownEventArgs e)
    {
      this.OnCloseUp(e);
    }

    private void OnDropDownButtonFieldDropDown(object sender, DropDownEventArgs e)
    {
      this.OnDropDown(e);
    }



    protected virtual void OnDropDown(DropDownEventArgs eventargs)
    {
      if (this.DropDown != null)
        this.DropDown(this, eventargs);
    }

    protected virtual void OnCloseUp(DropDownEventArgs eventargs)
    {
      if (this.CloseUp != null)
        this.CloseUp(this, eventargs);
    }

    /// <summary>
    /// The event fires only if someone is subscribed; this class never calls the method itself.
    /// </summary>
    protected internal virtual void OnFieldAdded(FieldAddedEventArgs e)
    {
      if (this.FieldAdded != null)
        this.FieldAdded(this, e);
    }




    private bool _showCheckBox = false;

		[DefaultValue(false)]
		[Category("Appearance")]
    public virtual bool ShowCheckBox
    {
      get
      {
        return  _showCheckBox;
      }
      set
      {
        if (_showCheckBox!= value)
        {
          CheckBoxFieldPack fp = this.GetFieldPack(CheckBoxFieldPack.FieldPackName) as CheckBoxFieldPack;

          // The check box goes right after the extremity pack. IndexOf returns -1 when there is no
          // extremity pack, so -1 + 1 puts the check box first, at index 0; with an extremity pack
          // at 0 it lands at 1.
          if (value && fp == null)
          {
            // Add a CheckBoxFieldPack to the editor
            fp = new DisablingCheckBoxFieldPack();
            InsertFieldPack(fp, 
              this._fieldPacks.IndexOf(this.GetFieldPack(ExtremityButtonPack.FieldPackName)) + 1);
          }
          else if (!value && fp != null) 
          {
            // Remove CheckBoxFieldPack from the editor
            RemoveFieldPack(this._fieldPacks.IndexOf(fp));
          }

          _showCheckBox = value;
          RecalcLayout();

        }
      }
    }

    /// <summary>
    /// Hidden from the property grid and from editor completion; the value still passes through to
    /// the base control.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override Image BackgroundImage
    {
      get
      {
        return base.BackgroundImage;
      }
      set
      {
        base.BackgroundImage = value;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override ImageLayout BackgroundImageLayout
    {
      get
      {
        return base.BackgroundImageLayout;
      }
      set
      {
        base.BackgroundImageLayout = value;
      }
    }

    /// <summary>
    /// Read by OnPaint: while a pack is in edition with its drop-down open, the gaps beside it are
    /// filled with SystemColors.Highlight instead of the pack's back colour.
    /// </summary>
    private bool _highlightPackWhenDroppedDown = false;

		[DefaultValue(false)]
		[Category("Appearance")]
    public bool HighlightPackWhenDroppedDown
    {
      get
      {
        return  _highlightPackWhenDroppedDown;
      }
      set
      {
        _highlightPackWhenDroppedDown = value;
      }
    }



    /// <summary>
    /// Returns false in this class; derived editors can override it to react to a check box change.
    /// </summary>
    public virtual bool OnCheckboxChanged(CheckboxField field)
    {
      return false;
    }




    /// <summary>
    /// Counts nested BeginUpdate calls so that only the outermost pair toggles WM_SETREDRAW. For
    /// example, Begin, Begin, End leaves the count at 1 and redraw still off; the next End brings
    /// it to 0, turns redraw back on and invalidates.
    /// </summary>
    private int _beginUpdateCounter = 0;

    public void BeginUpdate()
    {
      // While the control is not visible neither method touches the counter, so a pair must be
      // called under the same visibility or the count drifts.
      if (this.Visible)
      {
        if (_beginUpdateCounter == 0 && IsHandleCreated)
    			Win32Calls.SendMessage(Handle, Win32Calls.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
    
        _beginUpdateCounter++;
      }
    }

    public void EndUpdate()
    {
      if (this.Visible)
      {
        if (_beginUpdateCounter > 0)
        {
          _beginUpdateCounter--;

          if (_beginUpdateCounter == 0)
          {
            if (IsHandleCreated)
              Win32Calls.SendMessage(Handle, Win32Calls.WM_SETREDRAW, (IntPtr) 1, IntPtr.Zero);
            // Turning WM_SETREDRAW back on does not repaint by itself, so Invalidate forces the
            // redraw that was suppressed.
            Invalidate();
          }
        }
      }
    }

    public void InsertFieldPack(FieldPack fieldPack, int index)
    {
      // Unlike AddFieldPack, this does not subscribe to the pack's change events, pick a selected
      // field or recalculate layout. The Show* callers run RecalcLayout themselves. The stored
      // Index of the packs after it is left as it was.
      _fieldPacks.Insert(index, fieldPack);
      fieldPack.Index = index;
      if (fieldPack != null)
        fieldPack.OwnerEditor = this;
    }

    public void AddFieldPack(FieldPack fieldPack)
    {
      // ArrayList.Add returns the position of the new item, which becomes the pack's Index.
      fieldPack.Index = this._fieldPacks.Add(fieldPack);
      if (fieldPack != null)
        fieldPack.OwnerEditor = this;

      // The first field of the new pack that is not read-only becomes selected, but only when
      // nothing is selected yet.
      if (this.SelectedField == null)
      {
        foreach(Field field in fieldPack)
        {
          if (!field.ReadOnly)
          {
            this.SelectedField = field;
            break;
          }
        }
      }

      // These subscriptions are removed again by RemoveFieldPack and ClearFieldPacks.
      fieldPack.FixedWidthChanged += new EventHandler(OnFieldPackFixedWidthChanged);
      fieldPack.NullStringChanged += new EventHandler(OnFieldPackNullStringChanged);

      RecalcLayout();
    }


    // Until the editor has its window it is measured on the screen (here, in RecalcLayout and EndInit, and no window is
    // made to suspend redrawing or to redraw the frame): under Mono a window made before the editor stands on a shown
    // form stays outside it when its panel is hidden, so the panel never shows when made visible again.
    private Graphics CreateLayoutGraphics()
    {
      return this.IsHandleCreated ? this.CreateGraphics() : Graphics.FromHwnd(IntPtr.Zero);
    }

    public void RecalcLayout()
    {
			// Unlike setting _repositionFieldsDirty, this lays the fields out at once, so
			// rectangles and the display order are current before the method returns.
			using (Graphics graphics = this.CreateLayoutGraphics())
			{
				this.RepositionFields(graphics);
			}
      Invalidate();
    }




    /// <summary>
    /// A pack's null string or fixed-width setting changes its size, so both events lead to a full
    /// relayout.
    /// </summary>
    private void OnFieldPackNullStringChanged(object sender, EventArgs e)
    {
      this.RecalcLayout();
    }

    private void OnFieldPackFixedWidthChanged(object sender, EventArgs e)
    {
      this.RecalcLayout();
    }



    public void ClearFieldPacks()
    {
      // Each pack is unhooked and announced before the list is cleared, so FieldPackRemoving
      // handlers still see the complete list.
      foreach(FieldPack fieldPack in _fieldPacks)
      {
        fieldPack.FixedWidthChanged -= new EventHandler(OnFieldPackFixedWidthChanged);
        fieldPack.NullStringChanged -= new EventHandler(OnFieldPackNullStringChanged);

        if (this.FieldPackRemoving != null)
          this.FieldPackRemoving(this, new FieldPackRemovingEventArgs(fieldPack));

        // Clearing a selection owned by a removed pack calls OnDeselect on that field, so no
        // selection points into a pack that is gone.
        if (this.SelectedField != null && this.SelectedField.OwnerFieldPack == fieldPack)
          this.SelectedField = null;
      }

      this._fieldPacks.Clear();

      this.RecalcLayout();
    }
    



    public void RemoveFieldPack(int index)
    {
      // An index outside the list throws ArgumentOutOfRangeException from the ArrayList indexer,
      // unlike GetFieldPack, which returns null.
      FieldPack fieldPack = (FieldPack) _fieldPacks[index];

      fieldPack.FixedWidthChanged -= new EventHandler(OnFieldPackFixedWidthChanged);
      fieldPack.NullStringChanged -= new EventHandler(OnFieldPackNullStringChanged);

      if (this.FieldPackRemoving != null)
        this.FieldPackRemoving(this, new FieldPackRemovingEventArgs(fieldPack));

      if (this.SelectedField != null && this.SelectedField.OwnerFieldPack == fieldPack)
        this.SelectedField = null;

      this._fieldPacks.RemoveAt(index);

      this.RecalcLayout();
    }

    public FieldPack GetFieldPack(int index)
    {
      // Returns null instead of throwing for an index out of range, including any negative index.
      if (index >= 0 && index < this._fieldPacks.Count)
        return (FieldPack) this._fieldPacks[index];
      else
        return null;
    }

    public FieldPack GetFieldPack(string name)
    {
      // Returns the first pack whose Name matches exactly (ordinal and case-sensitive), or null
      // when none does.
      foreach(FieldPack field in _fieldPacks)
      {
        if (field.Name.Equals(name))
          return field;
      }
      return null;
    }

    [Browsable(false)]
    public int Count
    {
      get
      {
        return this._fieldPacks.Count;
      }
    }

    [Browsable(false)]
    public int PreferredHeight
    {
      get
      {
        // FontHeight plus four border thicknesses plus 3 when there is a border. For example, with
        // a font height of 13 and a border height of 1 this gives 13 + 4 + 3 = 20; with
        // BorderStyle.None it is just 13.
        int dy = FontHeight;
        if (_borderStyle != BorderStyle.None)
          dy += SystemInformation.BorderSize.Height*4 + 3;
        return dy;
      }
    }

    protected override Size DefaultSize
    {
      get
      {
        return new Size(100, this.PreferredHeight);
      }
    }

    /// <summary>
    /// Overridden only so the designer knows the Window default and does not serialize that value.
    /// </summary>
    [DefaultValue(typeof(Color), "Window")]
    public override Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        base.BackColor = value;
      }
    }

    [DefaultValue(typeof(Color), "ControlText")]
    public override Color ForeColor
    {
      get
      {
        return base.ForeColor;
      }
      set
      {
        base.ForeColor = value;
      }
    }

    /// <summary>
    /// Reads the base property directly, so when disabled DisabledForeColor is returned whatever
    /// ForeColor holds; ReadonlyForeColor plays no part here.
    /// </summary>
    public virtual Color GetForeColor()
    {
      if (this.Enabled)
        return base.ForeColor;
      else
        return DisabledForeColor;
    }

    public virtual Color GetBackColor()
    {
      if (this.Enabled)
        return base.BackColor;
      else
        return DisabledBackColor;
    }





    [DefaultValue(typeof(Color), "GrayText")]
    [Category("Appearance")]
    public Color DisabledForeColor
    {
      get
      {
        return this._disabledForeColor;
      }
      set
      {
        this._disabledForeColor = value;
        if (!this.Enabled)
          this.Refresh();
      }
    }

		[DefaultValue(typeof(Color), "Control")]
		[Category("Appearance")]
    public Color DisabledBackColor
    {
      get
      {
        return this._disabledBackColor;
      }
      set
      {
        this._disabledBackColor = value;
        if (!this.Enabled)
          this.Refresh();
      }
    }

		[DefaultValue(typeof(Color), "GrayText")]
		[Category("Appearance")]
    public Color ReadonlyForeColor
    {
      get
      {
        return this._readonlyForeColor;
      }
      set
      {
        this._readonlyForeColor = value;
        this.Refresh();
      }
    }

	
    /// <summary>
    /// Declared with new, so code holding the editor as a plain Control sets Control.Enabled
    /// directly and skips this setter and its Refresh.
    /// </summary>
    [DefaultValue(true)]
    public new bool Enabled
    {
      get
      {
        return base.Enabled;
      }
      set
      {
        if (base.Enabled != value)
        {
          base.Enabled = value;
          Refresh();
        }
      }
    }



    private Field _selectedField = null;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public Field SelectedField
    {
      get
      {
        return this._selectedField;
      }
      // Ordering: OnDeselect runs on the old field, the field is stored, then OnSelect runs on the
      // new field. The horizontal shift is then recalculated and the control repaints. Null is
      // accepted and only deselects.
      set
      {
        if (this._selectedField != value)
        {
          if (this._selectedField != null)
          {
            this._selectedField.OnDeselect();
          }

          this._selectedField = value;

          if (this._selectedField != null)
          {
            this._selectedField.OnSelect();
          }

          this.CalculateHorizontalOffset();
          this.Refresh();
        }
      }
    }




    private bool _isRightToLeft = false;

    [Browsable(false)]
    public bool IsRightToLeft
    {
      get
      {
        return this._isRightToLeft;
      }
    }


    protected override void OnRightToLeftChanged(EventArgs e)
    {
      // Only RightToLeft.Yes counts, so Inherit gives false even when the parent is right to left.
      this._isRightToLeft = (this.RightToLeft == RightToLeft.Yes);

      base.OnRightToLeftChanged (e);
    }

    /// <summary>
    /// Layout always works in left-to-right coordinates and mirrors only when drawing and hit
    /// testing. For example, with a client width of 200, a rectangle at X 10 and width 30 (Right
    /// 40) becomes X 160.
    /// </summary>
    internal Rectangle TranformRectIfRTL(Rectangle rect)
    {
      if (!this.IsRightToLeft)
        return rect;
      else
        return new Rectangle(this.ClientSize.Width - rect.Right, rect.Top, rect.Width, rect.Height);
    }



    /// <summary>
    /// Pixels the content is scrolled left so that the selected field stays visible.
    /// CalculateHorizontalOffset adjusts it, and RepositionFields and OnPaint subtract it from the
    /// starting x.
    /// </summary>
    private int _horizontalShift = 0;

    private Field _fieldUnderMouse = null;
    private Field _clickedField = null;
    /// <summary>
    /// Rebuilt by SortFieldsInDisplayOrder after every layout or paint; all navigation and hit
    /// testing read this list rather than _fieldPacks.
    /// </summary>
    private ArrayList _fieldsInDisplayOrder = new ArrayList();

    protected void RepositionFields(Graphics graphics)
    {
      int dx = this.Offset.Width - this._horizontalShift;
      // The area still free for packs. Its right edge is always the client width, because its
      // width is ClientSize.Width - dx.
      Rectangle clippingRect = new Rectangle(dx, Offset.Height, ClientSize.Width - dx, ClientSize.Height);
      int separatorWidth = Offset.Width;
      foreach(FieldPack fieldPack in this._fieldPacks)
      {
        if (fieldPack.Visible)
        {
          FieldPack fieldPackToRepos = fieldPack;

          // A valued pack whose value is null is laid out through its EmptyFieldPack, which stands
          // in its place.
          if (fieldPack.IsValued && fieldPack.IsNull)
          {
            fieldPackToRepos = fieldPack.EmptyFieldPack;
          }

          fieldPackToRepos.RepositionFields(graphics, clippingRect);
	        // The gap after a pack is that pack's own separator width, since it is read before the
	        // free area is shifted.
	        separatorWidth = fieldPackToRepos.SeparatorWidth;

          // A pack placed at the left edge of the free area moves the area's left edge to its
          // right edge plus the separator. For example, a free area from 3 to 200 and a pack from
          // 3 to 50 with separator 3 leave 53 to 200. A pack placed elsewhere cuts the area off at
          // its left edge instead.
          if (fieldPackToRepos.CurrentlyDisplayedAtRect.Width > 0) // Only visible FieldPacks
          {
            // Shift to left to put next FieldPack
            if (clippingRect.Left == fieldPackToRepos.CurrentlyDisplayedAtRect.Left)
              clippingRect = new Rectangle(fieldPackToRepos.CurrentlyDisplayedAtRect.Right + separatorWidth, clippingRect.Top, clippingRect.Right - (fieldPackToRepos.CurrentlyDisplayedAtRect.Right + separatorWidth), ClientSize.Height);
            else
              clippingRect = new Rectangle(clippingRect.Left, clippingRect.Top, fieldPackToRepos.CurrentlyDisplayedAtRect.Left - clippingRect.Left, ClientSize.Height);
          }

        }
      }

      // Runs after positioning because the sort reads each field's CurrentlyDisplayedAtRect.
      SortFieldsInDisplayOrder();

      _repositionFieldsDirty = false;
    }

    /// <summary>
    /// Starts true so the first paint lays out even if nothing called RecalcLayout.
    /// CalculateHorizontalOffset, OnMouseDown and OnKeyPress set it to defer layout to the next
    /// paint.
    /// </summary>
    private bool _repositionFieldsDirty = true;

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      if (_repositionFieldsDirty)
        RepositionFields(e.Graphics);

      using (Brush backgroundBrush = new SolidBrush(this._drawManager.GetEditorBackColor())) 
      {
        e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
      }

      int dx = this.Offset.Width - this._horizontalShift;
      Rectangle clippingRect = new Rectangle(dx, Offset.Height, ClientSize.Width - dx, ClientSize.Height);
      int separatorWidth = Offset.Width;
      // Repeats the walk from RepositionFields so that each pack is clipped to the same free area
      // it was laid out in; the two loops must stay in step.
      foreach(FieldPack fieldPack in this._fieldPacks)
      {
        if (fieldPack.Visible)
        {
          FieldPack fpToDraw = fieldPack;

          if (fieldPack.IsValued && fieldPack.IsNull)
          {
            fpToDraw = fieldPack.EmptyFieldPack;
          }

          // The clip starts at y 0 and is widened left by the previous separator width, so the gap
          // before the pack can be painted too.
          Rectangle rr = clippingRect;
          rr.Y = 0;
          rr.X -= separatorWidth;
          rr.Width += separatorWidth;
          Win32Calls.SetClippingRect(e.Graphics, TranformRectIfRTL(rr));

          if (fpToDraw.CurrentlyDisplayedAtRect.Width > 0) // Only visible FieldPacks                              
          {
            // The gaps are coloured only while enabled and only for packs that are not anchored.
            if (this.Enabled && !fpToDraw.Anchored)
            {
              Color c = fpToDraw.InEditionWithDropDown && this._highlightPackWhenDroppedDown ?
                SystemColors.Highlight : fpToDraw.BackColor;

              using (Brush brush = new SolidBrush(c))
              {
                Rectangle backgroundRect;
                // A pack at the left margin gets the whole strip from 0 to Offset.Width. Any other
                // pack gets a separator-wide strip centred on the gap before it, with the half
                // rounded up: a separator of 5 gives halfSep 3, so the strip runs from Left - 3
                // with width 5.
                if (fpToDraw.CurrentlyDisplayedAtRect.Left == this.Offset.Width)
                  backgroundRect = new Rectangle(0, 0, this.Offset.Width, 
                    this.ClientSize.Height);
                else
                {
                  int halfSep = separatorWidth/2;
                  if (separatorWidth % 2 == 1)
                    halfSep++;
                  backgroundRect = new Rectangle(
                    fpToDraw.CurrentlyDisplayedAtRect.Left - halfSep, 0, 
                    separatorWidth, 
                    this.ClientSize.Height);
                }
                e.Graphics.FillRectangle(brush, TranformRectIfRTL(backgroundRect));
              }

              // The gap after the pack is filled for half of its own separator width, rounded down
              // by integer division.
              using (Brush brush = new SolidBrush(c))
              {
                Rectangle backgroundRect = new Rectangle(
                  fpToDraw.CurrentlyDisplayedAtRect.Right,
                  0,
                  fpToDraw.SeparatorWidth/2,
                  this.ClientSize.Height);
                e.Graphics.FillRectangle(brush, TranformRectIfRTL(backgroundRect));
              }
            }

            fpToDraw.Draw(e.Graphics);
            
            // Calculate left position for next draw
            separatorWidth = fpToDraw.SeparatorWidth;
          }

          // The clip is reset before moving on, so the next pack gets a fresh clipping rectangle.
          Win32Calls.ResetClippingRect(e.Graphics);

          if (fpToDraw.CurrentlyDisplayedAtRect.Width > 0) // Only visible FieldPacks
          {
            // Shift to left to put next FieldPack
            if (clippingRect.Left == fpToDraw.CurrentlyDisplayedAtRect.Left)
              clippingRect = new Rectangle(fpToDraw.CurrentlyDisplayedAtRect.Right + separatorWidth, 0, clippingRect.Right - (fpToDraw.CurrentlyDisplayedAtRect.Right + separatorWidth), ClientSize.Height);
            else
              clippingRect = new Rectangle(clippingRect.Left, 0, fpToDraw.CurrentlyDisplayedAtRect.Left - clippingRect.Left, ClientSize.Height);
          }
        }
      }

      SortFieldsInDisplayOrder();


      base.OnPaint (e);
    }

    /// <summary>
    /// The four Draw* methods are virtual hooks that forward to DrawManager, so a subclass can
    /// change button painting without replacing the manager.
    /// </summary>
    public virtual void DrawCheckBox(CheckboxField field, Graphics graphics, Rectangle buttonRect, bool drawPressed, bool drawHoverEffect, bool selected)
    {
      DrawManager.DrawCheckbox(graphics, buttonRect, drawPressed, drawHoverEffect, selected, field.Checked);
    }

    public virtual void DrawUpDownButton(Graphics graphics, Rectangle buttonRect, UpDownButtonField.ButtonID pushedButton, UpDownButtonField.ButtonID overButton, bool enabled, bool clickable)
    {
      DrawManager.DrawUpDownButton(graphics, buttonRect, pushedButton, overButton, enabled, clickable);
    }

    public virtual void DrawButton(Graphics graphics, Rectangle buttonRect, bool drawPressed, bool drawHoverEffect, bool enabled, bool clickable)
    {
      DrawManager.DrawButton(graphics, buttonRect, drawPressed, drawHoverEffect, enabled, clickable);
    }

    public virtual void DrawDropDownButton(Graphics graphics, Rectangle buttonRect, bool drawPressed, bool drawHoverEffect, bool enabled, bool clickable)
    {
      DrawManager.DrawDropDownButton(graphics, buttonRect, drawPressed, drawHoverEffect, enabled, clickable);
    }

    protected override void OnResize(System.EventArgs e)
    {
      // Layout runs before base.OnResize raises Resize, so handlers already see the new field
      // positions.
      RecalcLayout();
		
      base.OnResize (e);
    }

    protected override void OnGotFocus(System.EventArgs e)
    {
      // When the text box is shown, focus is passed straight to it.
      if (this.ShowTextBox)
        this.TextBox.Focus();
      else
      {
        // If we are using keyboard
        // (tab, arrows...), select first edit field
        if (Win32Calls.GetKeyState(Win32Calls.VK_TAB) < 0)
        {
          if (Win32Calls.GetKeyState(Win32Calls.VK_SHIFT) < 0)
            this.SelectLastEditableField();
          else
            this.SelectFirstEditableField();
        }
        Refresh();  // Update UI
      }

      base.OnGotFocus(e);
    }

    protected override void OnFontChanged(System.EventArgs e)
    {
      // The base call comes first, so Font and FontHeight already hold the new values when
      // RecalcLayout measures.
      base.OnFontChanged(e);
      RecalcLayout();
    }
  
    protected override void OnLostFocus(System.EventArgs e)
    {
      base.OnLostFocus(e);
      // Repaints so that the look of the selected field follows the loss of focus.
      Refresh();  // Update UI
    }

    protected override void OnValidating(CancelEventArgs e)
    {
      // Every pack receives the same CancelEventArgs before the base raises Validating, so a
      // Cancel set by a pack is visible to Validating handlers.
      foreach(FieldPack fp in this.FieldPackCollection)
      {
        fp.TriggerValidating(e);
      }

      base.OnValidating(e);
    }

    [Browsable(false)]
    public System.Drawing.Size Offset
    {
      get
      {
        return _offset;
      }
      // The setter does not relayout; call RecalcLayout after changing the offset.
      set
      {
        _offset = value;
      }
    }

    private bool ShouldSerializeOffset() 
    { 
      // The value is written by the designer only when it differs from the (3, 0) default used in
      // the field initializer.
      return (this.Offset != new System.Drawing.Size(3, 0));
    }

    [Browsable(false)]
    public System.Collections.ICollection FieldPackCollection
    {
      get 
      { 
        // Returns the internal list itself, not a copy; enumerating it while packs are added or
        // removed throws InvalidOperationException.
        return this._fieldPacks;
      }
    }

    internal void SortFieldsInDisplayOrder()
    {
      this._fieldsInDisplayOrder.Clear();

      // Starts as the whole client area and ends at the leftmost anchored field. For example, with
      // a width of 200 and anchored fields starting at 170 and 185, the width becomes 170.
      this._actualTextboxRectangle = ClientRectangle;

      foreach(FieldPack fp in this._fieldPacks)
      {
        FieldPack fpToSort = fp;

        // Null valued packs contribute the fields of their EmptyFieldPack, matching what was laid
        // out and drawn.
        if (fp.IsValued && fp.IsNull)
        {
          fpToSort = fp.EmptyFieldPack;
        }
        
        foreach(Field field in fpToSort)
        {
          this._fieldsInDisplayOrder.Add(field);
          if (field.OwnerFieldPack.Anchored)
          {
            if (field.CurrentlyDisplayedAtRect.Left < this._actualTextboxRectangle.Right)
              this._actualTextboxRectangle.Width = field.CurrentlyDisplayedAtRect.Left - this._actualTextboxRectangle.Left;
          }
        }
      }

      this._fieldsInDisplayOrder.Sort(new DisplayedFieldsComparer());
    }

    /// <summary>
    /// Fields of packs that are not anchored sort before anchored ones. Within the same group, x
    /// comes first when its right edge is at or before y's left edge.
    /// </summary>
    private class DisplayedFieldsComparer : IComparer
    {
      public int Compare(object x, object y)
      {
        if (x == y)
          return 0;

        Field f1 = (Field) x;
        Field f2 = (Field) y;

        if (!f1.OwnerFieldPack.Anchored && f2.OwnerFieldPack.Anchored)
          return -1;

        if (!f2.OwnerFieldPack.Anchored && f1.OwnerFieldPack.Anchored)
          return 1;

        if (f1.CurrentlyDisplayedAtRect.Right <= f2.CurrentlyDisplayedAtRect.Left)
          return -1;
        else
          return 1;
      }
    }

    /// <summary>
    /// The start field is found by reference. The method returns the previous field in display
    /// order; with rotate and more than one field it wraps from the first to the last. It returns
    /// null when the start is not listed or no neighbour exists. For example, in [a, b, c] starting
    /// at a with rotate it returns c.
    /// </summary>
    public Field GetFieldAtLeft(Field startField, bool rotate)
    {
      for(int i=0; i<this._fieldsInDisplayOrder.Count; i++)
      {
        if (startField == this._fieldsInDisplayOrder[i])
        {
          if (i > 0)
            return (Field) this._fieldsInDisplayOrder[i-1];
          else if (rotate && this._fieldsInDisplayOrder.Count > 1)
            return (Field) this._fieldsInDisplayOrder[this._fieldsInDisplayOrder.Count-1];
          else
            return null;
        }
      }

      return null;
    }

    public Field GetFieldAtRight(Field startField, bool rotate)
    {
      for(int i=0; i<this._fieldsInDisplayOrder.Count; i++)
      {
        if (startField == this._fieldsInDisplayOrder[i])
        {
          if (i < this._fieldsInDisplayOrder.Count-1)
            return (Field) this._fieldsInDisplayOrder[i+1];
          else if (rotate && this._fieldsInDisplayOrder.Count > 1)
            return (Field) this._fieldsInDisplayOrder[0];
          else
            return null;
        }
      }

      return null;
    }

		protected Field GetEditableFieldAtLeft(Field startField, bool rotate)
    {
      return GetEditableFieldAtLeft(startField, rotate, false);
    }
    
    protected Field GetEditableFieldAtLeft(Field startField, bool rotate, bool tabable)
    {
      for(int i=0; i<this._fieldsInDisplayOrder.Count; i++)
      {
        if (startField == this._fieldsInDisplayOrder[i])
        {
          // Starting at the first field with rotate, i becomes Count so that the first step lands
          // on the last field.
          if (i == 0 && rotate)
            i = this._fieldsInDisplayOrder.Count;

          while (i > 0)
          {
            i--;
            Field f = (Field) this._fieldsInDisplayOrder[i];

            // Fields that cannot be selected or whose pack is disabled are skipped, and with
            // tabable set so are fields of packs that are not Tabable.
            if (f.Selectable && f.OwnerFieldPack.Enabled)
            {
              if (!tabable || f.OwnerFieldPack.Tabable)
                return f;
            }

            // With rotate the walk stops once it is back at the start. The start itself can be
            // returned if it qualifies: in [a, b, c] from b with only b selectable, the walk
            // visits a, c and then b, and returns b.
            if (f == startField)
              break;
            else if (i == 0)
            {
              if (rotate)
                i = this._fieldsInDisplayOrder.Count;
            }
          }

          return null;
        }
      }

      return null;
    }

    protected Field GetEditableFieldAtRight(Field startField, bool rotate)
    {
      return GetEditableFieldAtRight(startField, rotate, false);
    }

    protected Field GetEditableFieldAtRight(Field startField, bool rotate, bool tabable)
    {
      for(int i=0; i<this._fieldsInDisplayOrder.Count; i++)
      {
        if (startField == this._fieldsInDisplayOrder[i])
        {
          // Mirrors the left search: at the last field with rotate, i becomes -1 so that the first
          // step lands on index 0.
          if (i == this._fieldsInDisplayOrder.Count-1 && rotate)
            i = -1;

          while (i < this._fieldsInDisplayOrder.Count-1) 
          {
            i++;
            Field f = (Field) this._fieldsInDisplayOrder[i];

            if (f.Selectable && f.OwnerFieldPack.Enabled)
            {
              if (!tabable || f.OwnerFieldPack.Tabable)
                return f;
            }

            if (f == startField)
              break;
            else if (i == this._fieldsInDisplayOrder.Count-1)
            {
              if (rotate)
                i = -1;
            }
          }

          return null;
        }
      }

      return null;
    }

    public void SelectFirstEditableField()
    {
      if (this._fieldsInDisplayOrder.Count > 0)
      {
        // Searching right from the last field with rotate wraps straight to index 0, so this
        // returns the leftmost qualifying tabable field. When none is found the selection stays as
        // it is; only an empty list clears it.
        Field f = GetEditableFieldAtRight((Field) this._fieldsInDisplayOrder[this._fieldsInDisplayOrder.Count-1], true, true);
        if (f!= null)
          this.SelectedField = f;
      }
      else
      {
        this.SelectedField = null;
      }
    }

    public void SelectLastEditableField()
    {
      if (this._fieldsInDisplayOrder.Count > 0)
      {
        // Searching left from the first field with rotate wraps to the end, so this returns the
        // rightmost qualifying tabable field.
        Field f = GetEditableFieldAtLeft((Field) this._fieldsInDisplayOrder[0], true, true);
        if (f!= null)
          this.SelectedField = f;
      }
      else
      {
        this.SelectedField = null;
      }
    }

    

    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
      // Normally the field tracked by OnMouseMove is used; a hit test is done only when none is
      // tracked.
      if (this._fieldUnderMouse == null)
        this._fieldUnderMouse = HitTest(new Point(e.X, e.Y));

      // Any click ends the edit in progress on the selected field, and layout is deferred to the
      // next paint because its text may now be shown differently.
      if (SelectedField != null && SelectedField.EditionInProgress)
      {
        _repositionFieldsDirty = true;
        SelectedField.EditionInProgress = false;
      }

      if (_fieldUnderMouse != null)
      {
        _clickedField = this._fieldUnderMouse;
        _clickedField.OnMouseDown(e);
      }

      // Clicks on fields that are not actionable, or on empty space, move the selection instead of
      // acting on a field.
      if (_clickedField == null || !_clickedField.Actionable)
      {
        Field crossedField = this._fieldUnderMouse;

        if (crossedField == null)
        {
          // On empty space the scan runs from the rightmost field down to the first whose left
          // edge lies left of the click. If none does, crossedField ends as the field at index 0.
          for(int i=this._fieldsInDisplayOrder.Count-1; i>=0; i--)
          {
            crossedField = (Field) this._fieldsInDisplayOrder[i];
            if (e.X > crossedField.CurrentlyDisplayedAtRect.Left)
              break;
          }
        }
        // A field that cannot be selected hands the selection to the nearest editable field on its
        // left, then on its right, without wrapping.
        if (crossedField != null && !crossedField.Selectable)
        {
          Field saveCrossedField = crossedField;
          crossedField = this.GetEditableFieldAtLeft(saveCrossedField, false);
          if (crossedField == null)
            crossedField = this.GetEditableFieldAtRight(saveCrossedField, false);
        }
        if (crossedField != null && crossedField.Selectable && crossedField.OwnerFieldPack.Enabled)
        {
          this.SelectedField = crossedField;
        }
      }

      // Clicking takes focus; OnGotFocus then sees no Tab key down and keeps the selection just
      // made.
      if (!this.Focused)
        this.Focus();

      base.OnMouseDown (e);
    }

    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
      // The field that got the mouse-down also gets the mouse-up, even if the pointer has left it,
      // and the capture is then cleared.
      if (_clickedField != null)
      {
        _clickedField.OnMouseUp(e);
        _clickedField = null;
      }
      base.OnMouseUp (e);
    }

    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
      Field oldField = _fieldUnderMouse;

      // A hit test runs on every move. The field under the pointer gets OnMouseMove before any
      // leave or enter notifications are sent.
      _fieldUnderMouse = HitTest(new Point(e.X, e.Y));

      if (_fieldUnderMouse != null)
      {
        _fieldUnderMouse.OnMouseMove(e);
      }

      if (_fieldUnderMouse != oldField)
      {
        if (oldField != null)
          oldField.OnMouseLeave(EventArgs.Empty);

        if (_fieldUnderMouse != null)
          _fieldUnderMouse.OnMouseEnter(EventArgs.Empty);
      }

      base.OnMouseMove (e);
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
      // Sends leave to the tracked field and clears it, so the next mouse-down performs a fresh
      // hit test.
      if (_fieldUnderMouse != null)
      {
        _fieldUnderMouse.OnMouseLeave(EventArgs.Empty);
        _fieldUnderMouse = null;
      }
      base.OnMouseLeave (e);
    }

    protected override bool IsInputChar(char charCode)
    {
      // Every character reaches OnKeyPress instead of being used for dialog mnemonics.
      return true;
    }

    protected override bool IsInputKey(Keys keyData)
    {

      // keyData includes modifiers, so only the plain keys match; Shift+Up, for example, falls
      // through to the base. Tab is not claimed here, so it reaches ProcessDialogKey.
      if (keyData == Keys.Down || 
          keyData == Keys.Subtract)
      {
        return true;
      }

      if (keyData == Keys.Up ||
          keyData == Keys.Add)  
      {
        return true;
      }

      if (keyData == Keys.Right)
        return true;

      if (keyData == Keys.Left)
        return true;

      return base.IsInputKey(keyData);
    }


    public virtual void DoDropDown()
    {
      // Step forward find the first visible DropDownButtonField
      Field dropDownButtonField = SelectedField;
      // Searches right from the selected field, without wrapping, for the first
      // DropDownButtonField in an enabled pack. An open one stops the search as is; a closed one
      // is sent an F4 key-down.
      while (dropDownButtonField != null)
      {
        dropDownButtonField = GetFieldAtRight(dropDownButtonField, false);

        if (dropDownButtonField is DropDownButtonField && dropDownButtonField.OwnerFieldPack.Enabled)
        {
          DropDownButtonField dbf = dropDownButtonField as DropDownButtonField;
          if (dbf.IsDroppedDown())
            break;
          else
          {
            dbf.OnKeyDown(new KeyEventArgs(Keys.F4));
            break;
          }
        }
      }

      // Reached when nothing is selected or no drop-down button lies to the right; the button in
      // the extremity pack is then tried.
      if (dropDownButtonField == null)
      {
        // Search in "extremity" packs
        FieldPack fieldPack = GetFieldPack(ExtremityButtonPack.FieldPackName);

        if (fieldPack != null && fieldPack.Enabled)
        {
          DropDownButtonField dbf = fieldPack.GetField(DropDownButtonField.FieldName) as DropDownButtonField;
          if (dbf != null && !dbf.IsDroppedDown())
            dbf.OnKeyDown(new KeyEventArgs(Keys.F4));
        }
      }

    }

    public virtual void CloseDropDown(bool validateValue)
    {
      // Only the drop-down button in the extremity pack is closed, and only when it is open.
      FieldPack fieldPack = GetFieldPack(ExtremityButtonPack.FieldPackName);
      if (fieldPack != null)
      {
        // There must be only one field of this type
        DropDownButtonField dbf = (DropDownButtonField) fieldPack.GetField(DropDownButtonField.FieldName);
        if (dbf != null && dbf.IsDroppedDown())
          dbf.CloseDropDown(validateValue);
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // KeyData must equal F4 exactly, so F4 with any modifier does not open the drop-down; Down
      // opens it only with Alt alone.
      if (e.KeyData == Keys.F4 ||                                       // F4 pressed without alt
          (e.KeyCode == Keys.Down && e.Modifiers == Keys.Alt)) // OR DownArrow with Alt
      {
        DoDropDown();
      }
      else if (e.KeyCode == Keys.Delete)
      {
        if (SelectedField != null 
          && SelectedField.OwnerFieldPack.AcceptsDeleteKey)
        {
          // Delete the content of the FieldPack
          SelectedField.OwnerFieldPack.Value = null;
        }
      }
      else if (this.SelectedField != null)
      {
        FieldPack ownerFieldPack = this.SelectedField.OwnerFieldPack;

        // If the text is in right to left mode, the right arrow key must go right for the user
        // because of the right to left reading.
        // Actually, what the user reads will be inversed : from right to left
        Keys kk = e.KeyCode;
        // Arrows are swapped only when both the pack's culture and the control are right to left.
        if (ownerFieldPack.CultureInfo.TextInfo.IsRightToLeft && this.IsRightToLeft)
        {
          if (kk == Keys.Right)
            kk = Keys.Left;
          else if (kk == Keys.Left)
            kk = Keys.Right;
        }

        if (kk == Keys.Right)
        {
          // Arrow navigation wraps around and is not limited to Tabable packs.
          this.SelectedField = this.GetEditableFieldAtRight(this.SelectedField, true);
        }
        else if (kk == Keys.Left)
        {
          this.SelectedField = this.GetEditableFieldAtLeft(this.SelectedField, true);
        }
        else if (ownerFieldPack.Enabled && ownerFieldPack.IsValued && !ownerFieldPack.IsNull)  // Accept KeyDown events only if enabled and has a value (data link support) on the owner fieldpack
        {
          ownerFieldPack.OnKeyDown(e);


          if (e.KeyData == Keys.Home || e.KeyData == Keys.End)
          {
            if (this.JumpToNextFieldOnEdition)
            {
              this.SelectedField = this.GetEditableFieldAtRight(this.SelectedField, true);
            }
          }
        }
      }

      base.OnKeyDown (e);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      if (this.SelectedField != null)
      {
        FieldPack ownerFieldPack = this.SelectedField.OwnerFieldPack;
        // Like other keys, the wheel reaches the pack only when it is enabled and holds a non-null
        // value.
        if (ownerFieldPack.Enabled && ownerFieldPack.IsValued && !ownerFieldPack.IsNull)  // Accept MouseWheel events only if enabled and has a value (data link support) on the owner fieldpack
        {
          ownerFieldPack.OnMouseWheel(e);
        }
      }

      base.OnMouseWheel (e);
    }

    private string FindStringInValues(string[] values, string candidate, out bool unique)
    {
      string found = "";
      unique = true;

      foreach(string str in values)
      {
        // Case-insensitive prefix match using the current culture's lowercasing. The first match
        // is returned; unique turns false when a second one exists. For example, {"January",
        // "June", "July"} with "ju" gives "January" and false, while "jun" gives "June" and true.
        // With no match it returns "" and unique stays true.
        if (candidate.Length <= str.Length && str.ToLower().StartsWith(candidate.ToLower()))
        {
          if (found.Length == 0)
            found = str;
          else
          {
            unique = false;
          }
        }
      }

      return found;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (this.SelectedField != null)
      {
        FieldPack ownerFieldPack = this.SelectedField.OwnerFieldPack;
        if (ownerFieldPack.Enabled)
        {
          if (ownerFieldPack is EmptyFieldPack)
          {
            FieldPack parentFieldPack = (ownerFieldPack as EmptyFieldPack).ParentFieldPack;

            foreach(Field field in parentFieldPack)
            {
              if (field.Typeable && field.IsValidChar(e.KeyChar))
              {
                parentFieldPack.Value = parentFieldPack.PreviousValue;
                this.SelectedField = field;
                break;
              }
            }
          }


          bool searchLinkedFieldForSelection = true;

          // A read-only selected field ignores typing entirely.
          if (!this.SelectedField.ReadOnly)
          {
            if ((this.SelectedField.IsValidChar(e.KeyChar)))
            {
              bool doJumpToNext;
              this.SelectedField.OnKeyPress(e, out doJumpToNext);

              // A pack without fixed width may change size as text is typed, so layout is deferred
              // to the next paint.
              if (!this.SelectedField.OwnerFieldPack.FixedWidth)
                this._repositionFieldsDirty = true;
            
              if (doJumpToNext)
              {
                if (this.JumpToNextFieldOnEdition)
                {
                  this.SelectedField = this.GetEditableFieldAtRight(this.SelectedField, true);
                }
              }

              Refresh();
            }
            else if (e.KeyChar == ' ')  // space => go right, to the next editable field
            {
              this.SelectedField = this.GetEditableFieldAtRight(this.SelectedField, true);
              e.Handled = true;
            }
            // Case insensitive auto-completion on enumerated fields
            else if (this.SelectedField is IEnumeratedField)
            {
              string [] values = (this.SelectedField as IEnumeratedField).GetValues();

              // Keystrokes accumulate into a prefix. When the prefix matches nothing, the buffer
              // restarts with this character alone. For example, with {"Mon", "Tue"}, typing m
              // gives "m" and then "Mon"; typing t next gives "mt", which fails, so the buffer
              // becomes "t" and "Tue" is chosen.
              this._autoCompleteBuffer += new string(e.KeyChar, 1);
            
              bool isUnique = false;

              string found = FindStringInValues(values, this._autoCompleteBuffer, out isUnique);


              if (found.Length == 0)
              {
                this._autoCompleteBuffer = new string(e.KeyChar, 1);
                found = FindStringInValues(values, this._autoCompleteBuffer, out isUnique);

              }

              if (found.Length > 0)
              {
                searchLinkedFieldForSelection = false;
                (this.SelectedField as IEnumeratedField).SetEnumeratedValue(found);

                // If we must select next field when unique
                if (isUnique && this.JumpToNextFieldOnEdition)
                {
                  this.SelectedField = this.GetEditableFieldAtRight(this.SelectedField, true);
                }
              }
            }

            if (searchLinkedFieldForSelection)
            {
              Field nextField = GetFieldAtRight(this.SelectedField, false);

              // Typing the first non-blank character of the static field to the right moves to the
              // next editable field. For example, a "/" typed before a " / " separator skips past
              // it.
              if (nextField is StaticField)
              {
                string str = nextField.Text;

                string trimmedStr = str.Trim();

                if (trimmedStr.Length > 0 && e.KeyChar == trimmedStr[0])
                {
                  nextField = this.GetEditableFieldAtRight(this.SelectedField, true);
                  if (nextField != null)
                    this.SelectedField = nextField;
                }
              }
            }
          }

        }
      }

      base.OnKeyPress (e);
    }

    private string _autoCompleteBuffer = "";

    protected override bool ProcessDialogKey(Keys keyData)
    {
      Keys kc = keyData & Keys.KeyCode;
      if (this.TabKeyNavigationMode != TabKeyNavigationModes.None && kc == Keys.Tab)
      {
        // Shift clear means forward.
        bool forward = (keyData & Keys.Shift) == 0;

        // Special TAB mode, that an user can change the next field
        if (this.TabKeyNavigationMode == TabKeyNavigationModes.EachField) // Tab field per field
        {
          if (forward) 
          {
            // EachField does not wrap and ignores Tabable. At the last field, or with nothing
            // selected, the search gives null and Tab falls through to the base, which moves focus
            // on.
            Field next = this.GetEditableFieldAtRight(this.SelectedField, false);
            if (next != null)
            {
              this.SelectedField = next;
              return true;
            }
          }
          else 
          {
            Field next = this.GetEditableFieldAtLeft(this.SelectedField, false);
            if (next != null)
            {
              this.SelectedField = next;
              return true;
            }
          }
        }
        else if (this.TabKeyNavigationMode == TabKeyNavigationModes.EachPack && this.SelectedField != null) // Tab by jumping of each pack
        {
          FieldPack originalPack = this.SelectedField.OwnerFieldPack;
          Field originalField = this.SelectedField;
          Field next = originalField;

          if (forward)
          {
            // EachPack keeps stepping right until it finds a field of another pack that is not
            // read-only and whose pack is Tabable. Reaching the end hands the key to the base.
            do
            {
              next = this.GetEditableFieldAtRight(next, false);
              if (next == originalField || next == null)
                return base.ProcessDialogKey(keyData);
            }
            while (next == originalField || next.OwnerFieldPack == originalPack || next.ReadOnly || !(next.OwnerFieldPack.Tabable));

            this.SelectedField = next;
            return true;
          }
          else
          {
            // The backward loop follows the same rules to the left and breaks out to the base call
            // when no such field exists.
            do
            {
              next = this.GetEditableFieldAtLeft(next, false);
              if (next == originalField)
                break;
              else if (next != null)
              {
                if (next == originalField || next.OwnerFieldPack == originalPack || next.ReadOnly || !(next.OwnerFieldPack.Tabable))
                  continue;

                this.SelectedField = next;
                return true;
              }
              else
                break;
            }
            while (true);
          }
        }
      }


      return base.ProcessDialogKey(keyData);
    }

    private Rectangle _actualTextboxRectangle = Rectangle.Empty;

    /// <summary>
    /// The area not covered by anchored packs, computed in SortFieldsInDisplayOrder;
    /// CalculateHorizontalOffset keeps the selected field inside it.
    /// </summary>
    protected Rectangle ActualTextboxRectangle
    {
      get
      {
        return this._actualTextboxRectangle;
      }
    }



    public void CalculateHorizontalOffset()
    {

      // See if selected field is visible
      for(int i=0; i<this._fieldsInDisplayOrder.Count; i++)
      {
        Field f = (Field) this._fieldsInDisplayOrder[i];

        if (f == this.SelectedField)
        {
          Rectangle crect = f.CurrentlyDisplayedAtRect;
          // A field sticking out on the right increases the shift by the overflow plus
          // Margin.Right. For example, with the area ending at 170, a field at 150 to 190 and a
          // margin of 3, dx is -23 and the shift grows by 23. The shift is then limited so the
          // field's left edge stays at or right of Offset.Width.
          if (crect.Right > this.ActualTextboxRectangle.Right)
          {
            int dx = this.ActualTextboxRectangle.Right - crect.Right - this.Margin.Right;

            _horizontalShift -= dx;

            if (crect.Left + dx < this.Offset.Width)
              _horizontalShift += crect.Left + dx - this.Offset.Width;
					}
					else if (crect.Left < this.Offset.Width)
          {
            // A field left of the margin reduces the shift by the difference, and the shift never
            // goes below 0.
            _horizontalShift += crect.Left - this.Offset.Width;
          }

          if (_horizontalShift < 0)
            _horizontalShift = 0;
          
          break;
        }
      }

      // The rectangles read here come from the previous layout. The new shift is applied on the
      // next RepositionFields, usually during the Refresh that SelectedField performs.
      _repositionFieldsDirty = true;
    }

    public Field HitTest(Point pt)
    {
      // Search the last (rightmost) inserted FieldPack first
      for(int i=this._fieldsInDisplayOrder.Count-1; i>=0; i--)
      {
        Field field = (Field) this._fieldsInDisplayOrder[i];
        // Anchored fields sort last, so scanning from the end lets them win where rectangles
        // overlap. Each rectangle is mirrored for right to left before it is tested against the
        // client point.
        if (TranformRectIfRTL(field.CurrentlyDisplayedAtRect).Contains(pt))
        {
          return field;
				}
      }

      return null;
    }


    /// <summary>
    /// Packs call this when cleared, so the selection never stays on a field of a cleared pack.
    /// </summary>
    internal void OnFieldPackCleared(FieldPack fieldPack)
    {
      if (this.SelectedField != null && fieldPack == this.SelectedField.OwnerFieldPack)
        this.SelectedField = null;

    }

    protected override void WndProc(ref Message m) 
    {
      // Handle the WM_NCPAINT message to paint the custom borders.
      if (m.Msg == Win32Calls.WM_NCPAINT)
      {
        // Get the hDC.
        IntPtr hDC = Win32Calls.GetWindowDC(m.HWnd);

        // Create a Graphics object.
        Graphics gr = Graphics.FromHdc(hDC);

        // the Control object's window RECTangle is in screen coordinates.
        Win32Calls.RECT rect = new Win32Calls.RECT();

        Win32Calls.GetWindowRect(m.HWnd, ref rect);
        
        Rectangle controlRectangle = new Rectangle(0, 0, 
          rect.Right - rect.Left, rect.Bottom - rect.Top);

        Rectangle controlClippingRectangle = controlRectangle;

        // The clip first covers the whole window, then excludes the inner area, leaving only the
        // border ring for the draw manager to paint.
        gr.SetClip(controlClippingRectangle);

        // Create a RECTangle the same size and in the same location as the 
        // Control client area and subtract off BORDER_WIDTH.  This new 
        // RECTangle represents the inner edge of the border.
        int xWidth = (controlRectangle.Width - this.ClientRectangle.Width) / 2;
        controlClippingRectangle.Inflate(-xWidth, -xWidth);

        // Clip controlRectangle minus gcRECT from the Graphics object.
        gr.SetClip(controlClippingRectangle, System.Drawing.Drawing2D.CombineMode.Exclude);

        bool handled = this.DrawManager.DrawNonClientArea(this, gr, controlRectangle);

        gr.ResetClip();

        // Clean up.
        Win32Calls.ReleaseDC(m.HWnd, hDC);
        gr.Dispose();

        // When the draw manager reports the border as painted, the base is skipped so the default
        // border is not drawn over it.
        if (handled)
          return;
        }
        else if (m.Msg == Win32Calls.WM_NCCALCSIZE)
        {
          // Adjust non-client area for Win32 default painting?
          Win32Calls.NCCALCSIZE_PARAMS calcParam = (Win32Calls.NCCALCSIZE_PARAMS) 
            Marshal.PtrToStructure(m.LParam, 
            typeof(Win32Calls.NCCALCSIZE_PARAMS));
          Rectangle rect = new Rectangle(calcParam.rgrc0.Left,
            calcParam.rgrc0.Top,
            calcParam.rgrc0.Right - calcParam.rgrc0.Left,
            calcParam.rgrc0.Bottom - calcParam.rgrc0.Top);

          // The draw manager may resize the proposed client rectangle; the result is copied back
          // into the structure. The base WndProc still runs afterwards.
          _drawManager.NcCalcSize(ref rect);

          calcParam.rgrc0.Left = rect.X;
          calcParam.rgrc0.Right = rect.X + rect.Width;
          calcParam.rgrc0.Top = rect.Y;
          calcParam.rgrc0.Bottom = rect.Y + rect.Height;

          Marshal.StructureToPtr(calcParam, m.LParam, false);
        }

      base.WndProc(ref m);
    }

    #endregion

    #region Internal & protected members

    /// <summary>
    /// Empty in this class; derived editors override it to fill the drop-down content.
    /// </summary>
    public virtual void InitDropDownContent(IDropDownContent content)
    {
    }

    #endregion

    #region ISupportInitialize Members

	/// <summary>
	/// While true, OnBindingContextChanged is not passed to the base, so bindings are not set up
	/// halfway through designer initialization.
	/// </summary>
	private bool _designerInitInProgress = false;

    public virtual void BeginInit()
    {
      _designerInitInProgress = true;
    }

    public virtual void EndInit()
    {
      // Layout runs here before the first selection, because SelectFirstEditableField needs the
      // display order. The flag is cleared afterwards, and a binding context change that was
      // blocked is not replayed.
      using (Graphics g = this.CreateLayoutGraphics())
      {
        this.RepositionFields(g);
      }
      this.SelectFirstEditableField();

      _designerInitInProgress = false;
    }

    public virtual void CommitChanges()
    {
      // Ends the selected field's edit, as a mouse-down does, without moving the selection.
      if (SelectedField != null)
        SelectedField.EditionInProgress = false;
    }

    #endregion


    public virtual string GetText()
    {
      string text = "";

      // Concatenates the Text of every pack, hidden ones included, with nothing between them; an
      // editor with no packs gives "".
      foreach(FieldPack fieldPack in this._fieldPacks)
      {
        text += fieldPack.Text;
      }

      return text;
    }

    protected override void OnBindingContextChanged(EventArgs e)
    {
      if (!_designerInitInProgress)
        base.OnBindingContextChanged (e);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CustomDrawManager DrawManager
    {
      get
      {
        return _drawManager;
      }
      set
      {
        _drawManager = value;
        // The client size is recorded only while the new manager's Editor is being set. AdjustSize
        // reads it during that time and keeps that client height instead of the current one, then
        // it is reset to Empty.
        _clientSizeBeforeDrawingMAnagerChanged = ClientSize;
        _drawManager.Editor = this;
        _clientSizeBeforeDrawingMAnagerChanged = Size.Empty;
        _drawManager.NonClientAreaMustBeResized += new EventHandler(_drawManager_NonClientAreaMustBeResized);
        if (IsHandleCreated)
          Win32Calls.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, 
            55);

        Refresh();

        // The virtual hook runs last, after the repaint, so overrides see the new manager fully
        // installed.
        this.OnDrawingManagerChanged();
      }
    }

    private CustomDrawManager _drawManager;

    private Size _clientSizeBeforeDrawingMAnagerChanged;

    private void AdjustSize()
    {
      // The outer height becomes the client height plus the manager's border height, and the width
      // is kept. For example, a client height of 16 and a border height of 4 give 20.
      Size borderSize = this._drawManager.ControlBorderSize.Size;
      if (this._clientSizeBeforeDrawingMAnagerChanged == Size.Empty)
        this.Size = new Size(this.Width, this.ClientSize.Height + 
          borderSize.Height);
      else
        this.Size = new Size(this.Width, this._clientSizeBeforeDrawingMAnagerChanged.Height + borderSize.Height);
      
      if (IsHandleCreated)
        Win32Calls.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, 
          55);
    }

    /// <summary>
    /// The draw manager raises this when its border size changes, so the outer size is refitted to
    /// the same client height.
    /// </summary>
    private void _drawManager_NonClientAreaMustBeResized(object sender, EventArgs e)
    {
      AdjustSize();
    }

    protected virtual void OnDrawingManagerChanged()
    {
    }
	
    /// <summary>
    /// The event fires only if someone is subscribed.
    /// </summary>
    protected virtual void OnTextBoxVisible(TextBoxVisibleEventArgs e)
    {
      if (this.TextBoxVisible != null)
        this.TextBoxVisible(this, e);
    }

  }
}
