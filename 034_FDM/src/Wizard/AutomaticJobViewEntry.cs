using System;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
	/// <summary>
	/// Holds basic data for a automatic job.
	/// Shown in list views and entry checker.
	/// </summary>
	class AutomaticJobViewEntry
	{
		#region Public

        /// <summary>
        /// ID in database
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// Is Running flag in database
        /// </summary>
        public bool IsRunning { get; set; }
		/// <summary>
		/// Indicates if a job is activ or not.
		/// </summary>
		public bool Activ { get; set; }
		/// <summary>
		/// Or as saved in the database: template name.
		/// </summary>
		public string TemplateDevice { get; set; }
		/// <summary>
		/// The job name
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Start time of the job.
		/// </summary>
		public string StartTime { get; set; }
        /// <summary>
        /// Next fire time of the job.
        /// </summary>
        public string FireTime { get; set; }
        /// <summary>
        /// Last fire time of the job.
        /// </summary>
        public string PreviousFireTime { get; set; }
        /// <summary>
        /// Time when the job will fire next.
        /// </summary>
        public string NextFireTime { get; set; }
        /// <summary>
        /// Type of job as Int
        /// </summary>
        public int TypeKey { get; set; }
        /// <summary>
        /// Indicates if a job is allowed or not.
        /// </summary>
        public bool IsAllowed { get; set; }
        /// <summary>
        /// Database ID of the device or template
        /// </summary>
        public long DeviceOrTemplateId { get; set; }
        /// <summary>
        /// Database ID of the device type
        /// </summary>
        public int DeviceType { get; set; }
        /// <summary>
        /// Simple number for info type
        /// </summary>
        public int InfoKey { get; set; }

        /// <summary>
        /// Description off the last fire trigger state. True if succeeded, false if failed.
        /// </summary>
        public bool HasSucceeded { get; set; }

        public string ServiceMachine { get; set; }

		#endregion
	}
}
