using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Import;

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    partial class SelectDevicePage : UserControl, IWizardPage
    {
        private readonly IToolBarItemCollection m_toolBarItems = new ToolBarItemCollection();
        private readonly ImportWizardState m_wizardState;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDevicePage"/> class.
        /// </summary>
        public SelectDevicePage(ImportWizardState importWizardState)
        {
            InitializeComponent();
            
            m_wizardState = importWizardState;
            m_PlantView.Init(m_wizardState.DatabaseService, m_wizardState.TopologyService, m_wizardState.AccessControlService, m_wizardState.AuditTrailService, m_wizardState.OptionService, m_wizardState.DeviceAccessService,  DeviceType.Generic, false, false, false);
        }

        #region IWizardPage Members

        /// <summary>
        /// Gets the tool bar items.
        /// </summary>
        /// <value>The tool bar items.</value>
        public IToolBarItemCollection ToolBarItems
        {
            get { return m_toolBarItems; }
        }

        /// <summary>
        /// Activates the page.
        /// </summary>
        /// <param name="defaultButtons">The default buttons.</param>
        /// <param name="goForward">if set to <c>true</c> go forward.</param>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(true));
            }
            FirePageStateChanged(true);
        }

        /// <summary>
        /// Deactivates the page.
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// Gets the header string.
        /// </summary>
        /// <value>The header string.</value>
        public string HeaderString
        {
            get { return Resources.Str_SelectDevice; }
        }

        /// <summary>
        /// Gets the page reference.
        /// </summary>
        /// <value>The page.</value>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get
            {
                m_wizardState.SelectedNode = m_PlantView.SelectedNode;
                return (m_wizardState.SelectedNode != null);
            }
        }

        /// <summary>
        /// Occurs when [page state changed].
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        private void FirePageStateChanged(bool allowNext)
        {
            var pageStateChanged = PageStateChanged;
            if (pageStateChanged != null)
            {
                pageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }
    }
}
