using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public interface IView
    {
        /// <summary>
        /// OnViewChangedEvent
        /// </summary>
        event EventHandler<ViewEventArgs> OnViewChangedEvent;

        /// <summary>
        /// Sets controller
        /// </summary>
        IController Controller { set; }
        /// <summary>
        /// Gets model
        /// </summary>
        IModel Model { get; }
        /// <summary>
        /// Is called when the storage parameters are updated
        /// </summary>
        void OnStorageSettingsChangedEvent();
        /// <summary>
        /// Called by the controller to signal when a command has completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OnSettingsChangedEvent( object sender, ModelEventArgs args );
    } 
}
