/*
 * Reads stored analog measurement blobs for one channel through the "selectAnalogValue" stored
 * procedure. Each blob's stored CRC is checked against Checksum.CalculateChecksum, and the blobs
 * are decoded into IAnalogMeasurement values. The values are returned in a DatabaseResultList
 * together with a validity flag. The first overload resolves the channel through a stored
 * configuration and reads everything after a stop id, up to a limit. The second reads a period up
 * to a limit and decodes blobs whose CRC does not match separately, flagging their values as
 * Manipulated. The third does the same with a caller-supplied decoder and no limit. SqlException
 * and InvalidOperationException raised while reading are rethrown as DatabaseException.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;
#endregion

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
	internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
	{
        /// <summary>
        /// Returns at most maxResults values of the channel from just after analogStopId to the end
        /// of all available data. It uses two separate connections one after the other: the first
        /// loads the configuration and finds the matching stored channel, and the second reads and
        /// decodes that channel's blobs.
        /// </summary>
        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements( long configDatabaseId, IChannel channel, long analogStopId, int maxResults )
	    {
	        // Assigned inside the first using block and read after that connection is disposed;
	        // every path that leaves the block without assigning it either returns or throws.
	        IConfiguration configuration;
	        using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
	        {
	            try
	            {
	                SqlConnection sqlConnection = connection.Open();
	                using (SqlCommand selectCommand = sqlConnection.CreateCommand())
	                {
	                    DatabaseResultList<IConfiguration> configurationlist = SqlServerStructuralDatabaseLayerHelper.GetConfiguration(configDatabaseId, selectCommand);
	                    // Zero or several configurations for the id both give an empty result. The
	                    // checksum flag of the configuration lookup is carried over, so a failed
	                    // check on the configuration is still reported.
	                    if( configurationlist.Results.Count != 1 )
	                    {
                            return new DatabaseResultList<IAnalogMeasurement>( new List<IAnalogMeasurement>(),
                                configurationlist.IsChecksumValid );
	                    }
	                    configuration = configurationlist.Results[0];
	                }
	            }
	            catch( SqlException exc )
	            {
	                // Only SqlException is wrapped in this block; any other exception from the
	                // lookup propagates unchanged.
	                throw new DatabaseException( MSResources.Txt_DatabaseError, exc );
	            }
	        }

            // The caller's channel is only used to find a compatible channel in the stored
            // configuration; that match supplies the DatabaseId passed to the procedure. No match
            // gives an empty result marked valid.
            IChannel dbchannel = DatabaseHelper.SearchCompatibleChannel(configuration, channel);
            if (dbchannel == null)
                return new DatabaseResultList<IAnalogMeasurement>(new List<IAnalogMeasurement>(), true);

            // The period starts 1 ms after the time that analogStopId converts to; for example,
            // 12:00:00.000 becomes a start of 12:00:00.001.
            DateTime stopTimeAnalog = DatabaseHelper.LongToDateTime(analogStopId).AddMilliseconds(1);
            // The upper bound is the stop time of Period.AllDataAvailable, so the period is
            // open-ended.
            Period period = new Period(stopTimeAnalog, Period.AllDataAvailable.StopTime );
            BlobDecoder decoder = new BlobDecoder();

            using( DatabaseConnection<SqlConnection> connectionBlobRead = _factory.Create( true ) )
            {
                try
                {
                    SqlConnection sqlConnectionBlobRead = connectionBlobRead.Open();
                    using( SqlTransaction transaction = sqlConnectionBlobRead.BeginTransaction( IsolationLevel.ReadCommitted ) )
                    {
                        using( SqlCommand selectCommandBlob = sqlConnectionBlobRead.CreateCommand() )
                        {
                            // SqlClient refuses to execute a command on a connection with a
                            // pending local transaction unless the command's Transaction property
                            // is set, so this assignment must come before ExecuteReader.
                            selectCommandBlob.Transaction = transaction;
                            try
                            {
                                selectCommandBlob.CommandText = "selectAnalogValue";
                                selectCommandBlob.CommandType = CommandType.StoredProcedure;
                                // Parameters are addressed by index 0 to 2 below, so the order of
                                // the Add calls must match the index used in each Value
                                // assignment.
                                selectCommandBlob.Parameters.Add( new SqlParameter( "@analogChannelRef", SqlDbType.BigInt ) );
                                selectCommandBlob.Parameters[0].Value = dbchannel.DatabaseId;
                                selectCommandBlob.Parameters.Add( new SqlParameter( "@startTime", SqlDbType.DateTime ) );
                                selectCommandBlob.Parameters[1].Value = period.StartTime;
                                selectCommandBlob.Parameters.Add( new SqlParameter( "@stopTime", SqlDbType.DateTime ) );
                                selectCommandBlob.Parameters[2].Value = period.StopTime;

                                List<IBlob> blobs = new List<IBlob>();
                                bool isChecksumValid = true;
                                int numberValues = 0;

                                using( SqlDataReader reader = selectCommandBlob.ExecuteReader() )
                                {
                                    while( reader.Read() )
                                    {
                                        DateTime startTime = reader.GetDateTime( reader.GetOrdinal( "startTime" ) );
                                        // The offset columns hold tick counts as Int64; for
                                        // example, 10,000,000 becomes a TimeSpan of one second.
                                        TimeSpan startTimeOffset = new TimeSpan( reader.GetInt64( reader.GetOrdinal( "startTimeOffset" ) ) );
                                        DateTime stopTime = reader.GetDateTime( reader.GetOrdinal( "stopTime" ) );
                                        TimeSpan stopTimeOffset = new TimeSpan( reader.GetInt64( reader.GetOrdinal( "stopTimeOffset" ) ) );
                                        Period blobPeriod = new Period( startTime, startTimeOffset, stopTime, stopTimeOffset );
                                        int valueCountInBlob = reader.GetInt32( reader.GetOrdinal( "valueCount" ) );
                                        // The value column is cast directly to byte[]; a NULL
                                        // there would raise InvalidCastException, which none of
                                        // the catch blocks in this method handles.
                                        byte[] data = (byte[])reader.GetValue( reader.GetOrdinal( "value" ) );
                                        Blob blob = new Blob( blobPeriod, data, valueCountInBlob );
                                        // The blob is kept whether or not its CRC matches. In this
                                        // overload a mismatch only clears the returned flag, and
                                        // the blob's values are decoded like any other.
                                        blobs.Add( blob );
                                        int readChecksum = reader.GetInt32( reader.GetOrdinal( "crc" ) );
                                        int calculatedChecksum = Checksum.CalculateChecksum( blob );
                                        if( readChecksum != calculatedChecksum )
                                            isChecksumValid = false;

                                        // Counting starts with the second blob, so the first
                                        // blob's values never count toward the limit. With
                                        // maxResults 100 and blobs of 60 values each, numberValues
                                        // is 0 after the first blob, 60 after the second and 120
                                        // after the third. The loop then stops with three blobs,
                                        // or 180 values, fetched.
                                        if( blobs.Count > 1 )
                                            numberValues += valueCountInBlob;

                                        // The check comes after the blob was added, so the blob
                                        // that crosses the limit is still decoded; the surplus
                                        // values are trimmed below.
                                        if( numberValues > maxResults )
                                            break;
                                    }
                                }

                                // All fetched blobs are decoded in one call against the requested
                                // period.
                                decoder.Decode( blobs, period, true );
                                // RemoveRange below exists only on List, hence the cast of the
                                // decoder's result collection.
                                List<IAnalogMeasurement> analogList = (List<IAnalogMeasurement>)decoder.AnalogMeasurements;
                                // Keeps the first maxResults values. For example, with 180 decoded
                                // values and maxResults 100, the 80 values from index 100 onward
                                // are removed.
                                if (analogList.Count > maxResults)
                                    analogList.RemoveRange(maxResults, (analogList.Count - maxResults));
                                // Here the flag reflects only the CRC comparisons;
                                // decoder.ContainsManipulatedData is not consulted, unlike in the
                                // other overloads.
                                return new DatabaseResultList<IAnalogMeasurement>( analogList, isChecksumValid );
                            }
                            catch( SqlException exc )
                            {
                                // The transaction is rolled back before the error is wrapped.
                                transaction.Rollback();
                                throw new DatabaseException( MSResources.Txt_DatabaseError, exc );
                            }
                        }
                    }
                }
                catch( SqlException exc )
                {
                    // Catches SqlException from Open and BeginTransaction, which lie outside the
                    // inner try.
                    throw new DatabaseException( MSResources.Txt_DatabaseError, exc );
                }
                catch( InvalidOperationException exc )
                {
                    // An InvalidOperationException, for example one caused by connection or
                    // command state, is wrapped in the same way.
                    throw new DatabaseException( MSResources.Txt_DatabaseError, exc );
                }
            }
	    }

        /// <summary>
        /// Reads the channel's values inside the given period, at most maxResults of them. Blobs
        /// whose CRC matches are collected and decoded in runs, while each mismatching blob is
        /// decoded on its own with its values flagged Manipulated. All pieces are appended in the
        /// order the rows were read.
        /// </summary>
        public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, int maxResults)
		{
			if( channel == null )
			{
				throw new ArgumentNullException("channel");
			}

			if( period == null )
			{
				throw new ArgumentNullException("period");
			}

		    // A single decoder is reused for every segment, so each Decode call is followed
		    // directly by AddRange to copy its AnalogMeasurements before the decoder is used
		    // again.
		    BlobDecoder decoder = new BlobDecoder();

            using (DatabaseConnection<SqlConnection> connectionBlobRead = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnectionBlobRead = connectionBlobRead.Open();
                    using (SqlTransaction transaction = sqlConnectionBlobRead.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand selectCommandBlob = sqlConnectionBlobRead.CreateCommand())
                        {
                            selectCommandBlob.Transaction = transaction;
                            try
                            {
                                selectCommandBlob.CommandText = "selectAnalogValue";
                                selectCommandBlob.CommandType = CommandType.StoredProcedure;
                                selectCommandBlob.Parameters.Add(new SqlParameter("@analogChannelRef", SqlDbType.BigInt));
                                selectCommandBlob.Parameters[0].Value = channel.DatabaseId;
                                selectCommandBlob.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                                selectCommandBlob.Parameters[1].Value = period.StartTime;
                                selectCommandBlob.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                                selectCommandBlob.Parameters[2].Value = period.StopTime;

                                List<IBlob> blobs = new List<IBlob>();
                                // Collects the decoded values of all segments in row order.
                                List<IAnalogMeasurement> analogList = new List<IAnalogMeasurement>();
                                bool isChecksumValid = true;
                                // Incremented for every blob read, whether its CRC matches or not.
                                // It stands in for blobs.Count in the limit check, because blobs
                                // is cleared on each mismatch.
                                int blobError = 0;
                                int numberValues = 0;

                                using (SqlDataReader reader = selectCommandBlob.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        DateTime startTime = reader.GetDateTime(reader.GetOrdinal("startTime"));
                                        TimeSpan startTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("startTimeOffset")));
                                        DateTime stopTime = reader.GetDateTime(reader.GetOrdinal("stopTime"));
                                        TimeSpan stopTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("stopTimeOffset")));
                                        Period blobPeriod = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                                        int valueCountInBlob = reader.GetInt32(reader.GetOrdinal("valueCount"));
                                        byte[] data = (byte[])reader.GetValue(reader.GetOrdinal("value"));
                                        Blob blob = new Blob(blobPeriod, data, valueCountInBlob);
                                        int readChecksum = reader.GetInt32(reader.GetOrdinal("crc"));
                                        int calculatedChecksum = Checksum.CalculateChecksum(blob);

                                        if (readChecksum != calculatedChecksum)
                                        {
                                            isChecksumValid = false;
                                            // The run of matching blobs collected so far is
                                            // decoded first, so its values come before those of
                                            // the mismatching blob, in row order.
                                            decoder.Decode(blobs, period, true);
                                            analogList.AddRange(decoder.AnalogMeasurements);
                                            blobs.Clear();
                                            // The mismatching blob is decoded alone so that the
                                            // Manipulated flag reaches only its own values. The
                                            // flag is OR-ed in, which keeps any type bits already
                                            // set.
                                            decoder.Decode(blob, period, true);
                                            foreach (IAnalogMeasurement analogMeasurement in decoder.AnalogMeasurements)
                                                analogMeasurement.MeasurementType = analogMeasurement.MeasurementType | MeasurementType.Manipulated;
                                            analogList.AddRange(decoder.AnalogMeasurements);
                                        }
                                        else
                                        { 
                                            blobs.Add(blob);
                                        }

                                        // The counter is incremented before the check below, so
                                        // the first blob read is left out of numberValues, as in
                                        // the first overload.
                                        blobError++;

                                        if (blobError > 1)
                                            numberValues += valueCountInBlob;

                                        // The limit check runs after the blob has been handled, so
                                        // the blob that crosses the limit is still included; the
                                        // surplus is trimmed after decoding.
                                        if (numberValues > maxResults)
                                            break;
                                    }
                                }

                                // Decodes the matching blobs read after the last mismatch, or all
                                // blobs if every CRC matched.
                                decoder.Decode(blobs, period, true);
                                analogList.AddRange(decoder.AnalogMeasurements);

                                // Keeps only the first maxResults values of the combined list; for
                                // example, with 130 values and maxResults 100, the last 30 are
                                // removed.
                                if (analogList.Count > maxResults)
                                    analogList.RemoveRange(maxResults, (analogList.Count - maxResults));

                                // The result is marked valid only if every CRC matched and the
                                // decoder reports no manipulated data after its final Decode call.
                                return new DatabaseResultList<IAnalogMeasurement>( analogList, isChecksumValid && !decoder.ContainsManipulatedData );
                            }
                            catch (SqlException exc)
                            {
                                // The transaction is rolled back before the error is wrapped.
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exc);
                            }
                        }
                    }
                }
                catch (SqlException exc)
                {
                    // Catches SqlException from Open and BeginTransaction, which lie outside the
                    // inner try.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exc);
                }
                catch (InvalidOperationException exc)
                {
                    // An InvalidOperationException, for example one caused by connection or
                    // command state, is wrapped in the same way.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exc);
                }
            }
		}

		/// <summary>
		/// Applies the same segmented decoding as the previous overload, but with the caller's
		/// decoder and no limit on the number of values. The whole result set is loaded into a
		/// DataSet and the transaction is committed before any blob is decoded.
		/// </summary>
		public DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder)
		{
			if( channel == null )
			{
				throw new ArgumentNullException("channel");
			}

			if( period == null )
			{
				throw new ArgumentNullException("period");
			}

			if( decoder == null )
			{
				// A null decoder is rejected up front, before any connection is opened.
				throw new ArgumentNullException( "decoder" );
			}
            
            using( DatabaseConnection<SqlConnection> connectionBlobRead = _factory.Create( true ) )
            {
                try
                {
                    SqlConnection sqlConnectionBlobRead = connectionBlobRead.Open();
                    using( SqlTransaction transaction = sqlConnectionBlobRead.BeginTransaction( IsolationLevel.ReadCommitted ) )
                    {
                        using( SqlCommand selectCommandBlob = sqlConnectionBlobRead.CreateCommand() )
                        {
                            // The command must be enlisted in the transaction before it can run on
                            // this connection.
                            selectCommandBlob.Transaction = transaction;
                            try
                            {
                                selectCommandBlob.CommandText = "selectAnalogValue";
                                selectCommandBlob.CommandType = CommandType.StoredProcedure;
                                selectCommandBlob.Parameters.Add( new SqlParameter( "@analogChannelRef", SqlDbType.BigInt ) );
                                selectCommandBlob.Parameters[0].Value = channel.DatabaseId;
                                selectCommandBlob.Parameters.Add( new SqlParameter( "@startTime", SqlDbType.DateTime ) );
                                selectCommandBlob.Parameters[1].Value = period.StartTime;
                                selectCommandBlob.Parameters.Add( new SqlParameter( "@stopTime", SqlDbType.DateTime ) );
                                selectCommandBlob.Parameters[2].Value = period.StopTime;
                            
                                using( DataSet dataSet = new DataSet() )
                                {
                                    // The DataSet locale is set to invariant culture, so
                                    // culture-sensitive DataSet operations do not depend on the
                                    // current thread's culture.
                                    dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                    using( SqlDataAdapter adapter = new SqlDataAdapter( selectCommandBlob ) )
                                    {
                                        // Fill executes the procedure and copies every returned
                                        // row into memory.
                                        adapter.Fill( dataSet );
                                    }
                                    // The commit happens once reading is complete, so the decoding
                                    // below runs without an open transaction.
                                    transaction.Commit();
                                    // If the procedure returns no result table, the result is an
                                    // empty list marked valid.
                                    if( dataSet.Tables.Count > 0 )
                                    {
                                        List<IBlob> blobs = new List<IBlob>();
                                        List<IAnalogMeasurement> analogList = new List<IAnalogMeasurement>();
                                        bool isChecksumValid = true;

                                        foreach( DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Fields are read by direct casts, so a DBNull in any
                                            // of these columns raises InvalidCastException, which
                                            // none of the catch blocks here handles.
                                            DateTime startTime = (DateTime)row["startTime"];
                                            TimeSpan startTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                            DateTime stopTime = (DateTime)row["stopTime"];
                                            TimeSpan stopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                            Period blobPeriod = new Period(startTime,startTimeOffset,stopTime,stopTimeOffset);
                                            int valueCountInBlob = (int)row["valueCount"];
                                            byte[] data = (byte[])row["value"];
                                            Blob blob = new Blob(blobPeriod,data, valueCountInBlob);
                                            int readChecksum = (int)row["crc"];
                                            // The CRC is computed over the constructed blob, which
                                            // holds the row's period, data and value count.
                                            int calculatedChecksum = Checksum.CalculateChecksum(blob);

                                            if( readChecksum != calculatedChecksum )
                                            {
                                                isChecksumValid = false;
                                                // The run of matching blobs collected so far is
                                                // decoded first to keep the output in row order.
                                                decoder.Decode(blobs, period, true);
                                                analogList.AddRange(decoder.AnalogMeasurements);
                                                blobs.Clear();
                                                // The mismatching blob is decoded alone so that only
                                                // its values receive the Manipulated flag, which is
                                                // OR-ed into their existing type.
                                                decoder.Decode(blob, period, true);
                                                foreach( IAnalogMeasurement measurement in decoder.AnalogMeasurements )
                                                    measurement.MeasurementType = measurement.MeasurementType | MeasurementType.Manipulated;
                                                analogList.AddRange(decoder.AnalogMeasurements);
                                            }
                                            else
                                            {
                                                blobs.Add(blob);
                                            }
                                        }

                                        // Decodes the matching blobs left after the last mismatch,
                                        // or all rows if every CRC matched.
                                        decoder.Decode(blobs, period, true);
                                        analogList.AddRange(decoder.AnalogMeasurements);

                                        // The result is valid only if every CRC matched and the
                                        // caller's decoder reports no manipulated data after its
                                        // last Decode call.
                                        return new DatabaseResultList<IAnalogMeasurement>( analogList, isChecksumValid && !decoder.ContainsManipulatedData);
                                    }
                                    else
                                    {
                                        return new DatabaseResultList<IAnalogMeasurement>( new List<IAnalogMeasurement>(), true );
                                    }
                                }
                            }
                            catch( SqlException exc )
                            {
                                // The transaction is rolled back before the error is wrapped.
                                transaction.Rollback();
                                throw new DatabaseException( MSResources.Txt_DatabaseError, exc );
                            }
                        }
                    }
                }
                catch( SqlException exc )
                {
                    // Catches SqlException from Open and BeginTransaction, which lie outside the
                    // inner try.
                    throw new DatabaseException( MSResources.Txt_DatabaseError, exc );
                }
                catch( InvalidOperationException exc )
                {
                    // An InvalidOperationException, for example one caused by connection or
                    // command state, is wrapped in the same way.
                    throw new DatabaseException( MSResources.Txt_DatabaseError, exc );
                }
            }
		}
	}
}
