/*
 * Describes the RSG40 recorder target: a 320 x 240 screen with the palette below, handed to
 * RecorderTargetBase, which supplies the 8-channel group and the recorder defaults. Every
 * constructor passes TargetKeys.RSG40, and Clone copies through the protected constructor.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;

namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    /// <summary>
    /// The RSG40 recorder: a 320 x 240 screen with the 16 standard colours, 8 channels a group.
    /// </summary>
    [Serializable]
    public class TargetRSG40 : RecorderTargetBase
    {
        /// <summary>
        /// A flat list of red, green and blue triples, three entries per colour, so 48 values give
        /// 16 colours.
        /// </summary>
        private static readonly int[] Palette =
            {
                0, 0, 0, 128, 0, 0, 0, 128, 0, 128, 128, 0, 0, 0, 128, 128, 0, 128, 0, 128, 128, 192, 192, 192,
                128, 128, 128, 255, 0, 0, 0, 255, 0, 255, 255, 0, 0, 0, 255, 255, 0, 255, 0, 255, 255, 255, 255, 255
            };

        public TargetRSG40(int groupNumber)
            : base(TargetKeys.RSG40, groupNumber, 320, 240, Palette)
        {
        }

        protected TargetRSG40(TargetRSG40 orig)
            : base(orig, TargetKeys.RSG40)
        {
        }

        public TargetRSG40(SerializationInfo info, StreamingContext context)
            : base(info, context, TargetKeys.RSG40)
        {
        }

        public override object Clone()
        {
            return new TargetRSG40(this);
        }
    }
}
