namespace Jalvirio.Diagramer.Interfaces
{
    public interface IController
    {
        /// <summary>
        /// Gets model
        /// </summary>
        IModel Model { get; }
        /// <summary>
        /// Gets view
        /// </summary>
        IView View { get; }
        /// <summary>
        /// Gets or sets the target adapter
        /// </summary>
        ITarget Target { set; get; }
    }
}
