/*
 * Reads and writes devices, configurations, plant nodes, audit trail events and templates in an
 * Oracle database for the structural database layer. Most public members create a connection
 * wrapper from _factory, open it, often start a read-committed transaction, and then either run a
 * command themselves or hand it to OracleStructuralDatabaseLayerHelper. Read results are mapped
 * from DataSet rows into business entities. Each stored crc value is compared with
 * Checksum.CalculateChecksum, so a mismatch does not throw: the caller gets the data together with
 * an IsChecksumValid flag. OracleException, and in some members InvalidOperationException, is
 * wrapped in DatabaseException with ORResources.Txt_DatabaseError, and most transactional members
 * roll back before wrapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary />
    internal partial class OracleStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary />
        public DatabaseResultList<IDevice> GetAllDevices()
        {
            // All the work happens inside this using block, including the configuration reads for
            // every device, so nothing is read after the wrapper is disposed.
            using ( var conWrapper = _factory.Create( true ) )
            {
                // The outer try covers Open and BeginTransaction, which fail before any
                // transaction exists that could be rolled back.
                try
                {
                    var con = conWrapper.Open();
                    // The device select and every per-device configuration read run under this one
                    // ReadCommitted transaction through selCmd, so each statement sees only data
                    // that others have committed.
                    var trans = con.BeginTransaction( IsolationLevel.ReadCommitted );

                    var selCmd = con.CreateCommand();
                    selCmd.CommandText = ORResources.Sql_SelectAllDevices;
                    selCmd.Transaction = trans;

                    // Oracle errors raised while filling or mapping are caught here, so the
                    // transaction is rolled back before the error is reported.
                    try
                    {
                        using ( var da = new DataSet() )
                        {
                            // With the invariant culture, locale-sensitive operations on the
                            // filled tables, such as sorting and string comparison, do not depend
                            // on the thread's current culture.
                            da.Locale = CultureInfo.InvariantCulture;

                            using ( var a = new OracleDataAdapter( selCmd ) )
                                a.Fill( da );

                            // The flag starts true and can only be set to false. One mismatched
                            // device or configuration marks the whole list, but no row is dropped
                            // from it.
                            var validChecksums = true;

                            var devices = new List<IDevice>();
                            // Establish the result table.
                            if ( da.Tables.Count > 0 && da.Tables[0].Rows.Count > 0 )
                            {
                                // Rows are visited in the order the select returns them, and the
                                // list keeps that order.
                                for ( int i = 0; ( i < da.Tables[0].Rows.Count ); i++ )
                                {
                                    var row = da.Tables[0].Rows[i];
                                    // Nullable text columns become string.Empty. The id, type,
                                    // subtype, onlineSetting, manufacturer, status and
                                    // dataIntegrity columns are read without a null check, so they
                                    // have to hold values. Enum.ToObject does not validate, so a
                                    // stored status of 99 yields an undefined DeviceStatus value
                                    // and no error. dataIntegrity is unboxed directly as short, so
                                    // that column has to arrive as Int16.
                                    var device = new Device
                                    {
                                        DatabaseId = Convert.ToInt64( row["id"], CultureInfo.InvariantCulture ),
                                        Name = row.IsNull( "name" ) ? string.Empty : ( string )row["name"],
                                        HumanReadableDeviceName = row.IsNull( "humanReadableName" ) ? string.Empty : ( string )row["humanReadableName"],
                                        DeviceType = ( DeviceType )Enum.ToObject( typeof( DeviceType ), Convert.ToInt16( row["deviceType"], CultureInfo.InvariantCulture ) ),
                                        Subtype = Convert.ToInt16( row["subType"], CultureInfo.InvariantCulture ),
                                        SerialNumber = row.IsNull( "serialNumber" ) ? string.Empty : ( string )row["serialNumber"],
                                        VersionNumber = row.IsNull( "versionNumber" ) ? string.Empty : ( string )row["versionNumber"],
                                        CommunicationSetting = new OnlineCommunicationSetting( ( string )row["onlineSetting"] ),
                                        OrderCode = row.IsNull( "orderCode" ) ? string.Empty : ( string )row["orderCode"],
                                        OrderIdent = row.IsNull( "orderIdent" ) ? string.Empty : ( string )row["orderIdent"],
                                        ProgramInformation = row.IsNull( "programInfo" ) ? string.Empty : ( string )row["programInfo"],
                                        EnpVersion = row.IsNull( "enpVersion" ) ? string.Empty : ( string )row["enpVersion"],
                                        ManufacturerIdent = Convert.ToInt32( row["manufacturerId"], CultureInfo.InvariantCulture ),
                                        Status = ( DeviceStatus )Enum.ToObject( typeof( DeviceStatus ), Convert.ToInt32( row["status"], CultureInfo.InvariantCulture ) ),
                                        DataIntegrity = ( DataIntegrityType )Enum.ToObject( typeof( DataIntegrityType ), ( short )row["dataIntegrity"] ),
                                    };
                                    // The device is added before its checksum is checked, so a
                                    // device whose checksum does not match is still returned.
                                    devices.Add( device );
                                    // check checksum
                                    var checksum = Convert.ToInt32( row["crc"], CultureInfo.InvariantCulture );
                                    // The checksum is computed before Configurations is assigned
                                    // below. For example, a stored crc of 1234 against a computed
                                    // 1235 sets validChecksums to false and keeps the device.
                                    var calculatedChecksum = Jalvirio.Fdm.Common.BusinessEntities.DataConversion.Checksum.CalculateChecksum( device );
                                    if ( checksum != calculatedChecksum )
                                    {
                                        validChecksums = false;
                                    }
                                    // The helper receives selCmd, which carries the transaction.
                                    // Its IsChecksumValid covers the device's configurations and
                                    // is folded into the same flag.
                                    var result = OracleStructuralDatabaseLayerHelper.GetConfigurationsForDevice( device.DatabaseId, selCmd );
                                    device.Configurations = result.Results;
                                    if ( !result.IsChecksumValid )
                                    {
                                        validChecksums = false;
                                    }
                                }
                                // The commit happens after all rows and their configurations have
                                // been read.
                                trans.Commit();
                            }
                            // When no rows come back, devices stays empty and validChecksums stays
                            // true, so the caller gets an empty list that is reported valid.
                            return new DatabaseResultList<IDevice>( devices, validChecksums );
                        }
                    }
                    catch ( OracleException ex )
                    {
                        // The rollback discards the transaction's work. The original
                        // OracleException is kept as the inner exception.
                        trans.Rollback();
                        throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                    }
                }
                catch ( OracleException ex )
                {
                    // This handler is reached when opening the connection or starting the
                    // transaction fails.
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex ); 
                }
                catch ( InvalidOperationException ex )
                {
                    // InvalidOperationException is wrapped the same way, so callers only have to
                    // handle DatabaseException for these failures.
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
        }

        /// <summary>
        /// Updates the device.
        /// </summary>
        /// <param name="device">The device.</param>
        public void UpdateDevice( IDevice device )
        {
            using ( var conWrapper = _factory.Create( true ) )
            {
                try
                {
                    // No transaction is started here. The helper gets a plain command from this
                    // connection and runs whatever statements it needs through it.
                    var con = conWrapper.Open();
                    using ( var cmd = con.CreateCommand() )
                    {
                        OracleStructuralDatabaseLayerHelper.UpdateDevice( cmd, device );
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
        }

        /// <summary />
        public DatabaseResult<IDevice> GetDevice( IBusinessEntity configuration )
        {
            // GetDeviceId first resolves the configuration to a device id, and GetDevice(long)
            // then loads that device together with its checksum state.
            return GetDevice( GetDeviceId( configuration ) );
        }

        /// <summary />
        public DatabaseResultList<IDevice> GetDevices( DeviceInfo deviceInfo )
        {
            var devices = new List<IDevice>();
            // The flag is shared across all matching ids and becomes false as soon as any lookup
            // reports an invalid checksum.
            var checksumValid = true;
            using ( var conWrapper = _factory.Create( true ) )
            {
                try
                {
                    var con = conWrapper.Open();
                    using ( var cmd = con.CreateCommand() )
                    {
                        // PrepareSelectExistingDeviceCommand sets the statement and parameters
                        // from deviceInfo. Only the id column of the result is used below.
                        PrepareSelectExistingDeviceCommand( deviceInfo, cmd );

                        using ( var ds = new DataSet() )
                        {
                            ds.Locale = CultureInfo.InvariantCulture;
                            using ( var con2 = new OracleDataAdapter( cmd ) )
                                con2.Fill( ds );
                            if ( ds.Tables.Count > 0 )
                            {
                                // Each id is loaded by a separate GetDevice(long) call, so N
                                // matching rows lead to N further device lookups after this
                                // select.
                                foreach ( DataRow r in ds.Tables[0].Rows )
                                {
                                    var deviceId = Convert.ToInt64( r["id"], CultureInfo.InvariantCulture );
                                    var result = GetDevice( deviceId );
                                    // A null Result is left out of the list, but its checksum flag
                                    // still counts. For example, for ids 7 and 9 where 9 returns
                                    // null with an invalid checksum, the list holds only device 7
                                    // and the flag is false.
                                    if ( result.Result != null )
                                    {
                                        devices.Add( result.Result );
                                    }
                                    if ( !result.IsChecksumValid )
                                    {
                                        checksumValid = false;
                                    }
                                }
                            }
                            else
                            {
                                // With no table at all, an empty list flagged valid is returned. A
                                // table with zero rows reaches the final return and gives the same
                                // result.
                                return new DatabaseResultList<IDevice>( new List<IDevice>(), true );
                            }
                        }
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
                catch ( InvalidOperationException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
            return new DatabaseResultList<IDevice>( devices, checksumValid );
        }

        /// <summary />
        public DatabaseResult<IConfiguration> GetConfiguration( long configurationDatabaseId )
        {
            using ( var conWrapper = _factory.Create( true ) )
            {
                try
                {
                    var con = conWrapper.Open();
                    using ( var trans = con.BeginTransaction( IsolationLevel.ReadCommitted ) )
                    {
                        using ( var cmd = con.CreateCommand() )
                        {
                            cmd.Transaction = trans;
                            try
                            {
                                // The helper reads within the transaction, and the commit follows
                                // immediately, before the result count is inspected.
                                var configurationsResult = OracleStructuralDatabaseLayerHelper.GetConfiguration( configurationDatabaseId, cmd );
                                trans.Commit();
                                // Only a single match is accepted. Zero or several matches give a
                                // null result flagged valid, and the helper's checksum flag is
                                // discarded in that case.
                                if ( configurationsResult.Results.Count == 1 )
                                {
                                    return new DatabaseResult<IConfiguration>( configurationsResult.Results[0], configurationsResult.IsChecksumValid );
                                }
                                return new DatabaseResult<IConfiguration>( null, true );
                            }
                            catch ( OracleException ex )
                            {
                                trans.Rollback();
                                throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                            }
                        }
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
                catch ( InvalidOperationException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
        }

        /// <summary>
        /// Updates the plant node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void UpdatePlantNode( IPlantNode node )
        {
            // The null check runs before any connection is created.
            if ( node == null )
            {
                throw new ArgumentNullException( "node" );
            }

            using ( var conWrapper = _factory.Create( true ) )
            {
                try
                {
                    var con = conWrapper.Open();
                    using ( var trans = con.BeginTransaction( IsolationLevel.ReadCommitted ) )
                    {
                        using ( var cmd = con.CreateCommand() )
                        {
                            cmd.Transaction = trans;
                            try
                            {
                                // A node with a parent uses the statement that also rewrites the
                                // parent reference. For a root node only the name changes, and the
                                // stored parent reference stays as it is.
                                if ( node.Parent != null )
                                {
                                    cmd.CommandText = ORResources.Sql_UpdatePlantNodeAndParentRef;
                                    // ODP.NET binds by position by default, so the order of the
                                    // Add calls (name, parentRef, id here; name, id below) decides
                                    // which value fills which placeholder of the resource
                                    // statement.
                                    cmd.Parameters.Add( ":name", node.Name );
                                    cmd.Parameters.Add( ":parentRef", node.Parent.DatabaseId );
                                    cmd.Parameters.Add( ":id", node.DatabaseId );
                                }
                                else
                                {
                                    cmd.CommandText = ORResources.Sql_UpdatePlantNode;
                                    cmd.Parameters.Add( ":name", node.Name );
                                    cmd.Parameters.Add( ":id", node.DatabaseId );
                                }
                                // This is a single statement, and the commit makes the change
                                // visible to other sessions.
                                cmd.ExecuteNonQuery();
                                trans.Commit();
                            }
                            catch ( OracleException ex )
                            {
                                trans.Rollback();
                                throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                            }
                        }
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
        }

        /// <summary />
        public IPlantNode CreatePlantNode( long parentId, string name, PlantNodeType type, long deviceOrConfigurationId )
        {
            using ( var conWrapper = _factory.Create( true ) )
            {
                // we don't care for interlocking here, but it is important that database changes made by others became
                // visible
                try
                {
                    var con = conWrapper.Open();
                    using ( var cmd = con.CreateCommand() )
                    {
                        // No transaction is started here. The helper builds the node from
                        // parentId, name, type and the linked device or configuration id, and
                        // returns it.
                        return OracleStructuralDatabaseLayerHelper.CreatePlantNodeAddTo( parentId, name, type, deviceOrConfigurationId, cmd );
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
        }

        /// <summary />
        public void RemoveSubtree( IPlantNode node )
        {
            using ( var conWrapper = _factory.Create( true ) )
            {
                // we don't care for interlocking here, but it is important that database changes made by others became
                // visible
                try
                {
                    var con = conWrapper.Open();

                    using ( var trans = con.BeginTransaction( IsolationLevel.ReadCommitted ) )
                    {
                        using ( var cmd = con.CreateCommand() )
                        {
                            cmd.Transaction = trans;
                            try
                            {
                                // Every statement the helper issues through cmd shares trans, so
                                // on an OracleException the rollback below undoes the removals
                                // already run.
                                OracleStructuralDatabaseLayerHelper.RemoveRootFirst( node, cmd );
                                trans.Commit();
                            }
                            catch ( OracleException ex )
                            {
                                trans.Rollback();
                                throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                            }
                        }
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
                catch ( InvalidOperationException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
        }

        /// <summary />
        public void CreateAuditTrailEvent( IAuditTrailEvent auditTrailEvent )
        {
            // The null check runs before any connection is opened.
            if ( auditTrailEvent == null )
            {
                throw new ArgumentNullException( "auditTrailEvent" );
            }
            using ( var conWrapper = _factory.Create( true ) )
            {
                try
                {
                    var con = conWrapper.Open();
                    using ( var cmd = con.CreateCommand() )
                    {
                        // The parameters are addressed by index 0 to 8, right after each Add.
                        // Inserting a parameter in the middle would shift the indexes of all later
                        // assignments.
                        cmd.CommandText = "insertFdmEvent";
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.Add( new OracleParameter( "timestmp", OracleDbType.TimeStamp ) );
                        cmd.Parameters[0].Value = auditTrailEvent.TimeStamp;

                        cmd.Parameters.Add( new OracleParameter( "eventCategory", OracleDbType.Int16 ) );
                        // Category and Flags are narrowed to byte even though the parameters are
                        // Int16, so their usable range is 0 to 255. GetAuditTrailEvents reads them
                        // back with Convert.ToByte.
                        cmd.Parameters[1].Value = ( byte )auditTrailEvent.Category;

                        cmd.Parameters.Add( new OracleParameter( "eventId", OracleDbType.Int16 ) );
                        cmd.Parameters[2].Value = auditTrailEvent.EventId;

                        cmd.Parameters.Add( new OracleParameter( "eventText", OracleDbType.NVarchar2 ) );
                        cmd.Parameters[3].Value = auditTrailEvent.Text;

                        cmd.Parameters.Add( new OracleParameter( "userId", OracleDbType.NVarchar2 ) );
                        cmd.Parameters[4].Value = auditTrailEvent.UserId;

                        cmd.Parameters.Add( new OracleParameter( "userName", OracleDbType.NVarchar2 ) );
                        cmd.Parameters[5].Value = auditTrailEvent.UserName;

                        cmd.Parameters.Add( new OracleParameter( "eventFlags", OracleDbType.Int16 ) );
                        cmd.Parameters[6].Value = ( byte )auditTrailEvent.Flags;

                        cmd.Parameters.Add( new OracleParameter( "deviceOrConfigurationRef", OracleDbType.Int64 ) );
                        cmd.Parameters[7].Value = auditTrailEvent.DeviceOrConfigurationId;

                        cmd.Parameters.Add( new OracleParameter( "checksum", OracleDbType.Int32 ) );
                        // The checksum is computed from the event exactly as passed in.
                        // GetAuditTrailEvents recomputes it from the read-back fields and compares
                        // the result with the crc column, so every field the checksum uses has to
                        // round-trip unchanged.
                        cmd.Parameters[8].Value = Checksum.CalculateChecksum( auditTrailEvent );

                        // The procedure runs as a single call without a transaction opened by this
                        // method.
                        cmd.ExecuteNonQuery();
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }

        }

        /// <summary />
        public DatabaseResultList<IAuditTrailEvent> GetAuditTrailEvents()
        {
            // The flag can only be set to false. One mismatched event marks the whole list.
            var allChecksumsValid = true;
            IList< IAuditTrailEvent > auditTrailEventSelectList = new List< IAuditTrailEvent >();

            using ( var conWrapper = _factory.Create( true ) )
            {
                try
                {
                    var con = conWrapper.Open();

                    using ( var trans = con.BeginTransaction( IsolationLevel.ReadCommitted ) )
                    {
                        using ( var cmd = con.CreateCommand() )
                        {
                            cmd.Transaction = trans;
                            try
                            {
                                cmd.CommandText = "selectFdmEvents";
                                cmd.CommandType = CommandType.StoredProcedure;
                                // The procedure returns its rows through this ref cursor output
                                // parameter, and OracleDataAdapter fills the DataSet from that
                                // cursor.
                                cmd.Parameters.Add( new OracleParameter( "outCursor", OracleDbType.RefCursor ) );
                                cmd.Parameters[0].Direction = ParameterDirection.Output;

                                using ( var da = new DataSet() )
                                {
                                    da.Locale = CultureInfo.InvariantCulture;

                                    using ( var a = new OracleDataAdapter( cmd ) )
                                        a.Fill( da );
                                    // The commit happens right after the fill, so the mapping
                                    // below works only on the in-memory DataSet.
                                    trans.Commit();
                                    // Establish the result table.
                                    if ( da.Tables.Count > 0 )
                                    {
                                        foreach ( DataRow r in da.Tables[0].Rows )
                                        {
                                            // eventTimestamp is cast directly to DateTime, so that
                                            // column has to be non-null. Null text columns become
                                            // string.Empty. Enum.ToObject accepts values that are
                                            // not defined in the enums.
                                            var auditTrailEvent = new AuditTrailEvent
                                            {
                                                DatabaseId = Convert.ToInt64( r["id"], CultureInfo.InvariantCulture ),
                                                TimeStamp = ( DateTime )r["eventTimestamp"],
                                                Category = ( AuditTrailCategoryType )Enum.ToObject( typeof( AuditTrailCategoryType ), Convert.ToByte( r["eventCategory"], CultureInfo.InvariantCulture ) ),
                                                EventId = Convert.ToInt16( r["eventId"], CultureInfo.InvariantCulture ),
                                                Text = r.IsNull( "eventText" ) ? string.Empty : (string)r["eventText"],
                                                UserId = r.IsNull( "userId" ) ? string.Empty : ( string )r["userId"],
                                                UserName = r.IsNull( "userName" ) ? string.Empty : ( string )r["userName"],
                                                Flags = ( AuditTrailEventFlags )Enum.ToObject( typeof( AuditTrailEventFlags ), Convert.ToByte( r["eventFlags"], CultureInfo.InvariantCulture ) ),
                                            };

                                            // A null reference leaves DeviceOrConfigurationId at
                                            // its default, and the checksum below is computed with
                                            // that default value.
                                            if ( !r.IsNull( "deviceOrConfigurationRef" ) )
                                            {
                                                auditTrailEvent.DeviceOrConfigurationId = Convert.ToInt64( r["deviceOrConfigurationRef"], CultureInfo.InvariantCulture );
                                            }
                                            var checksum = Convert.ToInt32( r["crc"], CultureInfo.InvariantCulture );
                                            var calculatedChecksum = Jalvirio.Fdm.Common.BusinessEntities.DataConversion.Checksum.CalculateChecksum( auditTrailEvent );
                                            // A mismatch only clears the flag; the event is still
                                            // added to the list.
                                            if ( checksum != calculatedChecksum )
                                            {
                                                allChecksumsValid = false;
                                            }

                                            auditTrailEventSelectList.Add(  auditTrailEvent );

                                        }
                                    }

                                }
                                return new DatabaseResultList<IAuditTrailEvent>( auditTrailEventSelectList, allChecksumsValid );
                            }
                            catch ( OracleException ex )
                            {
                                trans.Rollback();
                                throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                            }
                        }
                    }
                }
                catch ( OracleException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
                catch ( InvalidOperationException ex )
                {
                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                }
            }
        }
        
        /// <summary />
        public DataTable RawTemplateView
        {
            get
            {
                // Every read of this property runs the stored procedure again, because nothing is
                // cached.
                using ( var conWrapper = _factory.Create( true ) )
                {
                    try
                    {
                        var con = conWrapper.Open();
                        using ( var trans = con.BeginTransaction( IsolationLevel.ReadCommitted ) )
                        {
                            using ( var cmd = con.CreateCommand() )
                            {
                                cmd.Transaction = trans;
                                try
                                {
                                    // The returned DataTable stays part of this DataSet, which is
                                    // not disposed here.
                                    var ds = new DataSet();
                                    cmd.CommandText = "selectTemplates";
                                    cmd.CommandType = CommandType.StoredProcedure;
                                    cmd.Parameters.Add( new OracleParameter( "outCursor", OracleDbType.RefCursor ) );
                                    cmd.Parameters[0].Direction = ParameterDirection.Output;
                                    ds.Locale = CultureInfo.InvariantCulture;

                                    using ( var a = new OracleDataAdapter( cmd ) )
                                        a.Fill( ds );

                                    // The commit happens right after the fill, before the result
                                    // tables are inspected.
                                    trans.Commit();
                                    if ( ds.Tables.Count > 0 )
                                    {
                                        return ds.Tables[0];
                                    }
                                    // This DatabaseException has no inner exception. It passes
                                    // through both catch clauses unchanged, because they only
                                    // handle OracleException.
                                    throw new DatabaseException( ORResources.Txt_DatabaseError );
                                }
                                catch ( OracleException ex )
                                {
                                    throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                                }
                            }
                        }
                    }
                    catch ( OracleException ex )
                    {
                        throw new DatabaseException( ORResources.Txt_DatabaseError, ex );
                    }
                }
            }
        }

        /// <summary />
        public ITemplate GetVisualizationTemplate( ITemplateNode templateNode )
        {
            if ( templateNode == null )
            {
                throw new ArgumentNullException( "templateNode" );
            }
            ITemplate template;
            // The node type selects an empty template object of the matching class, and
            // GetTemplate fills it using VisualizationTemplateRef.
            switch ( templateNode.NodeType )
            {
                case TemplateNodeType.LiveTemplate:
                    template = new LiveViewTemplate();
                    break;
                case TemplateNodeType.PostAnalysis:
                    template = new VisualizationTemplate();
                    break;
                // Any other node type returns null without touching the database.
                default:
                    return null;
            }
            return GetTemplate( templateNode.VisualizationTemplateRef, template );
        }
    }
}
