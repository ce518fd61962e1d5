/*
 * Defines a DataGridView column whose cells are TimeSpanEditorCell instances and which stores
 * editor settings: up-down and checkbox display, duration bounds, changing the value at field
 * bounds, and accepting the Delete key. These are plain stored properties, and Clone copies each
 * one so a cloned column keeps them.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	public class TimeSpanEditorColumn : DataGridViewColumn
	{
		private bool		_showUpDown;
		private bool		_showCheckBox;
		private TimeSpan	_minDuration = TimeSpan.Zero;
		/// <summary>
		/// TimeSpan.MaxValue stands for no upper bound.
		/// </summary>
		private TimeSpan	_maxDuration = TimeSpan.MaxValue;
		private bool		_changeValueAtFieldBounds;
		private bool		_acceptsDeleteKey;
		
		public TimeSpanEditorColumn() : base(new TimeSpanEditorCell())
		{
		}

		/// <summary>
		/// Creates an exact copy of this TimeSpanEditorColumn.
		/// </summary>
		public override object Clone()
		{
			// base.Clone creates an instance of the same column type, so the cast holds; the
			// subclass settings must then be copied one by one.
			TimeSpanEditorColumn timeSpanEditorColumn = (TimeSpanEditorColumn)base.Clone();
			timeSpanEditorColumn.ShowUpDown = this.ShowUpDown;
			timeSpanEditorColumn.ShowCheckBox = this.ShowCheckBox;
			timeSpanEditorColumn.MinDuration = this.MinDuration;
			timeSpanEditorColumn.MaxDuration = this.MaxDuration;
			timeSpanEditorColumn.ChangeValueAtFieldBounds = this.ChangeValueAtFieldBounds;
			timeSpanEditorColumn.AcceptsDeleteKey = this.AcceptsDeleteKey;
			return timeSpanEditorColumn;
		}
		
		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				// Accepts null, or a template whose type is TimeSpanEditorCell or one of its base
				// types; any other template throws.
				if (value != null && !value.GetType().IsAssignableFrom(typeof(TimeSpanEditorCell)))
					throw new InvalidCastException("Must be a TimeSpanEditorCell");
				base.CellTemplate = value;
			}
		}

		[DefaultValue(false)]
		[Category("Appearance")]
		public bool ShowUpDown
		{
			get {return _showUpDown;}
			set {_showUpDown = value;}
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		public bool ShowCheckBox
		{
			get {return _showCheckBox;}
			set {_showCheckBox = value;}
		}

		[Category("Data")]
		[TypeConverter(typeof(SfpeTimeSpanConverter))]
		public TimeSpan MinDuration
		{
			get {return _minDuration;}
			set {_minDuration = value;}
		}

		[Category("Data")]
		[TypeConverter(typeof(SfpeTimeSpanConverter))]
		public TimeSpan MaxDuration
		{
			get {return _maxDuration;}
			set 
			{
				// A zero maximum is treated as no limit and stored as TimeSpan.MaxValue.
				if (value == TimeSpan.Zero)
					value = TimeSpan.MaxValue;
				_maxDuration = value;
			}
		}

		[Category("Behavior")]
		[DefaultValue(false)]
		public bool ChangeValueAtFieldBounds
		{
			get {return _changeValueAtFieldBounds;}
			set {_changeValueAtFieldBounds = value;}
		}
		
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool AcceptsDeleteKey
		{
			get {return _acceptsDeleteKey;}
			set {_acceptsDeleteKey = value;}
		}
	}
}
