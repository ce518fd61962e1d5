/*
 * Non-editable, non-selectable field that shows a fixed string, such as the separator between
 * other fields. Its text is drawn centred over the editor's full client height in the field
 * colour, or in the editor's disabled colour when the pack or editor is disabled.
 */
using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor
{
    public class StaticField : Field
    {
        #region Static members

        public static readonly string StaticFieldName = "static";

        #endregion

        /// <summary>
        /// Always read-only, and assignments are ignored.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        #region Constructor

        public StaticField(string staticString)
        {
            Name = StaticFieldName;
            Value = staticString;
            
            Selectable = false;
        }

        /// <summary>
        /// Same as the other constructor but with a caller-chosen Name instead of the shared
        /// default, so a pack can tell several static fields apart by name.
        /// </summary>
        public StaticField(string staticString, string fieldName)
        {
            Name = fieldName;
            Value = staticString;

            Selectable = false;
        }

        #endregion

        public override void Draw(Graphics graphics, Rectangle rect, bool selected)
        {
            Color foreColor = ForeColor;

            if (!OwnerFieldPack.Enabled || !OwnerFieldPack.OwnerEditor.Enabled)
            {
                foreColor = OwnerFieldPack.OwnerEditor.DisabledForeColor;
            }

            Rectangle textRect = TranformRectIfRTL(rect);
            // The text rectangle is stretched from the top over the whole client height plus one
            // pixel, so vertical centring follows the editor's height rather than the field
            // rectangle.
            textRect.Y = 0;
            textRect.Height = OwnerFieldPack.OwnerEditor.ClientSize.Height + 1; 
            Win32Calls.DrawText(graphics, Text, ref textRect, this.OwnerFieldPack.Font, foreColor,
                    Win32Calls.DT_CENTER | Win32Calls.DT_VCENTER | Win32Calls.DT_SINGLELINE | (OwnerFieldPack.OwnerEditor.IsRightToLeft ? Win32Calls.DT_RTLREADING : 0));

            // When selected, a dotted line is drawn along the bottom of the untransformed
            // rectangle, reaching one pixel past its right edge.
            if (selected)
            {
                Pen pen = new Pen(SystemColors.ControlText); 
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Right + 1, rect.Bottom);
            }
        }
    }
}
