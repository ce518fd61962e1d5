using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
	/// <summary>
	/// This class provides selecting "Batches" from a database. It plays
	/// perfectly well together with the wizard framework.
	/// </summary>
	[ToolboxItem(false)]
	public class SelectBatchesPage : UserControl, IWizardPage
	{
		#region Services and Variables

		private readonly ExportWizardState m_exportWizardState;
		private readonly IToolBarItemCollection m_toolBarItems = new ToolBarItemCollection();
		private IContainer components;
		private SelectBatches m_selectBatches;
		#endregion

		#region Life cycle

		/// <summary>
		/// Creates a new instance of the <see cref="SelectBatchesPage"/> class.
		/// </summary>
		public SelectBatchesPage(ExportWizardState exportWizardState)
		{
			m_exportWizardState = exportWizardState;
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region IWizardPage

		/// <summary>
		/// Activates the page.
		/// </summary>
		/// <param name="defaultButtons">Can be used to change defaultbuttons.</param>
		/// <param name="goForward">Indicates whether the next page is navigated on forward or backward. Can be used to customize
		/// the behaviour depending on the direction.</param>
		/// <seealso cref="IWizardPage"/>
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
		{
			this.m_selectBatches.PageStateChanged += this.PageStateChanged;
			this.m_selectBatches.Activate(this.m_exportWizardState.DatabaseService, this.m_exportWizardState.SelectedConfigurations, goForward);
		}

		/// <summary>
		/// Deactivates the page.
		/// </summary>
		/// <seealso cref="IWizardPage"/>
		public void Deactivate()
		{
			this.m_selectBatches.PageStateChanged -= this.PageStateChanged;
			this.m_selectBatches.Deactivate();
		}

		/// <summary>
		/// Contains the toolbar button implementations which should be present when the page is activated.
		/// The collection is cleared after <see cref="Deactivate"/> is called.
		/// </summary>
		/// <seealso cref="IWizardPage"/>
		public IToolBarItemCollection ToolBarItems
		{
			get { return m_toolBarItems; }
		}

		/// <summary>
		/// Contains the page header string.
		/// </summary>
		/// <seealso cref="IWizardPage"/>
		public string HeaderString
		{
			get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, Common.Resources.Export.Resources.Str_Title_CommonSteps, 5, 8) + Common.Resources.Export.Resources.Str_Title_SelectBatches; }
		}

		/// <summary>
		/// Contains the page control.
		/// </summary>
		/// <seealso cref="IWizardPage"/>
		public UserControl Page
		{
			get { return this; }
		}

		/// <summary>
		/// Determines whether it is possible to navigate away from this page, i.e. if it contains valid user input.
		/// </summary>
		/// <seealso cref="IWizardPage"/>
		public bool IsValid
		{
			get
			{
				this.m_exportWizardState.TimeSlots.Clear();

				foreach (ConfigurationSelection configSel in this.m_exportWizardState.SelectedConfigurations)
				{
					configSel.SelectedBatches.Clear();
				}

				foreach (ConfigurationSelection configSel in this.m_exportWizardState.SelectedConfigurations)
				{
					foreach (BatchBinding bBinding in this.m_selectBatches.SelectedBatches)
					{
						if (bBinding.ParentDevice.Equals(configSel.ParentDevice))
						{
							SelectedBatch selBatch = new SelectedBatch(bBinding.Batch, bBinding.BatchSetting);
							configSel.SelectedBatches.Add(selBatch);

							Period time = new Period(bBinding.Batch.StartTime, bBinding.Batch.StopTime);
							this.m_exportWizardState.TimeSlots.Add(time);
						}
					}
				}
				return true;
			}
		}

		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_selectBatches = new Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.SelectBatches();
			this.SuspendLayout();
			// 
			// m_selectBatches
			// 
			this.m_selectBatches.AutoScroll = true;
			this.m_selectBatches.AutoScrollMinSize = new System.Drawing.Size(750, 400);
			this.m_selectBatches.BackColor = System.Drawing.SystemColors.Window;
			this.m_selectBatches.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_selectBatches.Location = new System.Drawing.Point(0, 0);
			this.m_selectBatches.Name = "m_selectBatches";
			this.m_selectBatches.Size = new System.Drawing.Size(150, 150);
			this.m_selectBatches.TabIndex = 0;
			// 
			// SelectBatchesPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.m_selectBatches);
			this.Name = "SelectBatchesPage";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
