using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Jalvirio.Diagramer.Interfaces
{
    public interface IModel : ICloneable
    {
        /// <summary>
        /// OnModelChangeEvent
        /// </summary>
        event EventHandler<ModelEventArgs> OnModelChangeEvent;

        /// <summary>
        /// Begin updating of several properties of the model
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// End updating of several properties of the model
        /// </summary>
        void EndUpdate();

        /// <summary>
        /// End updating of several properties of the model and fire the changes
        /// </summary>
        void EndUpdateAndFireChanges();

        /// <summary>
        /// Gets or sets a value if hidden expert tab should be shown
        /// </summary>
        bool ShowHiddenExportSettingsTab { get; set; }

        /// <summary>
        /// Gets or sets a value if target nodes are exported
        /// </summary>
        bool ExportTargetNodes { get; set; }

        /// <summary>
        /// Gets or sets a value if guidelines are exported
        /// </summary>
        bool ExportGuidelines { get; set; }

        /// <summary>
        /// Gets or sets a value if the background should be deleted after export
        /// </summary>
        bool ExportEmptyBackground { get; set; }

        /// <summary>
        /// Gets or sets last opened Document
        /// </summary>
        String LastDocumentPath { get; set; }

        /// <summary>
        /// Gets or sets last the path to the opened documents
        /// </summary>
        List<String> DocumentHistory { get; set; }

        /// <summary>
        /// Gets or sets value if opening the last document is activ
        /// </summary>
        bool IsAutoOpenLastDocument { get; set; }

        /// <summary>
        /// Gets or sets value if existing image should be deleted
        /// </summary>
        bool DeleteExistingImageFile { get; set; }

        /// <summary>
        /// Gets or sets value if automatic refresh is enabled
        /// </summary>
        bool IsAutoRefresh { get; set; }

        /// <summary>
        /// Gets or sets true if the application should restart automatically if the language changes
        /// </summary>
        bool IsAutoRestartAfterLanguageChange { get; set; }

        /// <summary>
        /// Gets or sets value if logging is activ
        /// </summary>
        bool IsLogging { get; set; }

        /// <summary>
        /// Gets or sets path to the log file
        /// </summary>
        String LogPath { get; set; }

        /// <summary>
        /// Gets or sets the current log level as string
        /// </summary>
        String XmlLogLevel { get; set; }

        /// <summary>
        /// Gets the current log level (read only)
        /// </summary>
        LogLevels LogLevel { get; }

        /// <summary>
        /// Gets or sets the current language as string
        /// </summary>
        String XmlLanguage { get; set; }

        /// <summary>
        /// Gets the current language
        /// </summary>
        CultureInfo Language { get; }

        /// <summary>
        /// Gets or sets value if the exit dialog should be shown
        /// </summary>
        bool ShowExitDialog { get; set; }

        /// <summary>
        /// Gets or sets value if the output view is shown
        /// </summary>
        bool ShowOuputView { get; set; }

        /// <summary>
        /// Gets or sets value if the status bar is shown
        /// </summary>
        bool ShowStatusBarView { get; set; }

        /// <summary>
        /// Gets or sets size of the log file in bytes
        /// </summary>
        Int64 MaxLogFileSize { get; set; }

        /// <summary>
        /// Gets or sets the size of the application's main window
        /// </summary>
        Size FormSize { get; set; }

        /// <summary>
        /// Gets or sets the location of the application's main window
        /// </summary>
        Point FormLocation { get; set; }

        /// <summary>
        /// Gets or sets the position of the top splitter
        /// </summary>
        int SplitterDistance { get; set; }
        int SplitterDistance2 { get; set; }

        String ExportFilePath { get; set; }
        String ImportFilePath { get; set; }
        string Path { get; set; }

        bool OpenIniFileAfterExport { get; set; }
        bool OpenImageFileAfterExport { get; set; }
        bool OpenPathAfterExport { get; set; }

        /// <summary>
        /// Set the properties with the new values
        /// </summary>
        /// <param name="updateKeys">keys of the updated properties</param>
        /// <param name="copy">the copy that holds the new property values</param>
        void Update(ModelPropertyKeys updateKeys, IModel copy);
    }
}
