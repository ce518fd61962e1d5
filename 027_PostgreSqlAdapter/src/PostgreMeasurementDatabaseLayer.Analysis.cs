/*
 * Looks up the database id of a stored analysis that matches a report exactly. ReadAnalysisRef
 * runs a parameterized SQL query from the resources on a newly opened connection, fills a DataSet
 * and takes the id from the first returned row. The match uses the configuration id, the start and
 * stop time, the analysis kind, the flag byte and the duration in ticks, so analyses that differ
 * in any one of these are told apart. No match gives -1, and Npgsql errors are rethrown as
 * DatabaseException.
 */
using System;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using NpgsqlTypes;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Gets the reference of the analysis coresponding to the given parameters
        /// </summary>
        /// <param name="configDatabaseId">The id of the configuration corresponding to the given analysis</param>
        /// <param name="report"></param>
        /// <returns>The analysis id - -1 if the analysis is not found</returns>
        private long ReadAnalysisRef(long configDatabaseId, IReportBase report)
        {
            using (Common.BusinessEntities.Database.DatabaseConnection<NpgsqlConnection> factory = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = factory.Open();
                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = PGResources.Sql_SelectAnalysisId;
                        // Each filter value is bound as a named parameter. The report properties
                        // are read with no null check, so report must not be null.
                        command.Parameters.AddWithValue("@configurationRef", configDatabaseId);
                        command.Parameters.AddWithValue("@startTime", report.StartTime);
                        command.Parameters.AddWithValue("@stopTime", report.StopTime);
                        // 3.3.83: Analysis query should contain Kind and Flags to find the right analysis
                        command.Parameters.AddWithValue("@kind", (byte)report.AnalysisKind);
#pragma warning disable 612
                        // Warning 612 (obsolete member) is turned off only around this call. The
                        // additional-hour flag is packed into one byte so it can be compared with
                        // the stored flags.
                        command.Parameters.AddWithValue("@flags", DatabaseHelper.ReportFlagsToByte(report.IsAdditionalHour));
#pragma warning restore 612
                        // 3.3.83: Duration is also a filter to find the right analysis.
                        command.Parameters.AddWithValue("@duration", report.TimePeriod.Ticks);
                        using (DataSet dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;
                            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                            {
                                dataAdapter.Fill(dataSet);
                            }
                            if (dataSet.Tables.Count > 0)
                            {
                                if (dataSet.Tables[0].Rows.Count > 0)
                                {
                                    DataRow row = dataSet.Tables[0].Rows[0];
                                    // Only the first row is used, and any further matches are
                                    // ignored. The id column is unboxed directly as long, so the
                                    // query must return it as a bigint.
                                    return (long)row["id"];
                                }
                            }
                        }
                    }
                }
                catch (NpgsqlException npgsqlException)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, npgsqlException);
                }
            }

            // Reached when the result has no table or no rows, which stands for not found.
            return -1;
        }
    }
}
