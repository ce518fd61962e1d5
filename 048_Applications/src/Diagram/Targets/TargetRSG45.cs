/*
 * Describes the RSG45 recorder target with an 800 x 480 screen and a palette computed by
 * ColorCube. The key-taking constructor lets this class serve another target key, and the copy
 * constructor keeps the original's key, while deserialization always uses RSG45.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;

namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    /// <summary>
    /// The RSG45 recorder (also the RSG45 Touch): an 800 x 480 screen with the 216 colours of the 6 x 6 x 6 colour cube,
    /// 8 channels a group.
    /// </summary>
    [Serializable]
    public class TargetRSG45 : RecorderTargetBase
    {
        public TargetRSG45(int groupNumber)
            : this(TargetKeys.RSG45, groupNumber)
        {
        }

        public TargetRSG45(TargetKeys key, int groupNumber)
            : base(key, groupNumber, 800, 480, ColorCube())
        {
        }

        protected TargetRSG45(TargetRSG45 orig)
            : base(orig, orig.Target)
        {
        }

        public TargetRSG45(SerializationInfo info, StreamingContext context)
            : base(info, context, TargetKeys.RSG45)
        {
        }

        public override object Clone()
        {
            return new TargetRSG45(this);
        }

        private static int[] ColorCube()
        {
            var palette = new List<int>();
            // Steps of 51 give six levels per channel (0, 51, 102, 153, 204, 255), so 6 x 6 x 6 =
            // 216 colours and 648 ints. Blue varies fastest, so the second colour is 0, 0, 51.
            for (var r = 0; r <= 255; r += 51)
                for (var g = 0; g <= 255; g += 51)
                    for (var b = 0; b <= 255; b += 51)
                        palette.AddRange(new[] { r, g, b });
            return palette.ToArray();
        }
    }
}
