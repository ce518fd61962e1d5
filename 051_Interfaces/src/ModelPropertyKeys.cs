/*
 * Bit-flag keys name model settings, such as paths, logging options, window layout and export
 * choices, so a set of them can travel as one long value. Each key holds a single distinct bit, so
 * keys combine with bitwise OR and are tested with AND or HasFlag.
 */
using System;

namespace Jalvirio.Diagramer.Interfaces
{
    /// <summary>
    /// Flags makes ToString list combined members, e.g. IsAutoRefresh | IsLogging is 4 | 16 = 20
    /// and prints as both names.
    /// </summary>
    [Flags]
    public enum ModelPropertyKeys : long
    {
        /// <summary>
        /// None is the empty set, and HasFlag(None) is true for any value.
        /// </summary>
        None                            = 0,
        LastDocumentPath                = 1,
        DeleteExistingImageFile         = 2,
        IsAutoRefresh                   = 4,
        IsAutoRestartAfterLanguageChange= 8,
        IsLogging                       = 16,
        LogPath                         = 32,
        XmlLogLevel                     = 64,
        XmlLanguage                     = 128,
        ShowExitDialog                  = 256,
        ShowOuputView                   = 512,
        ShowStatusBarView               = 1024,
        MaxLogFileSize                  = 2048,
        FormSize                        = 4096,
        FormLocation                    = 8192,
        SplitterDistance                = 16384,
        ExportFilePath                  = 32768,
        ImportFilePath                  = 65536,
        OpenIniFileAfterExport          = 131072,
        OpenImageFileAfterExport        = 262144,
        OpenPathAfterExport             = 524288,
        OpenLastDocumentAtStartup       = 1048576,
        ShowHiddenExpertTab             = 2097152,
        ExportTargetNodes               = 4194304,
        ExportGuideLines                = 8388608,
        ExportEmptyBackground           = 16777216,
        SplitterDistance2               = 33554432,
        ChangeLanguage                  = 67108864,
        LogMessageType                  = 134217728,
        /// <summary>
        /// All joins only the seventeen keys from LastDocumentPath to ImportFilePath, bits 0 to 16,
        /// giving 131071; OpenIniFileAfterExport and later keys stay outside it.
        /// </summary>
        All                             = LastDocumentPath
                                              | DeleteExistingImageFile 
                                              | IsAutoRefresh 
                                              | IsAutoRestartAfterLanguageChange 
                                              | IsLogging
                                              | LogPath 
                                              | XmlLogLevel 
                                              | XmlLanguage 
                                              | ShowExitDialog 
                                              | ShowOuputView 
                                              | ShowStatusBarView 
                                              | MaxLogFileSize
                                              | FormSize
                                              | FormLocation
                                              | SplitterDistance
                                              | ExportFilePath
                                              | ImportFilePath
    }
}
