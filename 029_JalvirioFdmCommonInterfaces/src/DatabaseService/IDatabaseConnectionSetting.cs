using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	/// <summary>
	/// IDatabaseConnectionSetting.
	/// </summary>
	public interface IDatabaseConnectionSetting : ICloneable
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the connection string.
		/// </summary>
		/// <value>
		/// The connection string.
		/// </value>
		string ConnectionString { get; set; }

		/// <summary>
		/// Gets the connection.
		/// </summary>
		/// <value>
		/// The connection.
		/// </value>
		Jalvirio.Fdm.Common.Interfaces.DashboardAccessService.IConnection Connection { get; }

		/// <summary>
		/// Gets the short info.
		/// </summary>
		/// <value>
		/// The short info.
		/// </value>
		string ShortInfo { get; }

		/// <summary>
		/// Gets the reporting setting.
		/// </summary>
		/// <value>
		/// The reporting setting.
		/// </value>
		IReportingSetting ReportingSetting { get; }
		#endregion

		#region Public Methods

		/// <summary>
		/// Determines whether the connection strings are different.
		/// Ip-Address, Database-Name or UserID don't have to be equal.
		/// </summary>
		/// <param name="setting">The compare setting.</param>
		/// <returns>
		///   <c>true</c> if this instance is different database; otherwise, <c>false</c>.
		/// </returns>
		bool IsDifferentDatabase(IDatabaseConnectionSetting setting);

		/// <summary>
		/// Determines whether [is connection string equal] [the specified other connection string].
		/// </summary>
		/// <param name="otherConnectionString">The other connection string.</param>
		/// <returns>
		///   <c>true</c> if [is connection string equal] [the specified other connection string]; otherwise, <c>false</c>.
		/// </returns>
		bool IsConnectionStringEqual(string otherConnectionString);

		/// <summary>
		/// Gets or sets the check connection behavior.
		/// </summary>
		/// <value>
		/// The check connection behavior.
		/// </value>
		CheckConnectionBehavior CheckConnectionBehavior { get; set; }

		/// <summary>
		/// Gets the type of the adapter.
		/// </summary>
		/// <value>
		/// The type of the adapter.
		/// </value>
		DatabaseAdapterType AdapterType { get; }

		/// <summary>
		/// Opens the configuration control.
		/// </summary>
		/// <param name="behavior">The behavior.</param>
		/// <param name="displayOptions">The display options.</param>
		/// <returns>A UserControl that represents the configuration UI.</returns>
		UserControl OpenConfigurationControl(CheckConnectionBehavior behavior, DisplayOptions displayOptions);

		/// <summary>
		/// Closes the configuration control.
		/// </summary>
		/// <param name="acceptConnectionSettings">if set to <c>true</c> [accept connection settings].</param>
		void CloseConfigurationControl(bool acceptConnectionSettings);

		/// <summary>
		/// Resets the configuration control.
		/// </summary>
		void ResetConfigurationControl();

		/// <summary>
		/// Determines whether [is database configuration valid].
		/// </summary>
		/// <returns>The connection settings error code.</returns>
		ConnectionSettingsErrorCode IsDatabaseConfigurationValid();

		/// <summary>
		/// Checks the reporting settings.
		/// </summary>
	    /// <returns>The reporting settings error code.</returns>
	    ReportingSettingsErrorCode CheckReportingSettings();

		/// <summary>
		/// Saves the reporting settings.
		/// </summary>
		/// <returns>True if succeeded.</returns>
		bool SaveReportingSettings();
        #endregion
    }
}
