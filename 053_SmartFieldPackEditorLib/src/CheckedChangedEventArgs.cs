using System;
using System.Windows.Forms;
using System.Drawing.Design;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Event arguments carrying a new checked state.
	/// </summary>
	/// <seealso cref="EventHandler"/>
	public class CheckedChangedEventArgs : EventArgs
	{
		private bool _checkedState;

		/// <summary>
		/// Returns the new Checked state.
		/// </summary>
		public bool Checked
		{
			get
			{
				return _checkedState;
			}
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="RenbeTra.SmartFieldPackEditor.CheckedChangedEventArgs"/> class.
		/// </summary>
		/// <param name="checkedState">True if checked, false of unchecked.</param>
		public CheckedChangedEventArgs(bool checkedState) : base()
		{
			_checkedState = checkedState;
		}
	}
}
