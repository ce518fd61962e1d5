using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public interface IModelAdapter
    {
        /// <summary>
        /// Gets or sets the path to the underlying Model file 
        /// </summary>
        String FilePath { set; get; }

        /// <summary>
        /// Gets value if the  adapter sends change notifications when the data are changed
        /// </summary>
        bool NotifiesChanges { get; }

        /// <summary>
        /// Returns true if the Model could be fully loaded
        /// </summary>
        /// <returns></returns>
        bool CanLoad();

        /// <summary>
        /// Loads a Model.
        /// </summary>
        /// <typeparam name="T">The type of the Model to load. E.g. your own Settings</typeparam>
        /// <returns>The Model</returns>
        T Load<T>();

        /// <summary>
        /// Saves a Model
        /// </summary>
        /// <typeparam name="T">The type of the Model to save</typeparam>
        /// <param name="model">The Model as object of type T</param>
        /// <returns>true if the Model is saved successful; otherwise false</returns>
        bool Save<T>(T model);

        /// <summary>
        /// OnModelSettingsChanged to inform subscribers that model changed
        /// </summary>
        event EventHandler<ModelChangedEvtArgs> OnModelSettingsChanged;
    }
}
