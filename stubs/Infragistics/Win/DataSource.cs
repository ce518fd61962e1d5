// Stand-in for Infragistics NetAdvantage (Infragistics.Win.UltraWinDataSource): a data source of columns and rows
// that a grid binds to; a cell's value is kept, or asked for through CellDataRequested where none is kept. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>A column: its key and type.</summary>
    public class UltraDataColumn
    {
        public UltraDataColumn(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
        public Type DataType { get; set; } = typeof(string);
        public object DefaultValue { get; set; }
        public DefaultableBoolean ReadOnly { get; set; }
        public DefaultableBoolean AllowDBNull { get; set; }
        public object Tag { get; set; }
        public UltraDataBand Band { get; internal set; }
        public int Index { get { return Band == null ? -1 : Band.Columns.IndexOf(this); } }
    }

    public class UltraDataColumnsCollection : IEnumerable
    {
        private readonly List<UltraDataColumn> m_columns = new List<UltraDataColumn>();
        private readonly UltraDataBand m_band;

        internal UltraDataColumnsCollection(UltraDataBand band)
        {
            m_band = band;
        }

        public int Count { get { return m_columns.Count; } }
        public UltraDataColumn this[int index] { get { return m_columns[index]; } }
        /// <summary>
        /// In this stub a key that no column has gives null, which Exists depends on; the
        /// Infragistics collection throws for a key it doesn't find.
        /// </summary>
        public UltraDataColumn this[string key] { get { return m_columns.FirstOrDefault(c => c.Key == key); } }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public int IndexOf(UltraDataColumn column)
        {
            return m_columns.IndexOf(column);
        }

        public UltraDataColumn Add(string key)
        {
            return Add(key, typeof(string));
        }

        public UltraDataColumn Add(string key, Type dataType)
        {
            var column = new UltraDataColumn(key) { DataType = dataType };
            AddRange(new object[] { column });
            return column;
        }

        public void AddRange(object[] columns)
        {
            foreach (UltraDataColumn column in columns)
            {
                column.Band = m_band;
                m_columns.Add(column);
            }
            m_band.DataSource.OnReset();
        }

        public void Remove(UltraDataColumn column)
        {
            m_columns.Remove(column);
            m_band.DataSource.OnReset();
        }

        public void Clear()
        {
            m_columns.Clear();
            m_band.DataSource.OnReset();
        }

        public IEnumerator GetEnumerator()
        {
            return m_columns.ToList().GetEnumerator();
        }
    }

    public class UltraDataBand
    {
        internal UltraDataBand(UltraDataSource dataSource)
        {
            DataSource = dataSource;
            Columns = new UltraDataColumnsCollection(this);
        }

        public string Key { get; set; }
        public UltraDataColumnsCollection Columns { get; private set; }
        internal UltraDataSource DataSource { get; private set; }
    }

    /// <summary>A row: its cell values, kept or asked for.</summary>
    public class UltraDataRow
    {
        private readonly Dictionary<UltraDataColumn, object> m_values = new Dictionary<UltraDataColumn, object>();

        internal UltraDataRow(UltraDataSource dataSource)
        {
            DataSource = dataSource;
        }

        internal UltraDataSource DataSource { get; private set; }
        public object Tag { get; set; }
        public int Index { get { return DataSource.Rows.IndexOf(this); } }

        public object this[string key]
        {
            get { return GetCellValue(key); }
            set { SetCellValue(key, value); }
        }

        public object this[int index]
        {
            get { return GetCellValue(DataSource.Band.Columns[index]); }
            set { SetCellValue(DataSource.Band.Columns[index], value); }
        }

        public object GetCellValue(int index)
        {
            return GetCellValue(DataSource.Band.Columns[index]);
        }

        public object GetCellValue(string key)
        {
            return GetCellValue(DataSource.Band.Columns[key]);
        }

        /// <summary>The kept value, else the one CellDataRequested gives (kept where the handler says so).</summary>
        public object GetCellValue(UltraDataColumn column)
        {
            object value;
            if (m_values.TryGetValue(column, out value))
                return value;
            var args = new CellDataRequestedEventArgs(this, column);
            DataSource.OnCellDataRequested(args);
            if (args.CacheData)
                m_values[column] = args.Data;
            return args.Data;
        }

        public void SetCellValue(string key, object value)
        {
            SetCellValue(DataSource.Band.Columns[key], value);
        }

        /// <summary>Keeps the value and raises CellDataUpdated.</summary>
        public void SetCellValue(UltraDataColumn column, object value)
        {
            m_values[column] = value;
            DataSource.OnCellDataUpdated(new CellDataUpdatedEventArgs(this, column, value));
        }

        internal void SetValues(object[] values)
        {
            var columns = DataSource.Band.Columns;
            for (int i = 0; i < values.Length && i < columns.Count; i++)
                m_values[columns[i]] = values[i];
        }

        internal void ClearCache()
        {
            m_values.Clear();
        }
    }

    /// <summary>The rows, as a list a grid binds to (one property per column).</summary>
    public class UltraDataRowsCollection : IBindingList, ITypedList
    {
        private readonly List<UltraDataRow> m_rows = new List<UltraDataRow>();
        private readonly UltraDataSource m_dataSource;

        internal UltraDataRowsCollection(UltraDataSource dataSource)
        {
            m_dataSource = dataSource;
        }

        public event ListChangedEventHandler ListChanged;

        public int Count { get { return m_rows.Count; } }
        public UltraDataRow this[int index] { get { return m_rows[index]; } }

        object IList.this[int index]
        {
            get { return m_rows[index]; }
            set { throw new NotSupportedException(); }
        }

        public int IndexOf(UltraDataRow row)
        {
            return m_rows.IndexOf(row);
        }

        public UltraDataRow Add(object[] cellValues)
        {
            return Insert(m_rows.Count, cellValues);
        }

        /// <summary>
        /// This stub ignores fireInitializeRow; in Infragistics it decides whether bound controls
        /// fire InitializeRow for the new row.
        /// </summary>
        public UltraDataRow Add(bool fireInitializeRow, object[] cellValues)
        {
            return Add(cellValues);
        }

        /// <summary>
        /// This stub ignores both flags, so bound controls always hear of the new row through
        /// ListChanged with ItemAdded; in Infragistics, passing false for notifyBoundControls keeps
        /// them from being told.
        /// </summary>
        public UltraDataRow Add(bool fireInitializeRow, object[] cellValues, bool notifyBoundControls)
        {
            return Add(cellValues);
        }

        public UltraDataRow Insert(int index, object[] cellValues)
        {
            var row = new UltraDataRow(m_dataSource);
            if (cellValues != null)
                row.SetValues(cellValues);
            m_rows.Insert(index, row);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            return row;
        }

        /// <summary>Makes <paramref name="count"/> rows whose values CellDataRequested gives.</summary>
        public void SetCount(int count)
        {
            while (m_rows.Count > count)
                m_rows.RemoveAt(m_rows.Count - 1);
            while (m_rows.Count < count)
                m_rows.Add(new UltraDataRow(m_dataSource));
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public void Remove(UltraDataRow row)
        {
            int index = m_rows.IndexOf(row);
            if (index >= 0)
                RemoveAt(index);
        }

        public void RemoveAt(int index)
        {
            m_rows.RemoveAt(index);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        public void Clear()
        {
            m_rows.Clear();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        internal void OnListChanged(ListChangedEventArgs e)
        {
            ListChanged?.Invoke(this, e);
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return new PropertyDescriptorCollection(m_dataSource.Band.Columns.Cast<UltraDataColumn>()
                .Select(c => (PropertyDescriptor)new ColumnPropertyDescriptor(c, m_dataSource.ReadOnly)).ToArray());
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return m_dataSource.Band.Key ?? "Band 0";
        }

        public IEnumerator GetEnumerator() { return m_rows.ToList().GetEnumerator(); }
        int IList.Add(object value) { throw new NotSupportedException(); }
        bool IList.Contains(object value) { return m_rows.Contains(value as UltraDataRow); }
        int IList.IndexOf(object value) { return m_rows.IndexOf(value as UltraDataRow); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { Remove(value as UltraDataRow); }
        bool IList.IsReadOnly { get { return m_dataSource.ReadOnly; } }
        bool IList.IsFixedSize { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)m_rows).CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        object IBindingList.AddNew() { return Add(null); }
        bool IBindingList.AllowNew { get { return m_dataSource.AllowAdd; } }
        bool IBindingList.AllowEdit { get { return !m_dataSource.ReadOnly; } }
        bool IBindingList.AllowRemove { get { return m_dataSource.AllowDelete; } }
        bool IBindingList.SupportsChangeNotification { get { return true; } }
        bool IBindingList.SupportsSearching { get { return false; } }
        bool IBindingList.SupportsSorting { get { return false; } }
        bool IBindingList.IsSorted { get { return false; } }
        PropertyDescriptor IBindingList.SortProperty { get { return null; } }
        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
        int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveSort() { }

        /// <summary>A column seen as a property of a row.</summary>
        private class ColumnPropertyDescriptor : PropertyDescriptor
        {
            private readonly UltraDataColumn m_column;
            private readonly bool m_readOnly;

            public ColumnPropertyDescriptor(UltraDataColumn column, bool readOnly) : base(column.Key, null)
            {
                m_column = column;
                m_readOnly = readOnly;
            }

            public override Type ComponentType { get { return typeof(UltraDataRow); } }
            public override bool IsReadOnly { get { return m_readOnly || m_column.ReadOnly == DefaultableBoolean.True; } }
            public override Type PropertyType { get { return m_column.DataType ?? typeof(object); } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return ((UltraDataRow)component).GetCellValue(m_column); }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { ((UltraDataRow)component).SetCellValue(m_column, value); }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }

    public class CellDataRequestedEventArgs : EventArgs
    {
        public CellDataRequestedEventArgs(UltraDataRow row, UltraDataColumn column)
        {
            Row = row;
            Column = column;
        }

        public UltraDataRow Row { get; private set; }
        public UltraDataColumn Column { get; private set; }
        public object Data { get; set; }
        public bool CacheData { get; set; } = true;
    }

    public class CellDataUpdatedEventArgs : EventArgs
    {
        public CellDataUpdatedEventArgs(UltraDataRow row, UltraDataColumn column, object newValue)
        {
            Row = row;
            Column = column;
            NewValue = newValue;
        }

        public UltraDataRow Row { get; private set; }
        public UltraDataColumn Column { get; private set; }
        public object NewValue { get; private set; }
    }

    public class InitializeRowsCollectionEventArgs : EventArgs
    {
        public InitializeRowsCollectionEventArgs(UltraDataRowsCollection rows)
        {
            Rows = rows;
        }

        public UltraDataRowsCollection Rows { get; private set; }
    }

    public delegate void CellDataRequestedEventHandler(object sender, CellDataRequestedEventArgs e);
    public delegate void CellDataUpdatedEventHandler(object sender, CellDataUpdatedEventArgs e);
    public delegate void InitializeRowsCollectionEventHandler(object sender, InitializeRowsCollectionEventArgs e);

    /// <summary>Columns and rows a grid binds to (as a list source).</summary>
    public class UltraDataSource : Component, IListSource, ISupportInitialize
    {
        private bool m_rowsInitialized;

        public UltraDataSource()
        {
            Band = new UltraDataBand(this);
            Rows = new UltraDataRowsCollection(this);
        }

        public UltraDataSource(IContainer container) : this()
        {
            container?.Add(this);
        }

        public event CellDataRequestedEventHandler CellDataRequested;
        public event CellDataUpdatedEventHandler CellDataUpdated;
        public event InitializeRowsCollectionEventHandler InitializeRowsCollection;

        public UltraDataBand Band { get; private set; }
        public UltraDataRowsCollection Rows { get; private set; }
        public bool AllowAdd { get; set; } = true;
        public bool AllowDelete { get; set; } = true;
        public bool ReadOnly { get; set; }

        bool IListSource.ContainsListCollection { get { return false; } }

        /// <summary>The rows; the first time, InitializeRowsCollection may set their count.</summary>
        IList IListSource.GetList()
        {
            if (!m_rowsInitialized)
            {
                m_rowsInitialized = true;
                InitializeRowsCollection?.Invoke(this, new InitializeRowsCollectionEventArgs(Rows));
            }
            return Rows;
        }

        internal void OnCellDataRequested(CellDataRequestedEventArgs e)
        {
            CellDataRequested?.Invoke(this, e);
        }

        internal void OnCellDataUpdated(CellDataUpdatedEventArgs e)
        {
            CellDataUpdated?.Invoke(this, e);
        }

        internal void OnReset()
        {
            Rows?.OnListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1));
        }

        /// <summary>Forgets the kept values, so that they are asked for again.</summary>
        public void ResetCachedValues()
        {
            foreach (UltraDataRow row in Rows)
                row.ClearCache();
            Rows.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
