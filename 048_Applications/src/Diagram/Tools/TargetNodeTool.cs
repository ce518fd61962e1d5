/*
 * Places target shapes on a drawing document's active layer with the mouse, inside the bounds of
 * the target image. On each mouse move the tool checks the scene point against the image size and
 * counts the target shapes already in the document. It then shows either a "no" cursor with a
 * limit tooltip or a tooltip with the coordinates. The last valid scene point is kept in
 * currentPoint and the limit flag is set during the move, and the mouse-up handler reads both, so
 * a shape is placed only after a valid move.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Nevron.GraphicsCore;
using Nevron.Dom;

using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Application.Nodes;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Tools
{
    [Serializable]
    public class TargetNodeTool : NDragTool
    {

        public static readonly string ToolName = typeof(TargetNodeTool).Name;

        ToolTip locationToolTip = new ToolTip();

        /// <summary>
        /// Holds the last valid scene point, cut to whole numbers by the int casts. (0,0) means "no
        /// valid point", so a release at exactly the scene origin places nothing.
        /// </summary>
        Point currentPoint = new Point(0, 0);

        public TargetNodeTool()
        {

        }

         public TargetNodeTool(DrawingDocument document, DrawingView view, IController controller)
            : this()
        {
            Document = document;
            Control = controller;
            View = view;
        }

        private IController Control
        {
            get;
            set;
        }

        private DrawingView View
        {
            get;
            set;
        }

        private DrawingDocument Document
        {
            get;
            set;
        }

        /// <summary>
        /// Both bounds are inclusive. With ImageWidth 800, x = 800 is valid and x = 800.5 is not.
        /// </summary>
        private bool IsMousePositionValid(NPointF p)
        {
            return (p.X >= 0 && p.X <= Control.Target.ImageWidth 
                && p.Y >= 0 && p.Y <= Control.Target.ImageHeight);
        }

        private bool IsMaxChannelCountReached { get; set; }

        /// <summary>
        /// The shape takes the target's defaults: the first font family and the font size cut to an
        /// int. The text orientation is cast by its integer value to the alignment enum, so the two
        /// enums must share numbering. Any exception while the shape is built or added is caught
        /// and discarded.
        /// </summary>
        private void DrawShape(Point p)
        {
            try
            {
                ITarget target = Control.Target;
                int textAlignment = (int)target.TextOrientation;
                TargetShape shape = new TargetShape(
                    target.FontFamilies[0],
                    (int)target.FontSize,
                    (TargetShape.TextAlignKeys)textAlignment,
                    target.DefaultTextBorderColor,
                    target.DefaultTextColor,
                    target.ChannelDescriptionVisibility == ChannelDescriptionVisibilityKeys.Show ? true : false,
                    string.Empty);

                shape.UpdateModelBounds();
                shape.IsLocationXDirty = true;
                shape.IsLocationYDirty = true;
                shape.Location = new NPointF(p.X, p.Y);
                // All views are refreshed after the shape is added, so the new shape appears at
                // once.
                Document.ActiveLayer.AddChild(shape);
                Document.RefreshAllViews();
            }
            catch (Exception)
            {
            }
        }

        public override void Activate()
        {
            RequestReadyToActivateCursor(NDWFR.CursorMovePin);
            base.Activate();
        }

        public override void Deactivate()
        {
            // Hides the tooltip on deactivation, so it does not outlive the tool.
            locationToolTip.Hide(View);
            base.Deactivate();
        }

        public override bool ProcessMouseMove(MouseEventArgs e)
        {
            // Outside the image, currentPoint goes back to (0,0), so a mouse-up that follows
            // places nothing.
            if (!IsMousePositionValid(Controller.MouseInfo.ScenePoint))
            {
                currentPoint.X = 0;
                currentPoint.Y = 0;
                locationToolTip.RemoveAll();
                return true;                
            }
            else
            {
                // The limit flag is worked out again on every valid move, and ProcessMouseUp
                // relies on its latest value.
                IsMaxChannelCountReached =
                        Document.GetNodesCountOfType(typeof(TargetShape))
                        >= Control.Target.MaxNodeCount;

                if (IsMaxChannelCountReached)
                {
                    // While the "no" cursor is already shown, moves of under 5 units on both axes
                    // keep the cursor and do not show the tooltip again. For example, going from
                    // (100,100) to (103,98) is skipped.
                    if (Cursor.Current == Cursors.No
                        && Math.Abs(currentPoint.X - Controller.MouseInfo.ScenePoint.X) < 5
                        && Math.Abs(currentPoint.Y - Controller.MouseInfo.ScenePoint.Y) < 5)
                    {
                        RequestReadyToActivateCursor(Cursors.No);
                        return true;
                    }

                    RequestReadyToActivateCursor(Cursors.No);
                    currentPoint.X = (int)Controller.MouseInfo.ScenePoint.X;
                    currentPoint.Y = (int)Controller.MouseInfo.ScenePoint.Y;
                    locationToolTip.Show(String.Format(Strings.ProjectMaxTargetNodeCount, Control.Target.MaxNodeCount) 
                        , (View as IWin32Window)
                        , e.X + 10
                        , e.Y + 10
                        , 8000);
                    return true;
                }

                RequestReadyToActivateCursor(NDWFR.CursorMovePin);

                // The coordinate tooltip updates only after a move of more than 1 unit on either
                // axis: (100,100) to (101,100) keeps the old text, and (102,100) updates it. It is
                // placed in control coordinates and stays for 8000 ms.
                if (Math.Abs(currentPoint.X - Controller.MouseInfo.ScenePoint.X) > 1
                    || Math.Abs(currentPoint.Y - Controller.MouseInfo.ScenePoint.Y) > 1)
                {
                    currentPoint.X = (int)Controller.MouseInfo.ScenePoint.X;
                    currentPoint.Y = (int)Controller.MouseInfo.ScenePoint.Y;
                    locationToolTip.Show(String.Format("X: {0}, Y: {1}",
                        currentPoint.X, currentPoint.Y)
                        , (View as IWin32Window)
                        , e.X + 10
                        , e.Y + 10
                        , 8000);
                }
            }

            return true;
        }

        public override bool ProcessMouseUp(MouseEventArgs e)
        {
            // A shape needs a valid point from an earlier move and a limit not yet reached, and
            // only the left button places it.
            if ((currentPoint.X == 0 && currentPoint.Y == 0) || IsMaxChannelCountReached)
            {
                return true;
            }

            if (e.Button != MouseButtons.Left)
            {
                return true;
            }

            DrawShape(currentPoint);

            return true;
        }

        public override string Name
        {
            get { return ToolName; }
        }

        public override bool Enabled
        {
            get
            {
                // The tool is usable only when the view has a controlling object with a target.
                return View.Controlling != null && View.Controlling.Target != null;
            }
        }

        /// <summary>
        /// Replaces the document used for counting and adding shapes. The view and the controller
        /// stay the same.
        /// </summary>
        public void UpdateDocument(DrawingDocument document)
        {
            Document = document;
        }
    }
}
