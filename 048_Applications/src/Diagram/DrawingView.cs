using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;
using ImageQuantizer;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using EventHandler = Jalvirio.Diagramer.Common.EventHandler;

namespace Jalvirio.Diagramer.Application.Diagram
{
    /// <summary>
    /// Windows Forms drawing view that exports the diagram background as an 8-bit indexed BMP,
    /// temporarily hiding editing aids while it renders, and reports failures through the shared
    /// event publisher instead of throwing.
    /// </summary>
    [Serializable]
    public class DrawingView : NDrawingView
    {

        /// <summary>
        /// Inserted just before the file extension and then filled by string.Format, so "bg.bmp"
        /// becomes "bg ({0}).bmp" and then "bg (1).bmp", "bg (2).bmp" and so on.
        /// </summary>
        private const string numberPattern = " ({0})";
    
        #region Constructors
        public DrawingView()
        {
            Publisher = EventHandler.Instance;
        }
        #endregion Constructors

        #region Private Properties

        /// <summary>
        /// Reads through Controlling, so Initialze must have been called first or any use of Model
        /// fails with a null reference.
        /// </summary>
        private IModel Model
        {
            get
            {
                return Controlling.Model;
            }
        }

        private EventHandler Publisher { get; set; }

        #endregion Private Properties

        #region Private Methods
        /// <summary>
        /// Captures the current grid, port and border visibility before hiding them, and applies
        /// the model's export choices for target nodes and guidelines. The outputs are given
        /// defaults before the try block, so if a step throws, AfterBackgroundSaving restores those
        /// defaults rather than the real earlier state.
        /// </summary>
        private void BeforeBackgroundSaving(out bool isBorderVisible, out bool isGridVisible, out bool arePortsVisible)
        {
            isBorderVisible = false;
            isGridVisible = true;
            arePortsVisible = true;
            try
            {
                BeginInit();
                Document.BeginInit();
                isGridVisible = Grid.Visible;
                Grid.Visible = false;
                arePortsVisible = GlobalVisibility.ShowPorts;
                GlobalVisibility.ShowPorts = false;
                isBorderVisible = ((DrawingDocument)Document).IsBorderSytleVisible();
                ((DrawingDocument)Document).SetBorderStyleVisible(false, this);
                ((DrawingDocument)Document).SetTargetElementsVisible(Model.ExportTargetNodes);
                ((DrawingDocument)Document).SetHorizontelGuidelinesVisible(Model.ExportGuidelines);
                Document.EndInit();
                EndInit();
            }
            catch (Exception ex)
            {
                Publisher.Publish(this, Strings.TargetExportBackImageBeforeError, PublishLevels.Error,ex);
            }
        }
        /// <summary>
        /// Puts grid, ports and border back from the captured values, but always turns target
        /// elements and horizontal guidelines back on rather than restoring their earlier state.
        /// </summary>
        private void AfterBackgroundSaving(bool isBorderVisible, bool isGridVisible, bool arePortsVisible)
        {
            try
            {
                BeginInit();
                Document.BeginInit();
                Grid.Visible = isGridVisible;
                GlobalVisibility.ShowPorts = arePortsVisible;
                ((DrawingDocument)Document).SetBorderStyleVisible(isBorderVisible, this);
                ((DrawingDocument)Document).SetTargetElementsVisible(true);
                ((DrawingDocument)Document).SetHorizontelGuidelinesVisible(true);
                Document.EndInit();
                EndInit();
            }
            catch (Exception ex)
            {
                Publisher.Publish(this, Strings.TargetExportBackImageBeforeError, PublishLevels.Error, ex);
            }
        }

