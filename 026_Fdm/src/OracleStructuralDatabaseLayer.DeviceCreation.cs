/*
 * Creates or reuses device rows in the Oracle database, with one read-committed transaction per
 * call, and returns a DeviceResult holding the device, a CreateDeviceStatus and any plant node it
 * created. Both creation methods follow the same path. They build a Device from the DeviceInfo and
 * look for matching rows through PrepareSelectExistingDeviceCommand. When duplicates should update
 * the existing device, they adopt a matching row; otherwise they check the ManageDeviceInfo
 * permission and insert a new row plus a plant node. A configuration helper then runs on the same
 * command before commit, and UpdateDevice is called only after the connection is disposed.
 * GetDeviceId separately maps a configuration's database id to the id of its device.
 */
using System;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary>
        /// Reuses or inserts a device without locking the device table before the lookup, unlike
        /// CreateIfNewDevice. parentNode is read only when useParentNode is true, and must then be
        /// non-null.
        /// </summary>
        private DeviceResult CreateDeviceIgnoreChannels(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, bool useParentNode, IPlantNode parentNode)
        {
        	// Starts as a copy of the incoming DeviceInfo; if an existing row is adopted, only
        	// CommunicationSetting, DatabaseId and Configurations are replaced from the database,
        	// and every other field keeps its incoming value.
        	Device device = new Device
        						{
        							Name = deviceInfo.Name,
        							HumanReadableDeviceName = deviceInfo.HumanReadableDeviceName,
        							DeviceType = deviceInfo.DeviceType,
        							Subtype = deviceInfo.Subtype,
        							SerialNumber = deviceInfo.SerialNumber,
        							VersionNumber = deviceInfo.VersionNumber,
        							DataIntegrity = deviceInfo.DataIntegrity,
        							CommunicationSetting = deviceInfo.OnlineSetting,
        							OrderCode = deviceInfo.OrderCode,
        							OrderIdent = deviceInfo.OrderIdent,
        							ProgramInformation = deviceInfo.ProgramInformation,
        							EnpVersion = deviceInfo.EnpVersion,
        							ManufacturerIdent = deviceInfo.ManufacturerIdent,
        							Status = deviceInfo.Status
        						};

            // The checksum covers the incoming values and is written only by the insert branch.
            int crc = Checksum.CalculateChecksum(device);

            CreateDeviceStatus createStatus;

			IPlantNode createdNode = null;

            // Set inside the transaction but acted on only after the connection is disposed, so
            // UpdateDevice runs as a separate operation after the commit.
            bool shouldUpdateExisting = false;
            using (var connection = _factory.Create())
            {
                try
                {
                    OracleConnection connectionDB = connection.Open();
                    using (OracleTransaction t = connectionDB.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand command = connectionDB.CreateCommand())
                        {
                            // Every statement below, including those the helper methods run,
                            // shares this command and therefore this transaction, so one Commit or
                            // Rollback covers them all.
                            command.Transaction = t;
                            try
                            {
                                PrepareSelectExistingDeviceCommand(deviceInfo, command);

                                var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
                                using (var dataAdapter = new OracleDataAdapter(command))
                                {
                                    // Fill adds a table per result set; the Tables.Count check
                                    // below handles the case where none came back.
                                    dataAdapter.Fill(dataSet);
                                }

								// If there is an existing device in this database and the resolve preference is not add another one 
								// then try to use the existing one in the database, because only one device is allowed to be there with a certain combination
								// of Name, DeviceType, Device SubType, serialNumber, and DataIntegrity
								if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 && deviceInfo.ResolveDuplicateDeviceConflict == DuplicateDeviceBehavior.UpdateExisting)
								{
									DataRow selectedRow = null;

									// First check if the ExistingDeviceDatabaseId has a value which means we can find out which one we want to update
									if (deviceInfo.ExistingDeviceDatabaseId != null)
									{
										foreach (DataRow row in dataSet.Tables[0].Rows)
										{
											// The id column is converted with the invariant
											// culture to a long before it is compared with the
											// nullable ExistingDeviceDatabaseId.
											long id = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);

											if (id == deviceInfo.ExistingDeviceDatabaseId)
											{
												selectedRow = row;
												break;
											}
										}
									}

									// If we didn't have a start ID or we couldn't find it, just take the last one
									if (selectedRow == null)
									{
										// Example: for rows with ids 5, 9 and 12, an
										// ExistingDeviceDatabaseId of 9 selects row 9, while 7 or
										// null falls through to row 12, the last row in query
										// order.
										int index = dataSet.Tables[0].Rows.Count - 1;
										selectedRow = dataSet.Tables[0].Rows[index];
									}

									// Only the stored online setting and id replace the incoming
									// values here; the setting column is cast directly to string.
									device.CommunicationSetting = new OnlineCommunicationSetting((string)selectedRow["onlineSetting"]);
									device.DatabaseId = Convert.ToInt64(selectedRow["id"], CultureInfo.InvariantCulture);

									// A null stored version becomes empty, so a non-empty incoming
									// version then counts as different. Example: stored "1.2" and
									// incoming "1.2" match under the case-insensitive ordinal
									// comparison, while stored "1.10" and incoming "1.2" differ
									// and trigger the update, whichever of the two is higher.
									var existingVersionNumber = selectedRow.IsNull("versionNumber") ? string.Empty : (string)selectedRow["versionNumber"];
									if (string.Compare(existingVersionNumber, device.VersionNumber, StringComparison.OrdinalIgnoreCase) != 0)
									{
										// Note that the versionNumber and crc are not updated until the update is processed because the data should be coherent with the data on the CF.
										shouldUpdateExisting = true;
									}

									// Attaches the configurations already stored for the adopted
									// row to the device before the configuration helper receives
									// it.
									var configs = OracleStructuralDatabaseLayerHelper.GetConfigurationsForDevice(device.DatabaseId, command);
									device.Configurations = configs.Results;

									createStatus = CreateDeviceStatus.ExistingDeviceUsed;
								}
								else
								{
                                    // The caller is not allowed to create new devices, return a blank device and the create status is CreationFailedDueToLackOfPermission
									if (!accessControlService.IsAllowed(Jalvirio.Fdm.Common.Interfaces.Enums.PermissionType.ManageDeviceInfo))
                                    {
										// Returning here leaves the transaction uncommitted; only
										// the lookup has run, so nothing is written.
										return new DeviceResult(null, CreateDeviceStatus.ErrorNoRightsToCreateNewDevice, null);
                                    }

									command.CommandText = ORResources.Sql_InsertDevice;
									// Removes the lookup's parameters, which are still attached to
									// the shared command; without this they would be bound along
									// with the insert's own.
									command.Parameters.Clear();
									// Parameters are added in the order of the insert statement's
									// placeholders, because ODP.NET binds by position unless
									// BindByName is set; reordering these lines would shift values
									// into other columns.
									command.Parameters.Add(":name", OracleDbType.Varchar2, device.Name, ParameterDirection.Input);
									command.Parameters.Add(":humanReadableName", OracleDbType.Varchar2, deviceInfo.HumanReadableDeviceName, ParameterDirection.Input);
									command.Parameters.Add(":deviceType", deviceInfo.DeviceType);
									command.Parameters.Add(":subType", device.Subtype);
									command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, device.SerialNumber, ParameterDirection.Input);
									command.Parameters.Add(":versionNumber", OracleDbType.Varchar2, device.VersionNumber, ParameterDirection.Input);
									command.Parameters.Add(":onlineSetting", OracleDbType.Varchar2, device.CommunicationSetting.Settings, ParameterDirection.Input);
									command.Parameters.Add(":orderCode", OracleDbType.Varchar2, device.OrderCode, ParameterDirection.Input);
									command.Parameters.Add(":orderIdent", OracleDbType.Varchar2, device.OrderIdent, ParameterDirection.Input);
									command.Parameters.Add(":programInfo", OracleDbType.Varchar2, device.ProgramInformation, ParameterDirection.Input);
									command.Parameters.Add(":enpVersion", OracleDbType.Varchar2, device.EnpVersion, ParameterDirection.Input);
									command.Parameters.Add(":manufacturerId", device.ManufacturerIdent);
									command.Parameters.Add(":status", (int)device.Status);
									command.Parameters.Add(":dataIntegrity", device.DataIntegrity);
									command.Parameters.Add(":crc", crc);
									// The unnamed output parameter, added last, receives the new
									// row's id from the insert; its value is unboxed as a decimal
									// and narrowed to long.
									using (var outParam = new OracleParameter())
									{
										outParam.DbType = DbType.Decimal;
										outParam.Direction = ParameterDirection.Output;
										command.Parameters.Add(outParam);
										command.ExecuteNonQuery();

										device.DatabaseId = (long)(decimal)outParam.Value;
									}

									// A new device gets a plant node under the supplied parent, or
									// else under the root node looked up on this same connection
									// and transaction.
									long rootId = useParentNode ? parentNode.DatabaseId : OracleStructuralDatabaseLayerHelper.GetPlantNodeRootId(connectionDB, t);
									createdNode = OracleStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(rootId, deviceInfo.PlantNodeName, Jalvirio.Fdm.Common.Interfaces.Enums.PlantNodeType.PlantNode, device.DatabaseId, command);

									createStatus = CreateDeviceStatus.NewDeviceInfoUsed;
								}

                                // Runs after both branches, so the configuration is handled
                                // whether the device was adopted or newly inserted.
                                OracleStructuralDatabaseLayerHelper.CreateConfigurationIgnoreChannels(device, configInfo, command);

                                // Committing only after the device, plant node and configuration
                                // steps means a failure in any of them leaves none of this call's
                                // inserts behind.
                                t.Commit();
                            }
                            catch (OracleException e)
                            {
                                // Rolls back before wrapping, so a failed step leaves no partial
                                // rows; a DatabaseException raised by a helper is rolled back and
                                // wrapped again in the same way.
                                t.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                            }
                            catch (DatabaseException e)
                            {
                                t.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                catch (OracleException e)
                {
                    // Covers failures outside the inner block, such as opening the connection or
                    // beginning the transaction, where there is nothing to roll back.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }

            if (shouldUpdateExisting)
            {
                // Runs after commit and outside the transaction, with the adopted row's DatabaseId
                // combined with the incoming version and other fields.
                UpdateDevice(device);
            }

        	// createdNode stays null when an existing device was adopted, because only the insert
        	// branch creates a plant node.
        	return new DeviceResult(device, createStatus, createdNode);
        }

        /// <summary>
        /// Follows the same flow as CreateDeviceIgnoreChannels, except that it locks the device
        /// table first, updates an adopted row only when the stored version ranks below the
        /// incoming one, and writes the configuration through CreateIfNewConfiguration.
        /// </summary>
        private DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, bool useParentNode, IPlantNode parentNode)
        {
			Device device = new Device
								{
									Name = deviceInfo.Name,
									HumanReadableDeviceName = deviceInfo.HumanReadableDeviceName,
									DeviceType = deviceInfo.DeviceType,
									Subtype = deviceInfo.Subtype,
									SerialNumber = deviceInfo.SerialNumber,
									VersionNumber = deviceInfo.VersionNumber,
									DataIntegrity = deviceInfo.DataIntegrity,
									CommunicationSetting = deviceInfo.OnlineSetting,
									OrderCode = deviceInfo.OrderCode,
									OrderIdent = deviceInfo.OrderIdent,
									ProgramInformation = deviceInfo.ProgramInformation,
									EnpVersion = deviceInfo.EnpVersion,
									ManufacturerIdent = deviceInfo.ManufacturerIdent,
									Status = deviceInfo.Status
								};

			int crc = Checksum.CalculateChecksum(device);

			CreateDeviceStatus createStatus;
			IPlantNode createdNode = null;

			bool shouldUpdateExisting = false;
			using (var connection = _factory.Create())
			{
				try
				{
					OracleConnection connectionDB = connection.Open();
					using (OracleTransaction t = connectionDB.BeginTransaction(IsolationLevel.ReadCommitted))
					{
						using (OracleCommand command = connectionDB.CreateCommand())
						{
							command.Transaction = t;
							try
							{
								// To avoid wrong version numbers if several threads tries to insert the same device version, we need to start by getting the table locked so the select is causing that the transaction so far is waiting for the lock
								command.CommandText = ORResources.Sql_LockDeviceTable;
								// The lock is held until Commit or Rollback ends the transaction,
								// so concurrent callers wait for each other across both the lookup
								// and the insert.
								command.ExecuteNonQuery();

								PrepareSelectExistingDeviceCommand(deviceInfo, command);

								var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
								using (var dataAdapter = new OracleDataAdapter(command))
								{
									dataAdapter.Fill(dataSet);
								}

								// If there is an existing device in this database and the resolve preference is not add another one 
								// then try to use the existing one in the database, because only one device is allowed to be there with a certain combination
								// of Name, DeviceType, Device SubType, serialNumber, and DataIntegrity
								if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 && deviceInfo.ResolveDuplicateDeviceConflict == DuplicateDeviceBehavior.UpdateExisting)
								{
									DataRow selectedRow = null;

									// First check if the ExistingDeviceDatabaseId has a value which means we came from the "use existing" functionality and we can find out which one we want to update
									if (deviceInfo.ExistingDeviceDatabaseId != null)
									{
										foreach (DataRow row in dataSet.Tables[0].Rows)
										{
											long id = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);

											if (id == deviceInfo.ExistingDeviceDatabaseId)
											{
												selectedRow = row;
												break;
											}
										}
									}

									// If we didn't have a start ID or we couldn't find it, just take the last one
									if (selectedRow == null)
									{
										int index = dataSet.Tables[0].Rows.Count - 1;
										selectedRow = dataSet.Tables[0].Rows[index];
									}

									// If the existing device has a greater version then it means that we are importing an old CFX, then we still need to use the existing node, but use its data instead (Since we don't know why the version has been increased (it could be due to a message etc)   
									var existingVersionNumber = selectedRow.IsNull("versionNumber") ? string.Empty : (string)selectedRow["versionNumber"];
									var versionComparer = new VersionComparer();
									// UpdateDevice is triggered only when the comparer ranks the
									// stored version below the incoming one; with an equal or
									// higher stored version the row is left as stored, while the
									// returned device still carries the incoming fields apart from
									// the online setting, id and configurations.
									if (versionComparer.Compare(existingVersionNumber, device.VersionNumber) < 0)
									{
										shouldUpdateExisting = true;
									}

									device.CommunicationSetting = new OnlineCommunicationSetting((string)selectedRow["onlineSetting"]);
									device.DatabaseId = Convert.ToInt64(selectedRow["id"], CultureInfo.InvariantCulture);

									var configs = OracleStructuralDatabaseLayerHelper.GetConfigurationsForDevice(device.DatabaseId, command);
									device.Configurations = configs.Results;

									createStatus = CreateDeviceStatus.ExistingDeviceUsed;
								}
								else
								{
                                    // The caller is not allowed to create new devices, return a blank device and the create status is CreationFailedDueToLackOfPermission
									if (!accessControlService.IsAllowed(Jalvirio.Fdm.Common.Interfaces.Enums.PermissionType.ManageDeviceInfo))
                                    {
										// Returning here ends the transaction without a commit,
										// which also releases the table lock taken above.
										return new DeviceResult(null, CreateDeviceStatus.ErrorNoRightsToCreateNewDevice, null);
                                    }

									command.CommandText = ORResources.Sql_InsertDevice;
									// Clears the lookup's parameters from the shared command so
									// that only the insert's parameters are bound, in placeholder
									// order.
									command.Parameters.Clear();
									command.Parameters.Add(":name", OracleDbType.Varchar2, device.Name, ParameterDirection.Input);
									command.Parameters.Add(":humanReadableName", OracleDbType.Varchar2, deviceInfo.HumanReadableDeviceName, ParameterDirection.Input);
									command.Parameters.Add(":deviceType", deviceInfo.DeviceType);
									command.Parameters.Add(":subType", device.Subtype);
									command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, device.SerialNumber, ParameterDirection.Input);
									command.Parameters.Add(":versionNumber", OracleDbType.Varchar2, device.VersionNumber, ParameterDirection.Input);
									command.Parameters.Add(":onlineSetting", OracleDbType.Varchar2, device.CommunicationSetting.Settings, ParameterDirection.Input);
									command.Parameters.Add(":orderCode", OracleDbType.Varchar2, device.OrderCode, ParameterDirection.Input);
									command.Parameters.Add(":orderIdent", OracleDbType.Varchar2, device.OrderIdent, ParameterDirection.Input);
									command.Parameters.Add(":programInfo", OracleDbType.Varchar2, device.ProgramInformation, ParameterDirection.Input);
									command.Parameters.Add(":enpVersion", OracleDbType.Varchar2, device.EnpVersion, ParameterDirection.Input);
									command.Parameters.Add(":manufacturerId", device.ManufacturerIdent);
									command.Parameters.Add(":status", (int)device.Status);
									command.Parameters.Add(":dataIntegrity", device.DataIntegrity);
									command.Parameters.Add(":crc", crc);
									using (var outParam = new OracleParameter())
									{
										outParam.DbType = DbType.Decimal;
										outParam.Direction = ParameterDirection.Output;
										command.Parameters.Add(outParam);
										command.ExecuteNonQuery();

										// The new row's id comes back through the output parameter
										// as a decimal and is narrowed to long.
										device.DatabaseId = (long)(decimal)outParam.Value;
									}

									// Uses the supplied parent node only when useParentNode is
									// true; otherwise it looks up the root node inside the same
									// transaction.
									long rootId = useParentNode ? parentNode.DatabaseId : OracleStructuralDatabaseLayerHelper.GetPlantNodeRootId(connectionDB, t);

									createdNode = OracleStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(rootId, deviceInfo.PlantNodeName, Jalvirio.Fdm.Common.Interfaces.Enums.PlantNodeType.PlantNode, device.DatabaseId, command);

									createStatus = CreateDeviceStatus.NewDeviceInfoUsed;
								}

								// Runs for both branches, writing through CreateIfNewConfiguration
								// rather than the helper used by the other method.
								OracleStructuralDatabaseLayerHelper.CreateIfNewConfiguration(device, configInfo, command);

								// Commit ends the transaction and so releases the device table
								// lock taken at its start.
								t.Commit();
							}
							catch (OracleException e)
							{
								t.Rollback();
								throw new DatabaseException(ORResources.Txt_DatabaseError, e);
							}
							catch (DatabaseException e)
							{
								t.Rollback();
								throw new DatabaseException(ORResources.Txt_DatabaseError, e);
							}
						}
					}
				}
				catch (OracleException e)
				{
					throw new DatabaseException(ORResources.Txt_DatabaseError, e);
				}
				catch (InvalidOperationException e)
				{
					throw new DatabaseException(ORResources.Txt_DatabaseError, e);
				}
			}

			if (shouldUpdateExisting)
			{
				// Runs only after the commit has released the table lock, as a separate operation
				// from the lookup and insert.
				UpdateDevice(device);
			}

        	return new DeviceResult(device, createStatus, createdNode);
        }

	    /// <summary>
	    /// Looks up the device that owns a configuration by the configuration's DatabaseId, with no
	    /// transaction. It throws DatabaseException when no row matches and uses only the first
	    /// column of the first row.
	    /// </summary>
	    private long GetDeviceId(IBusinessEntity configuration)
        {
            using (var connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connectionDB = connection.Open();
                    using (OracleCommand command = connectionDB.CreateCommand())
                    {
                        command.CommandText = ORResources.Sql_SelectDeviceRefFromConfigurationId;
                        command.Parameters.Add(":id", configuration.DatabaseId);
                        long deviceId;
                        using (OracleDataReader reader = command.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                throw new DatabaseException(ORResources.Txt_DatabaseError);
                            }

                            reader.Read();
                            // The id is read as a decimal; decimal.ToInt64 drops any fraction and
                            // throws OverflowException for values outside the long range.
                            deviceId = decimal.ToInt64(reader.GetDecimal(0));
                        }

                        return deviceId;
                    }
                }
                catch (OracleException e)
                {
                    // Oracle errors are wrapped, while the DatabaseException for a missing row
                    // passes through unchanged.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }
        }

		/// <summary>
		/// Chooses one of three lookup statements, according to which device fields DatabaseHelper
		/// says to compare, and binds its parameters in placeholder order. Any other comparison
		/// method leaves the command text and parameters unchanged.
		/// </summary>
		private static void PrepareSelectExistingDeviceCommand(DeviceInfo deviceInfo, OracleCommand command)
		{
			var comparisonMethod = DatabaseHelper.GetDeviceComparisonMethod(deviceInfo);
			// A null or empty name is bound as DBNull, so the statement receives a database null
			// rather than an empty string.
			object name = string.IsNullOrEmpty(deviceInfo.Name) ? DBNull.Value : (object)deviceInfo.Name;
			switch (comparisonMethod)
			{
				case ExistingDeviceComparisonMethod.FullCompare:
					command.CommandText = ORResources.Sql_SelectExistingDevice;
					command.Parameters.Add(":name", OracleDbType.Varchar2, name, ParameterDirection.Input);
					command.Parameters.Add(":name", OracleDbType.Varchar2, name, ParameterDirection.Input); // Yes, this is always passed twice
					// Device type and data integrity are bound as byte values in every variant.
					command.Parameters.Add(":deviceType", (byte)deviceInfo.DeviceType);
					command.Parameters.Add(":subType", deviceInfo.Subtype);
					command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, deviceInfo.SerialNumber, ParameterDirection.Input);
					command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, deviceInfo.SerialNumber, ParameterDirection.Input); // Yes, this is always passed twice
					command.Parameters.Add(":dataIntegrity", (byte)deviceInfo.DataIntegrity);
					break;
				// Leaves out both name parameters, so binding starts with the device type.
				case ExistingDeviceComparisonMethod.WithoutName:
					command.CommandText = ORResources.Sql_SelectExistingDeviceWithoutName;
					command.Parameters.Add(":deviceType", (byte)deviceInfo.DeviceType);
					command.Parameters.Add(":subType", deviceInfo.Subtype);
					command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, deviceInfo.SerialNumber, ParameterDirection.Input);
					command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, deviceInfo.SerialNumber, ParameterDirection.Input); // Yes, this is always passed twice
					command.Parameters.Add(":dataIntegrity", (byte)deviceInfo.DataIntegrity);
					break;
				// Also leaves out the subtype, so device type is followed directly by the two
				// serial number parameters.
				case ExistingDeviceComparisonMethod.WithoutNameAndSubDeviceType:
					command.CommandText = ORResources.Sql_SelectExistingDeviceWithoutNameAndDeviceSubType;
					command.Parameters.Add(":deviceType", (byte)deviceInfo.DeviceType);
					command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, deviceInfo.SerialNumber, ParameterDirection.Input);
					command.Parameters.Add(":serialNumber", OracleDbType.Varchar2, deviceInfo.SerialNumber, ParameterDirection.Input); // Yes, this is always passed twice
					command.Parameters.Add(":dataIntegrity", (byte)deviceInfo.DataIntegrity);
					break;
			}
		}
    }
}
