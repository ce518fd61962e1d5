/*
 * Wraps NLog loggers in EventLogger objects cached by name in one static ListDictionary, which
 * Instance and GetLogger share, so each name maps to a single wrapper. Instance lazily creates a
 * wrapper named by a fresh Guid on first access. GetLogger creates one wrapper per non-empty name
 * on first request. Each logging method forwards to the NLog logger at the matching level: Enum
 * overloads append " ErrorCode: <value>", and overloads that take an Exception return it.
 */
using System;
using System.Collections.Specialized;

namespace Jalvirio.Shared.Logging
{
    public class EventLogger
    {
        private static readonly ListDictionary loggers = new ListDictionary();
        /// <summary>
        /// Guid.Empty means Instance has not run yet; once set, this is the key of the default
        /// wrapper and is never reassigned.
        /// </summary>
        private static Guid staticId = Guid.Empty;

        public static EventLogger Instance
        {
            // On a static member, Synchronized locks on the EventLogger type, so two threads
            // making the first access cannot both create and add a Guid entry.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                if (staticId.Equals(Guid.Empty))
                {
                    staticId = Guid.NewGuid();
                    loggers.Add(staticId.ToString(), new EventLogger(staticId.ToString()));
                }

                return (EventLogger)loggers[staticId.ToString()];
            }
        }

        readonly NLog.Logger logger;

        private EventLogger(string name)
        {
            logger = NLog.LogManager.GetLogger(name);
        }

        #region Residual

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Debug(string message)
        {
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Debug(string message, Enum errorCode)
        {
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Debug(string message, params object[] args)
        {
        }
        #endregion

        /// <summary>
        /// On instance methods, Synchronized locks on this wrapper, so calls on one wrapper run one
        /// at a time. The message goes to NLog as a format string, so Info("{0} of {1}", 3, 5) logs
        /// "3 of 5". A call whose only extra argument is an Enum binds to the Enum overload
        /// instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Info(string message, params object[] args)
        {
            logger.Info(message, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Info(string message)
        {
            logger.Info(message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Info(string message, Enum errorCode)
        {
            // Enums format as their name, so "Load failed" with a value named Timeout logs "Load
            // failed ErrorCode: Timeout". A null errorCode leaves the text after the colon empty.
            logger.Info(message + string.Format(" ErrorCode: {0}", errorCode));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Error(string message, params object[] args)
        {
            logger.Error(message, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Error(string message)
        {
            logger.Error(message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Error(string message, Enum errorCode)
        {
            logger.Error(message + string.Format(" ErrorCode: {0}", errorCode));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Exception Error(Exception ex, string message)
        {
            // ex.Message is appended with no separator, so "Save: " plus "Denied" logs "Save:
            // Denied". The nested Error(string) call re-enters the lock this thread already holds,
            // which Monitor allows.
            if (ex != null)
                Error(message + ex.Message);
            else
                Error(message);
            return ex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Exception Error(Exception ex)
        {
            return Error(ex, string.Empty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Exception Fatal(Exception ex)
        {
            return Fatal(ex, string.Empty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Exception Fatal(Exception ex, string message)
        {
            if (ex != null)
                logger.Fatal(message + ex.Message);
            else
                logger.Fatal(message);
            return ex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Fatal(string message, params object[] args)
        {
            logger.Fatal(message, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Fatal(string message)
        {
            logger.Fatal(message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Fatal(string message, Enum errorCode)
        {
            logger.Fatal(message + string.Format(" ErrorCode: {0}", errorCode));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Exception Fatal(string message, Enum errorCode, Exception ex)
        {
            // ex goes to NLog as the event's exception instead of being folded into the text,
            // unlike Fatal(Exception, string).
            logger.FatalException(message + string.Format(" ErrorCode: {0}", errorCode), ex);
            return ex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Warn(string message, params object[] args)
        {
            logger.Warn(message, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Warn(string message)
        {
            logger.Warn(message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Warn(string message, Enum errorCode)
        {
            logger.Warn(message + string.Format(" ErrorCode: {0}", errorCode));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Exception Exception(string message, Exception ex)
        {
            // Logs at Error level with ex attached as the event's exception; the message is not
            // joined with ex.Message.
            logger.ErrorException(message, ex);
            return ex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Exception Exception(string message, Enum errorCode, Exception ex)
        {
            logger.ErrorException(message + string.Format(" ErrorCode: {0}", errorCode), ex);
            return ex;
        }


        public static EventLogger GetLogger(string name)
        {
            // A null or empty name yields null rather than a wrapper.
            if (string.IsNullOrEmpty(name))
                return null;
            // ListDictionary lookups are linear in the number of cached names. A name seen before
            // returns its existing wrapper, so repeated calls share one NLog logger.
            if (!loggers.Contains(name))
                loggers.Add(name, new EventLogger(name));
            return (EventLogger)loggers[name];
        }
    }
}
