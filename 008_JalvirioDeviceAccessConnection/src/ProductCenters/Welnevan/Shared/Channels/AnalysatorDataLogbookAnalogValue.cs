using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels
{
  /// <summary>
  /// DeviceValue for Analyzer it's an enhancement of the DataLogbookAnalogValue.
  /// If the parameter in the Analyzer is more precise is can be changed in this class.
  /// </summary>
  public class AnalysatorDataLogbookAnalogValue : DataLogbookAnalogValue
  {
    #region Construction

    public AnalysatorDataLogbookAnalogValue(IDataMeasurementBlock measurementBlock)
      : base(measurementBlock)
    {
    }

    protected AnalysatorDataLogbookAnalogValue(AnalysatorDataLogbookAnalogValue orig) : base(orig)
    {
      IsDaylightSavingTime = orig.IsDaylightSavingTime;
      Status = orig.Status;
    }
    #endregion

    #region Override Methods

    public override object Clone()
    {
      return new AnalysatorDataLogbookAnalogValue(this);
    }

    #endregion

  }
}
