using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.Misc;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.Export.Wizard {
	[ToolboxItem( true )]
	public class AutomaticExcelPage : UserControl, IWizardPage {
		#region Constructor

		public AutomaticExcelPage() {
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new AutomaticExcelPage instance. 
		/// </summary>
		/// <param name="wizardState"> abstraction of wizard UI </param>
		public AutomaticExcelPage( ExportWizardState wizardState ) {
			InitializeComponent();

			this.wizardState = wizardState;
			InitializeUI();
		}

		#endregion

		#region Properties

		/// <summary>
		/// State of the wizard
		/// </summary>
		private readonly ExportWizardState wizardState;

		#endregion

		#region Event Handler

		private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();
		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		public IToolBarItemCollection ToolBarItems {
			get { return m_toolbarItems; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// <see cref="IWizardPage.Activate"/>
		/// </summary>
		public virtual void Activate( ICollection<IDefaultButton> defaultButtons, bool goForward ) {
			if (goForward) {
				var structuralDatabase = wizardState.DatabaseService.StructuralDatabaseLayer;
                var template = structuralDatabase.GetVisualizationTemplate(wizardState.TemplateNode);
                ExportTypes exportType = wizardState.IsValuesExported ? ExportTypes.ValueHistory : ExportTypes.None;
                exportType = wizardState.IsEventsExported ? ExportTypes.Events : exportType;
                exportType = (wizardState.IsEventsExported && wizardState.IsValuesExported) ? ExportTypes.ValueHistoryAndEvents : exportType;

                excelExportJobControl.Initialize(wizardState.DatabaseService, template as IVisualizationTemplate, wizardState.OptionService, wizardState.AccessControlService, wizardState.TimeSlots, wizardState.FileName, wizardState.FilePath, wizardState.FileType, wizardState.FileMaxSize, wizardState.FileExportMode, exportType);

				// set job from control
				wizardState.ExcelCsvJobSettings = excelExportJobControl.Job;

				excelExportJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessAllowed);
				excelExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessAllowed);

				// register for releasing the job control when closing form / application
				if ( ParentForm != null && !ExistsClosingListener ) {
					ExistsClosingListener = true;
					ParentForm.Closing += AutomaticExcelPage_Closing;
				}

				if ( !IsAccessAllowed ) {
					ShowUnsupportedDialog( this );
				}
			}

			FirePageStateChanged( true );
		}

		/// <summary>
		/// <see cref="IWizardPage.Deactivate"/>
		/// </summary>
		public virtual void Deactivate() {
		}

		/// <summary>
		/// <see cref="IWizardPage.HeaderString"/>
		/// </summary>
		public string HeaderString {
			get {
				if ( wizardState.FileType != FileFormatType.Excel2003 )
					return string.Format( CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 7, 8 ) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_Automatic;
				else
					return string.Format( CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 5, 6 ) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_Automatic;
			}
		}

		/// <summary>
		/// <see cref="IWizardPage.Page"/>
		/// </summary>
		public UserControl Page {
			get {
				return this;
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Fires the pageStatechanged Event
		/// </summary>
		private void FirePageStateChanged( bool allowNext ) {
			if ( PageStateChanged != null ) {
				PageStateChanged( this, new PageStateChangedEventArgs( allowNext ) );
			}
		}

		/// <summary>
		/// Check if valid input exists
		/// </summary>
		public bool IsValid {
			get {
				// check if changes were made to the export control
				wizardState.IsExcelExportDirty = excelExportJobControl.IsDirty;

				if ( excelExportJobControl.IsNetworkIdentityValid() )
					wizardState.AutomaticServiceSettings = excelExportJobControl.ServiceSettings;

				return excelExportJobControl.IsValid;
			}
		}

		#endregion

		#region private control-methods

		/// <summary>
		/// Initialize the part of the user interface that isn't defined through LanguageResources
		/// </summary>
		private void InitializeUI() {
			InitUICulture();
		}

		/// <summary>
		/// Initializes UI elements with the current culture
		/// </summary>
		private void InitUICulture() {
			excelGroupBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrExcelCSVGroupBox;
		}

		/// <summary>
		/// Flag indicating whether the closing event listener was registered
		/// </summary>
		private bool ExistsClosingListener { get; set; }


		private bool IsModifyAccessAllowed {
			get { return wizardState.AccessControlService.IsAllowed( PermissionType.AutomaticModifyActions ); }
		}

		private bool IsStartStopAccessAllowed {
			get { return wizardState.AccessControlService.IsAllowed( PermissionType.AutomaticStartStopActions ); }
		}

		private bool IsAccessAllowed {
			get {
				var licenseType = wizardState.AccessControlService.Licensing.CurrentLicense;
				return AutomaticEntityHelper.Instance.IsAccessLicensed(excelExportJobControl.Job, licenseType);
			}
		}

		private static void ShowUnsupportedDialog( IWin32Window owner ) {
			AutomaticEntityHelper.Instance.ShowNotLicensedDialog(owner);
		}

		/// <summary>
		/// Releases the export job control when the parent form is closing
		/// </summary>
		private void AutomaticExcelPage_Closing( object sender, CancelEventArgs e ) {
			excelExportJobControl.Release();
		}

		#endregion

		#region Generated Code

		protected override void Dispose( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Erforderliche Methode f?r die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor bearbeitet werden.
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "10.0.0.0")]
		private void InitializeComponent() {
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint4 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.excelGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.excelExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticExcelExportJobControl2();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.excelGroupBox)).BeginInit();
            this.excelGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.excelGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(693, 300);
            this.ultraGridBagLayoutPanel1.TabIndex = 0;
            // 
            // excelGroupBox
            // 
            this.excelGroupBox.Controls.Add(this.excelExportJobControl);
            gridBagConstraint4.Anchor = Infragistics.Win.Layout.AnchorType.Center;
            gridBagConstraint4.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint4.Insets.Left = 12;
            gridBagConstraint4.Insets.Right = 12;
            gridBagConstraint4.Insets.Top = 13;
            gridBagConstraint4.WeightX = 100F;
            gridBagConstraint4.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.excelGroupBox, gridBagConstraint4);
            this.excelGroupBox.Location = new System.Drawing.Point(12, 13);
            this.excelGroupBox.MaximumSize = new System.Drawing.Size(0, 250);
            this.excelGroupBox.MinimumSize = new System.Drawing.Size(645, 230);
            this.excelGroupBox.Name = "excelGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.excelGroupBox, new System.Drawing.Size(200, 170));
            this.excelGroupBox.Size = new System.Drawing.Size(669, 250);
            this.excelGroupBox.TabIndex = 0;
            this.excelGroupBox.Text = "Excel/CSV Export";
            // 
            // excelExportJobControl
            // 
            this.excelExportJobControl.AutoScroll = true;
            this.excelExportJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.excelExportJobControl.IsFileHandlingVisible = true;
            this.excelExportJobControl.IsReloadAllowed = false;
            this.excelExportJobControl.Location = new System.Drawing.Point(3, 16);
            this.excelExportJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.excelExportJobControl.Name = "excelExportJobControl";
            this.excelExportJobControl.ServiceSettings = null;
            this.excelExportJobControl.Size = new System.Drawing.Size(663, 231);
            this.excelExportJobControl.TabIndex = 0;
            // 
            // AutomaticExcelPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(685, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticExcelPage";
            this.Size = new System.Drawing.Size(693, 300);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.excelGroupBox)).EndInit();
            this.excelGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private IContainer components;
		private UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
		private UltraGroupBox excelGroupBox;
		private AutomaticExcelExportJobControl2 excelExportJobControl;
		#endregion
	}
}
