/*
 * A clickable, non-selectable field inside a field pack that draws itself as a push button showing
 * an image, a text label, or nothing, and raises Clicked when released over itself. Its width
 * comes from the image or the measured label, and its height always matches the owning editor's
 * client area. The mouse handlers keep two flags, pushed and mouse-over, which Draw passes to the
 * editor's DrawButton. Mouse down captures the mouse, and mouse up fires the click only when both
 * flags are still set, then clears them and releases capture. Each handler that changes state
 * invalidates the whole owning editor rather than just the field.
 */
using System;
using System.Drawing;
using Skybound.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
    public class ButtonField : Field
    {
        #region Static members
        /// <summary>
        /// Default Name for buttons; the constructor assigns it, and subclasses overwrite it with
        /// their own.
        /// </summary>
        public static readonly string ButtonFieldName = "button";
        #endregion
        #region Field members

        private Image _image;
        /// <summary>
        /// Set only by a mouse down on an enabled pack, and cleared on every mouse up.
        /// </summary>
        private bool _pushed = false;
        private bool _mouseOver = false;
        /// <summary>
        /// Two spaces by default, so a parameterless button is sized from its measured text plus 10
        /// instead of falling into the scroll-bar-width case in GetSize.
        /// </summary>
        private string _label = "  ";
        #endregion
        #region Field event members
        public event EventHandler Clicked;
        #endregion

        #region Constructor
        /// <summary>
        /// Buttons are always read-only and actionable; the other constructors chain here first, so
        /// they keep these settings.
        /// </summary>
        public ButtonField()
            : base()
        {
            Name = ButtonFieldName;
            ReadOnly = true;
            Actionable = true;
        }

        public ButtonField(string label)
            : this()
        {
            _label = label;
        }      

        public ButtonField(Image image)
            : this()
        {
            _image = image;
        }
        #endregion      

        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        /// <summary>
        /// Buttons can never take the selection, and assignments are ignored.
        /// </summary>
        public override bool Selectable
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Picks the width by content: the image width plus a border of 8 with themes or 6 without,
        /// the scroll bar width when the label is null or empty, or else the measured label plus
        /// 10. For example, a 16-pixel image gives 24 themed or 22 classic, and an image wins over
        /// a label if both are set.
        /// </summary>
        public override Size GetSize(Graphics graphics)
        {
            if (_image != null)
            {
                Size size = new Size(_image.Width
                    + (ThemeRenderer.Enabled ? 8 : 6), OwnerFieldPack.OwnerEditor.ClientRectangle.Height);
                return size;
            }
            else if (_label == null || _label.Length == 0)
            {
                Size size = new Size(SystemInformation.VerticalScrollBarWidth, OwnerFieldPack.OwnerEditor.ClientRectangle.Height);
                return size;
            }

            Size sizeStr = GetSize(graphics, _label);
            sizeStr.Width += 10;
            return new Size(sizeStr.Width, OwnerFieldPack.OwnerEditor.ClientRectangle.Height);
        }

        public override void Draw(Graphics graphics, Rectangle rect, bool selected)
        {
            // Mirrors the rectangle in right-to-left layouts before the face is drawn, so the
            // image and text use the mirrored position too.
            rect = TranformRectIfRTL(rect);
            OwnerFieldPack.OwnerEditor.DrawButton(graphics, rect, _pushed, _mouseOver, 
                OwnerFieldPack.OwnerEditor.Enabled, OwnerFieldPack.Enabled);

            if (_image != null)
            {
                int leftOffset;
                int topOffset;
                // The inset matches the border added in GetSize, 4 per side themed and 3 classic;
                // for example, rect width 24 with a 16-pixel image themed gives 4 + (24 - 16 - 8)
                // / 2 = 4.
                if (ThemeRenderer.Enabled)
                {
                    leftOffset =  4 + (rect.Width - _image.Width - 8) / 2;
                    topOffset =  4 + (rect.Height - _image.Width - 8) / 2;
                }
                else
                {
                    leftOffset =  3 + (rect.Width - _image.Width - 6) / 2;
                    topOffset =  3 + (rect.Height - _image.Width - 6) / 2;
                }

                graphics.DrawImage(_image,
                    rect.Left + leftOffset,
                    rect.Top + topOffset,
                    _image.Width, _image.Height);
            }
            else if (_label != null && _label.Length > 0)
            {
                // The label is centred on one line in the full rectangle, in the button text
                // colour for the combined enabled state of editor and pack, with RTL reading order
                // when the editor is right-to-left.
                Win32Calls.DrawText(graphics, _label, ref rect, Font,
                    OwnerFieldPack.OwnerEditor.DrawManager.GetButtonTextColor(OwnerFieldPack.OwnerEditor.Enabled && OwnerFieldPack.Enabled),
                    Win32Calls.DT_CENTER | Win32Calls.DT_VCENTER | Win32Calls.DT_SINGLELINE | (OwnerFieldPack.OwnerEditor.IsRightToLeft ? Win32Calls.DT_RTLREADING : 0));
            }
        }
      
        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // A press on a disabled pack leaves both flags clear, so no click can result from it,
            // though the base handler still runs.
            if (OwnerFieldPack.Enabled)
            {                
                _pushed = true;
                _mouseOver = true;
                OwnerFieldPack.OwnerEditor.Invalidate();
                // Capturing the mouse keeps the mouse up routed here even when the pointer is
                // released outside the editor.
                OwnerFieldPack.OwnerEditor.Capture = true;
            }

            base.OnMouseDown(e);
        }

        public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // Invalidates only when the flag changes, so moving over the button does not repaint
            // on every event.
            if (!_mouseOver)
            {
                _mouseOver = true;
                OwnerFieldPack.OwnerEditor.Invalidate();
            }

            base.OnMouseMove(e);
        }

        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // The click fires only when the press started here and the pointer is still counted as
            // over the button. A leave clears _mouseOver so releasing elsewhere cancels, while
            // moving back sets it again and re-arms the click.
            if (_pushed && _mouseOver)
            {
                RunButton();
            }
            
            _pushed = false;
            _mouseOver = false;
            OwnerFieldPack.OwnerEditor.Invalidate();
            OwnerFieldPack.OwnerEditor.Capture = false;

            base.OnMouseUp(e);
        }

        public override void OnMouseLeave(System.EventArgs e)
        {
            _mouseOver = false;
            OwnerFieldPack.OwnerEditor.Invalidate();

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Raises Clicked with empty args when there are subscribers; it is public, so code can
        /// trigger the button without a mouse.
        /// </summary>
        public void RunButton()
        {
            if (Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }
    }
}
