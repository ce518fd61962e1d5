using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    partial class ExcelCsvSettingsSubPage
    {
        private IContainer components;

        private UltraGroupBox groupTabular;
        protected UltraCheckEditor m_checkEditorExportLimit;
        protected UltraCheckEditor m_checkEditorExportStatus;
        protected UltraCheckEditor m_checkEditorDateTimeToDifferentColumns;
        protected UltraCheckEditor m_checkEditorAllValuesInInvertedCommas;
        protected UltraCheckEditor m_checkEditorTextInInvertedCommas;
        protected UltraCheckEditor m_checkEditorGenerateHeader;
        private UltraGroupBox groupColumnLimits;
        protected UltraOptionSet m_optionSetColumnLimits;
        private UltraGroupBox groupFormatOperatingTime;
        protected UltraOptionSet m_optionSetFormatOperatingTime;
        private UltraGroupBox groupDecimalCharacter;
        protected UltraOptionSet m_optionSetDecimalCharacter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance columnLimitsAppearance = new Infragistics.Win.Appearance();
            ValueListItem itemTabulator = new ValueListItem();
            ValueListItem itemSpace = new ValueListItem();
            ValueListItem itemSemicolon = new ValueListItem();
            ValueListItem itemFixedLength = new ValueListItem();
            ValueListItem itemComma = new ValueListItem();
            Infragistics.Win.Appearance formatOperatingTimeAppearance = new Infragistics.Win.Appearance();
            ValueListItem itemHoursStandard = new ValueListItem();
            ValueListItem itemHoursColons = new ValueListItem();
            ValueListItem itemDecimalHours = new ValueListItem();
            ValueListItem itemDecimalDays = new ValueListItem();
            ValueListItem itemSeconds = new ValueListItem();
            Infragistics.Win.Appearance decimalCharacterAppearance = new Infragistics.Win.Appearance();
            ValueListItem itemDecimalPoint = new ValueListItem();
            ValueListItem itemDecimalComma = new ValueListItem();
            this.groupTabular = new UltraGroupBox();
            this.m_checkEditorExportLimit = new UltraCheckEditor();
            this.m_checkEditorExportStatus = new UltraCheckEditor();
            this.m_checkEditorDateTimeToDifferentColumns = new UltraCheckEditor();
            this.m_checkEditorAllValuesInInvertedCommas = new UltraCheckEditor();
            this.m_checkEditorTextInInvertedCommas = new UltraCheckEditor();
            this.m_checkEditorGenerateHeader = new UltraCheckEditor();
            this.groupColumnLimits = new UltraGroupBox();
            this.m_optionSetColumnLimits = new UltraOptionSet();
            this.groupFormatOperatingTime = new UltraGroupBox();
            this.m_optionSetFormatOperatingTime = new UltraOptionSet();
            this.groupDecimalCharacter = new UltraGroupBox();
            this.m_optionSetDecimalCharacter = new UltraOptionSet();
            ((ISupportInitialize)(this.groupTabular)).BeginInit();
            this.groupTabular.SuspendLayout();
            ((ISupportInitialize)(this.m_checkEditorExportLimit)).BeginInit();
            ((ISupportInitialize)(this.m_checkEditorExportStatus)).BeginInit();
            ((ISupportInitialize)(this.m_checkEditorDateTimeToDifferentColumns)).BeginInit();
            ((ISupportInitialize)(this.m_checkEditorAllValuesInInvertedCommas)).BeginInit();
            ((ISupportInitialize)(this.m_checkEditorTextInInvertedCommas)).BeginInit();
            ((ISupportInitialize)(this.m_checkEditorGenerateHeader)).BeginInit();
            ((ISupportInitialize)(this.groupColumnLimits)).BeginInit();
            this.groupColumnLimits.SuspendLayout();
            ((ISupportInitialize)(this.m_optionSetColumnLimits)).BeginInit();
            ((ISupportInitialize)(this.groupFormatOperatingTime)).BeginInit();
            this.groupFormatOperatingTime.SuspendLayout();
            ((ISupportInitialize)(this.m_optionSetFormatOperatingTime)).BeginInit();
            ((ISupportInitialize)(this.groupDecimalCharacter)).BeginInit();
            this.groupDecimalCharacter.SuspendLayout();
            ((ISupportInitialize)(this.m_optionSetDecimalCharacter)).BeginInit();
            this.SuspendLayout();
            // 
            // groupTabular
            // 
            this.groupTabular.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupTabular.Controls.Add(this.m_checkEditorExportLimit);
            this.groupTabular.Controls.Add(this.m_checkEditorExportStatus);
            this.groupTabular.Controls.Add(this.m_checkEditorDateTimeToDifferentColumns);
            this.groupTabular.Controls.Add(this.m_checkEditorAllValuesInInvertedCommas);
            this.groupTabular.Controls.Add(this.m_checkEditorTextInInvertedCommas);
            this.groupTabular.Controls.Add(this.m_checkEditorGenerateHeader);
            this.groupTabular.Location = new Point(2, -1);
            this.groupTabular.Name = "groupTabular";
            this.groupTabular.Size = new Size(427, 80);
            this.groupTabular.TabIndex = 6;
            this.groupTabular.Text = "&Tabular";
            // 
            // m_checkEditorExportLimit
            // 
            this.m_checkEditorExportLimit.AutoSize = true;
            this.m_checkEditorExportLimit.Location = new Point(219, 55);
            this.m_checkEditorExportLimit.Name = "m_checkEditorExportLimit";
            this.m_checkEditorExportLimit.Size = new Size(77, 17);
            this.m_checkEditorExportLimit.TabIndex = 5;
            this.m_checkEditorExportLimit.Text = "Export limit";
            // 
            // m_checkEditorExportStatus
            // 
            this.m_checkEditorExportStatus.AutoSize = true;
            this.m_checkEditorExportStatus.Location = new Point(27, 55);
            this.m_checkEditorExportStatus.Name = "m_checkEditorExportStatus";
            this.m_checkEditorExportStatus.Size = new Size(87, 17);
            this.m_checkEditorExportStatus.TabIndex = 4;
            this.m_checkEditorExportStatus.Text = "Export status";
            // 
            // m_checkEditorDateTimeToDifferentColumns
            // 
            this.m_checkEditorDateTimeToDifferentColumns.AutoSize = true;
            this.m_checkEditorDateTimeToDifferentColumns.Location = new Point(219, 35);
            this.m_checkEditorDateTimeToDifferentColumns.Name = "m_checkEditorDateTimeToDifferentColumns";
            this.m_checkEditorDateTimeToDifferentColumns.Size = new Size(171, 17);
            this.m_checkEditorDateTimeToDifferentColumns.TabIndex = 3;
            this.m_checkEditorDateTimeToDifferentColumns.Text = "Date/time to different columns";
            // 
            // m_checkEditorAllValuesInInvertedCommas
            // 
            this.m_checkEditorAllValuesInInvertedCommas.AutoSize = true;
            this.m_checkEditorAllValuesInInvertedCommas.Location = new Point(27, 35);
            this.m_checkEditorAllValuesInInvertedCommas.Name = "m_checkEditorAllValuesInInvertedCommas";
            this.m_checkEditorAllValuesInInvertedCommas.Size = new Size(171, 17);
            this.m_checkEditorAllValuesInInvertedCommas.TabIndex = 2;
            this.m_checkEditorAllValuesInInvertedCommas.Text = "All values in inverted commas";
            // 
            // m_checkEditorTextInInvertedCommas
            // 
            this.m_checkEditorTextInInvertedCommas.AutoSize = true;
            this.m_checkEditorTextInInvertedCommas.Location = new Point(219, 15);
            this.m_checkEditorTextInInvertedCommas.Name = "m_checkEditorTextInInvertedCommas";
            this.m_checkEditorTextInInvertedCommas.Size = new Size(144, 17);
            this.m_checkEditorTextInInvertedCommas.TabIndex = 1;
            this.m_checkEditorTextInInvertedCommas.Text = "Text in inverted commas";
            // 
            // m_checkEditorGenerateHeader
            // 
            this.m_checkEditorGenerateHeader.AutoSize = true;
            this.m_checkEditorGenerateHeader.Location = new Point(27, 15);
            this.m_checkEditorGenerateHeader.Name = "m_checkEditorGenerateHeader";
            this.m_checkEditorGenerateHeader.Size = new Size(107, 17);
            this.m_checkEditorGenerateHeader.TabIndex = 0;
            this.m_checkEditorGenerateHeader.Text = "Generate header";
            // 
            // groupColumnLimits
            // 
            this.groupColumnLimits.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupColumnLimits.Controls.Add(this.m_optionSetColumnLimits);
            this.groupColumnLimits.Location = new Point(2, 88);
            this.groupColumnLimits.Name = "groupColumnLimits";
            this.groupColumnLimits.Size = new Size(427, 64);
            this.groupColumnLimits.TabIndex = 7;
            this.groupColumnLimits.Text = "&Column limits";
            // 
            // m_optionSetColumnLimits
            // 
            this.m_optionSetColumnLimits.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            columnLimitsAppearance.BackColorDisabled = Color.Transparent;
            this.m_optionSetColumnLimits.Appearance = columnLimitsAppearance;
            this.m_optionSetColumnLimits.BackColor = Color.White;
            this.m_optionSetColumnLimits.BackColorInternal = Color.White;
            this.m_optionSetColumnLimits.BorderStyle = UIElementBorderStyle.None;
            itemTabulator.DataValue = "Tabulator";
            itemTabulator.DisplayText = "Tabulator";
            itemSpace.DataValue = "Space";
            itemSpace.DisplayText = "Space";
            itemSemicolon.DataValue = "Semicolon";
            itemSemicolon.DisplayText = "Semi-colon";
            itemFixedLength.DataValue = "FixedLength";
            itemFixedLength.DisplayText = "Fixed length";
            itemComma.DataValue = "Comma";
            itemComma.DisplayText = "Comma";
            this.m_optionSetColumnLimits.Items.AddRange(new ValueListItem[] {
                itemTabulator,
                itemSpace,
                itemSemicolon,
                itemFixedLength,
                itemComma});
            this.m_optionSetColumnLimits.ItemSpacingHorizontal = 70;
            this.m_optionSetColumnLimits.ItemSpacingVertical = 5;
            this.m_optionSetColumnLimits.Location = new Point(27, 17);
            this.m_optionSetColumnLimits.Name = "m_optionSetColumnLimits";
            this.m_optionSetColumnLimits.Size = new Size(382, 36);
            this.m_optionSetColumnLimits.TabIndex = 0;
            // 
            // groupFormatOperatingTime
            // 
            this.groupFormatOperatingTime.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupFormatOperatingTime.Controls.Add(this.m_optionSetFormatOperatingTime);
            this.groupFormatOperatingTime.Location = new Point(2, 217);
            this.groupFormatOperatingTime.Name = "groupFormatOperatingTime";
            this.groupFormatOperatingTime.Size = new Size(427, 62);
            this.groupFormatOperatingTime.TabIndex = 9;
            this.groupFormatOperatingTime.Text = "&Format operating time";
            // 
            // m_optionSetFormatOperatingTime
            // 
            this.m_optionSetFormatOperatingTime.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            formatOperatingTimeAppearance.BackColorDisabled = Color.Transparent;
            this.m_optionSetFormatOperatingTime.Appearance = formatOperatingTimeAppearance;
            this.m_optionSetFormatOperatingTime.BorderStyle = UIElementBorderStyle.None;
            itemHoursStandard.DataValue = "0000h00:00";
            itemHoursStandard.DisplayText = "0000h00:00";
            itemHoursColons.DataValue = "0000:00:00";
            itemHoursColons.DisplayText = "0000:00:00";
            itemDecimalHours.DataValue = "000.0000 hours";
            itemDecimalHours.DisplayText = "000.0000 hours";
            itemDecimalDays.DataValue = "00.00000 days";
            itemDecimalDays.DisplayText = "00.00000 days";
            itemSeconds.DataValue = "0 seconds";
            itemSeconds.DisplayText = "0 seconds";
            this.m_optionSetFormatOperatingTime.Items.AddRange(new ValueListItem[] {
                itemHoursStandard,
                itemHoursColons,
                itemDecimalHours,
                itemDecimalDays,
                itemSeconds});
            this.m_optionSetFormatOperatingTime.ItemSpacingHorizontal = 70;
            this.m_optionSetFormatOperatingTime.ItemSpacingVertical = 5;
            this.m_optionSetFormatOperatingTime.Location = new Point(27, 19);
            this.m_optionSetFormatOperatingTime.Name = "m_optionSetFormatOperatingTime";
            this.m_optionSetFormatOperatingTime.RightToLeft = RightToLeft.No;
            this.m_optionSetFormatOperatingTime.Size = new Size(382, 39);
            this.m_optionSetFormatOperatingTime.TabIndex = 0;
            // 
            // groupDecimalCharacter
            // 
            this.groupDecimalCharacter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupDecimalCharacter.Controls.Add(this.m_optionSetDecimalCharacter);
            this.groupDecimalCharacter.Location = new Point(2, 161);
            this.groupDecimalCharacter.Name = "groupDecimalCharacter";
            this.groupDecimalCharacter.Size = new Size(427, 47);
            this.groupDecimalCharacter.TabIndex = 8;
            this.groupDecimalCharacter.Text = "&Decimal character";
            // 
            // m_optionSetDecimalCharacter
            // 
            this.m_optionSetDecimalCharacter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            decimalCharacterAppearance.BackColorDisabled = Color.Transparent;
            this.m_optionSetDecimalCharacter.Appearance = decimalCharacterAppearance;
            this.m_optionSetDecimalCharacter.BorderStyle = UIElementBorderStyle.None;
            itemDecimalPoint.DataValue = "Decimal point";
            itemDecimalPoint.DisplayText = "Decimal point";
            itemDecimalComma.DataValue = "Decimal comma";
            itemDecimalComma.DisplayText = "Decimal comma";
            this.m_optionSetDecimalCharacter.Items.AddRange(new ValueListItem[] {
                itemDecimalPoint,
                itemDecimalComma});
            this.m_optionSetDecimalCharacter.ItemSpacingHorizontal = 105;
            this.m_optionSetDecimalCharacter.Location = new Point(27, 21);
            this.m_optionSetDecimalCharacter.Name = "m_optionSetDecimalCharacter";
            this.m_optionSetDecimalCharacter.Size = new Size(382, 17);
            this.m_optionSetDecimalCharacter.TabIndex = 0;
            // 
            // ExcelCsvSettingsSubPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.groupTabular);
            this.Controls.Add(this.groupColumnLimits);
            this.Controls.Add(this.groupFormatOperatingTime);
            this.Controls.Add(this.groupDecimalCharacter);
            this.Name = "ExcelCsvSettingsSubPage";
            this.Size = new Size(430, 285);
            this.Load += new System.EventHandler(this.ExcelCsvSettingsSubPageOnLoad);
            ((ISupportInitialize)(this.groupTabular)).EndInit();
            this.groupTabular.ResumeLayout(false);
            this.groupTabular.PerformLayout();
            ((ISupportInitialize)(this.m_checkEditorExportLimit)).EndInit();
            ((ISupportInitialize)(this.m_checkEditorExportStatus)).EndInit();
            ((ISupportInitialize)(this.m_checkEditorDateTimeToDifferentColumns)).EndInit();
            ((ISupportInitialize)(this.m_checkEditorAllValuesInInvertedCommas)).EndInit();
            ((ISupportInitialize)(this.m_checkEditorTextInInvertedCommas)).EndInit();
            ((ISupportInitialize)(this.m_checkEditorGenerateHeader)).EndInit();
            ((ISupportInitialize)(this.groupColumnLimits)).EndInit();
            this.groupColumnLimits.ResumeLayout(false);
            ((ISupportInitialize)(this.m_optionSetColumnLimits)).EndInit();
            ((ISupportInitialize)(this.groupFormatOperatingTime)).EndInit();
            this.groupFormatOperatingTime.ResumeLayout(false);
            ((ISupportInitialize)(this.m_optionSetFormatOperatingTime)).EndInit();
            ((ISupportInitialize)(this.groupDecimalCharacter)).EndInit();
            this.groupDecimalCharacter.ResumeLayout(false);
            ((ISupportInitialize)(this.m_optionSetDecimalCharacter)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
