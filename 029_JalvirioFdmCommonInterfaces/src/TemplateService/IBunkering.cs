/*
 * Cloneable bunkering settings: a profile, an operation and an integer maximum tons per hour.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;

	public interface IBunkering : ICloneable
	{
		BunkeringProfile Profile { get; set; }

		BunkeringOperation Operation { get; set; }

		int MaxTonsPerHour { get; set; }
	}
}
