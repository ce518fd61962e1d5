using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Export;
using Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using TemplateService = Jalvirio.Fdm.Common.Resources.TemplateService;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
	/// <summary>
	/// Page showing the template selection
	/// </summary>
	[ToolboxItem(false)]
	internal class SelectTemplatePage : UserControl, IWizardPage
	{

		#region Members

		private readonly ExportWizardState m_wizardState;
		private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();

		private IContainer components;
		private TemplateView m_templateView;
		private UltraGroupBox m_ultraGroupBoxAction;
		private UltraOptionSet m_templateOption;
		private UltraGroupBox m_templateGroupBox;
		private UltraTextEditor m_templateNameTextEditor;
		private UltraLabel m_fileNameLabel;
		private UltraLabel m_ultraLabelFullPath;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public SelectTemplatePage(ExportWizardState wizardState)
		{
			InitializeComponent();
			
			// caption and labeling
			m_fileNameLabel.Text = Resources.Str_TemplateName;
			m_templateGroupBox.Text = Resources.Str_Template;
			m_ultraGroupBoxAction.Text = Resources.Str_Action;
			m_templateOption.Items[0].DisplayText = Resources.Str_DontUseTemplates;
			m_templateOption.Items[1].DisplayText = Resources.Str_CreateNewTemplate;
			m_templateOption.Items[2].DisplayText = Resources.Str_OpenTemplate;
			m_templateNameTextEditor.MaxLength = wizardState.TemplateService.MaxTemplateNameLength;

			// put reference to wizardState
			m_wizardState = wizardState;
		}

		#endregion

		#region Events

		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		#endregion

		#region Properties

		/// <summary>
		/// All toolbar items contained on page
		/// </summary>
		public IToolBarItemCollection ToolBarItems
		{
			get { return m_toolbarItems; }
		}
		
		#endregion

		#region Methods

		/// <summary>
		/// Activates the user control
		/// </summary>
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
		{		
			// ensure that one template is selected
			if (m_templateOption.CheckedIndex == -1)
				m_templateOption.CheckedIndex = 0;

			// initialize the template view
			m_templateView.Initialize(TemplateViewOperationModes.Default, m_wizardState.TemplateService,
				m_wizardState.DatabaseService, m_wizardState.AccessControlService);
			m_templateView.SelectedTemplateNodeChanged +=
				OnTemplateViewSelectedTemplateNodeChanged;

			// hide the help button inside template view because we provide one in
			// the button bar
			m_templateView.IsHelpButtonVisible = false;

			// properly set the template selection
			if (goForward)
			{
				m_templateOption.CheckedIndex = 0;
			}
			else
			{
				// delete the previous Configurations and templtae settings
				if (m_wizardState.TemplateAction == TemplateAction.None)
					m_wizardState.SelectedConfigurations.Clear();

				// delete database stuff too
				else
					m_wizardState.TimeSlots.Clear();

				FirePageStateChanged();
			}
		}

		/// <summary>
		/// Deactivates the user control
		/// </summary>
		public void Deactivate()
		{
			// unsubscribe from event
			m_templateView.SelectedTemplateNodeChanged -=
				OnTemplateViewSelectedTemplateNodeChanged;

			// terminate template view
			m_templateView.Terminate();
		}

		/// <summary>
		/// Returns a header
		/// </summary>
		public string HeaderString
		{
		    get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Str_Title_CommonSteps, 2, 8) + Resources.Str_Title_SelectTemplate; }
		}

		/// <summary>
		/// Returns the page, should be this for the UserControl type pages
		/// </summary>
		public UserControl Page
		{
			get { return this; }
		}

		/// <summary>
		/// Returns if page contents are valid. Navigation (next, finish button) will be disabled 
		/// if false. Returning false will also prevent users from using the next and finish 
		/// buttons.
		/// </summary>
		public bool IsValid
		{
			// check that a visualization option has been selected
			get
			{
				if (!AllowNext)
					return false;

				// further calculations only required for open action
				if (m_wizardState.TemplateAction != TemplateAction.Open)
					return true;

				// additional checks if open template option has been used
				ITemplateNode templateNode = m_wizardState.TemplateNode;
				if (templateNode == null || templateNode.NodeType != TemplateNodeType.TemplateNode)
					return true;

				// get template from templates API
				ITemplate template = m_wizardState.TemplateService.GetVisualizationTemplate(templateNode);
				
				// initialize from template
				switch (m_wizardState.InitializeFromTemplate(template.Id))
				{
					case InitTemplateErrorType.TemplateNotFound:
						ShowInfoMessageBox(Resources.Str_VisualizationTemplateMissingMBox,
							Resources.Str_VisualizationTemplateMissingMBoxTitle);
						return false;
        			case InitTemplateErrorType.AllConfigurationsMissing:
						ShowInfoMessageBox(Resources.Str_VisualizationTemplateAllDevicesMissingMBox,
							Resources.Str_VisualizationTemplateAllDevicesMissingMBoxTitle);
						return false;
					case InitTemplateErrorType.SomeConfigurationsMissing:
						ShowInfoMessageBox(Resources.Str_VisualizationTemplateMissingDeviceMBox,
							Resources.Str_VisualizationTemplateMissingDeviceMBoxTitle);
						return false;
					case InitTemplateErrorType.DeviceNotSupportedByLicense:
						MessageBox.Show(this, TemplateService.Resources.Str_DeviceNotSupportedByLicenseMbox,
							TemplateService.Resources.Str_DeviceNotSupportedByLicenseMboxTitle, MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return false;
					case InitTemplateErrorType.MultipleDevicesNotSupportedByLicense:
						MessageBox.Show(this, TemplateService.Resources.Str_TemplateContainsMultipleDevicesMbox,
							TemplateService.Resources.Str_TemplateContainsMultipleDevicesMboxTitle, MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return false;
                    case InitTemplateErrorType.Successful:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		
		#endregion

		#region Helper methods

		/// <summary>
		/// Needed for fireing the page state changed event
		/// </summary>
		private void FirePageStateChanged()
		{
			// determine state to fire
			PageStateChangedEventArgs pageStateChangedEventArgs = new PageStateChangedEventArgs(AllowNext);

			// fire events
			if (PageStateChanged != null)
				PageStateChanged(this, pageStateChangedEventArgs);
		}

		/// <summary>
		/// Indicates if a next action in the wizard is allowed
		/// </summary>
		private bool AllowNext
		{
			get
			{
				bool allowNext = false;
				ITemplateNode templateNode = m_wizardState.TemplateNode;

				switch(m_wizardState.TemplateAction)
				{
					case TemplateAction.None:
						allowNext = true;
						break;

					case TemplateAction.New:
						// check that the text is valid
						if (templateNode != null)
						{
							string templateName = m_templateNameTextEditor.Text;

							// check that a template with specified name does not exist in the same
							// location
							ITemplateNode duplicateNode = m_wizardState.TemplateService.GetTemplateNodeByName(templateName);
							bool duplicateExists = duplicateNode != null;

				            // check for an empty template name and that the new template name is not
							// the same as the current one
							allowNext = !String.IsNullOrEmpty(templateName) &&
								templateName.Length <= m_wizardState.TemplateService.MaxTemplateNameLength &&							
		                        !duplicateExists;
						}
						break;

                    case TemplateAction.Open:
		                if (templateNode != null && templateNode.NodeType == TemplateNodeType.TemplateNode)
		                    allowNext = true;
						break;
				}

				return allowNext;
			}
		}

		/// <summary>
		/// Callback when an item on the template option group box has changed
		/// </summary>
		private void OnTemplateOptionValueChanged(object sender, EventArgs e)
		{
			// determine template action
			switch (m_templateOption.CheckedIndex)
			{
				case 0:
					m_wizardState.TemplateAction = TemplateAction.None;
					m_templateGroupBox.Visible = false;
					break;

				case 1:
					m_wizardState.TemplateAction = TemplateAction.New;
					m_templateGroupBox.Visible = true;
					m_fileNameLabel.Visible = true;
					m_templateNameTextEditor.Visible = true;
					break;

				case 2:
					m_wizardState.TemplateAction = TemplateAction.Open;
					m_templateGroupBox.Visible = true;
					m_fileNameLabel.Visible = false;
					m_templateNameTextEditor.Visible = false;
					break;
			}

			// update template settings and enable/disable menus and buttons
			UpdateTemplateSettings();
			FirePageStateChanged();
		}

		/// <summary>
		/// Callback when the text of the name text editor has changed (for new template)
		/// </summary>
		private void OnTemplateNewNameTextChanged(object sender, EventArgs e)
		{
			// update template settings and enable/disable menus and buttons
			UpdateTemplateSettings();
			FirePageStateChanged();
		}


		/// <summary>
		/// Callback when the selection in the template view has changed
		/// </summary>
		private void OnTemplateViewSelectedTemplateNodeChanged(object sender, EventArgs e)
		{
			// display template path
			m_ultraLabelFullPath.Text = m_templateView.SelectedTemplateNodeFullPath ?? string.Empty;

			// update template settings and enable/disable menus and buttons
			UpdateTemplateSettings();
			FirePageStateChanged();
		}

		/// <summary>
		/// Updates the state of the selected template
		/// </summary>
		private void UpdateTemplateSettings()
		{
			ITemplateNode templateNode = m_templateView.SelectedTemplateNode;
			switch (m_wizardState.TemplateAction)
			{
				case TemplateAction.None:
					m_wizardState.TemplateName = string.Empty;
					m_wizardState.TemplateNode = null;
					break;
				case TemplateAction.New:
					m_wizardState.TemplateName = m_templateNameTextEditor.Text ?? string.Empty;
					m_wizardState.TemplateNode = templateNode;
					// In case a template is selected, the parent directory should be selected as template node.
					// It seems to be reasonable to put a new template into the same directory.
					if (m_wizardState.TemplateNode != null)
					{
						if (m_wizardState.TemplateNode.NodeType == TemplateNodeType.TemplateNode)
							m_wizardState.TemplateNode = m_wizardState.TemplateNode.Parent;
					}
					break;
				case TemplateAction.Open:
					m_wizardState.TemplateNode = templateNode;
					// Save template name in wizard state
					if (templateNode != null && templateNode.NodeType == TemplateNodeType.TemplateNode)
					{
						m_wizardState.TemplateName = templateNode.Name;
					}
					break;
			}
		}

		/// <summary>
		/// Shows an information message box
		/// </summary>
		private void ShowInfoMessageBox(string text, string title)
		{
			MessageBox.Show(this, text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			ValueListItem valueListItem1 = new ValueListItem();
			ValueListItem valueListItem2 = new ValueListItem();
			ValueListItem valueListItem3 = new ValueListItem();
			m_templateView = new TemplateView();
			m_ultraGroupBoxAction = new UltraGroupBox();
			m_templateOption = new UltraOptionSet();
			m_templateGroupBox = new UltraGroupBox();
			m_ultraLabelFullPath = new UltraLabel();
			m_templateNameTextEditor = new UltraTextEditor();
			m_fileNameLabel = new UltraLabel();
			((ISupportInitialize)m_ultraGroupBoxAction).BeginInit();
			m_ultraGroupBoxAction.SuspendLayout();
			((ISupportInitialize)m_templateOption).BeginInit();
			((ISupportInitialize)m_templateGroupBox).BeginInit();
			m_templateGroupBox.SuspendLayout();
			((ISupportInitialize)m_templateNameTextEditor).BeginInit();
			SuspendLayout();
			// 
			// m_templateView
			// 
			m_templateView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_templateView.AutoSize = true;
			m_templateView.IsHelpButtonVisible = true;
			m_templateView.Location = new Point(14, 31);
			m_templateView.Name = "m_templateView";
			m_templateView.SelectedTemplateNode = null;
			m_templateView.Size = new Size(564, 124);
			m_templateView.TabIndex = 0;
			// 
			// m_ultraGroupBoxAction
			// 
			m_ultraGroupBoxAction.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ultraGroupBoxAction.Controls.Add(m_templateOption);
			m_ultraGroupBoxAction.Location = new Point(3, 3);
			m_ultraGroupBoxAction.Name = "m_ultraGroupBoxAction";
			m_ultraGroupBoxAction.Size = new Size(594, 60);
			m_ultraGroupBoxAction.TabIndex = 0;
			m_ultraGroupBoxAction.Text = "Action";
			// 
			// m_templateOption
			// 
			m_templateOption.BorderStyle = UIElementBorderStyle.None;
			valueListItem1.DataValue = "No";
			valueListItem1.DisplayText = "Don't use templates";
			valueListItem2.DataValue = "New";
			valueListItem2.DisplayText = "Create new template";
			valueListItem3.DataValue = "Open";
			valueListItem3.DisplayText = "Open template";
			m_templateOption.Items.AddRange(new ValueListItem[] { valueListItem1, valueListItem2, valueListItem3 });
			m_templateOption.ItemSpacingHorizontal = 40;
			m_templateOption.Location = new Point(15, 26);
			m_templateOption.Name = "m_templateOption";
			m_templateOption.Size = new Size(529, 21);
			m_templateOption.TabIndex = 0;
			m_templateOption.TextIndentation = 5;
			m_templateOption.ValueChanged += OnTemplateOptionValueChanged;
			// 
			// m_templateGroupBox
			// 
			m_templateGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_templateGroupBox.Controls.Add(m_ultraLabelFullPath);
			m_templateGroupBox.Controls.Add(m_templateNameTextEditor);
			m_templateGroupBox.Controls.Add(m_fileNameLabel);
			m_templateGroupBox.Controls.Add(m_templateView);
			m_templateGroupBox.Location = new Point(4, 69);
			m_templateGroupBox.Name = "m_templateGroupBox";
			m_templateGroupBox.Size = new Size(593, 228);
			m_templateGroupBox.TabIndex = 1;
			m_templateGroupBox.Text = "Template";
			// 
			// m_ultraLabelFullPath
			// 
			m_ultraLabelFullPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_ultraLabelFullPath.AutoSize = true;
			m_ultraLabelFullPath.Location = new Point(14, 171);
			m_ultraLabelFullPath.Name = "m_ultraLabelFullPath";
			m_ultraLabelFullPath.Size = new Size(0, 0);
			m_ultraLabelFullPath.TabIndex = 3;
			// 
			// m_templateNameTextEditor
			// 
			m_templateNameTextEditor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_templateNameTextEditor.Location = new Point(106, 196);
			m_templateNameTextEditor.Name = "m_templateNameTextEditor";
			m_templateNameTextEditor.Size = new Size(317, 21);
			m_templateNameTextEditor.TabIndex = 2;
			m_templateNameTextEditor.TextChanged += OnTemplateNewNameTextChanged;
			// 
			// m_fileNameLabel
			// 
			m_fileNameLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_fileNameLabel.AutoSize = true;
			m_fileNameLabel.Location = new Point(14, 200);
			m_fileNameLabel.Name = "m_fileNameLabel";
			m_fileNameLabel.Size = new Size(86, 14);
			m_fileNameLabel.TabIndex = 1;
			m_fileNameLabel.Text = "Template &name:";
			// 
			// SelectTemplatePage
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoScroll = true;
			AutoScrollMinSize = new Size(600, 300);
			Controls.Add(m_templateGroupBox);
			Controls.Add(m_ultraGroupBoxAction);
			Name = "SelectTemplatePage";
			Size = new Size(600, 300);
			((ISupportInitialize)m_ultraGroupBoxAction).EndInit();
			m_ultraGroupBoxAction.ResumeLayout(false);
			((ISupportInitialize)m_templateOption).EndInit();
			((ISupportInitialize)m_templateGroupBox).EndInit();
			m_templateGroupBox.ResumeLayout(false);
			m_templateGroupBox.PerformLayout();
			((ISupportInitialize)m_templateNameTextEditor).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
