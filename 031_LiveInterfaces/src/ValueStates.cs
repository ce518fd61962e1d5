namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The state of a <see cref="ILiveChannelData"/> value (written as one byte).
	/// </summary>
	public enum ValueStates : byte
	{
		Ok = 0,
		Valid = Ok,
		Normal = Ok,
		BrokenWire = 1,
		UpperRange = 2,
		LowerRange = 3,
		InvalidValue = 4,
		FailureValue = 5,
		SensorFailure = 6,
		Uncertain = 7,
		Error = 8,
		InRange = 9,
		OffScale = 10,
		LowLimit = 11
	}
}
