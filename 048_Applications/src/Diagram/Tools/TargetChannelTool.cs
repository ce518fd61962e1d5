/*
 * Creates text shapes holding the default channel node text, sized to the current preview's
 * bounds, and reports its class name as the tool name.
 */
using System;
using System.Windows.Forms;

using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Nevron.GraphicsCore;
using Nevron.Dom;

namespace Jalvirio.Diagramer.Application.Diagram.Tools
{
    [Serializable]
    public class TargetChannelTool : NCreateTextTool
    {

        public static readonly string ToolName = typeof(TargetChannelTool).Name;

        public TargetChannelTool ()
		{

		}
		protected override INDiagramElement CreateElement (bool preview)
		{
			// The preview flag is ignored, so previews and final shapes are built the same way;
			// the cast throws if m_Preview is not an NTextShape.
			return new NTextShape (Resources.Strings.ChannelNodeDefaultText, ((NTextShape)m_Preview).Bounds);
		}

        public override string Name
        {
            get { return ToolName; }
        }
	}
}
