/*
 * Carries the new value of a change event as an untyped object that is set at construction and
 * read-only after that.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor
{
	public class ValueChangedEventArgs : EventArgs
	{
		private object _value;
		public object Value { get { return _value; } }

		public ValueChangedEventArgs(object value)
		{
			_value = value;
		}
	}
}
