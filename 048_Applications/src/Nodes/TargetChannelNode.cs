/*
 * Defines a serializable diagram node that carries a channel number and channel name, both shown
 * in a property grid through localized attributes. A new node starts at channel 0 with a default
 * name from resources. Clone copies both values, and the same two values are written by
 * GetObjectData and read back by the serialization constructor under matching keys after the base
 * state.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources; 

#endregion // Usings

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// Target node
    /// </summary>
    [Serializable]
    public class TargetChannelNode : GlobalizedNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the TargetChannelNode class.
        /// </summary>
        public TargetChannelNode()
            : base()
        {
            // Default values for a newly created node; the name comes from resources.
            ChannelNumber = 0;
            ChannelName = Strings.ChannelNodeDefaultChannelName;
        }

        /// <summary>
        /// Initializes a new instance of the TargetChannelNode class.
        /// </summary>
        /// <param name="orig">Node for copy.</param>
        private TargetChannelNode(TargetChannelNode orig)
            : base(orig)
        {
            // Copies the two channel values after the base class has copied its own state.
            ChannelNumber = orig.ChannelNumber;
            ChannelName = orig.ChannelName;
        }

        /// <summary>
        /// Deserialization constructor; it must read the same keys and types that GetObjectData
        /// writes.
        /// </summary>
        public TargetChannelNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The cast to int fails if the stored value was not saved as an int.
            ChannelNumber = (int)info.GetValue("ChannelNumber", typeof(int));
            ChannelName = (string)info.GetValue("ChannelName", typeof(string));
        }

        public override string Description
        {
            get
            {
                return Strings.ChannelNodeDescription;
            }
        }

        /// <summary>
        /// Display order 0 puts this before the channel properties, which use 15 and 16. An Id of 4
        /// gives the resource name, a space, then 4.
        /// </summary>
        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.ChannelNodeName, Id); } }

        public override string Tooltip { get { return Strings.ChannelNodeTooltip; } }

        /// <summary>
        /// Display order 16 places the number after the channel name, which uses 15.
        /// </summary>
        [GlobalizedProperty("ChannelNodeChannelNumberName", "ChannelNodeChannelNumberDescription", "NodeTargetChannelCategory", 16)]
        public int ChannelNumber { get; set; }

        [GlobalizedProperty("ChannelNodeChannelNameName", "ChannelNodeChannelNameDescription", "NodeTargetChannelCategory", 15)]
        public string ChannelName { get; set; }

        /// <summary>
        /// Hidden from the property grid and not included in GetObjectData.
        /// </summary>
        [Browsable(false)]
        public string BackgroundImagePath { get; set; }


        public override object Clone()
        {
            return new TargetChannelNode(this);
        }

        /// <summary>
        /// Base data is written first, then the two channel values under keys that the
        /// serialization constructor reads.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);
            info.AddValue("ChannelNumber", ChannelNumber);
            info.AddValue("ChannelName", ChannelName);
        }
    }

}
