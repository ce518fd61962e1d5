using System;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	public class FieldPackRemovingEventArgs : EventArgs
	{
		private FieldPack _fieldPack;

		public FieldPackRemovingEventArgs(FieldPack fieldPack)
		{
			_fieldPack = fieldPack;
		}

		public FieldPack FieldPack
		{
			get { return _fieldPack; }
		}
	}

	public class TextBoxVisibleEventArgs : EventArgs
	{
		private string _text;

		public TextBoxVisibleEventArgs(string text)
		{
			_text = text;
		}

		public string Text
		{
			get { return _text; }
		}
	}

	/// <summary>Why a drop-down must close, and whether its content's value is to be taken.</summary>
	public class DropDownContentClosedEventArgs : EventArgs
	{
		private bool _toBeValidated;

		/// <summary>Closed because the focus went to another window: the value is kept.</summary>
		public DropDownContentClosedEventArgs(bool reasonLostFocus, Control windowTakingFocus)
		{
			_toBeValidated = reasonLostFocus;
		}

		public DropDownContentClosedEventArgs(bool toBeValidated)
		{
			_toBeValidated = toBeValidated;
		}

		public bool ToBeValidated
		{
			get { return _toBeValidated; }
		}
	}

	/// <summary>Control shown in a <see cref="DropDownContainer"/> to edit a pack's value.</summary>
	public interface IDropDownContent
	{
		FieldPackEditor Editor { set; }

		object Value { get; set; }

		bool IsDroppedDown { get; }

		DropDownContainer DropDownContainer { set; }

		int GetSelectedIndex();
	}
}
