/*
 * A text editor control that checks its text with a caller-supplied validation delegate during
 * focus validation, showing any returned message in an error tooltip and keeping focus in the box
 * until the text passes. The tooltip is created only once the window handle exists. Escape reverts
 * the text with Undo. Callers can also run the check directly through ExplicitValidation.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    public class ValidatingTextBox : UltraTextEditor
    {
        /// <summary>
        /// Invoked with the current text; a null or empty result means valid, and when no delegate
        /// is set every text passes.
        /// </summary>
        private TextBoxValidation m_validation;
        private NativeTooltip m_toolTip;
        private IContainer components;

        [SecurityPermission(SecurityAction.LinkDemand)]
        public ValidatingTextBox()
        {
            InitializeComponent();

            HandleCreated += ValidatingTextBox_HandleCreated;
            Validating += ValidatingTextBox_Validating;
            PreviewKeyDown += ValidatingTextBox_PreviewKeyDown;
        }

        public void SetValidation(TextBoxValidation validation)
        {
            m_validation = validation;
        }

        [SecurityPermission(SecurityAction.LinkDemand)]
        private void ValidatingTextBox_HandleCreated(object sender, EventArgs e)
        {
            // ExplicitValidation uses this tooltip, so it must run after the handle has been
            // created.
            m_toolTip = new NativeTooltip();
            m_toolTip.SetControl(this);
        }

        [SecurityPermission(SecurityAction.LinkDemand)]
        private void ValidatingTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Cancelling the Validating event keeps focus in this control while the text is
            // invalid.
            e.Cancel = !ExplicitValidation();
        }

        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public bool ExplicitValidation()
        {
            // For example, a delegate that returns "Required" for empty text makes an empty box
            // show that message and return false.
            var message = m_validation != null ?  m_validation(Text) : null;

            // Allow tool tips to expire, or else they won't get redrawn if the displayed text doesn't change.
            if (!string.IsNullOrEmpty(message))
            {
                m_toolTip.Show(ValidatingTextBoxResources.ErrorTitle, message, NativeTooltip.TooltipIcon.Error, 2000);
                return false;
            }

            // Clears any error tooltip left from an earlier failed check.
            m_toolTip.Hide();
            return true;
        }

        //re-set the control to initial state (Use Case: user presses ESC key)
        [SecurityPermission(SecurityAction.LinkDemand)]
        private void ValidatingTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Undo();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ResumeLayout(false);
        }
    }
}
