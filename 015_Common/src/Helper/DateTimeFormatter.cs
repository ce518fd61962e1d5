/*
 * Turns DateTime values and durations into display and file-name strings, using a culture and
 * optional format overrides that are fixed once per process. The static constructor reads an XML
 * overrides file and sets the culture first. It then keeps each override pattern only if that
 * pattern can format a test value under that culture; a rejected or absent override leaves its
 * field null. Each format property returns its override when present, otherwise a hard-coded
 * pattern for German or English cultures, otherwise the culture's own pattern. The string methods
 * format with these patterns under RunningCulture and, in most cases, upper-case the result when
 * the overrides ask for it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using ExportResources = Jalvirio.Fdm.Common.Resources.Export.Resources;
using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;

namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    public static class DateTimeFormatter
    {
        /// <summary>
        /// Override patterns from the settings file. A null value makes the matching property below
        /// fall back to culture-based patterns. Being static readonly, these fields can only be set
        /// in the static constructor.
        /// </summary>
        private static readonly string DateFormatString;
        private static readonly string ShortDateFormatString;
        private static readonly string TimeFormatString;
        private static readonly string ShortTimeFormatString;
        /// <summary>
        /// When true, most string methods and the custom format provider upper-case their whole
        /// output with RunningCulture, so a month name like "Jan" becomes "JAN".
        /// </summary>
        private static readonly bool FormatStringUpperCase;

        /// <summary>
        /// Runs once, before the class is first used. Any failure inside LoadOverrideSettings
        /// yields an empty overrides object, so every field stays unset and the culture defaults
        /// apply.
        /// </summary>
        static DateTimeFormatter()
        {
            var overrides = LoadOverrideSettings();
            // The culture must be assigned before the format checks below, because
            // IsValidFormatString formats its test value with RunningCulture.
            if (IsValidCulture(overrides.FormatStringCulture))
            {
                RunningCulture = new CultureInfo(overrides.FormatStringCulture);
            }
            else
            {
                RunningCulture = CultureInfo.CurrentCulture;
            }
            if (IsValidFormatString(overrides.DateFormatString)) {
                DateFormatString = overrides.DateFormatString;
            }
            if (IsValidFormatString(overrides.ShortDateFormatString)) {
                ShortDateFormatString = overrides.ShortDateFormatString;
            }
            if (IsValidFormatString(overrides.TimeFormatString)) {
                TimeFormatString = overrides.TimeFormatString;
            }
            if (IsValidFormatString(overrides.ShortTimeFormatString)) {
                ShortTimeFormatString = overrides.ShortTimeFormatString;
            }
            // A flag that is missing from the file counts as false.
            FormatStringUpperCase = overrides.FormatStringUpperCase ?? false;
        }

        /// <summary>
        /// Set only by the static constructor. It holds the culture named in the overrides if that
        /// name resolves, otherwise the thread's current culture at the moment the class was first
        /// used.
        /// </summary>
        public static CultureInfo RunningCulture { get; private set; }

        public static string FullTimestampFormat
        {
            get
            {
                // The date and time halves fall back independently, so a date override can pair
                // with a culture time pattern. With a German culture and no overrides, this yields
                // "dd.MM.yyyy HH:mm:ss".
                var dateFormat = string.IsNullOrEmpty(DateFormatString) ? DayPartTimestampFormat : DateFormatString;
                var timeFormat = string.IsNullOrEmpty(TimeFormatString) ? LongTimeFormat : TimeFormatString;
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", dateFormat, timeFormat);
            }
        }

        public static string FullTimestampFormatWithMilliseconds
        {
            get
            {
                // Overrides are used here only when both are set; if just one is set, both are
                // ignored and the culture-based pattern below applies. The milliseconds are
                // appended after a space, for example "dd/MM/yyyy HH:mm:ss fff".
                if (!string.IsNullOrEmpty(DateFormatString) && !string.IsNullOrEmpty(TimeFormatString))
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1} fff", DateFormatString, TimeFormatString);
                }
                else
                {
                    // German is matched by language, so de-DE and de-CH share a pattern. en-US is
                    // matched by full name before the general English case, which gives every
                    // other English culture day-first order.
                    if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("de"))
                    {
                        return "dd.MM.yyyy HH:mm:ss.fff";
                    }
                    else if (RunningCulture != null && RunningCulture.Name == "en-US")
                    {
                        return "MM/dd/yyyy hh:mm:ss.fff tt";
                    }
                    else if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("en"))
                    {
                        return "dd/MM/yyyy hh:mm:ss.fff tt";
                    }
                    // Any other culture uses its short date and long time patterns, with no
                    // millisecond field.
                    var fallBackFormatInfo = RunningCulture.DateTimeFormat;
                    return fallBackFormatInfo.ShortDatePattern + " " + fallBackFormatInfo.LongTimePattern;

                }
            }
        }

        public static string MinuteTimestampFormat
        {
            get
            {
                // No upper-casing or milliseconds are involved. Under en-US without overrides,
                // this gives "MM/dd/yyyy hh:mm tt".
                var dateFormat = DayPartTimestampFormat;
                var timeFormat = ShortTimeFormat;
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", dateFormat, timeFormat);
            }
        }

        public static string DayPartTimestampFormat
        {
            get
            {
                if (!string.IsNullOrEmpty(DateFormatString))
                {
                    return DateFormatString;
                }

                // Same order of checks as above: en-GB gets "dd/MM/yyyy", while fr-FR reaches the
                // culture's ShortDatePattern.
                if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("de"))
                {
                    return "dd.MM.yyyy";
                }
                else if (RunningCulture != null && RunningCulture.Name == "en-US")
                {
                    return "MM/dd/yyyy";
                }
                else if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("en"))
                {
                    return "dd/MM/yyyy";
                }

                var fallBackFormatInfo = RunningCulture.DateTimeFormat;
                return fallBackFormatInfo.ShortDatePattern;
            }
        }

        public static string LongTimeFormat
        {
            get
            {
                if (!string.IsNullOrEmpty(TimeFormatString))
                {
                    return TimeFormatString;
                }

                // Unlike the date format, en-US has no separate case here, so every English
                // culture gets the 12-hour pattern with its AM/PM designator.
                if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("de"))
                {
                    return "HH:mm:ss";
                }
                else if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("en"))
                {
                    return "hh:mm:ss tt";
                }

                var fallBackFormatInfo = RunningCulture.DateTimeFormat;
                return fallBackFormatInfo.LongTimePattern;
            }
        }

        public static string LongTimeFormatWithMilliseconds
        {
            get
            {
                // The override time pattern gets " fff" appended, with a space rather than a dot
                // before the milliseconds.
                if (!string.IsNullOrEmpty(TimeFormatString))
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0} fff", TimeFormatString);
                }

                if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("de"))
                {
                    return "HH:mm:ss.fff";
                }
                else if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("en"))
                {
                    return "hh:mm:ss.fff tt";
                }

                // Any other culture gets its plain long time pattern.
                var fallBackFormatInfo = RunningCulture.DateTimeFormat;
                return fallBackFormatInfo.LongTimePattern;
            }
        }

        /// <summary>
        /// Fixed, culture-independent patterns for short spans.
        /// </summary>
        public static string SecondsAndMilliseconds { get { return "ss.fff"; } }
        public static string MinutesAndSeconds { get { return "mm:ss"; } }

        public static string ShortTimeFormat
        {
            get
            {
                if (!string.IsNullOrEmpty(ShortTimeFormatString))
                {
                    return ShortTimeFormatString;                    
                }

                if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("de"))
                {
                    return "HH:mm";
                }
                else if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("en"))
                {
                    return "hh:mm tt";
                }

                var fallBackFormatInfo = RunningCulture.DateTimeFormat;
                return fallBackFormatInfo.ShortTimePattern;
            }
        }

        public static string MonthYearTimeFormat
        {
            get
            {
                // The short date override is what month-year output uses, so when set it replaces
                // this whole pattern.
                if (!string.IsNullOrEmpty(ShortDateFormatString))
                {
                    return ShortDateFormatString;
                }

                if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("de"))
                {
                    return "MM.yyyy";
                }
                else if (RunningCulture != null && RunningCulture.TwoLetterISOLanguageName.Equals("en"))
                {
                    return "MM/yyyy";
                }

                // Any other culture falls back to its YearMonthPattern.
                var fallBackFormatInfo = RunningCulture.DateTimeFormat;
                return fallBackFormatInfo.YearMonthPattern;
            }
        }

        /// <summary>
        /// Unlike most string methods here, this one ignores FormatStringUpperCase.
        /// </summary>
        public static string DateTimeToMinuteString(DateTime dateTime)
        {
            return dateTime.ToString(MinuteTimestampFormat, RunningCulture);
        }

        public static string DateTimeFullString(DateTime dateTime)
        {
            if (FormatStringUpperCase)
            {
                return dateTime.ToString(FullTimestampFormat, RunningCulture).ToUpper(RunningCulture);
            }
            return dateTime.ToString(FullTimestampFormat, RunningCulture);
        }

        /// <summary>
        /// Passing false for showMilliseconds gives exactly the one-argument overload's output.
        /// </summary>
        public static string DateTimeFullString(DateTime dateTime, bool showMilliseconds)
        {
            if (showMilliseconds)
            {
                if (FormatStringUpperCase)
                {
                    return dateTime.ToString(FullTimestampFormatWithMilliseconds, RunningCulture).ToUpper(RunningCulture);
                }
                return dateTime.ToString(FullTimestampFormatWithMilliseconds, RunningCulture);
            }
            else
            {
                return DateTimeFullString(dateTime);
            }
        }

        public static string DateTimeToShortDateString(DateTime dateTime)
        {
            if (FormatStringUpperCase)
            {
                return dateTime.ToString(DayPartTimestampFormat, RunningCulture).ToUpper(RunningCulture);
            }
            return dateTime.ToString(DayPartTimestampFormat, RunningCulture);

        }

        public static string DateTimeToLongTimeString(DateTime dateTime)
        {
            if (FormatStringUpperCase)
            {
                return dateTime.ToString(LongTimeFormat, RunningCulture).ToUpper(RunningCulture);
            }
            return dateTime.ToString(LongTimeFormat, RunningCulture);
        }

        public static string DateTimeToLongTimeString(DateTime dateTime, bool showMilliseconds)
        {
            if (showMilliseconds)
            {
                if (FormatStringUpperCase)
                {
                    return dateTime.ToString(LongTimeFormatWithMilliseconds, RunningCulture).ToUpper(RunningCulture);
                }
                return dateTime.ToString(LongTimeFormatWithMilliseconds, RunningCulture);
            }
            else
            {
                return DateTimeToLongTimeString(dateTime);
            }
        }
        
        /// <summary>
        /// Like DateTimeToMinuteString, this ignores FormatStringUpperCase.
        /// </summary>
        public static string DateTimeToShortTimeString(DateTime dateTime)
        {
            return dateTime.ToString(ShortTimeFormat, RunningCulture);
        }

        /// <summary>
        /// Takes a count of seconds and renders it in the unit the caller picks. An enum value not
        /// listed below gives an empty string.
        /// </summary>
        public static string OperationalHoursString(double operationalSeconds, TimeFormatTypes timeFormat)
        {
            var operationalHours = operationalSeconds / 3600.0;
            switch (timeFormat)
            {
                case TimeFormatTypes.HoursAndMinutesAndSeconds: //hh'h'mm:ss
                    {
                        // For example, 90061.4 rounds to 90061 seconds, which is 1 day 1:01:01.
                        // Days fold into hours, so hh is 1 + 24 = 25 and the result is
                        // "0025h01:01". Math.Round rounds halves to even, so 2.5 becomes 2. Hours
                        // above 9999 print with all their digits.
                        TimeSpan operationalTime = TimeSpan.FromSeconds(Math.Round(operationalSeconds));
                        int hh = operationalTime.Hours + 24 * operationalTime.Days;
                        int mm = operationalTime.Minutes;
                        int ss = operationalTime.Seconds;
                        return string.Format(CultureInfo.InvariantCulture, "{0:0000}h{1:00}:{2:00}", hh, mm, ss);
                    }
                case TimeFormatTypes.HoursAndMinutesAndSecondsColonSeparated: //hh:mm:ss
                    {
                        TimeSpan operationalTime = TimeSpan.FromSeconds(Math.Round(operationalSeconds));
                        int hh = operationalTime.Hours + 24 * operationalTime.Days;
                        int mm = operationalTime.Minutes;
                        int ss = operationalTime.Seconds;
                        return string.Format(CultureInfo.InvariantCulture, "{0:0000}:{1:00}:{2:00}", hh, mm, ss);
                    }
                case TimeFormatTypes.HoursOnly:
                    {
                        // The number is formatted with F4 under the current thread culture, so its
                        // decimal separator follows that culture even though the outer Format call
                        // is invariant. For example, 5400 seconds is 1.5 hours, shown as "1.5000"
                        // under an English culture.
                        return string.Format(CultureInfo.InvariantCulture, ExportResources.Str_Hours, operationalHours.ToString("F4"));
                    }
                case TimeFormatTypes.DaysOnly:
                    {
                        // Days are hours divided by 24, shown with five decimals. For example,
                        // 43200 seconds gives 0.5 days, shown as "0.50000".
                        var operationalDays = operationalHours / 24.0;
                        return string.Format(CultureInfo.InvariantCulture, ExportResources.Str_Days, operationalDays.ToString("F5"));
                    }
                case TimeFormatTypes.Seconds:
                    {
                        // F0 rounds to a whole number of seconds.
                        return string.Format(CultureInfo.InvariantCulture, ExportResources.Str_Seconds, operationalSeconds.ToString("F0"));
                    }
                default:
                    return String.Empty;
            }

        }

        /// <summary>
        /// Minutes and seconds are shared by both layouts; only the hour part differs between them.
        /// </summary>
        public static string GetReportDuration(TimeSpan duration, ReportDurationFormat reportDurationFormat)
        {
            int mm = duration.Minutes;
            int ss = duration.Seconds;

            //hh:mm:ss format if duration is 24 hours or less, or if isn't appropriate to use
            //a different format.
            if (duration.TotalHours <= 24.0 || reportDurationFormat != ReportDurationFormat.LongFormatIfAppropriate)
            {                
                // Days fold into hours, so 30 hours prints as "30:00:00". Exactly 24 hours also
                // stays in this layout, as "24:00:00".
                int hh = duration.Hours + 24 * duration.Days;
                return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", hh, mm, ss);
            }

            //dd hh:mm:ss
            int dayCount = duration.Days;
            // This layout is reached only for durations over 24 hours with
            // LongFormatIfAppropriate. For example, 30 hours gives "1d 06:00:00".
            int hourCount = duration.Hours;
            return string.Format
                (CultureInfo.InvariantCulture, "{0}d {1:00}:{2:00}:{3:00}", dayCount, hourCount, mm, ss);
        }

        /// <summary>
        /// Returns a provider for string.Format or ToString calls that formats DateTime arguments
        /// with the given pattern, the running culture and the upper-case setting.
        /// </summary>
        public static IFormatProvider CreateFormatProvider(string formatString)
        {
            return new DateTimeFormatProvider(formatString, RunningCulture, FormatStringUpperCase);
        }

        /// <summary>
        /// Without overrides, this produces a sortable, culture-independent yyyyMMdd-HHmmss stamp;
        /// for example, 9:05:03 gives a time part of "090503". When an override is set, the
        /// formatted text is used instead, after characters invalid in file names are replaced.
        /// </summary>
        public static string CreateFileNameTimestamp(DateTime timestamp)
        {
            string datePart = string.IsNullOrEmpty(DateFormatString)
                                  ? string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}", timestamp.Year, timestamp.Month, timestamp.Day)
                                  : DateTimeToShortDateString(timestamp);
            string timePart = string.IsNullOrEmpty(TimeFormatString)
                                  ? string.Format(CultureInfo.InvariantCulture, "{0:00}{1:00}{2:00}", timestamp.Hour, timestamp.Minute, timestamp.Second)
                                  : DateTimeToLongTimeString(timestamp);                     
            return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", ToFileNameSafe(datePart), ToFileNameSafe(timePart));
        }

        /// <summary>
        /// Each character that Path.GetInvalidFileNameChars reports for the platform becomes '_',
        /// so the slashes in "dd/MM/yyyy" output turn into underscores.
        /// </summary>
        private static string ToFileNameSafe(string value)
        {
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                value = value.Replace(invalidChar, '_');
            }
            return value;
        }

        #region Format String Helpers

        // Private helper class allowing easy formatting of upper- and lowercase months.
        private class DateTimeFormatProvider : IFormatProvider, ICustomFormatter
        {
            private readonly string _formatString;
            private readonly CultureInfo _culture;
            private readonly bool _toUpperCase;

            public DateTimeFormatProvider(string formatString, CultureInfo culture, bool toUpperCase)
            {
                _formatString = formatString;
                _culture = culture;
                _toUpperCase = toUpperCase;
            }

            /// <summary>
            /// Hands itself out only when asked for ICustomFormatter. string.Format asks for that
            /// type, and returning null for any other type makes callers use their default
            /// formatting.
            /// </summary>
            public object GetFormat(Type formatType)
            {
                if (formatType != typeof(ICustomFormatter))
                {
                    return null;
                }
                return this;
            }

            /// <summary>
            /// The placeholder's own format text is ignored, and the pattern given at construction
            /// is always used. Equals here is object's reference equality, so only calls routed
            /// through this same provider instance are handled.
            /// </summary>
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (!Equals(formatProvider))
                {
                    return null;
                }

                if (arg is DateTime) {
                    var dateTimeArg = (DateTime) arg;
                    if (_toUpperCase) {
                        return dateTimeArg.ToString(_formatString, _culture).ToUpper(_culture);
                    }
                    return dateTimeArg.ToString(_formatString, _culture);
                }
                // Returning null for non-DateTime arguments lets string.Format fall back to the
                // argument's own formatting.
                return null;
            }
        }
        
        /// <summary>
        /// Locates the settings file through PathUtilities, using the branding settings path and
        /// file name, and deserializes it into DateTimeOverrides with XmlSerializer.
        /// </summary>
        private static DateTimeOverrides LoadOverrideSettings()
        {
            try
            {
                var datetimeOverridesPath = PathUtilities.GetLoadFile(BrandingResources.SettingsPath, BrandingResources.SettingsFileName);
                // A missing file, an unreadable file or malformed XML all end in an empty
                // overrides object, so callers see defaults rather than an exception.
                if (File.Exists(datetimeOverridesPath))
                {
                    var serializer = new XmlSerializer(typeof (DateTimeOverrides));
                    // DTD processing is prohibited and no resolver is set, so a document that
                    // contains a DTD throws, and the catch below handles it.
                    using (var stream = new FileStream(datetimeOverridesPath, FileMode.Open, FileAccess.Read))
                    using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        return (DateTimeOverrides) serializer.Deserialize(reader);
                    }
                }
            }
            catch (Exception)
            {
                // falls through to default case
            }
            return new DateTimeOverrides();
        }

        private static bool IsValidFormatString(string formatString) {
            if (string.IsNullOrEmpty(formatString)) {
                return false;
            }
            string formatTestString;
            bool isValid;
            try {
                // A pattern counts as valid if it formats the current time without throwing. An
                // unknown single-letter standard specifier such as "Q" raises FormatException and
                // is rejected.
                formatTestString = DateTime.Now.ToString(formatString, RunningCulture);
                isValid = !string.IsNullOrEmpty(formatTestString);
            } catch (Exception) {
                isValid = false;
            }
            return isValid;
        }

        private static bool IsValidCulture(string formatStringCulture) {
            if (string.IsNullOrEmpty(formatStringCulture)) {
                return false;
            }
            try {
                // An unknown culture name makes the constructor throw; the exception is caught and
                // the name is reported as invalid.
                var culture = new CultureInfo(formatStringCulture);
                return !string.IsNullOrEmpty(culture.TwoLetterISOLanguageName);
            } catch (Exception) {
                return false;
            }
        }

        #endregion

    }
}
