/*
 * Holds what is known about one recorder file and fills it by parsing a "name;size" string. The
 * string constructor runs Initialize, which sets FileName and FileSize, and takes FileTime and
 * FileId from fixed positions near the end of the name; the parameterless constructor leaves every
 * property at its default. Clone copies the four properties through a private constructor that
 * skips parsing.
 */
using System;
using System.Globalization;
using System.IO;

using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Memory
{
    /// <summary>
    /// Collector container .
    /// </summary>
    public class RecorderFileInfo : ICloneable
    {
        private readonly EventLogger Logger = EventLogger.Instance;

        #region constructors
        /// <summary>
        /// Create a new RecorderFileInfo instance.
        /// </summary>
        /// <param name="fileName">File name.</param>
        public RecorderFileInfo(String fileName)
        {
            Initialize(fileName);
        }

        public RecorderFileInfo()
        {
        }

        private RecorderFileInfo(RecorderFileInfo orig)
        {
            this.FileTime = orig.FileTime;
            this.FileSize = orig.FileSize;
            this.FileId = orig.FileId;
            this.FileName = orig.FileName;
        }
        #endregion

        #region local methods

        private void Initialize(string fileName)
        {
            // FileId starts as Strings.Unknown, so it stays Unknown when the string is rejected or
            // the name is too short; instances from the parameterless constructor keep null
            // instead.
            FileId = Strings.Unknown;

            if (String.IsNullOrEmpty(fileName) || fileName.IndexOf(';') < 0)
            {
                Logger.Error("RecorderFileInfo.Initialize Error. InitStr invalid.");
                return;
            }

            String[] strs = fileName.Split(new[] { ';' });
            // Only one ';' with text on both sides is accepted; "a;b;c" or "a;" logs an error and
            // leaves FileName null and FileSize zero.
            if (strs.Length != 2 || String.IsNullOrEmpty(strs[0]) || String.IsNullOrEmpty(strs[1]))
            {
                Logger.Error("RecorderFileInfo.Initialize Error. InitStr unknown format.");
                return;
            }

            FileName = strs[0];
            // A size that is not a whole number makes Int64.Parse throw, and the exception leaves
            // the constructor.
            FileSize = Int64.Parse(strs[1]);

            String fileExtension = Path.GetExtension(FileName);

            if (!String.IsNullOrEmpty(fileExtension))
            {
                if (fileExtension.ToLower().Equals(".dat"))
                {
                    // The last 23 characters are read as a 19-character timestamp followed by
                    // ".dat". For example, "XXXX_yyyy-MM-dd HH-mm-ss.dat" (28 characters) gives
                    // its time from the middle part. A space or an underscore may separate date
                    // and time, and parsing uses the current culture.
                    if (strs[0].Length >= 24)
                    {
                        DateTime time;

                        if (DateTime.TryParseExact(strs[0].Substring(strs[0].Length - 23, 19), "yyyy-MM-dd HH-mm-ss", null, DateTimeStyles.None, out time))
                        {
                            FileTime = time;
                        }
                        else if (DateTime.TryParseExact(strs[0].Substring(strs[0].Length - 23, 19), "yyyy-MM-dd_HH-mm-ss", null, DateTimeStyles.None, out time))
                        {
                            FileTime = time;
                        }
                        else
                        {
                            Logger.Error(string.Format("Can't read file time from device: {0}", strs[0].Substring(strs[0].Length - 23, 19)));
                            // A timestamp matching neither format is logged and stored as
                            // DateTime.MinValue, which is also the value FileTime keeps for names
                            // that are not .dat.
                            FileTime = DateTime.MinValue;
                        }
                    }
                }

            }
            // FileId is the four characters starting 28 from the end, "XXXX" in the example above;
            // this runs for every extension, not only .dat.
            if (strs[0].Length >= 28)
            {
                FileId = strs[0].Substring(strs[0].Length - 28, 4);
            }
        }
        #endregion

        #region parameters
        #region public

        /// <summary>
        /// Gets or sets the file time.
        /// </summary>
        /// <remarks>
        /// The format like "YYYY-MM-DD hh-mm-ss".
        /// </remarks>
        public DateTime FileTime { get; set; }
        /// <summary>
        /// Gets or sets the file size.
        /// </summary>
        public Int64 FileSize { get; set; }
        /// <summary>
        /// Gets or sets the file ID.
        /// </summary>
        public String FileId { get; set; }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public String FileName { get; set; }
        #endregion
        #endregion

        #region object overrides

        public object Clone()
        {
            return new RecorderFileInfo(this);
        }

        public override string ToString()
        {
            return string.Format("FileTime: {0}, FileSize: {1}, FileId: {2}, FileName: {3}",
                FileTime, FileSize, FileId, FileName);
        }
        #endregion

    }
}
