/*
 * Wizard page that runs an activity: HandleCompleted resets the Next and Cancel labels and then
 * either clicks Next on success or fires a page-state change, while CloseRequested lets a valid
 * page close and otherwise cancels the activity first.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
    public class ReadingChannelsWindow : WorkingPageBase
    {
        private readonly IActivity _activity;
        private IContainer components;

        internal ReadingChannelsWindow(IActivity activity): base(activity)
        {
            InitializeComponent();
            _activity = activity;
        }

        protected override void HandleCompleted(ActivityResultState state)
        {
            NextButton.Text = SharedUserInterface.Str_Next;
            CancelButton.Text = SharedUserInterface.Str_Cancel;

            if (state == ActivityResultState.Success)
            {
                // On success the page clicks Next itself, so the wizard moves on without user
                // input.
                NextButton.OnButtonClick();
            }
            else
            {
                FirePageStateChanged(false, true, false);
            }

        }

        protected override string GetHeaderString()
        {
            return VisualizationResources.Str_EditLiveViewTemplateStep3;
        }

        public override bool CloseRequested(bool isForced)
        {
            if (IsValid)
            {
                return true;
            }
            // An invalid page means the activity is still unfinished or has failed, so it is
            // cancelled before closing.
            _activity.Cancel();
            FirePageStateChanged(false, true, false);

            // After cancelling, a forced close goes ahead and an unforced one is refused.
            return isForced;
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
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

    }
}
