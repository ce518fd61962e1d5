using Jalvirio.Fdm.Common.Interfaces.WebAccessService;

namespace Jalvirio.Fdm.Common.WebAccessService
{
    /// <summary>
    /// Datenfilter des Webserviceclienten
    /// </summary>
    public class WebAccessDataFilter
    {
        /// <summary>
        /// initialisiert eine neue instanz der WebAccessDataFilter Klasse
        /// </summary>
        /// <remarks>
        /// Erstellt: 16.09.2010
        /// </remarks>
        public WebAccessDataFilter()
        {
            IsMinFilterActiv = true;
            IsMaxFilterActiv = true;
            IsAverageFilterActiv = true;
            IsCounterFilterActiv = true;
            IsTotalCounterFilterActiv = true;
            IsInstantaneousFilterActiv = true;
        }

        /// <summary>
        /// initialisiert eine neue instanz der WebAccessDataFilter Klasse
        /// </summary>
        /// <param name="isMinFilter"></param>
        /// <param name="isMaxFilter"></param>
        /// <param name="isAverage"></param>
        /// <param name="isCounter"></param>
        /// <param name="isTotalCounter"></param>
        /// <param name="isInstant"></param>
        /// <remarks>
        /// Erstellt: 16.09.2010
        /// </remarks>
        public WebAccessDataFilter(bool isMinFilter, bool isMaxFilter, bool isAverage, bool isCounter, bool isTotalCounter, bool isInstant)
        {
            IsMinFilterActiv = isMinFilter;
            IsMaxFilterActiv = isMaxFilter;
            IsAverageFilterActiv = isAverage;
            IsCounterFilterActiv = isCounter;
            IsTotalCounterFilterActiv = isTotalCounter;
            IsInstantaneousFilterActiv = isInstant;
        }

        /// <summary>
        /// wert für aktivierung des minimum werte filters
        /// </summary>
        /// <remarks>
        /// Erstellt: 16.09.2010
        /// </remarks>
        public bool IsMinFilterActiv { get; private set; }

        /// <summary>
        /// wert für aktivierung des maximum werte filters
        /// </summary>
        /// <remarks>
        /// Erstellt: 16.09.2010
        /// </remarks>
        public bool IsMaxFilterActiv { get; private set; }

        /// <summary>
        /// wert für aktivierung des average werte filters
        /// </summary>
        /// <remarks>
        /// Erstellt: 16.09.2010
        /// </remarks>
        public bool IsAverageFilterActiv { get; private set; }

        /// <summary>
        /// wert für aktivierung des averageInstantaneous filters
        /// Erstellt: 16.09.2010
        /// </summary>
        public bool IsInstantaneousFilterActiv { get; private set; }

        /// <summary>
        /// werte für aktiverung des counter 
        /// FDM: Counter sind in den reports (Hourdata) als instant statt average  
        /// </summary>
        /// <remarks>
        /// Erstellt: 16.09.2010
        /// </remarks>
        public bool IsCounterFilterActiv { get; private set; }

        /// <summary>
        /// wert für aktivierung des totalizer filters
        /// </summary>
        /// <remarks>
        /// Erstellt: 16.09.2010
        /// </remarks>
        public bool IsTotalCounterFilterActiv { get; private set; }
    }
}
