namespace Jalvirio.DeviceAccess.Connection.Shared.Commands
{
    using System;
    using Jalvirio.Shared.Logging;
    using Jalvirio.DeviceAccess.Communication;

    /// <summary>
    /// Represents a command which can be send
    /// to a device. 
    /// </summary>
    internal abstract class DeviceCmdBase : IDeviceCmd, IDisposable
    {
        /// <summary>
        /// See <see cref="DeviceCmdBase.OnExecuteCmd"/>
        /// </summary>
        protected delegate DeviceCmdValue ExecuteCommandDelegate();

        /// <summary>
        /// Communication for the command
        /// </summary>
        protected readonly IDeviceCommunication communication;

        /// <summary>
        /// Event which represents the DoWork method.
        /// </summary>
        private event ExecuteCommandDelegate OnExecuteCmd;

        /// <summary>
        /// Id of this command, <method>Id</method>.
        /// </summary>
        private readonly Guid id = Guid.NewGuid();

        /// <summary>
        /// Eventlogger.
        /// </summary>
        private EventLogger logger;

        /// <summary>
        /// Is this instance already disposed of?
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCmdBase"/> class.
        /// </summary>
        /// <param name="comm">The <see cref="IDeviceCommunication"/> to use.</param>
        protected DeviceCmdBase(IDeviceCommunication comm)
        {
            if (comm == null)
            {
                throw Logger.Fatal(new ApplicationException("DeviceCmdBase cannot be initialized with comm == null!"));
            }

            communication = comm;
            OnExecuteCmd += DoWork;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="DeviceCmdBase"/> class.
        /// </summary>
        ~DeviceCmdBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets the Logger
        /// </summary>
        protected EventLogger Logger
        {
            get { return logger ?? (logger = EventLogger.Instance); }
        }

        /// <summary>
        /// Gets or sets the Cmd.
        /// </summary>
        protected virtual string Cmd { get; set; }

        /// <summary>
        /// Gets the ResultType.
        /// </summary>
        protected abstract Type ResultType { get; }

        /// <summary>
        /// Executes the command. The command is send and the entities which
        /// are send back as answer are returned along with the id of the command.
        /// </summary>
        /// <returns>Which entities are send back and the Id of the command.</returns>
        protected virtual DeviceCmdValue DoWork()
        {
            string result = communication.Read(Cmd);

            return Activator.CreateInstance(ResultType ?? typeof(DeviceCmdValue), result)
                as DeviceCmdValue;
        }

        public string Name { get; set; }

        public virtual Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="Jalvirio.DeviceAccess.Connection.Shared.Commands.DeviceCmdBase"/> object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="Jalvirio.DeviceAccess.Connection.Shared.Commands.DeviceCmdBase"/> object.
        /// </summary>
        /// <param name="disposing">true if the method was called from an implicit Dispose() explicitly call disposing==true.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;

            OnExecuteCmd -= DoWork;
        }

        /// <summary>
        /// Executes the command. The command is send and the entities which
        /// are send back as answer are returned along with the id of the command.
        /// </summary>
        /// <returns>Which entities are send back and the Id of the command.</returns>
        public virtual DeviceCmdValue Execute()
        {
            if (OnExecuteCmd == null)
            {
                throw Logger.Fatal(new ArgumentException(
                    "Cannot execute the command, because OnExecuteCmd ref is null."));
            }

            return OnExecuteCmd();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return string.Format(
                "Communication: {0}, Id: {1}, Cmd: {2}, Name: {3}",
                communication,
                id,
                Cmd,
                Name);
        }
    }
}
