/*
 * A wizard page where the user picks one of three radio options: a state overview, the event log,
 * or configuring one of ten job types from a drop-down. The constructor builds the controls, keeps
 * the shared wizard state and fills the drop-down with items whose Tag carries the selection
 * value. The wizard reads IsValid, which works out the selection from the radio buttons and writes
 * it into WizardState.ViewSelection. Activate always allows the Next step. The drop-down is
 * enabled only while the configuration radio button is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Infragistics.Win;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Infragistics.Win.Layout;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Definiert die erste Seite des Automatik-Wizards, mit welcher der Anwender auswählen kann was erledigt werden soll.
    /// </summary>
    [ToolboxItem(false)]
    public class AutomaticSelectTypePage : UserControl, IWizardPage, IAutomaticFirstPage
    {
        private IContainer components;
        private UltraGroupBox infoGroupBox;
        private UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private UltraComboEditor overviewEditor;
        private UltraLabel comboEditorLabel;
        private UltraGridBagLayoutPanel ultraGridBagLayoutPanel2;
        private RadioButton configButton;
        private RadioButton overviewButton;
        private RadioButton eventLogButton;

        private readonly Jalvirio.Shared.Logging.EventLogger logger = Jalvirio.Shared.Logging.EventLogger.Instance;

        /// <summary>
        /// Erzeugt eine neue Instanz der <see cref="AutomaticSelectTypePage"/> Klasse.
        /// </summary>
        /// <param name="state">Der Zustand des Wizards.</param>
        public AutomaticSelectTypePage(AutomaticWizardState state)
        {
            // This must run before InitializeUI, because InitializeUI sets texts and items on the
            // controls created here, and those fields are null until then.
            InitializeComponent();

            // The state object is held by reference, so the selection that IsValid writes into it
            // can be read by whoever passed it in.
            WizardState = state;
            InitializeUI();
        }

        /// <summary>
        /// Initialisiert die benutzerinterface.
        /// </summary>
        private void InitializeUI()
        {
            comboEditorLabel.Text = Resources.StrAutomaticSelectJobType;
            infoGroupBox.Text = Resources.StrAutoWizardGroupInfo;
            eventLogButton.Text = Resources.StrAutomaticEventLogButton;
            overviewButton.Text = Resources.StrAutomaticOverviewButton;
            configButton.Text = Resources.StrAutomaticConfigurationButton;
            // Each item's Tag holds the AutomaticWizardSelection value that GetUserSelection casts
            // back. The order of the adds is the order in the list, so Items[0] is the read-out
            // job.
            overviewEditor.Items.Add(new ValueListItem() { DisplayText = Resources.StrAutoWizardReadOut, Tag = AutomaticWizardSelection.ReadOutJob });
            overviewEditor.Items.Add(new ValueListItem() { DisplayText = Resources.StrAutoWizardBinExport, Tag = AutomaticWizardSelection.BinaryExportJob });
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrAutoWizardTimeSync, Tag = AutomaticWizardSelection.TimeSynchronizeJob});
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrAutoWizardDeleteData, Tag = AutomaticWizardSelection.DeleteDataJob});
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrAutoWizardPintJob, Tag = AutomaticWizardSelection.PrintOutJob});
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrAutoWizardXlsExport, Tag = AutomaticWizardSelection.XlsCsvExportJob});
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrAutoWizardPdf, Tag = AutomaticWizardSelection.PdfExportJob});
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrMultiTemplatePdfExport, Tag = AutomaticWizardSelection.MultiTemplatePdfExportJob});
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrAutoWebExport, Tag = AutomaticWizardSelection.WebExportJob});
            overviewEditor.Items.Add(new ValueListItem() {DisplayText = Resources.StrAutoWizardPdfCertificate, Tag = AutomaticWizardSelection.CertificateExportJob});
            // Preselecting the first item gives the drop-down a value even while it is still
            // disabled. Checking Configuration therefore yields the read-out job without any
            // further choice.
            overviewEditor.SelectedItem = overviewEditor.Items[0];
        }

        /// <summary>
        /// Ermittelt was der anwender ausgewählt hat.
        /// </summary>
        /// <returns>Gibt die Auswahl des anwenders zurück.</returns>
        private AutomaticWizardSelection GetUserSelection()
        {
            // The checks run in the order configuration, overview, event log. The designer starts
            // with overviewButton checked, so an untouched page yields StateOverview.
            if (configButton.Checked)
            {
                // If the selection has been cleared, the first item is put back into the editor.
                // This keeps the shown item and the returned value the same. Items[0] exists
                // because InitializeUI adds ten items.
                if (overviewEditor.SelectedItem == null)
                {
                    overviewEditor.SelectedItem = overviewEditor.Items[0];
                }

                // The cast holds because every item added in InitializeUI carries an
                // AutomaticWizardSelection as its Tag.
                return (AutomaticWizardSelection)overviewEditor.SelectedItem.Tag;
            }
            else if (overviewButton.Checked)
            {
                return AutomaticWizardSelection.StateOverview;
            }
            else if (eventLogButton.Checked)
            {
                return AutomaticWizardSelection.EventLog;
            }
            // This is reached only when no radio button is checked, and it makes IsValid return
            // false.
            return AutomaticWizardSelection.None;
        }

        #region implementation IWizardPage

        /// <summary>
        /// Tritt ein wenn der Zustand der Seite sich geändert hat.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Ermittelt wie die Benutzerdefinierten Toolbar-Buttons der Wizard-Form aussehen sollen.
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            // A new empty collection is returned on every read, so this page adds no custom
            // toolbar buttons.
            get { return new ToolBarItemCollection(); }
        }

        /// <summary>
        /// Wird aufgerufen wenn der Wizard zu der nächsten Seite navigiert.
        /// </summary>
        public virtual void Deactivate() {	}

        /// <summary>
        /// Ermittelt ob die momentane Benutzereingabe Gültig ist.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Reading this getter has a side effect: each read refreshes ViewSelection from
                // the current radio buttons. The state therefore matches what was shown when the
                // wizard last checked validity.
                WizardState.ViewSelection = GetUserSelection();
                return WizardState.ViewSelection != AutomaticWizardSelection.None;
            }
        }

        /// <summary>
        /// Ermittelt die tatsächliche Seite im Wizard-Dialog, dessen dargestellter Inhalt durch das
        /// zugrunde liegende IWizardPage-Objekt bestimmt wird.
        /// </summary>
        public UserControl Page
        {
            // The page is itself the control that the wizard displays.
            get { return this; }
        }

        /// <summary>
        /// Ermittelt den Zustand des Automatik Wizard.
        /// </summary>
        public AutomaticWizardState WizardState { get; private set; }

        #endregion

        /// <summary>
        /// Signalisiert ändern vom PageState
        /// </summary>
        private void FirePageStateChanged(bool allowNext)
        {
            // With no subscribers, the event is simply not raised.
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        /// <summary>
        /// Wird aufgerufen nachdem der Wizard für diese Seite aktiviert wird.
        /// </summary>
        /// <param name="defaultButtons">Die Standrad Buttons (menu buttons) die im Wizard angezeigt werden.</param>
        /// <param name="goForward">True wenn der anwender vorwärts navigiert (next). False bei bzw. weiter (back).</param>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            // Next is enabled whatever the parameters are. Whether the input is acceptable is
            // decided later through IsValid.
            FirePageStateChanged(true);
        }

        /// <summary>
        /// Ermittelt eien String der am Anfang des Wizards angezeigt wird.
        /// </summary>
        public string HeaderString
        {
            get
            {
                // The resource format string gets the step number 1, the total 3 and the page
                // header text as its arguments.
                return string.Format(Resources.StrStepOf, 1, 3, Resources.StrAutomaticSelectPageHeaderText);
            }
        }

        /// <summary>
        /// Updatet den enable Status des Konfigurations-Combobox.
        /// </summary>
        private void configButton_CheckedChanged(object sender, EventArgs e)
        {
            // This ties the drop-down's enabled state to the configuration radio button. The
            // designer starts the drop-down disabled, which matches overviewButton being checked
            // by default.
            overviewEditor.Enabled = configButton.Checked;
        }

        #region Component Designer generated code

        /// <summary>
        /// Gibt die verwendeten Ressourcen frei.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen.</param>
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on an explicit Dispose and only when it has
            // been created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class disposes the child controls added in InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// </summary>
        private void InitializeComponent()
        {
            GridBagConstraint gridBagConstraint1 = new GridBagConstraint();
            GridBagConstraint gridBagConstraint2 = new GridBagConstraint();
            GridBagConstraint gridBagConstraint3 = new GridBagConstraint();
            GridBagConstraint gridBagConstraint4 = new GridBagConstraint();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            GridBagConstraint gridBagConstraint5 = new GridBagConstraint();
            GridBagConstraint gridBagConstraint6 = new GridBagConstraint();
            this.infoGroupBox = new UltraGroupBox();
            this.ultraGridBagLayoutPanel2 = new UltraGridBagLayoutPanel();
            this.configButton = new RadioButton();
            this.overviewButton = new RadioButton();
            this.eventLogButton = new RadioButton();
            this.comboEditorLabel = new UltraLabel();
            this.overviewEditor = new UltraComboEditor();
            this.ultraGridBagLayoutPanel1 = new UltraGridBagLayoutPanel();
            ((ISupportInitialize)(this.infoGroupBox)).BeginInit();
            this.infoGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.ultraGridBagLayoutPanel2)).BeginInit();
            this.ultraGridBagLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this.overviewEditor)).BeginInit();
            ((ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Controls.Add(this.ultraGridBagLayoutPanel2);
            gridBagConstraint1.Anchor = AnchorType.TopLeft;
            gridBagConstraint1.Fill = FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 10;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.infoGroupBox, gridBagConstraint1);
            this.infoGroupBox.Location = new Point(10, 10);
            this.infoGroupBox.MaximumSize = new Size(0, 150);
            this.infoGroupBox.Name = "infoGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.infoGroupBox, new Size(805, 164));
            this.infoGroupBox.Size = new Size(821, 150);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.Text = "Automatik Information";
            // 
            // ultraGridBagLayoutPanel2
            // 
            this.ultraGridBagLayoutPanel2.Controls.Add(this.configButton);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.overviewButton);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.eventLogButton);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.comboEditorLabel);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.overviewEditor);
            this.ultraGridBagLayoutPanel2.Dock = DockStyle.Fill;
            this.ultraGridBagLayoutPanel2.Location = new Point(3, 16);
            this.ultraGridBagLayoutPanel2.Name = "ultraGridBagLayoutPanel2";
            this.ultraGridBagLayoutPanel2.Size = new Size(815, 131);
            this.ultraGridBagLayoutPanel2.TabIndex = 13;
            // 
            // configButton
            // 
            this.configButton.AutoSize = true;
            gridBagConstraint2.Anchor = AnchorType.TopLeft;
            gridBagConstraint2.Fill = FillType.Both;
            gridBagConstraint2.OriginX = 2;
            gridBagConstraint2.OriginY = 0;
            gridBagConstraint2.WeightX = 100F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.configButton, gridBagConstraint2);
            this.configButton.Location = new Point(270, 25);
            this.configButton.Name = "configButton";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.configButton, new Size(85, 17));
            this.configButton.Size = new Size(87, 17);
            this.configButton.TabIndex = 15;
            this.configButton.Text = "Configuration";
            this.configButton.UseVisualStyleBackColor = true;
            this.configButton.CheckedChanged += new EventHandler(this.configButton_CheckedChanged);
            // 
            // overviewButton
            // 
            this.overviewButton.AutoSize = true;
            this.overviewButton.Checked = true;
            gridBagConstraint3.Fill = FillType.Both;
            gridBagConstraint3.Insets.Bottom = 20;
            gridBagConstraint3.Insets.Left = 10;
            gridBagConstraint3.OriginX = 0;
            gridBagConstraint3.OriginY = 0;
            gridBagConstraint3.WeightX = 10F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.overviewButton, gridBagConstraint3);
            this.overviewButton.Location = new Point(10, 25);
            this.overviewButton.Name = "overviewButton";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.overviewButton, new Size(85, 17));
            this.overviewButton.Size = new Size(70, 17);
            this.overviewButton.TabIndex = 14;
            this.overviewButton.TabStop = true;
            this.overviewButton.Text = "Overview";
            this.overviewButton.UseVisualStyleBackColor = true;
            // 
            // eventLogButton
            // 
            this.eventLogButton.AutoSize = true;
            gridBagConstraint4.Fill = FillType.Both;
            gridBagConstraint4.OriginX = 1;
            gridBagConstraint4.OriginY = 0;
            gridBagConstraint4.WeightX = 10F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.eventLogButton, gridBagConstraint4);
            this.eventLogButton.Location = new Point(140, 25);
            this.eventLogButton.Name = "eventLogButton";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.eventLogButton, new Size(85, 17));
            this.eventLogButton.Size = new Size(58, 17);
            this.eventLogButton.TabIndex = 13;
            this.eventLogButton.Text = "Events";
            this.eventLogButton.UseVisualStyleBackColor = true;
            // 
            // comboEditorLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.comboEditorLabel.Appearance = appearance1;
            gridBagConstraint5.Anchor = AnchorType.TopLeft;
            gridBagConstraint5.Fill = FillType.Both;
            gridBagConstraint5.Insets.Left = 10;
            gridBagConstraint5.OriginX = 0;
            gridBagConstraint5.OriginY = 1;
            gridBagConstraint5.SpanX = 5;
            gridBagConstraint5.WeightX = 100F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.comboEditorLabel, gridBagConstraint5);
            this.comboEditorLabel.Location = new Point(10, 62);
            this.comboEditorLabel.Name = "comboEditorLabel";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.comboEditorLabel, new Size(161, 23));
            this.comboEditorLabel.Size = new Size(805, 23);
            this.comboEditorLabel.TabIndex = 12;
            this.comboEditorLabel.Text = "Aufgabe auswählen:";
            // 
            // overviewEditor
            // 
            this.overviewEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.overviewEditor.Enabled = false;
            gridBagConstraint6.Fill = FillType.Both;
            gridBagConstraint6.Insets.Left = 10;
            gridBagConstraint6.Insets.Right = 10;
            gridBagConstraint6.OriginX = 0;
            gridBagConstraint6.OriginY = 2;
            gridBagConstraint6.SpanX = 5;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.overviewEditor, gridBagConstraint6);
            this.overviewEditor.Location = new Point(10, 85);
            this.overviewEditor.MaxDropDownItems = 10;
            this.overviewEditor.Name = "overviewEditor";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.overviewEditor, new Size(264, 21));
            this.overviewEditor.Size = new Size(795, 21);
            this.overviewEditor.TabIndex = 11;
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.infoGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new Point(0, 0);
            this.ultraGridBagLayoutPanel1.MaximumSize = new Size(0, 250);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new Size(841, 250);
            this.ultraGridBagLayoutPanel1.TabIndex = 3;
            // 
            // AutomaticSelectTypePage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(500, 250);
            this.BackColor = Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticSelectTypePage";
            this.Size = new Size(841, 254);
            ((ISupportInitialize)(this.infoGroupBox)).EndInit();
            this.infoGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.ultraGridBagLayoutPanel2)).EndInit();
            this.ultraGridBagLayoutPanel2.ResumeLayout(false);
            this.ultraGridBagLayoutPanel2.PerformLayout();
            ((ISupportInitialize)(this.overviewEditor)).EndInit();
            ((ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
