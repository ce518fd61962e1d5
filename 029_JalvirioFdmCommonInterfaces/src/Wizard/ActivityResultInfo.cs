namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
    /// <summary>
    /// The class defining the information for the Result page of the wizard.
    /// </summary>
    public class ActivityResultInfo
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="resultDescription">A description of the result.</param>
        /// <param name="resultState">The result state.</param>
        public ActivityResultInfo(string resultDescription, ActivityResultState resultState)
        {
            ResultDescription = resultDescription;
            ResultState = resultState;
        }

        /// <summary>
        /// A description for the execution result.
        /// </summary>
        public string ResultDescription { get; private set; }

        /// <summary>
        /// State of the result.
        /// </summary>
        public ActivityResultState ResultState { get; private set; }

        /// <summary>
        /// If true then allow the wizard to be restarted, otherwise false.
        /// </summary>
        public bool AllowWizardRestart { get; set; }
    }
}
