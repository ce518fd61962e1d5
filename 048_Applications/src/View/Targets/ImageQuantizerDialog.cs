/*
 * Dialog that turns an image file into a bitmap that matches a target's palette and pixel format.
 * A caller can check the file first with IsImageAlreadyConverted, or read it unchanged with
 * LoadImageAsIs. OK hands the path, the chosen algorithm, the palette and the size limits to the
 * TargetImageLoader. The loader answers through three events whose handlers move to the UI thread
 * with BeginInvoke: progress moves the bar, an error shows its key, and a finished load stores
 * Image and closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ImageQuantizer;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.View.Targets
{
    /// <summary>
    /// Reduces an image to the target's palette (and 8bpp where the target needs it) with a chosen algorithm,
    /// showing the progress; an image that already fits is taken as it is.
    /// </summary>
    public class ImageQuantizerDialog : Form
    {
        private readonly string imagePath;
        private readonly int maxWidth;
        private readonly int maxHeight;
        private readonly ITarget target;
        private readonly TargetImageLoader loader = new TargetImageLoader();
        private readonly ComboBox algorithmComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly CheckBox autoScaleCheckBox = new CheckBox { Text = Strings.ImageQuantizerDialogUseAutoScale, AutoSize = true, Checked = true };
        private readonly ProgressBar progressBar = new ProgressBar { Width = 380 };
        private readonly Label resultLabel = new Label { AutoSize = true };
        private readonly Button okButton = new Button { Text = Strings.Ok };

        /// <summary>
        /// Kept in the same order as the combo box items, because the selected index picks the
        /// algorithm here: 0 no dithering, 1 Floyd-Steinberg, 2 Jarvis, 3 Stucki; index 1 is
        /// preselected below.
        /// </summary>
        private static readonly ColorReductionAlgorithmKeys[] Algorithms =
            {
                ColorReductionAlgorithmKeys.WithoutDithering, ColorReductionAlgorithmKeys.FloydSteinberg,
                ColorReductionAlgorithmKeys.Jarvis, ColorReductionAlgorithmKeys.Stucki
            };

        public ImageQuantizerDialog(string imagePath, int maxWidth, int maxHeight, ITarget target)
        {
            this.imagePath = imagePath;
            this.maxWidth = maxWidth;
            this.maxHeight = maxHeight;
            this.target = target;

            Text = Strings.ImageQuantizerDialogTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(420, 200);

            algorithmComboBox.Items.AddRange(new object[]
                                             {
                                                 Strings.ImageQuantizerDialogQuanitzerKey, Strings.ImageQuantizerDialogFloydKey,
                                                 Strings.ImageQuantizerDialogJarvisKey, Strings.ImageQuantizerDialogStuckiKey
                                             });
            algorithmComboBox.SelectedIndex = 1;
            var cancelButton = new Button { Text = Strings.Cancel };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            // The first label names the requirements that apply, using the 8bpp text for an
            // EightDppIndexed target.
            panel.Controls.Add(new Label { Text = target.ImageFormat == ImageFormatKeys.EightDppIndexed ? Strings.ImageQuantizerDialogTarget8dppRequirementsInfo : Strings.ImageQuantizerDialogTargetRequirementsInfo, AutoSize = true });
            panel.Controls.Add(new Label { Text = Strings.ImageQuantizerDialogAlgorithmLabel, AutoSize = true });
            panel.Controls.Add(algorithmComboBox);
            panel.Controls.Add(autoScaleCheckBox);
            panel.Controls.Add(progressBar);
            panel.Controls.Add(resultLabel);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(panel);
            Controls.Add(buttons);

            okButton.Click += (s, e) => StartQuantizing();
            cancelButton.Click += (s, e) => DialogResult = DialogResult.Cancel;
            loader.OnProgressChangedEvent += OnProgressChanged;
            loader.OnImageLoadFinishedEvent += OnImageLoadFinished;
            loader.OnErrorEventOccurred += OnErrorOccurred;
        }

        /// <summary>The reduced image, once the dialog closed with OK.</summary>
        public Bitmap Image { get; private set; }

        private PixelFormat TargetPixelFormat
        {
            // EightDppIndexed targets need 8bpp indexed pixels; every other format is checked
            // against 24bpp RGB.
            get { return target.ImageFormat == ImageFormatKeys.EightDppIndexed ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb; }
        }

        public bool IsImageAlreadyConverted()
        {
            // The bitmap is disposed right after the check; a null from LoadImageAsIs is passed on
            // to the loader unchanged.
            using (var image = LoadImageAsIs())
                return loader.IsImageAlreadyConverted(image, target.ColorPalette, TargetPixelFormat);
        }

        /// <summary>The image file as it is, or null where it can't be read.</summary>
        public Bitmap LoadImageAsIs()
        {
            try
            {
                // A null or empty path, a missing file, or any read or decode failure below all
                // give null.
                if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
                    return null;
                // The bitmap reads from this stream for its whole life, so the stream stays open with it.
                var stream = new MemoryStream(File.ReadAllBytes(imagePath));
                return new Bitmap(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void StartQuantizing()
        {
            // OK stays disabled while a load runs, so a second load can't start; only the error
            // handler enables it again.
            okButton.Enabled = false;
            resultLabel.Text = Strings.ImageQuantizerDialogResultMessageStarted;
            // Only EightDppIndexed targets ask the loader to reduce the pixels to 8bpp.
            var pixelReduction = target.ImageFormat == ImageFormatKeys.EightDppIndexed ? PixelReductionKeys.EightDpp : PixelReductionKeys.None;
            // Math.Max turns a selected index of -1 into the first algorithm; the target's palette
            // is handed over as a new list.
            loader.BeginLoadImage(imagePath, Algorithms[Math.Max(0, algorithmComboBox.SelectedIndex)], new List<Color>(target.ColorPalette),
                                  maxWidth, maxHeight, pixelReduction, autoScaleCheckBox.Checked);
        }

        private void OnProgressChanged(object sender, ProgressEventArgs e)
        {
            // BeginInvoke queues the update on the form's UI thread; Math.Min keeps the value at
            // or below 100, the bar's default maximum, since setting Value above it throws.
            BeginInvoke(new MethodInvoker(() => progressBar.Value = Math.Min(100, e.Percent)));
        }

        private void OnImageLoadFinished(object sender, ImageLoadFinishedEvent e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                // Image is stored before DialogResult is set, because setting DialogResult closes
                // the modal dialog and the caller then reads Image.
                Image = e.Image;
                resultLabel.Text = Strings.ImageQuantizerDialogResultMessageOk;
                DialogResult = DialogResult.OK;
            }));
        }

        private void OnErrorOccurred(object sender, ErrorOccurredEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                // The error key follows the failure text, and OK is enabled again so the user can
                // try another algorithm.
                resultLabel.Text = Strings.ImageQuantizerDialogResultMessageFails + " " + e.Key;
                okButton.Enabled = true;
            }));
        }
    }
}
