using System;
using Jalvirio.Diagramer.Interfaces;

namespace Jalvirio.Diagramer.Application.Diagram
{
    /// <summary>
    /// Argumenty události DocumentPropertyChangedEventHandler.
    /// Odpovídá property z Document(přidaní atributu do Document).
    /// </summary>
    public class DocumentPropertyChangedEventArgs : EventArgs
    {
        #region Konstruktor
        /// <summary>
        /// Inicializuje třídu <see cref="DocumentPropertyChangedEventArgs"/>.
        /// </summary>
        /// <param name="key">Klíč property</param>
        /// <param name="value">Hodnota</param>
        public DocumentPropertyChangedEventArgs(DocumentPropertyChangeKeys key, string value)
        {
            Key = key;
            StringValue = value;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Název Property, která se uložila a bude možná změněna.
        /// </summary>
        public DocumentPropertyChangeKeys Key
        {
            get; private set;
        }

        /// <summary>
        /// Hodnota Property, která má být uložena.
        /// </summary>
        public string StringValue
        {
            get; private set;
        }
        #endregion
    }
}
