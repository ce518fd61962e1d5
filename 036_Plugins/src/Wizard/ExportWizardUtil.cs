namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    /// <summary>
    /// Possible results when initializing from a template.
    /// </summary>
    public enum InitTemplateErrorType
    {
        /// <summary>
        /// No error occurred.
        /// </summary>
        None,

        /// <summary>
        /// Successful
        /// </summary>
        Successful,

        /// <summary>
        /// Template not found or database not reachable.
        /// </summary>
        TemplateNotFound,

        /// <summary>
        /// No rights to perform this action.
        /// </summary>
        NoAccessRights,

        /// <summary>
        /// None of the configurations of the template could be found.
        /// </summary>
        AllConfigurationsMissing,

        /// <summary>
        /// Some of the configurations of the template couldn't be found.
        /// </summary>
        SomeConfigurationsMissing,

        /// <summary>
        /// At least one of the devices couldn't be used because of license limitations.
        /// </summary>
        DeviceNotSupportedByLicense,

        /// <summary>
        /// More than one device couldn't be used because of license limitations.
        /// </summary>
        MultipleDevicesNotSupportedByLicense,
    }


    /// <summary>
    /// Specifies the action to be taken on the template.
    /// </summary>
    public enum TemplateAction
    {
        /// <summary>
        /// No action specified.
        /// </summary>
        None,

        /// <summary>
        /// A single visualization is to be prepared for export
        /// </summary>
        New,

        /// <summary>
        /// Puts the wizard into modify mode to make changes
        /// </summary>
        Open,

        /// <summary>
        /// The template is used for this export only and is not saved
        /// </summary>
        Use
    }
}
