using System;

namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
    /// <summary>
    /// Event arguments class for template information.
    /// </summary>
    public class TemplateInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="visualizationTemplate">A visualization template.</param>
        public TemplateInfoEventArgs(ITemplate visualizationTemplate)
        {
            Template = visualizationTemplate;
        }

        /// <summary>
        /// Gets the template info.
        /// </summary>
        public ITemplate Template { get; private set; }
    }
}
