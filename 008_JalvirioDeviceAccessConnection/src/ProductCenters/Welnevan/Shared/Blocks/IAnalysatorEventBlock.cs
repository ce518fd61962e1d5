namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
	public interface IAnalysatorEventBlock : IBlockBase
	{
        /// <summary>
        /// Null-terminierter String - kann bei Tag 1 nicht korrekt darstellbar sein, muss evt.
        /// auf Tag2-Event/Tag3-Event interpoliert werden
        /// </summary>
        string Activity
        {
            get;
        }

        /// <summary>
        /// Null-terminierter String - kann bei Tag 1 nicht korrekt darstellbar sein, muss evt.
        /// auf Tag2-Event/Tag3-Event interpoliert werden
        /// </summary>
        string Status
        {
            get;
        }

        /// <summary>
        /// Null-terminierter String - kann bei Tag 1 nicht korrekt darstellbar sein, muss evt.
        /// auf Tag2-Event/Tag3-Event interpoliert werden
        /// </summary>
        string Mode
        {
            get;
        }

        /// <summary>
        /// Null-terminierter String - kann bei Tag 1 nicht korrekt darstellbar sein, muss evt.
        /// auf Tag2-Event/Tag3-Event interpoliert werden
        /// </summary>
        string ChannelInfo
        {
            get;
        }

        /// <summary>
        /// Null-terminierter String - kann bei Tag 1 nicht korrekt darstellbar sein, muss evt.
        /// auf Tag2-Event/Tag3-Event interpoliert werden
        /// Wird z.b. bei einem SIP Teach-in im JB-Modus verwendet
        /// </summary>
        string OptionalInfo
        {
            get;
        }
	}
}
