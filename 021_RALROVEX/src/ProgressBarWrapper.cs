/*
 * Wraps an Infragistics UltraProgressBar and adds a simulated marquee mode that the caller drives
 * step by step. While the mode is on, each UpdateMarqueCounter call sets or advances a private
 * counter. The counter wraps to 0 once it exceeds 100 and is then copied into the bar's Value,
 * together with a caption. While the mode is off, both update methods do nothing, and switching
 * the mode off sets the bar's text to a fixed string.
 */
using System;
using System.Globalization;
using Infragistics.Win;
using Infragistics.Win.UltraWinProgressBar;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    public class ProgressBarWrapper
    {
        private readonly UltraProgressBar m_progressBar;
        private bool m_isMarqueeModeEnabled;
        private double m_marqueValue;

        public ProgressBarWrapper(UltraProgressBar progessBar)
        {
            m_progressBar = progessBar;
        }

        public int Value
        {
            get
            {
                return m_progressBar.Value;
            }
            set
            {
                m_progressBar.Value = value;
            }
        }

        public int Minimum
        {
            get
            {
                return m_progressBar.Minimum;
            }
        }

        public int Maximum
        {
            get
            {
                return m_progressBar.Maximum;
            }
        }

        public bool MarqueeModeEnabled
        {
            get
            {
                return m_isMarqueeModeEnabled;
            }
            set
            {
                // Reset the marque value
                if (m_isMarqueeModeEnabled != true)
                {
                    if (value)
                    {
                        m_marqueValue = 0;
                    }
                }

                m_isMarqueeModeEnabled = value;
    
                if (m_isMarqueeModeEnabled != true)
                {
                    m_progressBar.Text = "[Formatted]";
                }
            }
        }

        public void UpdateMarqueCounter(float stephWidth, string text)
        {
            if (m_isMarqueeModeEnabled == false)
            {
                return;
            }

            m_marqueValue += stephWidth;
            // Wraps only above 100. From 95 with a step of 10, the sum is 105 and becomes 0, while
            // exactly 100 is kept.
            if (m_marqueValue > 100)
            {
                m_marqueValue = 0;
            }

            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so 2.5
            // becomes 2.
            m_progressBar.Value = System.Convert.ToInt32(m_marqueValue, CultureInfo.InvariantCulture);

            m_progressBar.Text = text;
        }
        public void UpdateMarqueCounter(int value, string text)
        {
            if (m_isMarqueeModeEnabled == false)
            {
                return;
            }

            // Replaces the counter instead of adding to it. Values above 100 become 0.
            m_marqueValue = value;
            if (m_marqueValue > 100)
            {
                m_marqueValue = 0;
            }

            m_progressBar.Value = System.Convert.ToInt32(m_marqueValue, CultureInfo.InvariantCulture);

            m_progressBar.Text = text;
        }
    }
}
