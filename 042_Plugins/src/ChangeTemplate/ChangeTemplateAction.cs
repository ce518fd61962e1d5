/*
 * Two ways to store an edited template: overwrite it, or save it under a new name.
 */
namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
    internal enum ChangeTemplateAction
    {
        UpdateExistingTemplate,
        SaveTemplateUnderNewName
    }
}
