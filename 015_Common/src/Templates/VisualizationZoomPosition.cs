using System;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    /// <summary>
    /// Defines the zoombox and the zoomended event parameter.
    /// </summary>
    [Serializable]
    public class VisualizationZoomPosition : IVisualizationZoomPosition
    {
        #region ctor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public VisualizationZoomPosition()
        {
            LeftZoomPosition = 0;
            RightZoomPosition = 100;
            UpperZoomPosition = 100;
            LowerZoomPosition = 0;
        }

        #endregion ctor

        #region IVisualizationZoomPosition Members

        /// <summary>
        /// Left position where the zoom rectangle starts in percent.
        /// </summary>
        public double LeftZoomPosition { get; set; }

        /// <summary>
        /// Right position where the zoom rectangle ends in percent.
        /// </summary>
        public double RightZoomPosition { get; set; }

        /// <summary>
        /// Upper position where the zoom rectangle starts in percent.
        /// </summary>
        public double UpperZoomPosition { get; set; }

        /// <summary>
        /// Lower position where the zoom rectangle ends in percent.
        /// </summary>
        public double LowerZoomPosition { get; set; }

        #endregion IVisualizationZoomPosition Members

        #region FdmVersionNumber

        /// <summary>
        /// Data format version number, needed for serialization backwards compatibility.
        /// </summary>
        private const byte FdmVersionNumber = 0;

        #endregion

        #region Serializable

        /// <summary>
        /// Deserializes the class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public VisualizationZoomPosition(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.GetByte("FdmVersionNumber");
            LeftZoomPosition = (float)info.GetValue("LeftZoomPosition", typeof(float));
            RightZoomPosition = (float)info.GetValue("RightZoomPosition", typeof(float));
            UpperZoomPosition = (float)info.GetValue("UpperZoomPosition", typeof(float));
            LowerZoomPosition = (float)info.GetValue("LowerZoomPosition", typeof(float));
        }

        /// <summary>
        /// Serializes the class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");

            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("LeftZoomPosition", LeftZoomPosition);
            info.AddValue("RightZoomPosition", RightZoomPosition);
            info.AddValue("UpperZoomPosition", UpperZoomPosition);
            info.AddValue("LowerZoomPosition", LowerZoomPosition);
        }

        #endregion Serializable

        #region ICloneable Members

        #region Copy-Constructor

        /// <summary>
        /// Copy-Constructor
        /// </summary>
        /// <param name="visualizationZoomPosition"></param>
        protected VisualizationZoomPosition(IVisualizationZoomPosition visualizationZoomPosition)
        {
            LeftZoomPosition = visualizationZoomPosition.LeftZoomPosition;
            RightZoomPosition = visualizationZoomPosition.RightZoomPosition;
            UpperZoomPosition = visualizationZoomPosition.UpperZoomPosition;
            LowerZoomPosition = visualizationZoomPosition.LowerZoomPosition;
        }

        #endregion Copy-Constructor

        /// <summary>
        /// Create a copy of an new instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new VisualizationZoomPosition(this);
        }
        #endregion ICloneable Members
    }
}
