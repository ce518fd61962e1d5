namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// Steuerung von irgendwelchen Aufgaben die eventuell gestoppt werden müssen.
    /// </summary>
    public class CancellationTokenSource
    {
        /// <summary>
        /// Gibt an, ob das Stoppen der Aufgabe angefordert worden ist.
        /// </summary>
        public bool IsCancellationRequested { get; private set; }

        /// <summary>
        /// Referenz auf einen bestimmten Task, von hier aus kann er gestoppt werden.
        /// </summary>
        public CancellationToken Token
        {
            get { return new CancellationToken(this); }
        }

        /// <summary>
        /// Stoppt die Aufgabe,
        /// </summary>
        public void Cancel()
        {
            IsCancellationRequested = true;
        }
    }
}
