/*
 * Contracts for a target: its layout defaults, guidelines, palette, image and font settings, and
 * nodes, and for importing, exporting and validating it. ITarget holds the settings and raises an
 * event when they change. Its SettingsAccess gives an ITargetSettingsAccess whose Target property
 * points back to a target. Validation fills a list of ITargetValidationResult entries. Each entry
 * pairs a result string with a dirty flag for each checked field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Jalvirio.Diagramer.Interfaces
{
    /// <summary>
    /// Implementers must also supply Clone and a typed Equals(ITarget), since both interfaces are
    /// inherited.
    /// </summary>
    public interface ITarget : ICloneable, IEquatable<ITarget>
    {
        /// <summary>
        /// OnTargetSettingsChangeEvent
        /// </summary>
        event EventHandler<TargetChangeEventArgs> OnTargetSettingsChangeEvent;

        /// <summary>
        /// This is the entry point for node access, file checks, export, import and validation.
        /// </summary>
        ITargetSettingsAccess SettingsAccess { get; }
        
        // Guidelines
        bool HasHorizontalGuidelines { get; }

        List<IDocumentGuideline> Guidelines { get; }
        
        // Color palette
        bool HasColorPalette { get; }
        
        List<Color> ColorPalette { get; }
        
        // Default values
        Color DefaultFillColor { get; }
        
        Color DefaultBorderColor { get; }
        
        Color DefaultTextColor { get; }
        
        Color DefaultTextBorderColor { get; }

        // Default Values
        String DefaultFontFamily { get; }
        String DefaultChannelName { get; }

        Guid Uuid { get; }
        string Name { get; set;}
        int Width { get; }
        int Height { get; }
        TargetKeys Target { get; }
        /// <summary>
        /// Several settings come in pairs: a settable string with an Xml prefix and a read-only
        /// typed value, such as XmlFontSize and FontSize.
        /// </summary>
        string XmlTarget { get; set;}
        string ImageFilePath { get; set; }
        String ImageLastBrowseDirPath { get; set; }
        int ImageWidth { get ; }
        int ImageHeight { get; }
        bool IsImageAutoScaleActiv { get; }
        string XmlFontSize { get; set; }
        FontSizeKeys FontSize { get; }
        String[] FontFamilies{ get; }
        string XmlTextOrientation { get; set; }
        TextOrientationKeys TextOrientation { get; }
        String XmlChannelDescriptionVisibility { get; set; }
        ChannelDescriptionVisibilityKeys ChannelDescriptionVisibility { get; }
        int MaxNodeCount { get; }
        int GroupNumber { get; set; }
        ImageFormatKeys ImageFormat { get; }
    }

    public interface ITargetSettingsAccess
    {
        bool HasNodes { get; }

        bool IsExportable { get; }

        /// <summary>
        /// Returns a bool and passes the resolved image path back through the out parameter.
        /// Callers should read imageFilePath only after checking the result.
        /// </summary>
        bool ExistsImageFile(string iniFilePath, out string imageFilePath);

        string GetImageFilePath(string dirPath);

        ITarget Target { get; }

        List<INode> Nodes { get; }

        /// <summary>
        /// Exports a document
        /// </summary>
        /// <param name="dirPath">The destination directory</param>
        /// <returns>
        /// String.Empty if the document is successfully exported or an error message [language key]
        /// </returns>
        String Export(string dirPath);

        /// <summary>
        /// Imports a document
        /// </summary>
        /// <param name="filePath">Path to the *.ini file</param>
        /// <returns>
        /// true if successful; otherwise false
        /// </returns>
        bool Import(string filePath);

        /// <summary>
        /// Three things come back from one call: the per-file results, an overall dirty flag and a
        /// dictionary of file information keyed by string.
        /// </summary>
        List<ITargetValidationResult> Validate(string filePath, out bool isDirty, out Dictionary<string, string> fileInfos);
    }

    /// <summary>
    /// Each checked field has a result string and a settable dirty flag. IsDirty is read-only, so
    /// implementations work it out themselves.
    /// </summary>
    public interface ITargetValidationResult
    {
        bool IsDirty { get; }

        string FileName { get; set; }
        string[] FileNameInfo { get; set; }
        bool IsActive { get; set; }

        string ChannelNumberResult { get; set; }
        bool IsChannelNumberDirty { get; set; }

        string ChannelNameResult { get; set; }
        bool IsChannelNameDirty { get; set; }

        string FontSizeResult { get; set; }
        bool IsFontSizeDirty { get; set; }

        string TextOrientationResult { get; set; }
        bool IsTextOrientationDirty { get; set; }

        string LocationXResult { get; set; }
        bool IsLocationXDirty { get; set; }

        string LocationYResult { get; set; }
        bool IsLocationYDirty { get; set; }

        string IsChannelShownResult { get; set; }
        bool IsChannelShownDirty { get; set; }
    }
}
