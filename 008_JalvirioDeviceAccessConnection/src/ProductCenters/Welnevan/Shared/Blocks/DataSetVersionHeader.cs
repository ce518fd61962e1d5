using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// This structure provides detailed version information about the different data sets a logbook entry consists of.
    /// </summary>
    class DataSetVersionHeader
    {
        /// <summary>
        /// The number of sub-structures of the DataSetVersionStructure type of sub-structures available
        /// </summary>
        public byte Count
        {
            get { return (byte)_dataSetStructures.Count; }
        }

        /// <summary>
        /// Indicates if all entries have a fixed size
        /// </summary>
        public bool AllEntriesHaveFixedSize
        {
            get
            {
                foreach (var key in _dataSetStructures)
                {
                    if (key.Value.Size == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public DataSetVersionStructure GetDataSetType( byte dataSetType )
        {
            DataSetVersionStructure sourceType;
            _dataSetStructures.TryGetValue(dataSetType, out sourceType);
            return sourceType;
        }

        public DataSetVersionStructure FirstEntry
        {
            get
            {
                if (_dataSetStructures.Count == 0)
                {
                    return null;
                }
                
                var enumerator = _dataSetStructures.GetEnumerator();
                enumerator.MoveNext();
                return enumerator.Current.Value;
            }
        }

        public void AddRange(IEnumerable<DataSetVersionStructure> dataSetVersionStructures)
        {
            foreach (var dataSetVersionStructure in dataSetVersionStructures)
            {
                _dataSetStructures.Add(dataSetVersionStructure.DataSetType, dataSetVersionStructure);
            }
        }

        #region Private members

        /// <summary>
        /// A list of <see cref="DataSetVersionStructure"/> 
        /// </summary>
        private readonly Dictionary<byte, DataSetVersionStructure> _dataSetStructures = new Dictionary<byte, DataSetVersionStructure>();

        #endregion
    }
}
