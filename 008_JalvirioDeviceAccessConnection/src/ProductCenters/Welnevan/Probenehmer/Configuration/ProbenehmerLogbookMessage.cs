/*
 * Carries one logbook entry as a base block plus eight lists of calibration-related blocks, all
 * assigned from within the assembly through internal setters. Cloning builds a new message whose
 * lists are fresh List instances holding the same block references, so list membership is
 * independent between copies while the blocks themselves are shared.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer.Configuration
{
    using System.Collections.Generic;

    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
    using Jalvirio.DeviceAccess.Connection.Shared.Messages;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    ///     The <c>Liquiline CM44x</c> Logbook Message Implementation.
    /// </summary>
    public class ProbenehmerLogbookMessage : DeviceMessageBase
    {
        /// <summary>
        /// Only the base block is set here; every list property starts as null until assembly code
        /// assigns it.
        /// </summary>
        public ProbenehmerLogbookMessage(IBlockBase baseBlock)
        {
            BaseBlock = baseBlock;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProbenehmerLogbookMessage"/> class.
        /// </summary>
        /// <param name="orig">The original message, for cloning.</param>
        private ProbenehmerLogbookMessage(ProbenehmerLogbookMessage orig)
            : base(orig)
        {
            // The base block reference is shared with the original, not cloned.
            BaseBlock = orig.BaseBlock;
            // Each list is copied shallowly: a null list stays null, otherwise a new List holds
            // the same elements, so adding to or removing from the clone's list leaves the
            // original's list unchanged.
            CalibrationReferences = orig.CalibrationReferences == null ? null : new List<ICalReferenceBlock>(orig.CalibrationReferences);
            CalibrationEvents = orig.CalibrationEvents == null ? null : new List<ICalResultBlock>(orig.CalibrationEvents);
            DataSetBlocks = orig.DataSetBlocks == null ? null : new List<ICalDataSetBlock>(orig.DataSetBlocks);
            StandardAdditionBlocks = orig.StandardAdditionBlocks == null ? null : new List<ICalStandardAdditionBlock>(orig.StandardAdditionBlocks);
            CalibrationSampleBlock = orig.CalibrationSampleBlock == null ? null : new List<ICalSampleBlock>(orig.CalibrationSampleBlock);
            ResultBlocks = orig.ResultBlocks == null ? null : new List<IAnalyzerCalResultBlock>(orig.ResultBlocks);
            AdditionalBlocks = orig.AdditionalBlocks == null ? null : new List<IAnalyzerCalAdditionalInfoBlock>(orig.AdditionalBlocks);
            PointBlocks = orig.PointBlocks == null ? null : new List<IAnalyzerCalPointBlock>(orig.PointBlocks);
        }


        public IBlockBase BaseBlock { get; internal set; }

        public IList<ICalReferenceBlock> CalibrationReferences { get; internal set; }

        public IList<ICalResultBlock> CalibrationEvents { get; internal set; }

        public IList<ICalDataSetBlock> DataSetBlocks { get; internal set; }

        public IList<ICalStandardAdditionBlock> StandardAdditionBlocks { get; internal set; }

        public IList<ICalSampleBlock> CalibrationSampleBlock { get; internal set; }

        public IList<IAnalyzerCalResultBlock> ResultBlocks { get; internal set; }

        public IList<IAnalyzerCalAdditionalInfoBlock> AdditionalBlocks { get; internal set; }

        public IList<IAnalyzerCalPointBlock> PointBlocks { get; internal set; }

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>The clone instance.</returns>
        public override object Clone()
        {
            // Delegates to the private copy constructor, which first passes the original to the
            // base constructor and then copies the base block and the lists.
            return new ProbenehmerLogbookMessage(this);
        }
    }
}
