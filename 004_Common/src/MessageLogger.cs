using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Jalvirio.Diagramer.Branding;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

namespace Jalvirio.Diagramer.Common
{
	/// <summary>
	/// Writes log entries into a size-limited log file.
	/// </summary>
    public class MessageLogger
	{
        private const char HeaderBorderChar = '#';
		/// <summary>
		/// Represents the mutoi object used to avoid race condition when trying to initialize the class instance from many threads.
		/// </summary>
		private const string Mutex = "Mutex";
		private const string FileName = ("FileLog.log");
		private const string DateTimeStringFormat = "yyyy.MM.dd HH:mm:ss";

		/// <summary>
		/// Represents the default log level.
		/// </summary>
        public const LogLevels DefaultLogLevel = LogLevels.Error;

        /// <summary>
		/// Represents a single instance of this class to be used as a singleton anywhere inside the program.
		/// </summary>
		private static MessageLogger instance;

		#region Construction

		/// <summary>
		/// Prevents instantiation of this class from outside code.
		/// </summary>
		private MessageLogger() : this(Path.Combine(Environment.CurrentDirectory, FileName), DefaultLogLevel)
		{
			
		}

        /// <summary>
        /// Represents the default event_handler used to raise events within the lifetime of the instance.
        /// </summary>
        private readonly EventHandler eventHandler = EventHandler.Instance;

		/// <summary>
		/// Prevents instantiation of this class from outside code.
		/// </summary>
		/// <param name="filePath">The path of the log file.</param>
		/// <param name="logLevel">The log level to be set at runtime.</param>
        private MessageLogger(string filePath, LogLevels logLevel)
		{
			LogLevel = logLevel;
			LogFilePath = filePath;
			CreateFileIfNeeded(LogFilePath);
		}
    	/// <summary>
      	/// Logs a received message according to its error code.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="args"></param>
		private void DoHandleLogMessage(string message, ErrorCodes code, Exception exception, params object[] args)
		{
			switch (code)
			{
				case ErrorCodes.Ok:
                    Info(message, args);
					break;

				case ErrorCodes.Exception:
					Error(exception, message, args);
					break;

				default:
                    Error(message, args);
					break;
			}
		}

		private void DoHandleCommandMessage(PublishCommands command)
		{

		}

        public bool IsEnabled { get; set; }

        public LogLevels LogLevel { get; set; }

		public string LogFilePath { get; set; }

		public long MaxLogSize { get; set; }

		#endregion Construction
		
		#region Error

        public void Error(string message, params object[] args)
    	{
            LogMessage(message, LogLevels.Error, args);
    	}

        public void Error(Exception ex, params object[] args)
		{
			Error(ex, EscapeBraces(ex.Message), args);
		}

		public void Error(Exception ex, string message, params object[] args)
		{
            LogMessage(string.Format(Strings.LogErrorText,
                    message, EscapeBraces(ex.Message), EscapeBraces(ex.StackTrace)), LogLevels.Error, args);
		}

		private static string EscapeBraces(string text)
		{
			return text == null ? null : text.Replace("{", "{{").Replace("}", "}}");
		}

		#endregion Error
		
		#region Info

		public void Info(string message, params object[] args)
		{
            LogMessage(message, LogLevels.Info, args);
        }

		#endregion Info
		
		#region Warning

        public void Warning(string message, params object[] args)
		{
             LogMessage(message, LogLevels.Warning, args);
        }

		#endregion Warning
		
		#region Debug

        public void Debug(string message, params object[] args)
		{
             LogMessage(message, LogLevels.Debug, args);
        }

		#endregion Debug

        [MethodImpl(MethodImplOptions.Synchronized)]
        public long GetLogFileSize()
        {
            if (!File.Exists(LogFilePath))
            {
                return -1;
            }
            return new FileInfo(LogFilePath).Length;
        }

