/*
 * Holds a wizard state and a starting timestamp, both set once in the constructor and read-only
 * afterwards, to serve as a user-comment state and a set-up state.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public class UserCommentState : IUserCommentState, ISetUpState
    {
        public UserCommentState(
            VisuWizardState visuWizardState,
            DateTime initialTimestamp)
        {
            WizardState = visuWizardState;
            InitialTimestamp = initialTimestamp;
        }

        public VisuWizardState WizardState
        {
            get; private set;
        }

        /// <summary>
        /// Stored exactly as passed in, with no check or conversion.
        /// </summary>
        public DateTime InitialTimestamp
        {
            get; private set;
        }
    }
}
