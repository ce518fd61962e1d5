/*
 * Outcomes of setting up from a template, such as a missing template, missing access rights,
 * missing configurations or license limits.
 */
namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public enum InitTemplateErrorType
    {
        /// <summary>
        /// None and Successful are separate values.
        /// </summary>
        None,
        Successful,
        TemplateNotFound,
        NoAccessRights,
        AllConfigurationsMissing,
        SomeConfigurationsMissing,
        DeviceNotSupportedByLicense,
        MultipleDevicesNotSupportedByLicense
    }
}
