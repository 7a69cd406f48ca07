/*
 * Builds the outline for a panel shape as a GraphicsPath in the panel's own coordinates, with the
 * origin at its top left. The style string picks one branch of the switch. The centred square is
 * fetched on every call but used only by Circle, Heart and Star.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace poPanelEffects
{
    public partial class PanelEffectProcessing
    {
        /// <summary>
        /// The outline of a style inside the intWidth by intHeight rectangle. Oval, Diamond and
        /// RoundedRectangle fill the rectangle; Circle, Heart and Star sit in its centred square.
        /// Any other style gives the whole rectangle.
        /// </summary>
        public GraphicsPath getPanelEffectGraphicsPath(int intWidth, int intHeight, string strPanelEffectType)
        {
            GraphicsPath path = new GraphicsPath();
            Rectangle sq = this.getSquareRectangle(intWidth, intHeight);
            float x = sq.X, y = sq.Y, d = sq.Width;
            switch (strPanelEffectType)
            {
                case "Oval":
                    path.AddEllipse(0, 0, intWidth, intHeight);
                    break;
                case "Circle":
                    path.AddEllipse(sq);
                    break;
                case "RoundedRectangle":
                    // r is the side of each corner arc's bounding square, so the corner radius is
                    // r/2: a panel of 300 by 200 gives r = 66 and a radius of 33.
                    int r = Math.Min(intWidth, intHeight) / 3;
                    // Angles run clockwise with y pointing down. The arcs go top left, top right,
                    // bottom right and bottom left, and the path joins them with straight edges.
                    path.AddArc(0, 0, r, r, 180, 90);
                    path.AddArc(intWidth - r, 0, r, r, 270, 90);
                    path.AddArc(intWidth - r, intHeight - r, r, r, 0, 90);
                    path.AddArc(0, intHeight - r, r, r, 90, 90);
                    path.CloseFigure();
                    break;
                case "Diamond":
                    path.AddPolygon(new Point[] { new Point(intWidth / 2, 0), new Point(intWidth, intHeight / 2), new Point(intWidth / 2, intHeight), new Point(0, intHeight / 2) });
                    break;
                case "Heart":
                    // Four Béziers, each starting where the last one ended, trace the left lobe
                    // down to the tip and the right side back up. With d = 100 at the origin, the
                    // notch is (50, 25) and the tip (50, 100).
                    path.AddBezier(x + d / 2, y + d * 0.25f, x + d / 2, y, x, y, x, y + d * 0.3f);
                    path.AddBezier(x, y + d * 0.3f, x, y + d * 0.6f, x + d / 2, y + d * 0.75f, x + d / 2, y + d);
                    path.AddBezier(x + d / 2, y + d, x + d / 2, y + d * 0.75f, x + d, y + d * 0.6f, x + d, y + d * 0.3f);
                    path.AddBezier(x + d, y + d * 0.3f, x + d, y, x + d / 2, y, x + d / 2, y + d * 0.25f);
                    path.CloseFigure();
                    break;
                case "Star":
                    PointF[] points = new PointF[10];
                    for (int i = 0; i < 10; i++)
                    {
                        // Even points lie on the outer radius d/2 and odd points on the inner
                        // radius d/5, 36 degrees apart.
                        double radius = (i % 2 == 0 ? d / 2 : d / 5);
                        // The -90 degree offset puts point 0 straight above the centre, since y
                        // grows down.
                        double angle = Math.PI * (i * 36 - 90) / 180;
                        points[i] = new PointF(x + d / 2 + (float)(radius * Math.Cos(angle)), y + d / 2 + (float)(radius * Math.Sin(angle)));
                    }
                    path.AddPolygon(points);
                    break;
                default:
                    // A null style also lands here, because a string switch sends null to default.
                    path.AddRectangle(new Rectangle(0, 0, intWidth, intHeight));
                    break;
            }
            return path;
        }
    }
}