        /// <summary>
        /// Returns true when the path is free to write: either absent, deleted or renamed aside.
        /// Returns false when another process holds the file (after telling the user) or an
        /// IOException occurs; other exception types propagate to the caller.
        /// </summary>
        private bool MoveOrDeleteExistingFile(string imageFilePath)
        {
            try
            {
                if (File.Exists(imageFilePath))
                {
                    if (IsFileUsed(imageFilePath))
                    {
                        MessageBox.Show(string.Format(Strings.TargetExportBackImageFileInUseError, imageFilePath),
                            Strings.Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    if (Model.DeleteExistingImageFile)
                    {
                        File.Delete(imageFilePath);
                    }
                    else
                    {
                        MoveFile(imageFilePath);
                    }
                }
                return true;
            }
            catch (IOException ex)
            {
                Publisher.Publish(this, Strings.TargetExportBackImageBeforeError, PublishLevels.Error, ex);
            }
            return false;
        }

        private void MoveFile(string imageFilePath)
        {
            string nextAvailableFileName = NextAvailableFileName(imageFilePath);
            if (string.IsNullOrEmpty(nextAvailableFileName))
            {
                return;
            }
            File.Move(imageFilePath, nextAvailableFileName);
        }

        /// <summary>
        /// Finds a numbered name using an exponential search followed by a binary search, keeping
        /// the invariant that number min exists and number max does not.
        /// </summary>
        private string NextAvailableFileName(string imageFilePath)
        {
            imageFilePath = imageFilePath.Insert(imageFilePath.LastIndexOf(Path.GetExtension(imageFilePath), StringComparison.Ordinal), numberPattern);
            var actualFileName = string.Format(imageFilePath, 1);
            if (!File.Exists(actualFileName)) return actualFileName;
            // Example with (1), (2) and (3) present: (2) exists, so min=2 and max=4; (4) is
            // missing. Then pivot 3 exists, so min=3, and the loop ends returning (4). If the
            // numbering has gaps, the result is some free number after an existing one, not
            // necessarily the lowest free number.
            int min = 1, max = 2;
            while (File.Exists(string.Format(imageFilePath, max)))
            {
                min = max;
                max *= 2;
            }
            while (max != min + 1)
            {
                int pivot = (max + min) / 2;
                if (File.Exists(string.Format(imageFilePath, pivot)))
                {
                    min = pivot;
                }
                else
                {
                    max = pivot;
                }
            }
            return string.Format(imageFilePath, max);
        }
        /// <summary>
        /// Opening with FileShare.None fails with an IOException while any other handle is open,
        /// which counts here as "in use"; other exception types, such as access denial, are not
        /// caught.
        /// </summary>
        private bool IsFileUsed(string filePath)
        {
            try
            {
                using (new FileInfo(filePath).Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                return true;
            }
            return false;
        }

        #endregion Private Methods

        #region Initialization

        public void Initialze(IController controller)
        {
            Controlling = controller;
        }
   
        #endregion Initialization
    
        #region Public Properties

        public IController Controlling { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Messages raised by the base view are discarded by this empty override.
        /// </summary>
        public override void ShowMessage(string message)
        {
        }

        /// <summary>
        /// A background counts as exportable when it has background nodes or an image fill. A
        /// colour fill counts only if it is not white, or if the model asks for empty backgrounds
        /// to be exported. Any other fill type yields false.
        /// </summary>
        public bool IsBackgroundExportable()
        {
            var doc = (DrawingDocument)Document;
            if (doc.ExistsBackgroundNodes)
            {
                return true;
            }
            var imgStype = Document.BackgroundStyle.FillStyle as Nevron.GraphicsCore.NImageFillStyle;

            if (imgStype!=null)
            {
                return true;
            }
            var backgroundColor = Document.BackgroundStyle.FillStyle as Nevron.GraphicsCore.NColorFillStyle;
            if (backgroundColor != null)
            {
                Color backgroundColorRGB = backgroundColor.Color;
                // ToArgb compares the packed channel values, so a named White and an equal unnamed
                // colour match, while a white with different alpha does not.
                return backgroundColorRGB.ToArgb() != Color.White.ToArgb() || Model.ExportEmptyBackground;
            }
            return false;
        }
        /// <summary>
        /// Hides the editing aids, clears the target path, renders the document, reduces the
        /// colours to the given palette and writes a BMP. The finally block restores the view even
        /// when the method returns false early.
        /// </summary>
        public bool ExportBackground(string imageFilePath, List<Color> colorPalette)
    
    {
            bool isBorderVisible, isGridVisible, arePortsVisible;
            // Called outside the try block so the out values are assigned before the finally block
            // uses them.
            BeforeBackgroundSaving(out isBorderVisible, out isGridVisible, out arePortsVisible);
            try
            {
                if (!MoveOrDeleteExistingFile(imageFilePath))
                {
                    return false;
                }
                NImageExporter exporter = new NImageExporter(Document);
                Bitmap backgroundImage = exporter.RenderToBitmap();
                TargetImageLoader imageLoader = new TargetImageLoader();
                // Maps each colour of the rendered bitmap onto the supplied palette using RGB
                // Euclidean distance, producing an 8-bit indexed bitmap.
                Bitmap image8Bit = imageLoader.CopyTo8DppIndexedBitmap(backgroundImage, colorPalette,ColorReductionAlgorithmKeys.RgbEuclidean);
                // Always written in BMP format, whatever extension the path has.
                image8Bit.Save(imageFilePath, ImageFormat.Bmp);
                return true;
            }
            catch (Exception ex)
            {
                Publisher.Publish(this, Strings.TargetExportBackImageBeforeError, PublishLevels.Error, ex);
            }
            finally
            {
                AfterBackgroundSaving(isBorderVisible, isGridVisible, arePortsVisible);
            }
            return false;
        }
        #endregion Public Methods
    }
}
