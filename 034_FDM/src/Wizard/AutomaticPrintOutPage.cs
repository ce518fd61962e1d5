/*
 * Hosts a print-job editor control inside a wizard page for automatic jobs and adapts it to the
 * page contract of AutomaticJobPageBase. The constructor builds the controls and then sets the
 * localized group caption. LoadAutomaticJob gives the control the visualization template of the
 * first wizard template id along with the wizard's services, and it turns the control's editing
 * and start/stop parts on or off by permission and license. Job, IsDirty and IsValid read straight
 * from the control, and the control's settings-changed event makes the page refresh its state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Infragistics.Win.Misc;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
	[ToolboxItem(false)]
	public class AutomaticPrintOutPage : AutomaticJobPageBase
	{
		private System.ComponentModel.IContainer components;
		private UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
		private UltraGroupBox printOutGroupBox;
		private AutomaticPrintJobControl2 printJobControl;

		public AutomaticPrintOutPage(AutomaticWizardEngine engine)
			: base(engine)
		{
			// InitializeComponent must run first, because InitializeUI writes to the group box it
			// creates.
			InitializeComponent();
			InitializeUI();
		}

		private void InitializeUI()
		{
			printOutGroupBox.Text = Resources.StrAutomaticPrintOut;
		}

		protected override void LoadAutomaticJob()
		{
			try
			{
				// If the loaded template is not an IVisualizationTemplate, the as-cast hands the
				// control null instead of throwing.
				ITemplate template = WizardState.DatabaseService.StructuralDatabaseLayer.GetVisualizationTemplate(WizardState.TemplateIds.First());                

				printJobControl.Initialize(WizardState.DatabaseService
					, template as IVisualizationTemplate
					, WizardState.OptionService
					, WizardState.PrintService
					, null);

				// Schaltet die Steuerelemente der Job-Einstellungen ein bzw. aus
				printJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
				// Each flag also needs the license, so an unlicensed user with modify rights still
				// gets controls that cannot be edited.
				printJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);

				if (!IsAccessLicensed)
				{
					ShowUnsupportedDialog(this);
				}
			}
			catch (Exception e)
			{
				// Any exception from reading the template or setting up the control lands here,
				// and the page stays open with the control set up only as far as it got.
				Logger.Error(e, "AutomaticPrintOutPage Can't Read the Job settings.");
				MessageBox.Show(this
					, Resources.StrCommonDatabaseError
					, Resources.StrError
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
			}
		}

		protected override IAutomaticJob Job
		{
			get {
				if (printJobControl == null)
					return null;
				return printJobControl.Job;
			}
		}

		protected override bool IsDirty
		{
			// Unsaved edits count only when saving a print job is also allowed.
			get { return printJobControl.IsDirty && IsSavingAllowed<AutomaticPrintJob>(); }
		}

		protected override AuditTrailEventType UpdatedAuditTrail
		{
			get { return AuditTrailEventType.AutomaticPrintUpdated; }
		}

		public override bool IsValid
		{
			get { return printJobControl.IsValid; }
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
				// Formats the header as step 3 of 3 with the print-out page title.
				return String.Format(Resources.StrStepOf, 3, 3, Resources.StrAutomaticPrintOutPageText);
			}
		}

		protected override void OnAutomaticTemplateIdsChanged(object sender, AutomaticReplaceTemplateIdsEventArgs evtArgs)
		{
			// Only a print job whose template id equals the replaced id triggers the notice; other
			// job types and jobs without a template are ignored.
			if ((evtArgs.JobType == typeof(AutomaticPrintJob)) && (printJobControl.Job != null)
				&& (printJobControl.Job.Template != null) && (printJobControl.Job.Template.Id == evtArgs.OldTemplate))
			{
				MessageBox.Show("The template referenz has changed...");
			}
		}

		private void printJobControl_OnSettingsChanged(object sender, EventArgs e)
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
			this.printOutGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
			this.printJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticPrintJobControl2();
			this.ultraGridBagLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
			this.printOutGroupBox.ContentPadding.Bottom = 10;
			this.printOutGroupBox.ContentPadding.Left = 10;
			this.printOutGroupBox.ContentPadding.Right = 10;
			this.printOutGroupBox.ContentPadding.Top = 15;
			((System.ComponentModel.ISupportInitialize)(this.printOutGroupBox)).BeginInit();
			this.printOutGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraGridBagLayoutPanel1
			// 
			this.ultraGridBagLayoutPanel1.Controls.Add(this.printOutGroupBox);
			this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
			this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 254);
			this.ultraGridBagLayoutPanel1.TabIndex = 3;
			// 
			// printOutGroupBox
			// 
			this.printOutGroupBox.Controls.Add(this.printJobControl);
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
			this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.printOutGroupBox, gridBagConstraint1);
			this.printOutGroupBox.Location = new System.Drawing.Point(10, 15);
			this.printOutGroupBox.MaximumSize = new System.Drawing.Size(0, 220);
			this.printOutGroupBox.Name = "printOutGroupBox";
			this.ultraGridBagLayoutPanel1.SetPreferredSize(this.printOutGroupBox, new System.Drawing.Size(200, 110));
			this.printOutGroupBox.Size = new System.Drawing.Size(821, 220);
			this.printOutGroupBox.TabIndex = 0;
			this.printOutGroupBox.Text = "ultraGroupBox1";
			// 
			// printJobControl
			// 
			this.printJobControl.AutoScroll = true;
			this.printJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.printJobControl.IsReloadAllowed = true;
			this.printJobControl.Location = new System.Drawing.Point(13, 31);
			this.printJobControl.Margin = new System.Windows.Forms.Padding(4);
			this.printJobControl.Name = "printJobControl";
			this.printJobControl.Size = new System.Drawing.Size(795, 176);
			this.printJobControl.TabIndex = 0;
			this.printJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.printJobControl_OnSettingsChanged);
			// 
			// AutomaticPrintOutPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.ultraGridBagLayoutPanel1);
			this.Name = "AutomaticPrintOutPage";
			this.Size = new System.Drawing.Size(841, 254);
			this.ultraGridBagLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
			this.printOutGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.printOutGroupBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
