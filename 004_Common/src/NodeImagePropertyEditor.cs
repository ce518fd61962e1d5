using System;
using System.Drawing.Design;
using System.ComponentModel;
using Jalvirio.Diagramer.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Jalvirio.Diagramer.Interfaces;

namespace Jalvirio.Diagramer.Common
{
    public class NodeImagePropertyEditor : UITypeEditor
    {
        /// <summary>
        /// Returns the report for providing a UI to edit properties of a <see cref="Bitmap"/> object.
        /// </summary>
        /// <param name="context">The reported context.</param>
        /// <returns>The style of the editor.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Performs the editting of the property (i.e: like lunching the modl dialog).
        /// </summary>
        /// <param name="context">The report for providing the runtime environment to be used the the <see cref="UITypeEditor"/> editor.</param>
        /// <param name="provider">The report for providing runtime services.</param>
        /// <param name="value">The current property value to edit.</param>
        /// <returns>The new property value after performing the edit action.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            INode node = context.Instance as INode;

            ITarget target = null;
            if (node != null)
            {
                target = node.Target;
            }

            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                if (target != null && !string.IsNullOrEmpty(target.ImageLastBrowseDirPath))
                {
                    ofd.InitialDirectory = target.ImageLastBrowseDirPath;
                }
                ofd.Filter = Strings.ProjectImagePathDialogFilter;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    if (target != null)
                    {
                        target.ImageLastBrowseDirPath = Path.GetDirectoryName(ofd.FileName);
                    }
                    return ofd.FileName;
                }
                return value;
            }
        }
    }
}
