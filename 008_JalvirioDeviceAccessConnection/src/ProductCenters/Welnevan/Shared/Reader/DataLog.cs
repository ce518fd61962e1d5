using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    internal class DataLog : LogFileBase, IDataLog
    {
        public DataLog()
        {
            MeasurementBlocks = new List<IDataMeasurementBlock>();
        }

        public IDataChannelConfigurationBlock ChannelConfiguration { get; set; }

        public IList<IDataMeasurementBlock> MeasurementBlocks { get; private set; }

        public void AddMeasurementBlock(IDataMeasurementBlock block)
        {
            MeasurementBlocks.Add(block);
        }
    }

    internal class CalibrationLog : LogFileBase, ICalibrationLog
    {
        public CalibrationLog()
        {
            CalibrationBlocks = new List<ICalBlock>();
        }

        public IList<ICalBlock> CalibrationBlocks { get; private set; }

        public void AddCalibrationBlock(ICalBlock block)
        {
            CalibrationBlocks.Add(block);
        }
    }

    internal class HardwareLog : LogFileBase, IHardwareLog
    {
        public HardwareLog()
        {
            HwBlocks = new List<IHwBlock>();
        }

        public IList<IHwBlock> HwBlocks { get; private set; }

        public void AddHwBlock(IHwBlock block)
        {
            HwBlocks.Add(block);
        }
    }

    internal class DiagnosisLog : LogFileBase, IDiagnosisLog
    {
        public DiagnosisLog()
        {
            DiagBlocks = new List<IDiagBlock>();
        }

        public IList<IDiagBlock> DiagBlocks { get; private set; }

        public void AddDiagBlock(IDiagBlock block)
        {
            DiagBlocks.Add(block);
        }
    }
}
