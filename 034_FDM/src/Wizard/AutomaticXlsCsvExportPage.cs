/*
 * Hosts an Excel/CSV export job editor inside a wizard page for automatic jobs and adds a save
 * step for the service login. Loading mirrors the print page: the control gets the visualization
 * template of the first template id and the access-control service, and its edit and start/stop
 * parts are turned on or off by permission and license. SaveAutomaticJobChanges runs the base save
 * first. Then, if the control reports a valid network identity and holds pending ServiceSettings,
 * it stores them and writes an audit event. Job, IsDirty and IsValid read from the control, whose
 * settings-changed event refreshes the page state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
	[ToolboxItem(false)]
	public class AutomaticXlsCsvExportPage : AutomaticJobPageBase
	{
		private System.ComponentModel.IContainer components;
		private UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
		private UltraGroupBox xlsCsvGroupBox;
		private AutomaticExcelExportJobControl2 excelExportJobControl;
		
		public AutomaticXlsCsvExportPage(AutomaticWizardEngine engine)
			: base(engine)
		{
			// Order matters: InitializeUI sets the caption of the group box that
			// InitializeComponent creates.
			InitializeComponent();
			InitializeUI();
		}

		private void InitializeUI()
		{
			xlsCsvGroupBox.Text = Resources.StrAutomaticXlsCsvExport;
		}

		protected override void LoadAutomaticJob()
		{
			try
			{
				ITemplate template = WizardState.DatabaseService.StructuralDatabaseLayer.GetVisualizationTemplate(WizardState.TemplateIds.First());

				excelExportJobControl.Initialize(WizardState.DatabaseService
					, template as IVisualizationTemplate
					, WizardState.OptionService
					, WizardState.AccessControlService
					, null);

				// Schaltet die Steuerelemente der Job-Einstellungen ein bzw. aus
				excelExportJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
				// Both controls require the license as well as the matching permission.
				excelExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);

				if (!IsAccessLicensed)
				{
					ShowUnsupportedDialog(this);
				}
			}
			catch (Exception e)
			{
				Logger.Error(e, "AutomaticXlsCsvExportPage Can't Read the Job settings.");
				MessageBox.Show(this
					, Resources.StrCommonDatabaseError
					, Resources.StrError
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Synchronized locks the page instance for the whole call, so two saves cannot interleave.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected override bool SaveAutomaticJobChanges()
		{
			try
			{
				// A failed base save stops here before any service login is written.
				if (base.SaveAutomaticJobChanges() == false)
					return false;

				// Job darf nur gespeichert werden, wenn es valide ist
				if (excelExportJobControl.IsNetworkIdentityValid())
				{
					// Login des Dienstes bei WindowsUser-Authenification hat sich geändert
					if (excelExportJobControl.ServiceSettings != null)
					{
						// Pending settings stay on the control when saving fails, because the
						// method returns before they are cleared below.
						if (SaveAutomaticSettings(excelExportJobControl.ServiceSettings))
						{
							WizardState.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticServiceLoginChanged);
						}
						else
						{
							Logger.Error("AutomaticXlsCsvExportPage: Can't save the automatic xls/csv export login changes!");
							return false;
						}
					}

					// AutomaticServiceSettings zurücksetzen
					excelExportJobControl.ServiceSettings = null;
				}
			}
			finally
			{
				// refresh button state
				UpdatePageState();
			}

			// When the network identity check fails, the login step is skipped and the result is
			// still true. On every exit path, including the false returns, UpdatePageState has
			// already run in the finally block.
			return true;
		}

		protected override IAutomaticJob Job
		{
			get 
			{
				if (excelExportJobControl == null)
					return null;
				return excelExportJobControl.Job;
			}
		}

		protected override bool IsDirty
		{
			get 
			{
				// Only counts as dirty when saving an Excel export job is also allowed.
				return excelExportJobControl.IsDirty && IsSavingAllowed<AutomaticExcelExportJob>();
			}
		}

		protected override AuditTrailEventType UpdatedAuditTrail
		{
			get { return AuditTrailEventType.AutomaticExcelCsvExportUpdated; }
		}

		public override bool IsValid
		{
			get { return excelExportJobControl.IsValid; }
		}

		// Alle Buttons sind sichtbar
		public override void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
		{
			base.Activate(defaultButtons, goForward);
			FirePageStateChanged(allowNext: true);
		}

		public override string HeaderString
		{
			get
			{
				return String.Format(Resources.StrStepOf, 3, 3, Resources.StrAutomaticExcelExportPageText);
			}
		}

		protected override void OnAutomaticTemplateIdsChanged(object sender, AutomaticReplaceTemplateIdsEventArgs evtArgs)
		{
			// The notice appears only for an Excel export job whose template id matches the
			// replaced one.
			if ((evtArgs.JobType == typeof(AutomaticExcelExportJob)) && (excelExportJobControl.Job != null)
				&& (excelExportJobControl.Job.Template != null) && (excelExportJobControl.Job.Template.Id == evtArgs.OldTemplate))
			{
				MessageBox.Show("The template referenz has changed...");
			}
		}

		private void excelExportJobControl_OnSettingsChanged(object sender, EventArgs e)
		{
			UpdatePageState();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
			this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
			this.xlsCsvGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.excelExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticExcelExportJobControl2();
			this.ultraGridBagLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
			this.xlsCsvGroupBox.ContentPadding.Bottom = 10;
			this.xlsCsvGroupBox.ContentPadding.Left = 10;
			this.xlsCsvGroupBox.ContentPadding.Right = 10;
			this.xlsCsvGroupBox.ContentPadding.Top = 15;
			((System.ComponentModel.ISupportInitialize)(this.xlsCsvGroupBox)).BeginInit();
			this.xlsCsvGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraGridBagLayoutPanel1
			// 
			this.ultraGridBagLayoutPanel1.Controls.Add(this.xlsCsvGroupBox);
			this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
			this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 305);
			this.ultraGridBagLayoutPanel1.TabIndex = 3;
			// 
			// xlsCsvGroupBox
			// 
			this.xlsCsvGroupBox.Controls.Add(this.excelExportJobControl);
			gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.Center;
			gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
			gridBagConstraint1.Insets.Bottom = 10;
			gridBagConstraint1.Insets.Left = 10;
			gridBagConstraint1.Insets.Right = 10;
			gridBagConstraint1.Insets.Top = 15;
			gridBagConstraint1.OriginX = 0;
			gridBagConstraint1.OriginY = 0;
			gridBagConstraint1.WeightX = 100F;
			gridBagConstraint1.WeightY = 100F;
			this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.xlsCsvGroupBox, gridBagConstraint1);
			this.xlsCsvGroupBox.Location = new System.Drawing.Point(10, 15);
			this.xlsCsvGroupBox.MaximumSize = new System.Drawing.Size(0, 250);
			this.xlsCsvGroupBox.MinimumSize = new System.Drawing.Size(645, 230);
			this.xlsCsvGroupBox.Name = "xlsCsvGroupBox";
			this.ultraGridBagLayoutPanel1.SetPreferredSize(this.xlsCsvGroupBox, new System.Drawing.Size(821, 230));
			this.xlsCsvGroupBox.Size = new System.Drawing.Size(821, 250);
			this.xlsCsvGroupBox.TabIndex = 0;
			this.xlsCsvGroupBox.Text = "ultraGroupBox1";
			// 
			// excelExportJobControl
			// 
			this.excelExportJobControl.AutoScroll = true;
			this.excelExportJobControl.IsFileHandlingVisible = true;
			this.excelExportJobControl.IsReloadAllowed = true;
			this.excelExportJobControl.Location = new System.Drawing.Point(13, 31);
			this.excelExportJobControl.Margin = new System.Windows.Forms.Padding(4);
			this.excelExportJobControl.Name = "excelExportJobControl";
			this.excelExportJobControl.ServiceSettings = null;
			this.excelExportJobControl.Size = new System.Drawing.Size(670, 202);
			this.excelExportJobControl.TabIndex = 0;
			this.excelExportJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.excelExportJobControl_OnSettingsChanged);
			// 
			// AutomaticXlsCsvExportPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(650, 300);
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.ultraGridBagLayoutPanel1);
			this.Name = "AutomaticXlsCsvExportPage";
			this.Size = new System.Drawing.Size(841, 305);
			this.ultraGridBagLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
			this.xlsCsvGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.xlsCsvGroupBox)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
