using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp
{
    public partial class ChannelSetUpHostPage : Form
    {
        private readonly ChannelSetUpHost m_channelSetup;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSetUpHostPage"/> class.
        /// </summary>
        public ChannelSetUpHostPage()
        {
            InitializeComponent();

            m_okButton.Text = Resources.Str_Ok;
            m_cancelButton.Text = Resources.Str_Cancel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSetUpHostPage"/> class.
        /// </summary>
        /// <param name="setUpState">State of the set up.</param>
        /// <param name="legendText">The legend text.</param>
        /// <param name="liveViewType">Type of the live view.</param>
        public ChannelSetUpHostPage(IChannelSetUpState setUpState, string legendText, LiveViewType? liveViewType)
            : this()
        {
            Text = legendText;
            m_channelSetup = new ChannelSetUpHost(setUpState, liveViewType);

            m_channelSetup.LoadSetUp();
            m_channelSetup.Dock = DockStyle.Fill;

            m_MainPanel.Controls.Clear();
            m_MainPanel.Controls.Add(m_channelSetup);
        }

        /// <summary>
        /// Form title
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [scan changed].
        /// </summary>
        /// <value><c>true</c> if [scan changed]; otherwise, <c>false</c>.</value>
        public bool ScanChanged
        {
            get;
            private set;
        }

        /// <summary>
        /// Called when [ok button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (!m_channelSetup.ValidateBeforeSaving())
            {
                return;
            }

            m_channelSetup.SaveSetUp();
            ScanChanged = m_channelSetup.ScanChanged;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
