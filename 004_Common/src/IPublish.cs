/*
 * Enumerations for published commands, message levels and error codes. Each one starts with None =
 * -1 and numbers its other members upward from zero.
 */
using System;

namespace Jalvirio.Diagramer.Common
{
    public enum PublishCommands
    {
        None = -1,
        ApplicationStarted = 0,
        ApplicationStopped = 1
    }

    public enum PublishLevels
    {
        None = -1,
        Info = 0,
        Warning = 1,
        Error = 2,
        Debug = 3,
        Command = 4
    }

    public enum ErrorCodes
    {
        None = -1,
        Ok = 0,
        Exception = 1,
        Unknown = 2,
        XmlInvalidCast = 3,
        XmlException = 4,
        Failure = 5,
        Error = 6,
        ErrorInput = 7,
        ApplicationError = 8,
        Void = 9
    }
}
