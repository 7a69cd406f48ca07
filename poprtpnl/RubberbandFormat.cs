/*
 * Internal enum naming two rubberband shapes, rectangle and ellipse.
 */
namespace poprtpnl
{
    internal enum RubberbandFormat
    {
        /// <summary>
        /// Zero, so an unset field defaults to rectangle.
        /// </summary>
        RectangleFormat = 0,
        EllipseFormat = 1
    }
}
