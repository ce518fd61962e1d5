/*
 * Lists the outcomes of checking whether two channels can be merged; the members take implicit int
 * values from 0 to 21 in declaration order and are not flags.
 */
namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public enum ChannelMergeResult
    {
        None,
        FullyCompatible,
        NotPossible,
        DifferentTag,
        DifferentMeasurementUnit,
        DifferentType,
        DifferentIntegrationDimension,
        DifferentLowStateText,
        DifferentHighStateText,
        AnyMismatch,
        DifferingEngineeringUnits,
        FullyMergeable,
        Incompatible,
        Mergeable,
        MpuMismatch,
        NoHandling,
        NotCompatible,
        NotMergeable,
        OverwriteDimension,
        OverwriteTag,
        OverwriteUnit,
        Unmergeable
    }
}
