using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IDigitalChannel : IChannel, System.ICloneable
    {
        /// <summary>
        /// state text value for low state in texted format
        /// </summary>
        string LowStateText { get; set; }
		
        /// <summary>
        /// state text value for high state in texted format
        /// </summary>
        string HighStateText { get; set; }
		
        DigitalChannelValueType DigitalValueType { get; set; }
		
        bool IsTrendVisible { get; }
		
        bool IsReportVisible { get; }
		
        bool IsTrendSelectable { get; }
		
        bool IsReportSelectable { get; }
		
        bool IsTrendCounter { get; }

        bool IsTrendState { get; }
    }
}
