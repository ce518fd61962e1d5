/*
 * Command holding a boolean state. Changing State raises StateChanged and then calls the
 * overridable Execute(bool) with the new value, and assigning the same value does nothing.
 */
using System;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public class ToggleCommand : CommandBase
    {
        #region state

        public event EventHandler StateChanged;

        private bool m_state;

        public bool State
        {
            get { return m_state; }
            set
            {
                if (State != value)
                {
                    m_state = value;
                    OnStateChanged();
                }
            }
        }

        private void OnStateChanged()
        {
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
            // The subclass Execute runs only after the StateChanged listeners have been notified.
            Execute(State);
        }

        #endregion

        protected virtual void Execute(bool state)
        {
        }
    }
}
