namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	public interface IDefaultButton
	{
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IDefaultButton"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		bool Enabled { get; set; }
		bool Visible { get; set; }
		string Text { get; set; }
		DefaultButtonType ButtonType { get; }
		void OnButtonClick();
	}
}
