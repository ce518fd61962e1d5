/*
 * Drawing tool that places a text shape with the default localized text, offered only while the
 * drawing view is controlling something that has a target.
 */
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Tools
{
    [System.Serializable]
    public class TextNodeTool : NCreateTextTool
    {
        #region constructionand destruction

        public TextNodeTool()
        {
        }

        #endregion

        #region overrides

        protected override INDiagramElement CreateElement(bool preview)
        {
            // The preview flag is ignored; preview and final elements are the same kind of shape.
            return new NTextShape { Text = Strings.TextNodeDefaultText };
        }

        public override bool Enabled
        {
            get
            {
                // View must be a DrawingView; both Controlling and its Target must be non-null.
                return ((DrawingView)View).Controlling != null && ((DrawingView)View).Controlling.Target != null;
            }
        }

        #endregion
    }
}
