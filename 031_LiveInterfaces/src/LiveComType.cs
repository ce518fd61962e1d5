namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The kind of <see cref="ILiveComSettings"/>, as written by <see cref="LiveComSettingsData"/>.
	/// </summary>
	public enum LiveComType
	{
		None = 0,
		Serial = 1,
		Tcp = 2,
		Usb = 3
	}
}
