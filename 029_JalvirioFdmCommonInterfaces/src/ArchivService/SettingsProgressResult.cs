/*
 * Progress report for a settings operation, carrying a result value, a category, an info text and
 * the file name involved, all fixed once constructed.
 */
namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
    public class SettingsProgressResult
    {
        public SettingsProgressResult(SettingsResult result, SettingsCategory category, string infoText, string fileName)
        {
            Result = result;
            Category = category;
            InfoText = infoText;
            FileName = fileName;
        }

        public SettingsResult Result { get; private set; }
        public SettingsCategory Category { get; private set; }
        public string InfoText { get; private set; }
        public string FileName { get; private set; }
    }
}
