/*
 * Rectangle-drawing tool for the diagram that only starts when the mouse is inside the target
 * image's bounds. Mouse down records the start scene point and mouse up the end point in inherited
 * fields, and CreateElement builds a rectangle from those two points filled with a bitmap loaded
 * from the working directory. Previews use the base element so the image is loaded only for the
 * final shape.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Diagramer.Interfaces;
using Nevron.GraphicsCore;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;

namespace Jalvirio.Diagramer.Application.Diagram.Tools
{
    [Serializable]
    public class ImageNodeTool : NCreateRectangleTool
    {
        public static readonly string ToolName = typeof(ImageNodeTool).Name;
        public ImageNodeTool()
        {
        }

        #region constructor

        /// <summary>
        /// Control must be set for the bounds checks; the parameterless constructor leaves it null.
        /// </summary>
        public ImageNodeTool(DrawingDocument document, IController controller)
        {
            Doc = document;
            Control = controller;
        }

        #endregion

        #region properties

        private DrawingDocument Doc { get; set; }
        private IController Control { get; set; }

        #endregion


        #region methods

        /// <summary>
        /// Bounds are inclusive, e.g. x equal to ImageWidth is accepted.
        /// </summary>
        private bool IsMousePositionValid(NPointF p)
        {
            return p.X >= 0f &&
                   p.X <= Control.Target.ImageWidth &&
                   p.Y >= 0f &&
                   p.Y <= Control.Target.ImageHeight;
        }

        #endregion

        #region overrides

        public override string Name
        {
            get { return ToolName; }
        }

        public override bool ProcessMouseDown(MouseEventArgs e)
        {
            if (IsMousePositionValid(Controller.MouseInfo.ScenePoint) == false) return false;

            m_StartPoint.X = (int)Controller.MouseInfo.ScenePoint.X;
            m_StartPoint.Y = (int)Controller.MouseInfo.ScenePoint.Y;
            return base.ProcessMouseDown(e);
        }

        public override bool ProcessMouseMove(MouseEventArgs e)
        {
            // Checks the stored start point, so a drag begun outside the image is ignored for its
            // whole length.
            if (IsMousePositionValid(m_StartPoint) == false) return false;

            return base.ProcessMouseMove(e);
        }

        public override bool CanActivate()
        {
            if (IsMousePositionValid(Controller.MouseInfo.ScenePoint) == false) return false;

            return base.CanActivate();
        }

        public override bool ProcessMouseUp(MouseEventArgs e)
        {
            m_EndPoint.X = (int)Controller.MouseInfo.ScenePoint.X;
            m_EndPoint.Y = (int)Controller.MouseInfo.ScenePoint.Y;
            return base.ProcessMouseUp(e);
        }

        protected override INDiagramElement CreateElement(bool preview)
        {
            if (preview)
            {
                return base.CreateElement(true);
            }

            // Min and Abs make the result the same for any drag direction, e.g. start (50,80) and
            // end (20,100) give x 20, y 80, width 30, height 20.
            var shape = new NRectangleShape(
                Math.Min(m_StartPoint.X, m_EndPoint.X),
                Math.Min(m_StartPoint.Y, m_EndPoint.Y),
                Math.Abs(m_EndPoint.X - m_StartPoint.X),
                Math.Abs(m_EndPoint.Y - m_StartPoint.Y))
            {
                Style = new NStyle
                {
                    FillStyle = new NImageFillStyle(new Bitmap(Path.Combine(Environment.CurrentDirectory, "aaa.bmp")))
                }
            };
            return shape;
        }

        #endregion

        #region public functions

        public void UpdateDocument(DrawingDocument document)
        {
            Doc = document;
        }

        #endregion
    }
}
