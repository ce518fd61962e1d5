/*
 * Wraps a single warning message that is set once in the constructor and read-only afterwards.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public class MergeConfigurationWarning
	{
		public MergeConfigurationWarning(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}
}
