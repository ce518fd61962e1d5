// Stand-in for Infragistics Documents (Infragistics.Documents.Excel): workbooks of worksheets, rows and cells kept in
// memory; Load and Save hand on to NPOI for xls (Excel 97-2003) and xlsx (Excel 2007). See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat { Excel97To2003, Excel2007 }
    public enum WorkbookPaletteMode { CustomPalette, StandardPalette }
    public enum ExcelDefaultableBoolean { Default, True, False }

    public class WorksheetCellFormat
    {
        public ExcelDefaultableBoolean WrapText { get; set; }
    }

    /// <summary>A cell: its value (null when empty) and format.</summary>
    public class WorksheetCell
    {
        internal WorksheetCell(WorksheetRow row, int columnIndex)
        {
            Row = row;
            ColumnIndex = columnIndex;
        }

        public WorksheetRow Row { get; private set; }
        public int ColumnIndex { get; private set; }
        public object Value { get; set; }
        public WorksheetCellFormat CellFormat { get; } = new WorksheetCellFormat();
        public Worksheet Worksheet { get { return Row.Worksheet; } }
    }

    /// <summary>Items by index, each made when first asked for; enumerated in index order.</summary>
    public abstract class SparseIndexedCollection<T> : IEnumerable<T>
    {
        private readonly SortedDictionary<int, T> m_items = new SortedDictionary<int, T>();
        private readonly Func<int, T> m_create;

        protected SparseIndexedCollection(Func<int, T> create)
        {
            m_create = create;
        }

        /// <summary>The item at <paramref name="index"/>, made when first asked for.</summary>
        public T this[int index]
        {
            get
            {
                T item;
                if (!m_items.TryGetValue(index, out item))
                {
                    item = m_create(index);
                    m_items[index] = item;
                }
                return item;
            }
        }

        internal bool TryGet(int index, out T item)
        {
            return m_items.TryGetValue(index, out item);
        }

        public IEnumerator<T> GetEnumerator() { return m_items.Values.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The cells of a row that have been used, by column.</summary>
    public class WorksheetCellCollection : SparseIndexedCollection<WorksheetCell>
    {
        internal WorksheetCellCollection(WorksheetRow row) : base(index => new WorksheetCell(row, index))
        {
        }
    }

    public class WorksheetRow
    {
        internal WorksheetRow(Worksheet worksheet, int index)
        {
            Worksheet = worksheet;
            Index = index;
            Cells = new WorksheetCellCollection(this);
        }

        public Worksheet Worksheet { get; private set; }
        public int Index { get; private set; }
        public WorksheetCellCollection Cells { get; private set; }

        public object GetCellValue(int columnIndex)
        {
            WorksheetCell cell;
            return Cells.TryGet(columnIndex, out cell) ? cell.Value : null;
        }

        public void SetCellValue(int columnIndex, object value)
        {
            Cells[columnIndex].Value = value;
        }
    }

    /// <summary>The rows of a sheet that have been used, by index.</summary>
    public class WorksheetRowCollection : SparseIndexedCollection<WorksheetRow>
    {
        internal WorksheetRowCollection(Worksheet worksheet) : base(index => new WorksheetRow(worksheet, index))
        {
        }
    }

    public class Worksheet
    {
        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
            Rows = new WorksheetRowCollection(this);
        }

        public Workbook Workbook { get; private set; }
        public string Name { get; set; }
        public WorksheetRowCollection Rows { get; private set; }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> m_sheets = new List<Worksheet>();
        private readonly Workbook m_workbook;

        internal WorksheetCollection(Workbook workbook)
        {
            m_workbook = workbook;
        }

        public int Count { get { return m_sheets.Count; } }
        public Worksheet this[int index] { get { return m_sheets[index]; } }

        public Worksheet this[string name]
        {
            get { return m_sheets.First(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>Whether a sheet has this name (names don't differ by case only, as in Excel).</summary>
        public bool Exists(string name)
        {
            return m_sheets.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public Worksheet Add(string name)
        {
            if (Exists(name))
                throw new ArgumentException("A worksheet named '" + name + "' exists already.", "name");
            var sheet = new Worksheet(m_workbook, name);
            m_sheets.Add(sheet);
            return sheet;
        }

        public void Remove(Worksheet worksheet)
        {
            m_sheets.Remove(worksheet);
        }

        public IEnumerator<Worksheet> GetEnumerator() { return m_sheets.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A workbook of sheets; saved as xls or xlsx through NPOI.</summary>
    public class Workbook
    {
        public Workbook() : this(WorkbookFormat.Excel97To2003) { }

        public Workbook(WorkbookFormat format)
        {
            CurrentFormat = format;
            Worksheets = new WorksheetCollection(this);
        }

        /// <summary>
        /// The palette mode is ignored; the workbook starts in the Excel 97-2003 format, as with
        /// the parameterless constructor.
        /// </summary>
        public Workbook(WorkbookPaletteMode paletteMode) : this(WorkbookFormat.Excel97To2003) { }

        public WorkbookFormat CurrentFormat { get; private set; }
        public WorksheetCollection Worksheets { get; private set; }

        public void SetCurrentFormat(WorkbookFormat format)
        {
            CurrentFormat = format;
        }

        /// <summary>Reads an xls or xlsx file.</summary>
        public static Workbook Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
                return Load(stream);
        }

        public static Workbook Load(Stream stream)
        {
            var source = WorkbookFactory.Create(stream);
            var workbook = new Workbook(source is XSSFWorkbook ? WorkbookFormat.Excel2007 : WorkbookFormat.Excel97To2003);
            // Only cell values are copied in. Formats, styles and formulas in the file are
            // dropped, whereas Infragistics keeps formulas and formatting on load.
            for (int s = 0; s < source.NumberOfSheets; s++)
            {
                var sheet = source.GetSheetAt(s);
                var target = workbook.Worksheets.Add(sheet.SheetName);
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    var row = sheet.GetRow(r);
                    if (row == null)
                        continue;
                    foreach (var cell in row.Cells)
                    {
                        var value = ValueOf(cell, cell.CellType);
                        if (value != null)
                            target.Rows[r].Cells[cell.ColumnIndex].Value = value;
                    }
                }
            }
            return workbook;
        }

        private static object ValueOf(ICell cell, CellType type)
        {
            switch (type)
            {
                case CellType.Numeric:
                    return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                // A formula cell yields only its last cached result. The formula itself is not
                // kept, so a later Save writes a plain value in its place.
                case CellType.Formula:
                    return ValueOf(cell, cell.CachedFormulaResultType);
                default:
                    return null;
            }
        }

        /// <summary>Writes the workbook in its format (xls for Excel 97-2003, xlsx for Excel 2007).</summary>
        public void Save(string fileName)
        {
            using (var stream = File.Create(fileName))
                Save(stream);
        }

        public void Save(Stream stream)
        {
            // Only values and the WrapText flag reach the new file. Each save builds a fresh NPOI
            // workbook from the in-memory sheets, so nothing else from a loaded file survives.
            IWorkbook target = CurrentFormat == WorkbookFormat.Excel2007 ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ICellStyle wrapStyle = null, dateStyle = null;
            foreach (var worksheet in Worksheets)
            {
                var sheet = target.CreateSheet(worksheet.Name);
                foreach (var row in worksheet.Rows)
                {
                    var targetRow = sheet.CreateRow(row.Index);
                    foreach (var cell in row.Cells)
                    {
                        if (cell.Value == null)
                            continue;
                        var targetCell = targetRow.CreateCell(cell.ColumnIndex);
                        var value = cell.Value;
                        if (value is DateTime)
                        {
                            // All DateTime cells share this one style with its fixed format
                            // string, so no date cell keeps a format of its own.
                            if (dateStyle == null)
                            {
                                dateStyle = target.CreateCellStyle();
                                dateStyle.DataFormat = target.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");
                            }
                            targetCell.SetCellValue((DateTime)value);
                            targetCell.CellStyle = dateStyle;
                        }
                        else if (value is bool)
                            targetCell.SetCellValue((bool)value);
                        else if (value is string || value is char || value is Guid || value is Enum)
                            targetCell.SetCellValue(value.ToString());
                        else if (value is IConvertible)
                            targetCell.SetCellValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
                        else
                            targetCell.SetCellValue(value.ToString());
                        if (cell.CellFormat.WrapText == ExcelDefaultableBoolean.True)
                        {
                            if (wrapStyle == null)
                            {
                                wrapStyle = target.CreateCellStyle();
                                wrapStyle.WrapText = true;
                            }
                            targetCell.CellStyle = wrapStyle;
                        }
                    }
                }
            }
            target.Write(stream, true);
        }
    }
}
