/*
 * Builds a Region covering every pixel of a bitmap that differs from a key color. It scans each
 * row left to right, turns each run of non-key pixels into a one-pixel-tall rectangle and unites
 * them all.
 */
using System.Drawing;

namespace GoldLimiterShared.Helpers
{
    public class DrawingHelper
    {
        public static Region GetRegion(Bitmap _img, Color color)
        {
            // Rebuilding from R, G, B alone sets alpha to 255, so a pixel counts as key color only
            // if it is fully opaque with the same RGB.
            Color mycolor = System.Drawing.Color.FromArgb(color.R, color.G, color.B);

            Region _reg = new Region();
            _reg.MakeEmpty();
            Rectangle _temp = new Rectangle(0, 0, 0, 0);
            bool _pixelfounded = false;
            for (int y = 0; y < _img.Height; y++)
            {
                for (int x = 0; x < _img.Width; x++)
                {
                    if (!_pixelfounded)
                    {
                        if (_img.GetPixel(x,y) != mycolor)
                        {
                            _pixelfounded = true;
                            _temp.X = x;
                            _temp.Y = y;
                            _temp.Height = 1;
                        }
                    }
                    else
                    {
                        if (_img.GetPixel(x,y) == mycolor)
                        {
                            _pixelfounded = false;
                            // Closes the run at the first key pixel, e.g. non-key pixels at x=3..5
                            // with key at x=6 give X=3, Width=3.
                            _temp.Width = x - _temp.X;
                            _reg.Union(_temp);
                        }
                    }
                }
                // A run still open at row end reaches the right edge, e.g. start x=7 in a 10-wide
                // image gives Width=3.
                if (_pixelfounded)
                {
                    _pixelfounded = false;
                    _temp.Width = _img.Width - _temp.X;
                    _reg.Union(_temp);
                }
            }
            return _reg;

        }
    }
}
