using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using DaCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.DaCmd;
using DcCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.DcCmd;
using DdCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.DdCmd;
using DiCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.DiCmd;
using DiCmdValue = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.DiCmdValue;
using DkCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.DkCmd;
using DrCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.DrCmd;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Shared.File;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA
{
	/// <summary>
	/// Utility class for communicating with ECOGRAPH A hardware
	/// </summary>
	public sealed class EcographAClient : RecorderClientBase2
	{
		#region Definition

		private const int WaitBeforeNextCmd = 500;

		#endregion

		#region Definition

		private EcographAStorageInterpreter storageInterpreter;

		private readonly string ConfigExtension = ".set";

		#endregion

		/// <summary>
		/// The default device constructor
		/// </summary>
		/// <param name="communication">The communication instance</param>
		/// <exception cref="NotSupportedException">Thrown when transport layer is wrong.</exception>
		public EcographAClient(IDeviceCommunication communication) : base(communication)
		{
			// If not supported disconnect
			if (!IsCommunicationSupported(communication))
			{
				throw new NotSupportedException(@"EcographAClient Need PCWSerialCommunication Layer");
			}

            ((PCWCommunicationBase)communication).SendRetryCount = 1;
		}

		/// <summary>
		/// The default device constructor
		/// </summary>
		/// <param name="name">Device name is used for logging</param>
		public EcographAClient(string name)
			: base(name)
		{
		}

		/// <summary>
		/// The default device constructor
		/// </summary>
		public EcographAClient()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~EcographAClient()
		{
			Dispose();
		}

        #region Properties

        private bool IsTimeSyncEnabled { get; set; }

        /// <summary>
		/// Current device type
		/// </summary>
		public override DeviceTypeKeys DeviceKey
		{
			get { return DeviceTypeKeys.EcographA; }
		}


        public override IDeviceCommunication Communication
        {
            set
            {
                base.Communication = value;
                ((PCWCommunicationBase)communication).SendRetryCount = 1;
            }
        }

		/// <summary>
		/// Read Out Device Record Data.
		/// </summary>
		/// <param name="clientId">Client Id</param>
		/// <param name="dir">The destination device</param>
		/// <param name="fileName">File name</param>
		/// <param name="userEventId">The user process attachment event id</param>
		/// <returns>True if Success, False if abort</returns>
		/// <exception cref="DeviceClientException">Thrown when something goes wrong.</exception>
		private Dictionary<string, DeviceClientException> ReadOutRecordData(DeviceClientIds clientId, string dir, string fileName, uint userEventId)
		{
			try
			{
				// 1. Read out configuration.
				ReadOutAndSaveResult<DkCmd>(clientId, dir, fileName + ConfigExtension, false, userEventId);

                // 2.
			    DeviceCmdValue value = new DcCmd((PCWCommunicationBase)Communication).Execute();
                if (!value.IsValid)
                {
                    Logger.Error("EcographAClient.ReadOutRecordData Key. DC Command Error.", DeviceAccessCodes.DeviceSynchronizationError);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown, "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
                }

                // Sleep for the device
                // No description avaliable for this delay
                System.Threading.Thread.Sleep(WaitBeforeNextCmd);

                // 3. Read out recorded data.
				ReadOutAndSaveResult<DaCmd>(clientId, dir, fileName + Extension, false, userEventId);

				// 4. Split Record Data file.
				var recordDataFiles = MStorageInterpreter.SplitRecordDataFiles(dir, fileName, MaxMassStorageFileSize);
				var recordFileDict = new Dictionary<string, DeviceClientException>();
				recordDataFiles.ForEach(r => recordFileDict.Add(r, null));

				return recordFileDict;
			}
			catch (DeviceClientException ex)
			{
				return new Dictionary<string, DeviceClientException> { { dir + fileName + Extension, ex } };
			}
		}

		/// <summary>
		/// Read out and save the result to a specified op mode.
		/// </summary>
		/// <param name="clientId">Client Id</param>
		/// <param name="dir">The dir to save file.</param>
		/// <param name="file">The file to save result.</param>
		/// <param name="append">True if append the result to the file, otherwise, false.</param>
		/// <param name="userEventId">The user process attachment event id</param>
		/// <exception cref="DeviceClientException">Thrown when something goes wrong.</exception>
		private void ReadOutAndSaveResult<T>(DeviceClientIds clientId, string dir, string file, bool append, uint userEventId)
		{
			if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(file))
			{
				Logger.Error("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.", DeviceAccessCodes.InvalidEvent);
				throw new Exception("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.");
			}

			try
			{
				// 1. Create file.
				using (var fileStream = FileHelper.Create(dir, file, append))
				{
					var cmd = (IReadOutCmd)Activator.CreateInstance(typeof(T), Communication);
					cmd.ClientId = clientId;

					// 2. Read out the device with the specified command and valid result.
					var value = ((DeviceCmdBase)cmd).Execute();
					if (!value.IsValid)
					{
						Logger.Error("RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.", DeviceAccessCodes.DeviceSynchronizationError);
						throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown, "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.");
					}

					var readOutValue = (IReadOutCmdValue)value;

					// 3. Save result to file.
					fileStream.Write(readOutValue.Data, 0, readOutValue.Data.Length);
					fileStream.Flush();

					// 4. Event for read progress.
					FireOnDataAmountReceived(new DeviceDataAmountEventArgs(readOutValue.Data.Length, userEventId));

					var exist = readOutValue.ExistMore;

					var number = 0;
					while (exist)
					{
						// Send a ACK until the end of the record.
						System.Threading.Thread.Sleep(ReadTimeOut);

                        var cmdValue = (AckCmdValue)new AckCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();

                        var data = cmdValue.Data;
                        exist = cmdValue.ExistMore;

                        if (number < 9)
                        {
                            number++;
                        }
                        else
                        {
                            number = 0;
                        }

                        if (exist)
                        {
                            if (!cmdValue.IsValid || cmdValue.Number != number)
                            {
                                data = null;

                                var num = cmdValue.Number > 9 ? 0 : cmdValue.Number;

                                if (num < 0)
                                {
                                    var resend = (NackCmdValue)new NackCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();
                                    if (!resend.IsValid && resend.Number < 0)
                                    {
                                        for (int i = 0; i < 5; ++i)
                                        {
                                            System.Threading.Thread.Sleep(1000);
                                            resend = (NackCmdValue)new NackCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();
                                            if (resend.IsValid && resend.Number > 0)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    if (resend.IsValid)
                                    {
                                        if (resend.Number == number)
                                        {
                                            data = resend.Data;
                                        }
                                        else if (resend.Number < number || (resend.Number == 9 && number == 0))
                                        {
                                            number--;
                                            continue;
                                        }
                                    }
                                }
                                else if (num < number || (num == 9 && number == 0))
                                {
                                    number--;
                                    continue;
                                }
                            }
                        }

					    if (data == null)
						{
							Logger.Error("EcographAClient.ReadOutAndSaveResult. ReadOut Command Error.", DeviceAccessCodes.AcknowledgeFailed);
							throw new DeviceClientException(DeviceAccessCodes.AcknowledgeFailed, DeviceAccessCatgories.Unknown);
						}

						fileStream.Write(data, 0, data.Length);
						fileStream.Flush();

						// Event for read progress.
						FireOnDataAmountReceived(new DeviceDataAmountEventArgs(data.Length, userEventId));

						if (abortReadOut)
						{
							throw new CancelException();
						}
					}
				}
			}
			finally
			{
				// Disconnect first.
				new DcCmd((PCWCommunicationBase)Communication).Execute();
			}
		}

		/// <summary>
		/// Gets the Storage Interpreter.
		/// </summary>
		/// <value>The storage interpreter.</value>
		private EcographAStorageInterpreter MStorageInterpreter
		{
			get
			{
				return (EcographAStorageInterpreter)StorageInterpreter;
			}
		}

		/// <summary>
		/// Gets the read time out in mill.
		/// </summary>
		/// <value>The read time out.</value>
		protected override int ReadTimeOut
		{
			get
			{
				return 100;
			}
		}

		/// <summary>
		/// The real delete in background process.
		/// </summary>
		/// <param name="clientId">Client Id</param>
		/// <param name="userEventId">The user process attachment event id</param>
		protected override void DoDeleteDeviceRecordData(DeviceClientIds clientId, uint userEventId)
		{
			var delEvtArgs = new DeviceDeleteDataEventArgs(userEventId);

			try
			{
                // Disconnect first.
                new DcCmd((PCWCommunicationBase)Communication).Execute();

                System.Threading.Thread.Sleep(WaitBeforeNextCmd);

                var command = new DdCmd((PCWCommunicationBase)Communication) { ClientId = clientId };
				command.Execute();
			}
			catch (DeviceClientException ex)
			{
				SetEvtArgsError(delEvtArgs, ex);
				Logger.Error("EcographAClient.DoDeleteDeviceRecordData DeviceClientException. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
			}
			catch (Exception ex)
			{
				SetEvtArgsError(delEvtArgs, ex);
				Logger.Error("EcographAClient.DoDeleteDeviceRecordData Exception. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
			}
			finally
			{
				FireOnRecordDataDeleted(delEvtArgs);
			}
		}

		/// <summary>
		/// The real restore in background process.
		/// </summary>
		/// <param name="clientId">Client Id</param>
		/// <param name="userEventId">The user process attachment event id</param>
		protected override void DoRestoreDeviceRecordData(DeviceClientIds clientId, uint userEventId)
		{
			var evtArgs = new DeviceRecordDataEventArgs(userEventId);
			var tempSavePath = GetTempSavePath();

			try
			{
                // Disconnect first.
                new DcCmd((PCWCommunicationBase)Communication).Execute();

                System.Threading.Thread.Sleep(WaitBeforeNextCmd);

                // The Restore Cmd.
                var command = new DrCmd((PCWCommunicationBase)Communication) { ClientId = clientId };
				command.Execute();

                System.Threading.Thread.Sleep(WaitBeforeNextCmd);

                // Disconnect
                new DcCmd((PCWCommunicationBase)Communication).Execute();

                System.Threading.Thread.Sleep(WaitBeforeNextCmd);

				// Read Out Device Record Data.
				var recordFileDic = ReadOutRecordData(clientId, tempSavePath, RecordsFileName, userEventId);
				DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, recordFileDic, string.Empty, userEventId, true);
			}
			catch (CancelException)
			{
				PathHelper.Delete(tempSavePath, 1);
				SetEvtArgsError(evtArgs, DeviceAccessCodes.OperationCanceled, Resources.Strings.Cancel);
				FireOnRecordDataChanged(evtArgs);
			}
			catch (DeviceClientException ex)
			{
				SetEvtArgsError(evtArgs, ex);
				Logger.Error("EcographAClient.DoRestoreDeviceRecordData DeviceClientException. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
				FireOnRecordDataChanged(evtArgs);
			}
			catch (Exception ex)
			{
				SetEvtArgsError(evtArgs, ex);
				Logger.Error("EcographAClient.DoRestoreDeviceRecordData Exception. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
				FireOnRecordDataChanged(evtArgs);
			}
		}

        /// <summary>
        /// The real read in background process.
        /// </summary>
        /// <param name="clientId">Client Id</param>
        /// <param name="userEventId">The user process attachment event id</param>
        protected override void DoReadDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var evtArgs = new DeviceRecordDataEventArgs(userEventId);

            // Create a temp save path.
            var tempSavePath = GetTempSavePath();
            if (string.IsNullOrEmpty(tempSavePath))
            {
                Logger.Error("EcographAClient.DoReadDeviceRecordData. Can't create the temp save path.", DeviceAccessCodes.Invalid_Argument);
                throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown,
                    "EcographAClient.DoReadDeviceRecordData Error. Can't create the temp save path.");
            }
            try
            {
                var value = (UserCmdValue)Execute<DcCmd>();
                if (!value.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.AccessForbidden, DeviceAccessCatgories.Unknown);
                }
                System.Threading.Thread.Sleep(WaitBeforeNextCmd);

                var diValue = (DiCmdValue)new DiCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute();
                if (!diValue.IsValid)
                {
                    Logger.Error("EcographAClient.DoReadDeviceRecordData Key. DI command.", DeviceAccessCodes.DeviceSynchronizationError);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown,
                        "EcographAClient.DoReadDeviceRecordData Error. DI Cmd.");
                }

                if (!diValue.ExistValues)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NoRecordData, DeviceAccessCatgories.Unknown);
                }
                System.Threading.Thread.Sleep(WaitBeforeNextCmd);


                // Read Out Device Record Data.
                var recordFileDic = ReadOutRecordData(clientId, tempSavePath, RecordsFileName, userEventId);
                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, recordFileDic, string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                // Clean the temp save path.
                PathHelper.Delete(tempSavePath, 1);

                SetEvtArgsError(evtArgs, DeviceAccessCodes.OperationCanceled, Resources.Strings.Cancel);
                FireOnRecordDataChanged(evtArgs);
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(evtArgs, ex);
                Logger.Error("EcographAClient.DoReadDeviceRecordData DeviceClientException. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
                FireOnRecordDataChanged(evtArgs);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(evtArgs, ex);
                Logger.Error("EcographAClient.DoReadDeviceRecordData Exception. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
                FireOnRecordDataChanged(evtArgs);
            }
        }

		/// <summary>
		/// The real read config in background process.
		/// </summary>
		/// <param name="clientId">Client Id</param>
		/// <param name="userEventId">The user process attachment event id</param>
		protected override IDeviceConfiguration DoReadDeviceConfiguration(DeviceClientIds clientId, uint userEventId)
		{
			IDeviceConfiguration configuration = null;
			var evtArgs = new DeviceConfigDataEventArgs(userEventId);
			var tempSavePath = GetTempSavePath();
			try
			{
				var resp = new DcCmd((PCWCommunicationBase)Communication).Execute();
				if (!resp.IsValid)
				{
					Logger.Error("EcographAClient.DoReadDeviceConfiguration DC Command Error.", DeviceAccessCodes.DeviceSynchronizationError);
					throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown,
						 "RecorderClientBase.DoReadDeviceConfiguration DC Command Error.");
				}

				// Read out the current configuration and save it.
				ReadOutCurrentConfiguration(clientId, tempSavePath, ConfigFileName + ConfigExtension, userEventId);

				// Parse the file.
				var msq = StorageInterpreter.ParseConfiguration(tempSavePath + ConfigFileName + ConfigExtension, out configuration);
				evtArgs.Configuration = configuration;
				if (abortReadOut)
				{
					throw new CancelException();
				}
				if (msq != MassStorageQuality.Ok)
				{
					SetEvtArgsError(evtArgs, msq);
					Logger.Error("EcographAClient.DoReadDeviceConfiguration ReadOutCurrentConfiguration Key. ", DeviceAccessCodes.DeviceSynchronizationError);
					return null;
				}

				// Clean the temp save path.
				PathHelper.Delete(tempSavePath, 1);

				return configuration;
			}
			catch (CancelException)
			{
				PathHelper.Delete(tempSavePath, 1);
				SetEvtArgsError(evtArgs, DeviceAccessCodes.OperationCanceled, Resources.Strings.Cancel);
			}
			catch (DeviceClientException ex)
			{
				SetEvtArgsError(evtArgs, ex);
				Logger.Error("EcographAClient.DoReadDeviceConfiguration DeviceClientException. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
			}
			catch (Exception ex)
			{
				SetEvtArgsError(evtArgs, ex);
				Logger.Error("EcographAClient.DoReadDeviceConfiguration Exception. ", DeviceAccessCodes.DeviceSynchronizationError, ex);
			}
			finally
			{
				FireOnReadConfiguration(evtArgs);
			}

			return null;
		}

		/// <summary>
		/// Read out the configuration.
		/// </summary>
		/// <param name="clientId">Client Id</param>
		/// <param name="dir">The dir to save file.</param>
		/// <param name="fileName">File name</param>
		/// <param name="configId">The configid should be read out.</param>
		/// <param name="userEventId">The user process attachment event id</param>
		/// <exception cref="DeviceClientException">Thrown when something goes wrong.</exception>
		protected override void ReadOutConfiguration(DeviceClientIds clientId, string dir, string fileName, ushort configId, uint userEventId)
		{
			var resp = new DcCmd((PCWCommunicationBase)Communication).Execute();
			if (!resp.IsValid)
			{
				Logger.Error("EcographAClient.ReadOutConfiguration Key. DC Command Error.", DeviceAccessCodes.DeviceSynchronizationError);
				throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown,
					"RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
			}

			// 1. Read out configuration.
			ReadOutAndSaveResult<DkCmd>(clientId, dir, fileName, false, userEventId);
		}

		/// <summary>
		/// Returns true if Selected Connected Device is Supported by this implementation
		/// </summary>
		/// <param name="program">The program string Identifies the device type</param>
		/// <param name="version">The firmware version</param>
		/// <returns>True if supported</returns>
		protected override bool IsDeviceSupported(string program, Version version)
		{
			if (string.IsNullOrEmpty(program) || version == null)
			{
				return false;
			}

			return JalvirioDeviceIdentifier.IsEcographA(program);
		}

		/// <summary>
		/// Execute Cmd. And Verify if No Media card is Inserted., otherwise, throws exception.
		/// </summary>
		protected override DeviceCmdValue Execute<T>()
		{
			if (typeof(T) == typeof(VCmdBase))
			{
				return base.Execute<VCmd>();
			}

			return base.Execute<T>();
		}

		/// <summary>
		/// Gets the Storage Interpreter.
		/// </summary>
		/// <value>The storage interpreter.</value>
		protected override IMassStorageInterpreter StorageInterpreter
		{
			get
			{
				return storageInterpreter ?? (storageInterpreter = new EcographAStorageInterpreter());
			}
		}

		/// <summary>
		/// The default ISerialPort description
		/// </summary>
		public override System.IO.Ports.SerialPort SerialDefaultPort
		{
			get
			{
				var serialPort = new System.IO.Ports.SerialPort
				{
					PortName = "COM1",
					BaudRate = 19200,
					DataBits = 8,
					ReadTimeout = WaitBeforeNextCmd, // 500ms
					Parity = System.IO.Ports.Parity.None,
					StopBits = System.IO.Ports.StopBits.One
				};

				return serialPort;
			}
		}

		#endregion Properties

		#region Public Methods
		/// <summary>
		/// Initialize the device instance
		/// </summary>
		/// <returns>The identified IDeviceInfo with device class's InfoFactory creator method</returns>
		/// <exception cref="ArgumentNullException">Thrown when the transport seial port is null</exception>
		/// <exception cref="DeviceClientException">Thrown when something goes wrong</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public override IDeviceInfo Initialize()
		{
			if (Info != null)
			{
				return Info;
			}

			try
			{
                // Initialize the ConnectionMedia first
                UserCmdValue resp = (UserCmdValue)Execute<DcCmd>();

                if (!resp.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.AccessForbidden, DeviceAccessCatgories.Unknown);
                }

				base.Initialize();

				if (Info == null)
				{
					throw new DeviceClientException(DeviceAccessCodes.InvalidEvent, DeviceAccessCatgories.Unknown,
						"EcographAClient.Initialize Error. deviceInfoBase == null.");
				}

                var tagResp = (TagCmdValue)Execute<TagCmd>();

                if (!tagResp.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown,
                        "EcographAClient.Initialize Error. TAG Cmd Error.");
                }

                // Initial the device type info for each device client.
                var infoBase = (DeviceInfoBase)Info;
                infoBase.Tag = tagResp.Tag;
                infoBase.DeviceType = DeviceTypeKeys.EcographA;
				infoBase.DeviceSubType = DeviceSubTypeKeys.None;

				IsTimeSyncEnabled = !string.IsNullOrEmpty(infoBase.Options) && infoBase.Options.Length >= 16 && (infoBase.Options[15] != '0');

				return Info;
			}
			catch (DeviceCommunicationException dce)
			{
				throw new DeviceClientException(dce);
			}
			catch (DeviceClientException ex)
			{
				Logger.Error("EcographAClient.Initialize Key. DeviceClientException: ", DeviceAccessCodes.DeviceSynchronizationError, ex);
				throw;
			}
            catch(Exception e)
            {
                Logger.Error("EcographAClient.Initialize General Key.", DeviceAccessCodes.DeviceSynchronizationError, e);
                throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown, e.Message);
            }
		}

		/// <summary>
		/// Verify if the device supports a certain communication channel
		/// </summary>
		/// <param name="comm">The communication channel to verify</param>
		/// <returns>True if the communication channel supplied is PCW compliant</returns>
		public bool IsCommunicationSupported(IDeviceCommunication comm)
		{
			return (comm != null &&
				(comm is PCWSerialCommunication || comm is PCWModemCommunication || comm is PCWEthernetCommunication));
		}


		/// <summary>
		/// Returns true if device time sync is enabled
		/// </summary>
		public bool IsDeviceTimeAccessAllowed
		{
			get { return IsTimeSyncEnabled; }
		}


		/// <summary>
		/// Read Device System DateTime
		/// </summary>        
		/// <returns>The device system DateTime</returns>
		public override DateTime ReadDateTime()
		{
			try
			{
				if (IsConnected == false)
				{
					throw new DeviceClientException(DeviceAccessCodes.TransportLayerError, DeviceAccessCatgories.Unknown, "RecorderClientBase.ReadDateTime Error. !IsConnected.");
				}

				if (IsInitialized == false)
				{
					throw new DeviceClientException(DeviceAccessCodes.InvalidEvent, DeviceAccessCatgories.Unknown, "RecorderClientBase.ReadDateTime Error. !IsInitialized.");
				}


				if (IsDeviceTimeAccessAllowed == false)
				{
					throw new DeviceClientException(DeviceAccessCodes.FunctionNotSupported, DeviceAccessCatgories.Unknown, "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");
				}

				var cmd = new AtrCmd((PCWCommunicationBase)Communication);
				var resp = (AtrCmdValue)cmd.Execute();

				if (resp.IsValid == false)
				{
					throw new DeviceClientException(DeviceAccessCodes.InvalidEvent, DeviceAccessCatgories.Unknown, "RecorderClientBase.ReadDateTime Error. ATR Cmd.");
				}

				return resp.DateTime;
			}
			catch (DeviceClientException dce)
			{
				Logger.Error("Memograph.ReadDateTime Key. DeviceClientException: ", DeviceAccessCodes.DeviceSynchronizationError, dce);
				throw;
			}
			catch (DeviceCommunicationException dce)
			{
				Logger.Error("Memograph.ReadDateTime Key. DeviceCommunicationException: ", DeviceAccessCodes.DeviceSynchronizationError, dce);
				throw new DeviceClientException(dce);
			}
			catch (Exception ex)
			{
				Logger.Error("Memograph.ReadDateTime Key. Exception: ", DeviceAccessCodes.DeviceSynchronizationError, ex);
				throw new DeviceClientException(DeviceAccessCodes.DeviceSynchronizationError, DeviceAccessCatgories.Unknown, ex.Message);
			}
		}

		/// <summary>
		/// Read Computer DateTime and tries to synchronize it with the device
		/// </summary>
		/// <returns>The device system DateTime</returns>
		public override void SynchronizeDateTime()
		{
			if (IsConnected == false)
			{
				throw new DeviceClientException(DeviceAccessCodes.TransportLayerError, DeviceAccessCatgories.Unknown, "RecorderClientBase.SynchronizeDateTime Error. !IsConnected.");
			}

			if (IsInitialized == false)
			{
				throw new DeviceClientException(DeviceAccessCodes.InvalidEvent, DeviceAccessCatgories.Unknown, "RecorderClientBase.SynchronizeDateTime Error. !IsInitialized.");
			}

            if (IsDeviceTimeAccessAllowed == false)
            {
                throw new DeviceClientException(DeviceAccessCodes.FunctionNotSupported, DeviceAccessCatgories.Unknown, "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");
            }
			
			base.SynchronizeDateTime();
		}

		#endregion Public Methods
	}
}
