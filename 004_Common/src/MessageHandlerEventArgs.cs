using System;


namespace Jalvirio.Diagramer.Common
{
	/// <summary>
	/// This represent the object that contains the data required by the EventHandler.OnEventReceived event.
	/// </summary>
	public class MessageHandlerEventArgs : EventArgs
	{
        public MessageHandlerEventArgs(object sender, PublishCommands command)
        {
            Command = command;
            Sender  = sender;
        }

		public MessageHandlerEventArgs(object sender, string message, params object[] args)
        : this(sender, message, ErrorCodes.Unknown, PublishLevels.Debug, args) {}

		/// <summary>
		/// Initializes the event args object.
		/// </summary>
		/// <param name="message">The message text.</param>
		/// <param name="code">The message error code.</param>
		/// <param name="level">The message level.</param>
		/// <param name="args">Represents the arguments used within the message.</param>
		public MessageHandlerEventArgs(object sender, string message, ErrorCodes code, PublishLevels level, params object[] args)
		{
			Code = code;
			Message = message;
            Sender = sender;
			Arguments = args;
			Level = level;
            Command = PublishCommands.None;
		}

		/// <summary>
		/// Initializes the event args object.
		/// </summary>
		/// <param name="message">The message text.</param>
		/// <param name="code">The message error code.</param>
		/// <param name="args">Represents the arguments used within the message.</param>
        public MessageHandlerEventArgs(object sender, Exception ex, string message, ErrorCodes code, params object[] args)
		: this(sender, ex, code, args)
		{
			Message = message;
		}

		/// <summary>
		/// Initializes the event args object.
		/// </summary>
		/// <param name="ex">The exception to be handled.</param>
		/// <param name="code">The message error code.</param>
		/// <param name="args">Represents the arguments used within the message.</param>
        public MessageHandlerEventArgs(object sender, Exception ex, ErrorCodes code, params object[] args)
		{
			Exception = ex;
			Code = code;
			Sender = sender;
			Arguments = args;
			Level = PublishLevels.Error;
            Command = PublishCommands.None;
		}

		/// <summary>
		/// Attribute that represents the Message text.
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// Attribute that represents the error code.
		/// </summary>
		public ErrorCodes Code { get; private set; }

		/// <summary>
		/// Attribute that represents the message level.
		/// </summary>
		public PublishLevels Level { get; private set; }

		/// <summary>
		/// Attribute that represents the <see cref="System.Exception"/>.
		/// </summary>
		public Exception Exception { get; private set; }

		/// <summary>
		/// Attribute that represents the Message arguments.
		/// </summary>
		public object[] Arguments { get; private set; }

        public object Sender { get; private set; }

        public PublishCommands Command { get; private set; }

        public bool IsCommand
        {
            get { return Command != PublishCommands.None; }
        }

		/// <summary>
		/// Returns the object in text.
		/// </summary>
		/// <returns>The text of the object in human-readable mode.</returns>
		public override string ToString()
		{
			return string.Format("{0}{1}{2}{3}{4}{5}", 
                (Message != null) ? string.Format("Message: {0}, ", Message) : string.Empty,
                string.Format("Code: {0}, ", Code),
                string.Format("Command: {0}, ", Command),
				(Exception != null) ? string.Format("Exception: {0}, ", Exception) : string.Empty,
				(Arguments != null && Arguments.Length > 0) ? string.Format("Arguments: {0}, ", Arguments) : string.Empty,
                (Sender != null) ? string.Format("Sender: {0}, ", Sender) : string.Empty);
		}
	}
}
