using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels
{
  /// <summary>
  /// DeviceValue für LiquiSeries Gerätereihe, wenn eine Werte aus dem Datenlogbuch gelesen werden.
  /// </summary>
  public class DataLogbookAnalogValue : Connection.Shared.Channels.DeviceAnalogValue
  {
    #region Construction

    public DataLogbookAnalogValue(IDataMeasurementBlock measurementBlock)
    {
      TimeStamp = measurementBlock.TimeStamp;
      Value = measurementBlock.Value;
      IsDaylightSavingTime = measurementBlock.DaylightSavingTime;
      Status = measurementBlock.Status;
    }

    protected DataLogbookAnalogValue(DataLogbookAnalogValue orig) : base(orig)
    {
      IsDaylightSavingTime = orig.IsDaylightSavingTime;
      Status = orig.Status;
    }

    #endregion

    #region Override Methods

    public override object Clone()
    {
      return new DataLogbookAnalogValue(this);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Zeitstempel entspricht einem Stundendatensatz für Sommerzeit
    /// </summary>
    public bool IsDaylightSavingTime { get; internal set; }

    /// <summary>
    /// Wert-Status: BadSensor, EmptyLogbook, OutOfRange, Ok, BadOther, CalibrationRequired, OutOfSpec, FunctionCheck, NotDefined, OutOfMemory, BadMeasurement
    /// </summary>
    public ValueStates Status { get; internal set; }

    #endregion
  }
}
