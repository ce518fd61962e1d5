/*
 * Event arguments that carry no data and only signal a model change.
 */
using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public class ModelChangedEvtArgs : EventArgs
    {
        public ModelChangedEvtArgs()
        {
        }
    }
}
