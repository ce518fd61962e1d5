/*
 * Extends ISetUpState with a VisuWizardState and an initial DateTime timestamp.
 */
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using System;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public interface IUserCommentState : ISetUpState
    {
        VisuWizardState WizardState { get; }

        DateTime InitialTimestamp { get; }
    }
}
