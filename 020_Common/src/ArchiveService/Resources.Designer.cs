namespace Jalvirio.Fdm.Common.Resources.ArchiveService {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in Jalvirio.Fdm.Common.Resources.ArchiveService.Resources.resx.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.Resources.ArchiveService.Resources", typeof(Resources).Assembly);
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
        
        public static string Str_SplitFileStream_CouldNotOpenFile {
            get {
                return ResourceManager.GetString("Str_SplitFileStream_CouldNotOpenFile", resourceCulture);
            }
        }
        
        public static string Str_SplitFileStream_ReadAndWriteModeNotSupported {
            get {
                return ResourceManager.GetString("Str_SplitFileStream_ReadAndWriteModeNotSupported", resourceCulture);
            }
        }
        
        public static string Str_SplitFileStream_VolumeSizeTooLow {
            get {
                return ResourceManager.GetString("Str_SplitFileStream_VolumeSizeTooLow", resourceCulture);
            }
        }
        
        public static string Str_ZipStream_CouldNotRetrieveDataFromFile {
            get {
                return ResourceManager.GetString("Str_ZipStream_CouldNotRetrieveDataFromFile", resourceCulture);
            }
        }
        
        public static string Str_ZipStream_InvalidValue {
            get {
                return ResourceManager.GetString("Str_ZipStream_InvalidValue", resourceCulture);
            }
        }
        
        public static string Str_ZipStream_ReadOnlyModeFileMustExist {
            get {
                return ResourceManager.GetString("Str_ZipStream_ReadOnlyModeFileMustExist", resourceCulture);
            }
        }
        
        public static string Str_ZipStream_UnsupportedMode {
            get {
                return ResourceManager.GetString("Str_ZipStream_UnsupportedMode", resourceCulture);
            }
        }
        
        public static string Str_ZipStream_WriteOnlyModeDirMustExist {
            get {
                return ResourceManager.GetString("Str_ZipStream_WriteOnlyModeDirMustExist", resourceCulture);
            }
        }
        
        public static string Str_ZipStreamException_FileCorrupt {
            get {
                return ResourceManager.GetString("Str_ZipStreamException_FileCorrupt", resourceCulture);
            }
        }
        
        public static string Str_ZipStreamException_NotZipStreamFile {
            get {
                return ResourceManager.GetString("Str_ZipStreamException_NotZipStreamFile", resourceCulture);
            }
        }
    }
}
