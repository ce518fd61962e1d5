namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// A plugin which can be loaded by the application.
	/// </summary>
	public interface IPlugin
	{
		/// <summary>
		/// Gets the identifier of the plugin.
		/// </summary>
		string Identifier { get; }

		/// <summary>
		/// Gets the name of the plugin.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the description of the plugin.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets the version of the plugin.
		/// </summary>
		string Version { get; }

		/// <summary>
		/// Gets the vendor of the plugin.
		/// </summary>
		string Vendor { get; }

		/// <summary>
		/// Initializes the plugin.
		/// </summary>
		/// <param name="host">The plugin host.</param>
		void Initialize(IPluginHost host);
	}
}
