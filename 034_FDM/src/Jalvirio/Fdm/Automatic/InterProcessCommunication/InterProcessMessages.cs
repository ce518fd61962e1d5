/*
 * Defines the messages passed by value between the automatic service and its clients, and each one
 * carries the sender's name through InterProcessMessageBase. The classes are marked Serializable,
 * so an instance is copied across the process boundary instead of being referenced, and a receiver
 * tells the messages apart by their runtime type. The constructors only copy their arguments into
 * properties with public setters, so a message holds no other state.
 */
using System;

namespace Jalvirio.Fdm.Automatic.InterProcessCommunication
{
    [Serializable]
    public class InterProcessPingMessage : InterProcessMessageBase
    {
        public InterProcessPingMessage(string sender) : base(sender)
        {
            // Set once at construction from the sender's local clock. ToBinary packs the ticks and
            // the DateTimeKind into one long, and DateTime.FromBinary restores the same local time
            // from it.
            TimeStamp = DateTime.Now.ToBinary();
        }

        public long TimeStamp { get; set; }
    }

    [Serializable]
    public class InterProcessTextMessage : InterProcessMessageBase
    {
        public InterProcessTextMessage(string text, string sender) : base(sender)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    [Serializable]
    public class InterProcessBuisyMessage : InterProcessMessageBase
    {
        /// <summary>
        /// Carries one flag, so a receiver learns only whether the sender is busy, not which work
        /// keeps it busy.
        /// </summary>
        public InterProcessBuisyMessage(bool isBuisy, string sender) : base(sender)
        {
            IsBuisy = isBuisy;
        }

        public bool IsBuisy { get; set; }
    }

    /// <summary>
    /// Carries nothing beyond Sender, so only its runtime type tells it apart from
    /// InterProcessDatabaseMessage, which is equally empty.
    /// </summary>
    [Serializable]
    public class InterProcessSingleStateMessage : InterProcessMessageBase
    {
        public InterProcessSingleStateMessage(string sender) : base(sender)
        {
        }
    }

    [Serializable]
    public class InterProcessDatabaseMessage : InterProcessMessageBase
    {
        public InterProcessDatabaseMessage(string sender) : base(sender)
        {
        }
    }

    [Serializable]
    public class InterProcessStateMessage : InterProcessMessageBase
    {
        /// <summary>
        /// The ten positional bool parameters are copied to the properties of the same name. The
        /// compiler cannot catch two swapped arguments, so callers must keep this exact order.
        /// </summary>
        public InterProcessStateMessage(bool isServiceActiv, bool isReadValues, bool isDeleteValues, bool isBinaryExport,
            bool isExcelExport, bool isPrintTemplate, bool isTimeSynchronize, bool isPdfExport, bool isWebExport,
            bool isCertificationExport, string sender) : base(sender)
        {
            IsServiceActiv = isServiceActiv;
            IsReadValues = isReadValues;
            IsDeleteValues = isDeleteValues;
            IsBinaryExport = isBinaryExport;
            IsExcelExport = isExcelExport;
            IsPrintTemplate = isPrintTemplate;
            IsTimeSynchronize = isTimeSynchronize;
            IsPdfExport = isPdfExport;
            IsWebExport = isWebExport;
            IsCertificationExport = isCertificationExport;
        }

        public bool IsServiceActiv { get; set; }
        public bool IsReadValues { get; set; }
        public bool IsDeleteValues { get; set; }
        public bool IsBinaryExport { get; set; }
        public bool IsExcelExport { get; set; }
        public bool IsPrintTemplate { get; set; }
        public bool IsTimeSynchronize { get; set; }
        public bool IsPdfExport { get; set; }
        public bool IsWebExport { get; set; }
        public bool IsCertificationExport { get; set; }
    }

    [Serializable]
    public class InterProcessErrorMessage : InterProcessMessageBase
    {
        /// <summary>
        /// Only None is numbered explicitly, and the rest take 1 to 8 in declaration order
        /// (PrintError = 1, CertificateExportError = 8). Inserting a member shifts the number of
        /// every member after it.
        /// </summary>
        public enum ErrorIds
        {
            None = 0,
            PrintError,
            ReadValuesFromDeviceFailed,
            PdfReportExportFailed,
            UnknownExportError,
            FdmAutomaticDeleteValuesJob,
            FailedToExportMultiTemplatePdfFile,
            RequestFailedMeasurementCanNotDownload,
            CertificateExportError
        }

        public InterProcessErrorMessage(ErrorIds errorId, string errorText, string infoText, string sender) : base(sender)
        {
            ErrorId = errorId;
            ErrorText = errorText;
            InfoText = infoText;
        }

        public ErrorIds ErrorId { get; set; }
        public string ErrorText { get; set; }
        public string InfoText { get; set; }
    }

    /// <summary>
    /// A job's settings and state; sent without settings it asks for (or announces) a change of all job settings.
    /// </summary>
    [Serializable]
    public class InterProcessJobSettingsMessage : InterProcessMessageBase
    {
        /// <summary>
        /// Leaves JobId at 0, IsActiv and IsRunning false, JobType at JobTypeKeys.None and every
        /// string null, so the message carries no job data at all.
        /// </summary>
        public InterProcessJobSettingsMessage(string sender) : base(sender)
        {
        }

        public InterProcessJobSettingsMessage(string sender, long jobId, bool isActiv, string deviceTemplateDescription,
            JobTypeKeys jobType, string jobName, string description, string nextFireTime, string previousFireTime,
            string fireTime, string startTime, bool isRunning) : base(sender)
        {
            JobId = jobId;
            IsActiv = isActiv;
            DeviceTemplateDescription = deviceTemplateDescription;
            JobType = jobType;
            JobName = jobName;
            Description = description;
            NextFireTime = nextFireTime;
            PreviousFireTime = previousFireTime;
            FireTime = fireTime;
            StartTime = startTime;
            IsRunning = isRunning;
        }

        public long JobId { get; set; }
        public bool IsActiv { get; set; }
        public string DeviceTemplateDescription { get; set; }
        public JobTypeKeys JobType { get; set; }
        public string JobName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The fire and start times travel as strings, so the receiver gets the text as the sender
        /// formatted it, not a DateTime it could compare or reformat.
        /// </summary>
        public string NextFireTime { get; set; }
        public string PreviousFireTime { get; set; }
        public string FireTime { get; set; }
        public string StartTime { get; set; }
        public bool IsRunning { get; set; }
    }
}
