/*
 * Lets a property grid pick a document's background image through a modal file-open dialog.
 * EditValue reaches the target through the edited IDocument, opens the dialog in the target's last
 * browsed folder, and on OK saves the chosen file's folder on the target and returns the path.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram
{
    /// <summary>
    /// Uzivatelský editor výběru obrázku dokumentu.
    /// </summary>
    public class DocumentImagePropertyEditor : UITypeEditor
    {
        /// <summary>
        /// Srovnání stylů.
        /// </summary>
        /// <param name="context">Kontext.</param>
        /// <returns>Srovnané styly.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Provede upravení dokumentu.
        /// </summary>
        /// <param name="context">Kontext.</param>
        /// <param name="provider">Poskytovatel.</param>
        /// <param name="value">Hodnota.</param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // When the edited instance is not an IDocument, target stays null and the dialog still
            // works, just without remembering a folder.
            var document = context.Instance as IDocument;
            ITarget target = null;
            if (document != null) {
                target = document.Target;
            }

            // S každým edit value se vytvoří a dispose();
            using (var dialog = new OpenFileDialog()) {
                if (target != null && !string.IsNullOrEmpty(target.ImageLastBrowseDirPath)) {
                    dialog.InitialDirectory = target.ImageLastBrowseDirPath;
                }

                dialog.Filter = Strings.ProjectImagePathDialogFilter;
                if (dialog.ShowDialog() == DialogResult.OK) {
                    if (target != null) {
                        // Saving the folder lets the next edit open where the user last picked an
                        // image.
                        target.ImageLastBrowseDirPath = Path.GetDirectoryName(dialog.FileName);
                    }

                    return dialog.FileName;
                }

                // On cancel the incoming value is returned, so the property stays unchanged.
                return value;
            }
        }
    }
}
