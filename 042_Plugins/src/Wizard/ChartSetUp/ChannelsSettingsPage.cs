/*
 * Lets the user edit the setup of one channel at a time from a list of channel states, and restore
 * all of them on cancel. The constructor keeps the caller's dictionary along with a cloned
 * snapshot of each state. Choosing a channel in the combo box first saves the current editor back
 * into its state. It then builds a new ChannelSetUpHost for the chosen state and puts it into
 * m_host. LoadSetUp, SaveSetUp and ValidateBeforeSaving act on whichever host is current.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp
{
    public partial class ChannelsSettingsPage : UserControl, ISetUpPageInfo
    {
        private readonly IDictionary<string, IChannelSetUpState> _originalChannelSetUpStates;
        /// <summary>
        /// Clones taken at construction, keyed like the original states; CancelChanges uses them to
        /// undo edits.
        /// </summary>
        private readonly IDictionary<string, IChannelSetUpState> _unchangedChannelSetUpStates = new Dictionary<string, IChannelSetUpState>();
        private ChannelSetUpHost _channelSetup;
        private IChannelSetUpState _currentChannelSetUpState;
        private readonly LiveViewType? _liveViewType;

        public ChannelsSettingsPage(IDictionary<string, IChannelSetUpState> channelSetUpStates, LiveViewType? liveViewType)
        {
            if (channelSetUpStates == null)
            {
                throw new ArgumentNullException("channelSetUpStates");
            }

            InitializeComponent();

            _liveViewType = liveViewType;
            _originalChannelSetUpStates = channelSetUpStates;
            foreach (var item in channelSetUpStates)
            {
                _unchangedChannelSetUpStates.Add(item.Key, (IChannelSetUpState)item.Value.Clone());
            }

            // A disabled placeholder host is shown until a channel is selected.
            _channelSetup = new ChannelSetUpHost(liveViewType)
                                {
                                    Enabled = false,
                                    Dock = DockStyle.Fill
                                };

            m_host.Controls.Clear();
            m_host.Controls.Add(_channelSetup);
            PopulateChannels();
        }

        public void LoadSetUp()
        {
            // Only a host built for a selected channel loads its state; the placeholder is
            // skipped.
            if (_currentChannelSetUpState != null)
            {
                _channelSetup.LoadSetUp();
            }

            // The current host is re-added to m_host each time the page is loaded.
            _channelSetup.Dock = DockStyle.Fill;
            m_host.Controls.Clear();
            m_host.Controls.Add(_channelSetup);
        }

        public void SaveSetUp()
        {
            if (_currentChannelSetUpState != null)
            {
                _channelSetup.SaveSetUp();
            }
        }

        public bool ValidateBeforeSaving()
        {
            // Delegates to the current host, which is the disabled placeholder when no channel is
            // selected.
            return _channelSetup.ValidateBeforeSaving();
        }

        public UserControl Page
        {
            get { return this; }
        }

        public void CancelChanges()
        {
            // Walks the snapshot keys, which match the dictionary keys at construction, and passes
            // each snapshot to the Transfer method of its live state.
            foreach (var item in _unchangedChannelSetUpStates)
            {
                IChannelSetUpState source = _originalChannelSetUpStates[item.Key];
                IChannelSetUpState target = item.Value;
                source.Transfer(target);
            }
        }

        private void PopulateChannels()
        {
            m_channelsCombobox.Items.Clear();
            foreach (IChannelSetUpState setUpState in _originalChannelSetUpStates.Values)
            {
                m_channelsCombobox.Items.Add(setUpState, setUpState.ChannelDisplayText);
            }
            // Selects the first listed channel.
            m_channelsCombobox.SelectedIndex = 0;
        }  

        private void ChannelSelectionChanged(object sender, EventArgs e)
        {          
            // Writes the previously shown channel's edits before its host is replaced.
            if (_currentChannelSetUpState != null)
            {
                _channelSetup.SaveSetUp();
            }

            if (m_channelsCombobox.SelectedItem != null && m_channelsCombobox.SelectedItem.DataValue != null)
            {
                _currentChannelSetUpState = (IChannelSetUpState)m_channelsCombobox.SelectedItem.DataValue;
                _channelSetup = new ChannelSetUpHost(_currentChannelSetUpState, _liveViewType);
            }
            else
            {
                _currentChannelSetUpState = null;
                // With no selection, a disabled placeholder host is shown, and later SaveSetUp
                // calls skip it.
                _channelSetup = new ChannelSetUpHost(_liveViewType) {Enabled = false};
            }

            _channelSetup.LoadSetUp();
            m_host.Controls.Clear();
            m_host.Controls.Add(_channelSetup);
        }
    }
}
