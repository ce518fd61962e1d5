namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Collections.Generic;

	using Jalvirio.Fdm.Common.Interfaces.Enums;

	public interface ITemplateData : ICloneable
	{
		long DeviceDatabaseId { get; }
		long ConfigurationDatabaseId { get; }
		string Name { get; set; }
		AnalysisType AnalysisType { get; }
		IList<ITemplateChannelData> ChannelData { get; }
		IList<long> BatchSettingsDatabaseId { get; }
		/// <summary>
		/// Gets a value indicating whether this instance can be deleted.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can be deleted; otherwise, <c>false</c>.
		/// </value>
		bool CanBeDeleted { get; }
		TemplateDataFlags Flags { get; set; }
	}
}
