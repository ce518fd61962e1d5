using System;

using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities {
    public interface IAnalogChannel : IChannel, System.ICloneable
    {
        AnalogChannelValueType AnalogValueType { get; set; }

        /// <summary>
        /// Identifies the precision of the analog measurement value.
        /// </summary>
        byte Precision { get; set; }

        /// <summary>
        /// Identifies the channel as an integration channel.
        /// </summary>
        bool IsIntegration { get; set; }

        /// <summary>
        /// dimension of the integration value e.g. m³, m²
        /// </summary>
        string IntegrationDimension { get; set; }

        /// <summary>
        /// Identifies the channel as an instantaneous channel.
        /// </summary>
        bool IsInstantaneous { get; }

        /// <summary>
        /// Identifies the channel as a min channel.
        /// </summary>
        bool IsMin { get; }

        /// <summary>
        /// Identifies the channel as a max channel.
        /// </summary>
        bool IsMax { get; }

        /// <summary>
        /// Identifies the channel as an average channel.
        /// </summary>
        bool IsAverage { get; }

        /// <summary>
        /// Identifies the channel as a counter channel.
        /// </summary>
        bool IsCounter { get; }

        /// <summary>
        /// Value to be calculated like flow related to fixed time
        /// </summary>
        string ProcessValue { get; set; }

        /// <summary>
        /// Measured value related to scale should be equal to internal value percent
        /// </summary>
        float Scale { get; set; }

        AutoRanging.UnitId StandardUnit { get; set; }

        AutoRanging.UnitId GuiUnit { get; set; }

        AutoRanging.FormatId StandardFormat { get; set; }

        AutoRanging.FormatId GuiFormat { get; set; }

        string MeasuringChannel { get; set; }
    }
}
