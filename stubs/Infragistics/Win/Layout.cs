// Stand-in for Infragistics NetAdvantage (Infragistics.Win.Layout): the grid-bag constraints FDM's panels use. See README.
namespace Infragistics.Win.Layout
{
    public enum FillType { None, Horizontal, Vertical, Both }
    public enum AnchorType { Center, Top, TopLeft, TopRight, Left, Right, Bottom, BottomLeft, BottomRight, North = Top, NorthWest = TopLeft, NorthEast = TopRight, West = Left, East = Right, South = Bottom, SouthWest = BottomLeft, SouthEast = BottomRight }
    public enum GridBagLayoutAllowMoving { None, AllowAll, OnlyWithinSameGroup }

    /// <summary>Space kept around a control inside its cell.</summary>
    public class Insets
    {
        public Insets() { }

        public Insets(int top, int left, int bottom, int right)
        {
            Top = top; Left = left; Bottom = bottom; Right = right;
        }

        public int Top { get; set; }
        public int Left { get; set; }
        public int Bottom { get; set; }
        public int Right { get; set; }
    }

    /// <summary>Where a control sits in a grid bag: its cell, span, weight, fill and anchor.</summary>
    public class GridBagConstraint
    {
        public const int Relative = -1;
        public const int Remainder = 0;

        private Insets m_insets = new Insets();

        public GridBagConstraint() { }

        public GridBagConstraint(int originX, int originY, int spanX, int spanY, float weightX, float weightY,
            AnchorType anchor, FillType fill, Insets insets)
        {
            OriginX = originX; OriginY = originY; SpanX = spanX; SpanY = spanY; WeightX = weightX; WeightY = weightY;
            Anchor = anchor; Fill = fill; Insets = insets;
        }

        public int OriginX { get; set; }
        public int OriginY { get; set; }
        public int SpanX { get; set; } = 1;
        public int SpanY { get; set; } = 1;
        public float WeightX { get; set; }
        public float WeightY { get; set; }
        public AnchorType Anchor { get; set; }
        public FillType Fill { get; set; }

        public Insets Insets
        {
            get { return m_insets; }
            set { m_insets = value ?? new Insets(); }
        }
    }
}
