/*
 * Contracts for supplying support-file content: prioritised, named groups of string entries,
 * additional log files and a zip group name, with a provider set up from a database service.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
namespace Jalvirio.Fdm.Common.Interfaces.Logging
{ 
	public interface ISupportFileGroup
	{                                          
		int Priority { get; }

		string GroupName { get; }

		IDictionary<string, string>  Entries { get; }
	}
	
	
	
	public interface ISupportFileProvider
	{
		void Initialize(IDatabaseService databaseService);
		
		
		
		IList<ISupportFileGroup> Groups { get; }

		IList<string> AdditionalLogFiles { get; }

		string LogFileZipGroup { get; }
	}
}
