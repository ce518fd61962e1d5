/*
 * Collects the result of checking one target's settings: a message and a dirty flag for each
 * checked setting, plus file name details. A new instance is inactive, and every setting is marked
 * dirty with the unknown-setting text. Checks then overwrite the individual results. The overall
 * IsDirty flag only accumulates.
 */
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    public class TargetValidationResult : ITargetValidationResult
    {
        #region field

        /// <summary>
        /// Backing field for IsDirty; starts false, because the constructor never sets it.
        /// </summary>
        private bool isDirty;

        #endregion

        #region construction

        public TargetValidationResult()
        {
            IsActive = false;

            // Every setting counts as dirty until a check clears its flag.
            IsChannelNumberDirty = true;
            IsChannelNameDirty = true;
            IsChannelShownDirty = true;
            IsFontSizeDirty = true;
            IsTextOrientationDirty = true;
            IsLocationXDirty = true;
            IsLocationYDirty = true;

            // The unknown-setting text stays as the result for any setting no check has reported
            // on.
            ChannelNumberResult = Strings.ProjectSettingsUnknown;
            ChannelNameResult = Strings.ProjectSettingsUnknown;
            FontSizeResult = Strings.ProjectSettingsUnknown;
            TextOrientationResult = Strings.ProjectSettingsUnknown;
            LocationXResult = Strings.ProjectSettingsUnknown;
            LocationYResult = Strings.ProjectSettingsUnknown;
            IsChannelShownResult = Strings.ProjectSettingsUnknown;
        }

        #endregion

        #region properties

        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                // Once true, later assignments are ignored, so several checks can each report and
                // any failure sticks: setting true then false leaves true.
                if (isDirty) return; // if dirty, that stays
                isDirty = value;
            }
        }

        public string FileName { get; set; }

        public string[] FileNameInfo { get; set; }

        public bool IsActive { get; set; }

        public string ChannelNumberResult { get; set; }
        public bool IsChannelNumberDirty { get; set; }

        public string ChannelNameResult { get; set; }
        public bool IsChannelNameDirty { get; set; }

        public string FontSizeResult { get; set; }
        public bool IsFontSizeDirty { get; set; }

        public string TextOrientationResult { get; set; }
        public bool IsTextOrientationDirty { get; set; }

        public string LocationXResult { get; set; }
        public bool IsLocationXDirty { get; set; }

        public string LocationYResult { get; set; }
        public bool IsLocationYDirty { get; set; }

        public string IsChannelShownResult { get; set; }
        public bool IsChannelShownDirty { get; set; }

        #endregion
    }
}
