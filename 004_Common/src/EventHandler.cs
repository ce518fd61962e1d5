using System;
using System.Threading;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Common
{
	/// <summary>
	/// This represents an event handling class that can be used as a facility between loosely coupled components.
	/// </summary>
	public class EventHandler
	{
		/// <summary>
		/// Represents the mutoi object used to avoid race condition when trying to initialize the class instance from many threads.
		/// </summary>
		private const string Mutex = "Mutex";
		/// <summary>
		/// Represents an event that will be fired when a when an event message is received.
		/// </summary>
        public event EventHandler<MessageHandlerEventArgs> OnEventReceived;
		/// <summary>
		/// Represents a single instance of this class to be used as a singleton.
		/// </summary>
		private static EventHandler instance;

        /// <summary>
        /// Prevents instantiation of this class from outside code.
        /// </summary>
        private EventHandler()
		{
            // Set the default publishing level to a log level.
            Level = PublishLevels.Debug;
		}

        public PublishLevels Level { get; set; }

        /// <summary>
        /// Checks if the publish level permit publishing a message.
        /// </summary>
        /// <param name="level">The publish level of the message.</param>
        /// <returns>True if yes.</returns>
        private bool IsPublishAllowed(PublishLevels level)
        {
            return (Level >= level);
        }

		/// <summary>
		/// Fires an event that contains the message data.
		/// </summary>
		/// <param name="sender">The sender of the message.</param>
		/// <param name="evt">The event args that contain the message data.</param>
		private void FireOnEventReceived(object sender, MessageHandlerEventArgs evt)
		{
            // Check for no listeners.
            if (OnEventReceived == null)
            {
                return;
            }
            // Get the list of the invoked event handlers.
            Delegate[] invokers = OnEventReceived.GetInvocationList();
            // Check if there is any listener.
            if (invokers.Length < 0)
            {
                return;
            }
            // Go through the invokers list.
            EventHandler<MessageHandlerEventArgs> eventHandler;
            foreach (Delegate invoker in invokers)
            {
                // Downcast the delegat to target type.
                eventHandler =  (EventHandler<MessageHandlerEventArgs>) invoker;
                // Pass to notify only any listeners besides the sender.
                if (eventHandler.Target != sender) 
                {
                    eventHandler(sender, evt);  
                }
            }
		}


		#region Debug

        /// <summary>
        /// Publishes a message using a debug publish level.
        /// </summary>
        /// <param name="message">The message to be published.</param>
        /// <param name="args">An optional arguments list to be used with the message parameter.</param>
        public void Debug(object sender, string message, params object[] args)
		{
			
		}

		#endregion Debug

		#region Publish

		/// <summary>
        /// Publishes a command message.
		/// </summary>
        /// <param name="command">The command to be published.</param>
        public void Publish(object sender, PublishCommands command)
		{
			FireOnEventReceived(sender, new MessageHandlerEventArgs(sender, command));
		}

		/// <summary>
        /// Publishes a message with specific code, level & arguments.
		/// </summary>
		/// <param name="sender">The sender of the message.</param>
        /// <param name="message">The message to be published.</param>
        /// <param name="level">The publish level of the message.</param>
        /// <param name="args">An optional arguments list to be used with the message parameter.</param>
        public void Publish(object sender, string message, PublishLevels level, params object[] args)
		{
            Publish(sender, message, ErrorCodes.Ok, level, args);	
		}

        /// <summary>
        /// Publishes a message with specific arguments.
        /// </summary>
        /// <param name="message">The message to be published.</param>
        /// <param name="args">An optional arguments list to be used with the message parameter.</param>
        public void Publish(object sender, string message, params object[] args)
		{
			Publish(sender, message, ErrorCodes.Ok, PublishLevels.Debug, args);
		}

        /// <summary>
        /// Publishes a complete message.
        /// </summary>
        /// <param name="message">The message text.</param>
        /// <param name="code">The message code.</param>
        /// <param name="level">The publish level of the message.</param>
        /// <param name="args">The arguments to be used with the message parameter.</param>
		public void Publish(object sender, string message, ErrorCodes code, PublishLevels level, params object[] args)
		{
			if (!IsPublishAllowed(level))
			{
				return;
			}
			FireOnEventReceived(sender, new MessageHandlerEventArgs(sender, message, code, level, args));
		}

		/// <summary>
		/// Raises an exception with a specific code.
		/// </summary>
		/// <param name="exception">The exception to be raised.</param>
		/// <param name="code">The exception code.</param>
		/// <param name="args">The arguments to be used with the message.</param>
        public void Publish(object sender, Exception exception, ErrorCodes code, params object[] args)
		{
			if (!IsPublishAllowed(PublishLevels.Error))
			{
				return;
			}
            FireOnEventReceived(sender, new MessageHandlerEventArgs(sender, exception, code, args));
		}

		/// <summary>
		/// Publishes a message with a specified error code & message text.
		/// </summary>
		/// <param name="message">The message text.</param>
		/// <param name="code">The message error code.</param>
        public void Publish(object sender, Exception exception, string message, ErrorCodes code, params object[] args)
		{
            if (!IsPublishAllowed(PublishLevels.Error) || exception == null)
			{
				return;
			}
            FireOnEventReceived(sender, new MessageHandlerEventArgs(sender, exception, message, code, args));
		}

        /// <summary>
        /// Publishes an exception using its own message.
        /// </summary>
        /// <param name="exception">The exception to be published.</param>
        public void Publish(object sender, Exception exception)
		{
            if (exception == null)
			{
				return;
			}
            Publish(sender, exception, exception.Message, ErrorCodes.Exception);
		}

		#endregion Publish

		/// <summary>
		/// Represents a single instance of this class to be used as a singleton anywhere inside the program.
		/// </summary>
		public static EventHandler Instance
		{
			get
			{
				lock (Mutex)
				{
					return instance ?? (instance = new EventHandler());
				}
			}
		}
	}
}
