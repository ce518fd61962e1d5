namespace RenbeTra.SmartFieldPackEditor
{
	using System;

	/// <summary>
	/// DropDown event arguments for AfterDropDown and BeforeDropDown events
	/// </summary>
	public class DropDownEventArgs : EventArgs
	{
		private DropDownContainer _container;
		
		/// <summary>
		/// The DropDownContainer containing the dropped down control
		/// </summary>
		public DropDownContainer DropDownContainer
		{
			get { return _container; }
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="container"></param>
		public DropDownEventArgs(DropDownContainer container)
		{
			_container = container;
		}
	}
}
