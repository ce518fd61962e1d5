using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.PrintService.TableAdapter;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;

namespace Jalvirio.Fdm.Common.PrintService
{
	/// <summary>
	/// Defines a batch visualization table that can be used in the print generation
	/// </summary>
	internal class BatchTable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BatchTable"/> class.
		/// </summary>
		/// <param name="databaseService">Database service instance</param>
		/// <param name="batchBinding">Batch binding</param>
		public BatchTable(IDatabaseService databaseService, BatchBinding batchBinding)
		{
			_channelValues = new BatchTableAdapter2(databaseService, batchBinding);
			BatchBinding = batchBinding;
		}

		/// <summary>
		/// Gets the channel values.
		/// </summary>
		/// <value>The channel values.</value>
		public IDataTable ChannelValues
		{
			get { return _channelValues; }
		}
		
		/// <summary>
		/// Gets the batch binding.
		/// </summary>
		/// <value>The batch binding.</value>
		public BatchBinding BatchBinding { get; private set; }

		private readonly IDataTable _channelValues;
	}
}
