using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
	public interface ICalDataSetBlock
	{
		/// <summary>
		/// Null-terminierter String imit dem SampleNamen
		/// </summary>
		string SampleName
		{
		    set;
		    get;
		}

		/// <summary>
		/// Datasetunit
		/// </summary>
		AutoRanging.UnitId DataSetUnit
		{
            set;
            get;
		}

		/// <summary>
		/// Datasetguiunit
		/// </summary>
		AutoRanging.UnitId DataSetGuiUnit
		{
            set;
            get;
        }

        /// <summary>
        /// Datasetprecison
        /// </summary>
        byte DataSetPrecision
        {
            set;
            get;
        }

		IList<ICalDataSetBlockValue> DataSetBlockValues
		{
			get;
		}
	}
}
