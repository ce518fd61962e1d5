namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// Steuerung von irgendwelchen Aufgaben die eventuell gestoppt werden müssen.
    /// </summary>
    public struct CancellationToken
    {
        // Referenz auf die Quelle
        private readonly CancellationTokenSource _source;

        internal CancellationToken(CancellationTokenSource source)
        {
            _source = source;
        }

        /// <summary>
        /// Gibt an, ob das Stoppen der Aufgabe angefordert worden ist.
        /// </summary>
        public bool IsCancellationRequested
        {
            get { return _source.IsCancellationRequested; }
        }
    }
}
