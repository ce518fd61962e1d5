using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Jalvirio.Diagramer.Application.Nodes;
using Jalvirio.Diagramer.Application.View.Targets;
using Jalvirio.Diagramer.Interfaces;

using Nevron.Diagram;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Jalvirio.Diagramer.Application.Diagram
{
    /// <summary>
    /// Reprezentuje kreslící dokument.
    /// </summary>
    [Serializable]
    public class DrawingDocument : NDrawingDocument
    {
        #region Class constructor
        /// <summary>
        /// Inicializuje třídu <see cref="DrawingDocument"/>.
        /// </summary>
        public DrawingDocument()
        {
        }

        /// <summary>
        /// Vytvoří třídu, která pracuje s deserializací.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        public DrawingDocument(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Vrací Target uloženého dokumentu v Tagu.
        /// </summary>
        private ITarget Target
        {
            get
            {
                var document = Tag as IDocument;
                if (document == null) {
                    return null;
                }

                return document.Target;
            }
        }
        #endregion

        #region Safe thread method
        // Delegát pro volání bezpečné metody, která nastavuje prázdné pozadí.
        private delegate void ResetBackgroundImageSafelyDelegate();

        // Delegát pro volání bezpečné metody, která nastavuje obrázek pozadí.
        private delegate void SetBackgroundImageSafelyDelegate(string imagePath);

        /// <summary>
        /// Bezpečně nastaví obrázek pozadí.
        /// </summary>
        private void SetBackgroundImageSafely(string imageFilePath)
        {
            var quantizer = new ImageQuantizerDialog(imageFilePath, Target.ImageWidth, Target.ImageHeight, Target);

            // Je již obrázek zkonvertován?
            if (quantizer.IsImageAlreadyConverted()) {
                var imageAsIs = quantizer.LoadImageAsIs();

                // Pokud se obrázek nepodařilo načíst, je resetován.
                if (imageAsIs == null) {
                    ResetBackgroundImageSafely();
                    return;
                }

                BackgroundStyle = new NBackgroundStyle { FillStyle = new NImageFillStyle(imageAsIs) };
            }
            else if (quantizer.ShowDialog() == DialogResult.OK) {
                // Pokud se obrázek nepodařilo načíst, je resetován.
                if (quantizer.Image == null) {
                    ResetBackgroundImageSafely();
                    return;
                }

                BackgroundStyle = new NBackgroundStyle { FillStyle = new NImageFillStyle(quantizer.Image) };
            }
            else {
                ResetBackgroundImageSafely();
            }

            RefreshAllViews();
        }

        /// <summary>
        /// Bezpečně nastaví prázdný obrázek.
        /// </summary>
        private void ResetBackgroundImageSafely()
        {
            var document = Tag as Document;
            if (document == null) {
                return;
            }

            if (document.IsBackgroundImageValid) {
                document.BackgroundImagePath = null;
            }
            BackgroundStyle = new NBackgroundStyle { FillStyle = new NColorFillStyle(Color.White) };

            RefreshAllViews();
        }

        /// <summary>
        /// Bezpečně odstraní horizontální guidelines.
        /// </summary>
        private void RemoveHorizontalGuidelines()
        {
            NNodeList all = ActiveLayer.Children(null);

            if (all == null) {
                return;
            }

            for (int i = all.Count - 1; i >= 0; i--) {
                if (all[i] is NHorizontalGuideline) {
                    ActiveLayer.RemoveChild(all[i]);
                }
            }
        }

        /// <summary>
        /// Bezpečně přidá horizontální guidelines.
        /// </summary>
        private void AddHorizontalGuidelines()
        {
            foreach (IDocumentGuideline guideline in Target.Guidelines) {
                if (guideline.IsHorizontal) {
                    NHorizontalGuideline horisontalGuideline = new NHorizontalGuideline((float)guideline.Location) { Protection = new NAbilities(AbilitiesMask.Select) };

                    if (horisontalGuideline.Style.StrokeStyle == null) {
                        horisontalGuideline.Style.StrokeStyle = new NStrokeStyle();
                    }

                    horisontalGuideline.Style.StrokeStyle.Color = guideline.Color;
                    horisontalGuideline.Style.StrokeStyle.Width = new NLength((float)guideline.Width);

                    ActiveLayer.AddChild(horisontalGuideline);
                }
            }
        }

        /// <summary>
        /// Bezpečně detekuje, zda existuje alespoň jedna guideline.
        /// </summary>
        private bool ExistsHorizontalGuidelines()
        {
            NNodeList all = ActiveLayer.Children(null);
            if (all == null) {
                return false;
            }

            for (int i = 0; i < all.Count; i++) {
                if (all[i] is NHorizontalGuideline) {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Safe control

        // Delegát pro volání bezpečné funkce nastavení visibility border style.
        private delegate void SetBorderVisibilitySafelyDelegate(bool visible);

        /// <summary>
        /// Nastaví viditelnost border style.
        /// </summary>
        /// <param name="visible">Je viditelný.</param>
        private void SetBorderStyleVisibleSafely(bool visible)
        {
            NStandardFrameStyle border = BackgroundStyle.FrameStyle as NStandardFrameStyle;
            if (border == null) {
                return;
            }

            border.InnerBorderWidth = visible ? new NLength(1) : new NLength(0);

            RefreshAllViews();
        }

        // Delegát pro volání bezpečné funkce nastavení visibility horizontálních gudlines.
        private delegate void SetHorizontalGuidelinesVisibilitySafelyDelegate(bool visible);

        /// <summary>
        /// Nastaví viditelnost horizontálních guidelines.
        /// </summary>
        /// <param name="visible">Je viditelný.</param>
        private void SetHorizontalGuidelinesVisibilitySafely(bool visible)
        {
            if (visible) {
                if (ExistsHorizontalGuidelines()) {
                    return;
                }

                AddHorizontalGuidelines();
            }
            else {
                RemoveHorizontalGuidelines();
            }

            RefreshAllViews();
        }
        #endregion

        /// <summary>
        /// Provede vynesení typu cíle na popředí.
        /// </summary>
        /// <param name="type">Typ objektu na popředí</param>
        public void BringNodesToFront(Type type)
        {
            foreach (NDiagramNode node in AllNodes) {
                if (node.GetType() == type) {
                    node.BringToFront();
                }
            }
        }

        /// <summary>
        /// Provede získaní počtu nodů daného typu.
        /// </summary>
        /// <param name="type">Typ ktery se ma spocitat</param>
        /// <returns>Pocet nodů daného typu</returns>
        public int GetNodesCountOfType(Type type)
        {
            int count = 0;
            foreach (NDiagramNode node in AllNodes) {
                if (node.GetType() == type) {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Provede získaní všech nodů, typu TargetShape,
        /// v seznamu INode(interface).
        /// </summary>
        /// <returns>Seznam nodů</returns>
        public List<INode> GetAllTargetNodes()
        {
            NNodeList nodes = AllNodes;
            var tmpTargetNodes = new List<INode>();
            for (int i = 0; i < nodes.Count; i++) {
                if (nodes[i] is TargetShape) {
                    tmpTargetNodes.Add((TargetNode)((TargetShape)nodes[i]).Tag);
                }
            }

            return tmpTargetNodes;
        }

        /// <summary>
        /// Získa všechny nodes, typu TargetShape z DrawingDocument-u.
        /// </summary>
        /// <returns></returns>
        public List<TargetShape> GetAllTargetShapes()
        {
            NNodeList nodes = AllNodes;
            var tmpTargetShape = new List<TargetShape>();
            for (int i = 0; i < nodes.Count; i++) {
                if (nodes[i] is TargetShape) {
                    tmpTargetShape.Add((TargetShape)nodes[i]);
                }
            }

            return tmpTargetShape;
        }

        /// <summary>
        /// Všechny nody.
        /// </summary>
        public NNodeList AllNodes
        {
            get
            {
                return ActiveLayer.Children(null);
            }
        }

        /// <summary>
        /// Provede zjištění, zda existuje nějaký 
        /// node, který nepatří target nodu.
        /// </summary>
        public bool ExistsBackgroundNodes
        {
            get
            {
                NNodeList nodes = AllNodes;
                for (int i = 0; i < nodes.Count; i++) {
                    if (!(nodes[i] is TargetShape)) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Provede zjištění, zda existuje nějaký node
        /// který patří target nodu.
        /// </summary>
        public bool ExistsTargetNodes
        {
            get
            {
                NNodeList nodes = AllNodes;
                for (int i = 0; i < nodes.Count; i++) {
                    if (nodes[i] is TargetShape) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Vrací počet nodů
        /// </summary>
        /// <returns> Počet nodů v dokumentu </returns>
        public int GetNodeCount()
        {
            var result = ActiveLayer.Children(null).Count;
            return result;
        }

        /// <summary>
        /// Nastaví visibility targetElements dle hodnoty.
        /// DÚLEŽITÉ: Vyvolá RefreshAllViews !!
        /// </summary>
        /// <param name="visible">Jsou elementy viditelné</param>
        public void SetTargetElementsVisible(bool visible)
        {
            foreach (object node in AllNodes) {
                var targetShape = node as TargetShape;
                if (targetShape != null && targetShape.Visible != visible) {
                    targetShape.Visible = visible;
                }
            }

            RefreshAllViews();
        }

        /// <summary>
        /// Nastaví viditelnost horizontelních guidelines.
        /// </summary>
        /// <param name="visible">Je viditelné</param>
        public void SetHorizontelGuidelinesVisible(bool visible)
        {
            // Pokud nejsou k dispozici horizontalní guidelines, nic nedělá.
            if (!Target.HasHorizontalGuidelines) {
                return;
            }

            foreach (object node in AllNodes) {
                var guideline = node as NGuideline;
                if (guideline != null && guideline.Visible != visible) {
                    guideline.Visible = visible;
                }
            }

            RefreshAllViews();
        }

        /// <summary>
        /// Provede přidání targetnodu na pozicích.
        /// </summary>
        /// <param name="nodes">Targety, které odpovídají nodům</param>
        /// <param name="maxDx">Maximální rozdíl pozice X</param>
        /// <param name="maxDy">Maximální rozdíl pozice Y</param>
        public void AddTargetNodes(List<INode> nodes, float maxDx, float maxDy)
        {
            // Jsou nody null?
            if (nodes == null) {
                return;
            }

            // Nody, které jsou již přídány.
            var currentNodes = GetAllTargetNodes();

            // Projduje každý node.
            foreach (INode node in nodes) {

                // Vem nody, které jsou aktivní v zařízení.
                var targetNode = node as TargetNode;
                if (targetNode == null || !targetNode.IsActive()) {
                    continue;
                }

                // Nastaví se maximální hodnoty ohraničení, v jakých se zobrazí nody.
                if (
                    !currentNodes.Exists(
                        n =>
                            (Math.Abs(n.X - node.X) < maxDx &&
                             Math.Abs(n.Y - node.Y) < maxDy))) {
                    // Název kanálu
                    var channelName = string.IsNullOrEmpty(targetNode.ChannelName)
                                      ? string.Format(Resources.Strings.ChannelNodeDefaultChannelName, targetNode.ChannelNumber)
                                      : targetNode.ChannelName;

                    var target = new TargetShape(Target.DefaultFontFamily, (int)targetNode.FontSize, (TargetShape.TextAlignKeys)targetNode.TextOrientation, Target.DefaultBorderColor, Target.DefaultTextColor, targetNode.IsChannelNameShown, channelName);
                    target.UpdateModelBounds();
                    target.IsLocationDirty = true;
                    target.Location = new NPointF(targetNode.X, targetNode.Y);

                    // Uprav zarovnání textu.
                    if (targetNode.TextOrientation == TextOrientationKeys.Right) {
                        target.UpdateTextAlign(TargetShape.TextAlignKeys.Right);
                    }

                    ActiveLayer.AddChild(target);
                }
            }

            // Obnovit všechny view
            RefreshAllViews();
        }

        /// <summary>
        /// Provede nastavení obrázku pozadí dokumentu.
        /// </summary>
        /// <param name="imageFilePath">Cesta k obrázku.</param>
        /// <param name="view">Uchovávající view.</param>
        public void SetBackgroundImage(string imageFilePath, IView view)
        {
            Control control = view as Control;
            if (control == null) {
                return;
            }

            if (string.IsNullOrEmpty(imageFilePath)) {
                control.BeginInvoke(new ResetBackgroundImageSafelyDelegate(ResetBackgroundImageSafely));
            }
            else {
                control.BeginInvoke(new SetBackgroundImageSafelyDelegate(SetBackgroundImageSafely), imageFilePath);
            }
        }

        /// <summary>
        /// Je border style viditelný?
        /// </summary>
        /// <returns>True v případě, že ano.</returns>
        public bool IsBorderSytleVisible()
        {
            NStandardFrameStyle border = BackgroundStyle.FrameStyle as NStandardFrameStyle;
            if (border == null) {
                return false;
            }

            return border.InnerBorderWidth.Value > 0;
        }

        /// <summary>
        /// Nastaví viditelnost border stylu.
        /// </summary>
        /// <param name="visible">Je viditelný.</param>
        /// <param name="control">Ovladač.</param>
        public void SetBorderStyleVisible(bool visible, Control control)
        {
            if (control == null) {
                return;
            }

            control.BeginInvoke(new SetBorderVisibilitySafelyDelegate(SetBorderStyleVisibleSafely), visible);
        }

        /// <summary>
        /// Provede inicializaci.
        /// </summary>
        public void Initialize()
        {
            InitializeBorderStyle();
            InitializeHorizontalGuideLines();
        }

        /// <summary>
        /// Inicializuje border style.
        /// </summary>
        public void InitializeBorderStyle()
        {
            var document = Tag as Document;
            if (document == null) {
                return;
            }

            NStandardFrameStyle border = BackgroundStyle.FrameStyle as NStandardFrameStyle;
            if (border == null) {
                return;
            }

            border.InnerBorderWidth = document.IsBorderVisible ? new NLength(1) : new NLength(0);
        }

        /// <summary>
        /// Nastaví viditelnost horizontálních guidelines.
        /// </summary>
        /// <param name="visible">Je viditelný.</param>
        /// <param name="control">Ovladač.</param>
        public void SetHorizontalGuidelinesVisible(bool visible, Control control)
        {
            if (control == null) {
                return;
            }

            control.BeginInvoke(new SetHorizontalGuidelinesVisibilitySafelyDelegate(SetHorizontalGuidelinesVisibilitySafely), visible);
        }

        /// <summary>
        /// Inicializuje horizontální guide lines.
        /// </summary>
        public void InitializeHorizontalGuideLines()
        {
            var document = Tag as Document;
            if (document == null || !document.AreHorizontalGuidelinesVisible) {
                return;
            }

            if (Target == null || !Target.HasHorizontalGuidelines) {
                return;
            }

            if (ExistsHorizontalGuidelines() && document.AreHorizontalGuidelinesVisible) {
                return;
            }

            AddHorizontalGuidelines();
        }
    }
}
