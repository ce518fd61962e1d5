using Jalvirio.Fdm.Common.Interfaces.WebAccessService;

namespace Jalvirio.Fdm.Common.WebAccessService
{
    /// <summary>
    /// Klasse welche das retry verhalten beschreibt
    /// </summary>
    public abstract class WebAccessRequestBase : IWebAccessRequest
    {
        /// <summary>
        /// Anzahl der max Versuche
        /// </summary>
        public const int MaxRetries = 3;
        
        /// <summary>
        /// instanziiert eine neue Insatanz der Klasse WebAccessRequestBase
        /// </summary>
        protected WebAccessRequestBase()
        {
            // add default retry
            RetryCount = MaxRetries;
        }

        /// <summary>
        /// Gibt die Anzahl der Versuche zurück
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public int RetryCount { get; set; }  
   }
}
