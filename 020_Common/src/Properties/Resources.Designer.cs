namespace Jalvirio.Fdm.Common.Resources.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in Jalvirio.Fdm.Common.Resources.Properties.Resources.resx.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.Resources.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string DeleteTimeoutMultiplicator {
            get {
                return ResourceManager.GetString("DeleteTimeoutMultiplicator", resourceCulture);
            }
        }
        
        public static string ExportAlarmReportFileName {
            get {
                return ResourceManager.GetString("ExportAlarmReportFileName", resourceCulture);
            }
        }
        
        public static string ExportAlarmReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportAlarmReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportCutoffChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportCutoffChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportCutoffChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportCutoffChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportDailyChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportDailyChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportDailyChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportDailyChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportDefaultFilename {
            get {
                return ResourceManager.GetString("ExportDefaultFilename", resourceCulture);
            }
        }
        
        public static string ExportEventsFileName {
            get {
                return ResourceManager.GetString("ExportEventsFileName", resourceCulture);
            }
        }
        
        public static string ExportEventsWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportEventsWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportExternalChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportExternalChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportExternalChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportExternalChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportExternalWaterReportFileName {
            get {
                return ResourceManager.GetString("ExportExternalWaterReportFileName", resourceCulture);
            }
        }
        
        public static string ExportExternalWaterReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportExternalWaterReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportExternalXChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportExternalXChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportExternalXChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportExternalXChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportHourChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportHourChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportHourChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportHourChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportInstantaneousChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportInstantaneousChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportInstantaneousChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportInstantaneousChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportIntermediateChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportIntermediateChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportIntermediateChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportIntermediateChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportIntermediateXChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportIntermediateXChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportIntermediateXChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportIntermediateXChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportMinuteChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportMinuteChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportMinuteChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportMinuteChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportMonthlyChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportMonthlyChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportMonthlyChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportMonthlyChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportValueFileName {
            get {
                return ResourceManager.GetString("ExportValueFileName", resourceCulture);
            }
        }
        
        public static string ExportValueWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportValueWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportWasteWaterReportFileName {
            get {
                return ResourceManager.GetString("ExportWasteWaterReportFileName", resourceCulture);
            }
        }
        
        public static string ExportWasteWaterReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportWasteWaterReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportWeeklyChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportWeeklyChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportWeeklyChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportWeeklyChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static string ExportYearlyChannelReportFileName {
            get {
                return ResourceManager.GetString("ExportYearlyChannelReportFileName", resourceCulture);
            }
        }
        
        public static string ExportYearlyChannelReportWithTimeStampFileName {
            get {
                return ResourceManager.GetString("ExportYearlyChannelReportWithTimeStampFileName", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap forbidden {
            get {
                object obj = ResourceManager.GetObject("forbidden", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap information {
            get {
                object obj = ResourceManager.GetObject("information", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string UACRegPath {
            get {
                return ResourceManager.GetString("UACRegPath", resourceCulture);
            }
        }
    }
}
