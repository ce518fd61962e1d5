/*
 * Presents several channel set-up states as one. The constructor builds a combined formatting and
 * a combined scale from the states' own formatting and scale objects. Visible and
 * ChannelDisplayText follow the same pattern: they read the first state and write to every state.
 * Transfer pushes the combined values into another state, and Clone clones each state and wraps
 * the clones anew.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
    using System;
    using System.Collections.Generic;

    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;

    /// <summary>
    /// Class that extends <see cref="IChannelSetUpState"/>.
    /// </summary>
    public class CombinedChannelSetUpState : IChannelSetUpState
    {
        #region Fields
        /// <summary>
        /// Index 0 supplies the values that are read. An empty list makes Visible and
        /// ChannelDisplayText throw ArgumentOutOfRangeException.
        /// </summary>
        private readonly List<IChannelSetUpState> _channelSetUpStates;
        private readonly IChannelFormatting _formatting;
        private readonly IChannelScale _scale;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="CombinedChannelSetUpState"/>.
        /// </summary>
        /// <param name="channelSetUpStates">The collection of channel set up states.</param>
        public CombinedChannelSetUpState(IEnumerable<IChannelSetUpState> channelSetUpStates)
        {
            // The list is built first, so that both combined wrappers below draw on the same
            // states.
            _channelSetUpStates = channelSetUpStates.ToList();

            // Formatting and scale objects are collected once, here. The wrappers keep the objects
            // the states held at this point.
            _formatting = new CombinedChannelFormatting(_channelSetUpStates.Select(s => s.Formatting));

            _scale = new CombinedChannelScale(_channelSetUpStates.Select(s => s.Scale));
        }
        #endregion

        #region IChannelSetUpState Members
        public IChannelFormatting Formatting
        {
            get
            {
                return _formatting;
            }
        }

        public IChannelScale Scale
        {
            get
            {
                return _scale;
            }
        }

        public bool Visible
        {
            get
            {
                // Reads the first state only. Setting the property writes to every state.
                return _channelSetUpStates[0].Visible;
            }

            set
            {
                _channelSetUpStates.ForEach(s => s.Visible = value);
            }
        }

        public string ChannelDisplayText
        {
            get
            {
                return _channelSetUpStates[0].ChannelDisplayText;
            }

            set
            {
                _channelSetUpStates.ForEach(s => s.ChannelDisplayText = value);
            }
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // Each state must implement ICloneable. The new instance builds fresh combined
            // formatting and scale wrappers over the cloned states.
            var clonedStates = _channelSetUpStates.Select(s => (IChannelSetUpState)((ICloneable)s).Clone());

            return new CombinedChannelSetUpState(clonedStates);
        }
        #endregion

        #region ITransferable<T> Members
        /// <summary>
        /// Fills `input` from this combined state. Formatting and scale go through their own
        /// Transfer, and Visible and ChannelDisplayText come from the first wrapped state.
        /// </summary>
        public void Transfer(IChannelSetUpState input)
        {
            if (input == null)
            {
                // The null check comes first because `input.Formatting` is dereferenced right
                // after it.
                throw new ArgumentNullException("input");
            }

            ((ITransferable<IChannelFormatting>)_formatting).Transfer(input.Formatting);
            ((ITransferable<IChannelScale>)_scale).Transfer(input.Scale);
            input.Visible = Visible;
            input.ChannelDisplayText = ChannelDisplayText;
        }
        #endregion
    }
}
