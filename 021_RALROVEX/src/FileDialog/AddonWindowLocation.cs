#region Using Directives

using System.Windows.Forms;

#endregion

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
	/// <summary>
	/// Determines the location of the <see cref="AddonWindow"/>.
	/// </summary>
	public enum AddonWindowLocation
	{
		/// <summary>
		/// The addon window will be placed on <b>TOP </b>of the bottom right corner.
		/// </summary>
		BottomRight,

		/// <summary>
		/// The addon window will be placed <b>LEFT </b>of the <see cref="Control"/> specified in the location param.
		/// </summary>
		Right,

		/// <summary>
		/// The addon window will be placed <b>TOP </b>of the <see cref="Control"/> specified in the location param.
		/// </summary>
		Bottom
	}
}
