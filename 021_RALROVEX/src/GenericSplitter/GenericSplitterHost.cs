/*
 * Stacks a fixed number of panels vertically with a thin splitter between each neighbouring pair,
 * and keeps each panel's share of the height in its Percentage. SetPanelSizeFromPercentages turns
 * those shares into pixel heights and positions whenever the control resizes or a panel's
 * collapsed state changes. Dragging a splitter works the other way: ApplySplitterMovement shifts
 * pixels between the open panels above and below it, and SetPercentagesFromCurrentSize turns the
 * new heights back into shares. After either direction, CorrectPanelPercentages makes the last
 * panel's share bring the total to one, and collapse changes also refresh splitter enabled states,
 * which panels may collapse and how far each splitter may travel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    public partial class GenericSplitterHost : UserControl
    {
        /// <summary>
        /// Only half of this value is used: each splitter is created SplitterHeight / 2 pixels
        /// tall, which is 3.
        /// </summary>
        const int SplitterHeight = 6;
        private int m_panelCount;
        List<GenericSplitter> m_splitters;
        List<GenericSplitterPanel> m_panels;
        /// <summary>
        /// Stays false until InitializeLayout has finished, so OnResize ignores resizes that happen
        /// while the controls are still being built.
        /// </summary>
        private bool m_initialized;

        public int PanelCount
        {
            get
            {
                return m_panelCount;
            }
        }

        public IList<GenericSplitterPanel> Panels
        {
            get
            {
                return m_panels;
            }
        }

        /// <summary>
        /// panelCount must be at least 1. With 0, the splitter capacity of panelCount - 1 is
        /// negative and the List constructor throws. A fresh empty panel is created for each slot.
        /// </summary>
        public GenericSplitterHost(int panelCount)
        {
            InitializeComponent();

            m_panelCount = panelCount;
            m_panels = new List<GenericSplitterPanel>(panelCount);
            m_splitters = new List<GenericSplitter>(panelCount - 1);

            for (int i = 0; i < PanelCount; i++)
            {
                GenericSplitterPanel panel = new GenericSplitterPanel();
                m_panels.Add(panel);
            }                
            InitializeLayout();
        }

        /// <summary>
        /// Keeps the caller's list object itself as the panel list, so Panels returns that same
        /// list. An empty list makes the splitter capacity -1, and the List constructor throws.
        /// </summary>
        public GenericSplitterHost(List<GenericSplitterPanel> splitterPanels)
        {
            if (splitterPanels == null)
            {
                throw new ArgumentNullException("splitterPanels");
            }            
            InitializeComponent();

            m_panelCount = splitterPanels.Count;
            m_panels = splitterPanels;
            m_splitters = new List<GenericSplitter>(splitterPanels.Count - 1);            
            InitializeLayout();
        }

        private void InitializeLayout()
        {
            // Sums every splitter height and every panel's MinimumUncollapsedHeight, and the
            // result becomes the control's minimum height.
            int minimumHeight = 0;
            for (int i = 0; i < PanelCount - 1; i++)
            {
                GenericSplitter splitter = new GenericSplitter();                
                splitter.Width = Width;
                splitter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                splitter.Height = SplitterHeight / 2;
                // These are placeholders: UpdateSplitterMinDistances replaces both values at the
                // end of this method.
                splitter.MinDistanceToTop = 10;
                splitter.MinDistanceToBottom = 10;
                splitter.SplitterMoved += HandleSplitterMoved;
                splitter.TabStop = false;
                m_splitters.Add(splitter);
                minimumHeight += splitter.Height;
            }

            foreach (GenericSplitterPanel panel in m_panels)
            {
                panel.Width = Width;
                // Every panel starts with an equal share, for example 0.25 each for four panels.
                panel.Percentage = 1f / PanelCount;
                panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panel.CollapsedChanged += HandlePanelCollapsedChanged;
                minimumHeight += panel.MinimumUncollapsedHeight;
            }
            // set minimum
            MinimumSize = new Size(0, minimumHeight);

            // Adds the controls in stacking order panel, splitter, panel, and so on, ending with
            // the last panel, which has no splitter below it.
            for (int i = 0; i < PanelCount - 1; i++)
            {
                Controls.Add(m_panels[i]);
                Controls.Add(m_splitters[i]);
            }
            Controls.Add(m_panels[PanelCount - 1]);

            // layout
            HandleResize();

            // disable splitter if a lower panel is collapsed            
            UpdateEnabledStates();
            UpdateSplitterMinDistances();
            m_initialized = true;
        }

        /// <summary>
        /// Relays out first so that positions reflect the new collapsed state. Then it recomputes
        /// the splitter enabled states and travel limits, since both depend on which panels are
        /// collapsed.
        /// </summary>
        private void HandlePanelCollapsedChanged(object sender, EventArgs e)
        {
            SetPanelSizeFromPercentages();
            UpdateEnabledStates();
            UpdateSplitterMinDistances();
        }

        /// <summary>
        /// Forces the shares to sum to exactly one by giving the last panel whatever the others
        /// leave. For example, 0.3 and 0.3 leave 0.4. The last panel's previous value is discarded.
        /// </summary>
        private void CorrectPanelPercentages()
        {

            double percentageSum = 1d;
            for (int i = 0; i < m_panels.Count - 1; i++)
            {
                percentageSum -= m_panels[i].Percentage;
            }

            // the last panel is corrected to the percentage it didn't add to one before
            m_panels[m_panels.Count - 1].Percentage = percentageSum;
        }

        /// <summary>
        /// For splitter i, MinDistanceToTop is the height of panels 0..i (each panel's collapsed
        /// height if collapsed, otherwise its minimum open height) plus the splitters above it.
        /// MinDistanceToBottom adds the same heights for the panels below, plus splitter i and
        /// every splitter below it. Example: two panels with a minimum open height of 20 and
        /// 3-pixel splitters give top 20 and bottom 20 + 3 = 23.
        /// </summary>
        private void UpdateSplitterMinDistances()
        {
            for (int i = 0; i < m_splitters.Count; i++)
            {
                int top = 0;
                int bottom = 0;

                for (int j = 0; j <= i; j++)
                {
                    top += m_panels[j].Collapsed ? m_panels[j].CollapsedHeight : m_panels[j].MinimumUncollapsedHeight;
                }
                for (int j = 0; j < i; j++)
                {
                    top += m_splitters[j].Height;
                }

                for (int j = i + 1; j < m_panels.Count; j++)
                {
                    bottom += m_panels[j].Collapsed ? m_panels[j].CollapsedHeight : m_panels[j].MinimumUncollapsedHeight;
                }

                bottom += m_splitters[i].Height;
                for (int j = i + 1; j < m_splitters.Count; j++)
                {
                    bottom += m_splitters[j].Height;
                }

                m_splitters[i].MinDistanceToBottom = bottom;
                m_splitters[i].MinDistanceToTop = top;
            }
        }

        private void UpdateEnabledStates()
        {

            // An upper splitter is disabled if an lower panel is collapsed              
            for (int i = 0; i < m_splitters.Count; i++)
            {
                // Splitter i is enabled only when panel i itself is open and at least one panel
                // below it is open; panels above i are not checked.
                bool newState = false;
                //enable the splitter if its upper panel and a lower panel are not collapsed
                for (int j = i + 1; j < m_panels.Count; j++)
                {
                    if (!m_panels[j].Collapsed && !m_panels[i].Collapsed)
                    {
                        newState = true;
                        break;
                    }
                }
                m_splitters[i].Enabled = newState;
            }

            // If there is only one panel uncollapsed, it shouldn't be possible to collapse it as well                
            bool onlyOnePanelUncollapsed = CountOpenPanels() == 1;
            // Collapsed panels always get AllowCollapse true. Open panels get it false only when
            // exactly one panel is open.
            for (int i = 0; i < m_panels.Count; i++)
            {
                if (m_panels[i].Collapsed)
                {                    
                    m_panels[i].AllowCollapse = true;
                }
                else
                {
                    m_panels[i].AllowCollapse = !onlyOnePanelUncollapsed;
                }
            }
        }

        /// <summary>
        /// Divides the space left after collapsed heights and splitters among the open panels in
        /// proportion to their shares.
        /// </summary>
        private void SetPanelSizeFromPercentages()
        {
            int clientHeight = GetAvailableClientSpace();

            double collapsedPanelPercentage;
            double openPanelPercentage;

            GetPanelPercentages(out collapsedPanelPercentage, out openPanelPercentage);

            foreach (GenericSplitterPanel p in m_panels)
            {
                // Multiplying by collapsed/open + 1, which equals (collapsed + open)/open,
                // rescales the open shares so they fill all the space. Example: shares 0.25, 0.25
                // and 0.5 with the third panel collapsed give a factor of 0.5/0.5 + 1 = 2, so with
                // 400 pixels available each open panel gets 0.5 × 400 = 200.
                double percentage = p.Percentage * (collapsedPanelPercentage / openPanelPercentage + 1);
                p.CalculatedHeight = (int)Math.Round((percentage * clientHeight));
            }                

            int top = 0;

            for (int i = 0; i < PanelCount; i++)
            {

                // Panels and splitters are stacked from top 0. A collapsed panel gets client
                // height 0 but keeps its Percentage, so reopening it restores its share.
                m_panels[i].Top = top;
                                
                if (!m_panels[i].Collapsed)
                {
                    m_panels[i].ClientHeight = m_panels[i].CalculatedHeight;
                }
                else
                {
                    m_panels[i].ClientHeight = 0;
                }
                    
                top += m_panels[i].Height;

       
                // Only the first PanelCount - 1 panels have a splitter below them.
                if (i < m_splitters.Count)
                {
                    m_splitters[i].Top = top;
                    top += m_splitters[i].Height;
                }
          
            }
            CorrectPanelPercentages();
        }

        /// <summary>
        /// Splits the sum of all shares into the part held by collapsed panels and the part held by
        /// open ones.
        /// </summary>
        private void GetPanelPercentages(out double collapsedPanelPercentage, out double openPanelPercentage)
        {
            collapsedPanelPercentage = 0;
            openPanelPercentage = 0;
            // calculate the open and collapsed percentages
            foreach (GenericSplitterPanel p in m_panels)
            {
                if (p.Collapsed)
                {
                    collapsedPanelPercentage += p.Percentage;
                }
                else
                {
                    openPanelPercentage += p.Percentage;
                }
            }
        }

        /// <summary>
        /// Returns the pixels available to the open panels' client areas: the client height minus
        /// every panel's collapsed height and every splitter's height. Example: 300 client pixels
        /// with three panels of collapsed height 20 and two 3-pixel splitters give 300 - 60 - 6 =
        /// 234. The result is negative when the control is smaller than that total.
        /// </summary>
        private int GetAvailableClientSpace()
        {
            int clientHeength = 0;
            foreach (GenericSplitterPanel p in m_panels)
            {
                clientHeength += p.CollapsedHeight;
            }
            foreach (GenericSplitter s in m_splitters)
            {
                clientHeength += s.Height;
            }

            return ClientSize.Height - clientHeength;
        }

        private int CountOpenPanels()
        {
            int uncollapsedPanels = 0;
            foreach (GenericSplitterPanel p in m_panels)
            {
                if (!p.Collapsed)
                {
                    uncollapsedPanels++;
                }
            }
            return uncollapsedPanels;
        }



        /// <summary>
        /// A positive difference means the splitter was dragged down, so the panels above grow and
        /// the panels below shrink.
        /// </summary>
        private void HandleSplitterMoved(object sender, GenericSplitterMovedEventArgs e)
        {
            GenericSplitter splitter = (GenericSplitter)sender;
            int difference = e.NewPosition - splitter.Top;

            ApplySplitterMovement(splitter, difference);

            // set the new ratios
            SetPercentagesFromCurrentSize();
            // Runs after the shares are rebuilt from whole-pixel heights, so the total is brought
            // back to exactly one.
            CorrectPanelPercentages();
        }

        /// <summary>
        /// Works as the inverse of SetPanelSizeFromPercentages: each open panel's share is its
        /// client height over the available space, divided by the same collapsed/open + 1 factor.
        /// Example: with 400 pixels available, open and collapsed shares of 0.5 each, and a client
        /// height of 100, the share is 100/400 = 0.25, then 0.25 / 2 = 0.125. Collapsed panels keep
        /// their old share.
        /// </summary>
        private void SetPercentagesFromCurrentSize()
        {
            double collapsedPanelPercentage;
            double openPanelPercentage;

            GetPanelPercentages(out collapsedPanelPercentage, out openPanelPercentage);
            int availableSpace = GetAvailableClientSpace();

            foreach (GenericSplitterPanel p in m_panels)
            {
                //collapsed panels aren't affected here
                if(!p.Collapsed)
                {
                    // calculate the ratio
                    p.Percentage = ((double)p.ClientHeight) / availableSpace;
                    // adjust for collapsed and open panels
                    p.Percentage = p.Percentage / (collapsedPanelPercentage / openPanelPercentage + 1);
                }
            }
        }

        /// <summary>
        /// Only open panels take part: upper panels are at or above the splitter index, lower
        /// panels are below it. Each panel's CalculatedHeight is reset to its current Height and
        /// used as the working value.
        /// </summary>
        private void ApplySplitterMovement(GenericSplitter movedSplitter, int difference)
        {
            // find the moved splitter
            int splitterIndex = m_splitters.IndexOf(movedSplitter);


            List<GenericSplitterPanel> upperPanels = new List<GenericSplitterPanel>();
            List<GenericSplitterPanel> lowerPanels = new List<GenericSplitterPanel>();

            for (int i = 0; i < PanelCount; i++)
            {
                
                if (!m_panels[i].Collapsed && i <= splitterIndex)
                {
                    upperPanels.Add(m_panels[i]);
                }
                if (!m_panels[i].Collapsed && i > splitterIndex)
                {
                    lowerPanels.Add(m_panels[i]);
                }                
                m_panels[i].CalculatedHeight = m_panels[i].Height;
            }

            int pixelToModifyCounter = Math.Abs(difference);
            int remainingPixel = Math.Abs(difference);
            int step = difference >= 0 ? 1 : -1;

            // Hands out pixels one at a time, round-robin, over the upper panels, so +5 over two
            // panels gives +3 and +2. When shrinking, a panel at its MinimumUncollapsedHeight is
            // skipped. A full pass that changes nothing ends the loop, so it cannot spin when no
            // panel can give more.
            while (pixelToModifyCounter > 0)
            {
                int lastPixelCounter = pixelToModifyCounter;
                // resize the upper panels
                for (int j = 0; j < upperPanels.Count; j++)
                {
                    // only step up/lower if the new height is still bigger than the minimal height
                    if (step == 1 || upperPanels[j].CalculatedHeight > upperPanels[j].MinimumUncollapsedHeight)
                    {

                        upperPanels[j].CalculatedHeight += step;
                        pixelToModifyCounter--;
                        if (pixelToModifyCounter == 0)
                        {
                            break;
                        }
                    }
                }
                if (lastPixelCounter == pixelToModifyCounter)
                {

                    break;
                }
            }

            // the lower panels take up the difference in the opposite direction

            while (remainingPixel > 0)
            {

                // The lower panels run the same round-robin with the opposite sign and their own
                // counter, starting again from the full pixel count.
                int lastPixel = remainingPixel;
                for (int j = 0; j < lowerPanels.Count; j++)
                {
                    if (step == -1 ||
                        lowerPanels[j].CalculatedHeight > lowerPanels[j].MinimumUncollapsedHeight)
                    {
                        lowerPanels[j].CalculatedHeight -= step;
                        remainingPixel--;
                        if (remainingPixel == 0)
                        {
                            break;
                        }                       
                    }
                }

                if (lastPixel == remainingPixel)
                {
                  
                    break;
                }
            }

            // set new size
            int top = 0;
            // Applies the working heights and restacks the tops, placing each splitter directly
            // under its panel.
            for (int i = 0; i < PanelCount; i++)
            {
                m_panels[i].Height = m_panels[i].CalculatedHeight;
                m_panels[i].Top = top;
                top += m_panels[i].Height;
                if (i < m_splitters.Count)
                {
                    m_splitters[i].Top = top;
                    top += m_splitters[i].Height;
                }
            }
        }

       

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_initialized)
            {
                HandleResize();
            }
        }

        private void HandleResize()
        {
            SetPanelSizeFromPercentages();
        }

        /// <summary>
        /// These methods are index-based: an index outside 0..PanelCount-1 makes the List indexer
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetControl(int panelIndex, Control control)
        {
            m_panels[panelIndex].SetControl(control);
        }

        public void SetTitle(int panelIndex, string title)
        {
            m_panels[panelIndex].Title = title;
        }

        public void SetMinHeaderHeight(int panelIndex)
        {
            m_panels[panelIndex].SetMinPanelHeight();
        }
      
        public void CollapsePanel(int panelIndex, bool collapsed)
        {
            m_panels[panelIndex].Collapsed = collapsed;
        }

        /// <summary>
        /// Only stores the share; nothing is relaid out here. It takes effect at the next resize or
        /// collapse change, after which CorrectPanelPercentages resets the last panel to one minus
        /// the others.
        /// </summary>
        public void SetPercentage(int panelIndex, double percentage)
        {
            m_panels[panelIndex].Percentage = percentage;
        }

        public bool IsCollapsed(int panelIndex)
        {
            return m_panels[panelIndex].Collapsed;
        }
    }
}
