#region using

#endregion

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
	/// <summary>
	/// ICalDataSetBlockValue class is the container for float-valus of a data set of
	/// a calibration block
	/// </summary>
	public interface ICalDataSetBlockValue
	{
		/// <summary>
		/// calibrated value in "calibration unit"
		/// </summary>
		float Value
		{
		    set;
		    get;
		}

		float NominalValue
		{
		    set;
		    get;
		}
	}
}