        /// <summary>
        /// Writes a formted log file for the first time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void WriteInitLogEntry()
        {
            if (!(File.Exists(LogFilePath)) ||
                (new FileInfo(LogFilePath).Length > 0))
            {
                return;
            }
            StringBuilder header = new StringBuilder(); 
            header.Append(HeaderBorderChar).Append(" Application: ").Append(Brandix.ApplicationName).Append(Environment.NewLine);
            header.Append(HeaderBorderChar).Append(" Version: ").Append(Assembly.GetExecutingAssembly().GetName().Version).Append(Environment.NewLine);
            header.Append(HeaderBorderChar).Append(" Author: ").Append(Brandix.ApplicationAuthor).Append(Environment.NewLine);
            header.Append(HeaderBorderChar).Append(" Machine Name: ").Append(Environment.MachineName).Append(Environment.NewLine);
            header.Append(HeaderBorderChar).Append(" User Name: ").Append(Environment.UserName).Append(Environment.NewLine);
            header.Append(HeaderBorderChar).Append(" User Doman: ").Append(Environment.UserDomainName).Append(Environment.NewLine);
            header.Append(HeaderBorderChar).Append(" OS Platform: ").Append(Environment.OSVersion.Platform).Append(Environment.NewLine);
            header.Append(HeaderBorderChar).Append(" OS Version: ").Append(Environment.OSVersion.VersionString).Append(Environment.NewLine);
 
            List<string> lines = new List<string>(header.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.None));
            int maxLength = 0;
            // Get the max line length.
            lines.ForEach(line => { if (line.Length > maxLength) { maxLength = line.Length; } });
            StringBuilder outBuffer = new StringBuilder();
            // Add the first border line.
            outBuffer.Append(HeaderBorderChar, maxLength + 2 + 40).Append(Environment.NewLine);
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                outBuffer.Append(line).Append(' ', (maxLength - line.Length + 1 + 40)).Append(HeaderBorderChar).Append(Environment.NewLine);
            }
            // Add the last border line.
            outBuffer.Append(HeaderBorderChar, maxLength + 2 + 40);
            WriteToFile(outBuffer);
        }

		/// <summary>
		/// Deals with incoming messages received from the EventHandler.
		/// </summary>
		/// <param name="sender">The sender of the message.</param>
		/// <param name="args">The event args that contain the message.</param>
        public void OnMessageReceived(object sender, MessageHandlerEventArgs args)
		{
			if (args == null || args.Sender == this)
			{
				return;
			}
			if (!args.IsCommand)
			{
               DoHandleLogMessage(args.Message, args.Code, args.Exception, args.Arguments);
				return;
			}
			DoHandleCommandMessage(args.Command);
		}

		#region Protected & Private

		

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void CreateFileIfNeeded(string filePath)
		{
			if (File.Exists(filePath))
			{
				return;
			}
			string dir = string.Empty;
			try
			{
				dir = Path.GetDirectoryName(filePath);
				if (!string.IsNullOrEmpty(dir))
				{
					Directory.CreateDirectory(dir);
				}
			}
            catch (Exception ex)
			{
                eventHandler.Publish(this, Strings.LogDirCreatingError, ErrorCodes.Exception, ex);
			}

			try
			{
                if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
				{
					using (File.Create(filePath))
					{
					}
				}
			}
            catch (Exception ex)
			{
                eventHandler.Publish(this, Strings.LogFileCreatingError, ErrorCodes.Exception, ex);
			}
		}

        private string ToString(DateTime dt)
        {
            return dt.ToString(DateTimeStringFormat);
        }

        private void LogMessage(string message, LogLevels logLevel, params object[] args)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!IsAllowed(logLevel))
            {
                return;
            }

            StringBuilder outBuffer = new StringBuilder();
            try
            {
                // Prepend the timestape before the log message.
                outBuffer.Append(string.Format("{0} - ", ToString(DateTime.Now)));
                // Prepend the log level before the log message.
                outBuffer.Append(string.Format("{0} {1} - ", Strings.LogLevel, logLevel.ToString()));
                // Append the log message to the log entry.
                outBuffer.Append(string.Format("{0} {1} ", Strings.LogText, string.Format(message, args)));

                // Write the the log file.
                WriteToFile(outBuffer);
            }
            catch (Exception ex)
            {
               eventHandler.Publish(this, Strings.LogEntryBuildError, ErrorCodes.Exception, outBuffer.ToString(), ex);
            }
        }

		/// <summary>
		/// Writes content into the log file.
		/// </summary>
		/// <param name="outBuffer">The log content to write to file.</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void WriteToFile(StringBuilder outBuffer)
		{
			if (!File.Exists(LogFilePath))
			{ 
                using (StreamWriter sw = File.CreateText(LogFilePath))
                {
                    sw.WriteLine(outBuffer.ToString());
                    sw.Flush();
                }
			} 
			else
			{
                if (new FileInfo(LogFilePath).Length > MaxLogSize)
				{
                    // Splits the input into an array of lines.
                    int linesCount = outBuffer.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length;
                    // Extract the header into a separate StringBuilder.
                    StringBuilder header = new StringBuilder();
                    // Extract the rest of the log entries.
                    StringBuilder fileContent = new StringBuilder();
                    // Remove the oldest log entries.
                    using (StreamReader srFile = File.OpenText(LogFilePath))
                    {
                        int count = 0;
                        string line;
                        while (!srFile.EndOfStream)
                        {
                            line = srFile.ReadLine();
                            if (line == null)
                            {
                                continue;
                            }
                            if (line.StartsWith(HeaderBorderChar.ToString(CultureInfo.InvariantCulture)))
                            {
                                header.Append(line).Append(Environment.NewLine);
                                continue;
                            }
                            if (count++ < linesCount)
                            {
                                continue;
                            }
                            fileContent.Append(line).Append(Environment.NewLine);
                        }
                    }
                    File.Delete(LogFilePath);
                    using (StreamWriter swFile = File.CreateText(LogFilePath))
                    {
                        swFile.Write(header.ToString());
                        swFile.Flush();
                        swFile.Write(fileContent.ToString());
                        swFile.Flush();
                    }
				}

                using (StreamWriter swFile = File.AppendText(LogFilePath))
                {
                    swFile.WriteLine(outBuffer.ToString());
                    swFile.Flush();
                }
			}
		}

        private bool IsAllowed(LogLevels level)
        {
            return (File.Exists(LogFilePath) &&
                     ((LogLevel == LogLevels.Debug) || (LogLevel >= level)));
        }
        #endregion Protected & Private

		#region Properties

		/// <summary>
		/// Represents a single instance of this class to be used as a singleton anywhere inside the program.
		/// </summary>
		public static MessageLogger Instance
		{
			get
			{
				lock (Mutex)
				{
					return instance ?? (instance = new MessageLogger());
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Gets a new instance of <see cref="MessageLogger"/> in thread-safe mode.
		/// </summary>
		/// <param name="fileDir"></param>
		/// <param name="logLevel"></param>
		/// <returns></returns>
        public static MessageLogger GetInstance(string fileDir, LogLevels logLevel)
		{
			lock (Mutex)
			{
                return instance ?? (instance = new MessageLogger(fileDir, logLevel));
			}
		}
		#endregion Methods
	}
}
