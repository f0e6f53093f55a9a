namespace BelneLia.RensaVex.Modules.HysysApplication {

    /// <summary>
    /// Enum To Hold The ActiveX Line Styles
    /// </summary>
    enum LineStyle
    {
        /// <summary>
        /// The order sets the integer values 0 to 3 passed to the ActiveX plot control; do not
        /// reorder.
        /// </summary>
        Solid,
        Dotted,
        Dashed,
        Dot_Dashed,
    }

    /// <summary>
    /// Enum To Hold The ActiveX Symbol Styles
    /// </summary>
    enum SymbolStyle
    {
        Square,
        Diamond,
        Cross,
        Hexagon,
        Cross2,
        Triangle,
        TriangleDown,
        /// <summary>
        /// Solid variants start at 100, and NoSymbol is 1000, so these values must not be
        /// renumbered.
        /// </summary>
        SolidSquare = 100,
        SolidDiamond,
        SolidHexagon = 102,
        SolidTriangle,
        SolidTriangleDown,
        NoSymbol = 1000,
    }
}
