/*
 * Static helpers that draw map markings onto a Bitmap. Each shape method opens its own Graphics on
 * the bitmap, draws a black outline shape first and the shape in the requested color over it, then
 * disposes the pens and the Graphics. drawLine and drawArrow share GenerateDashPattern, which
 * turns a pip count into a dash array. DrawStringOutlined writes white text ringed in black onto a
 * Graphics the caller owns. ToGrayscale returns a new gray bitmap and leaves the source image as
 * it was.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;

#endregion

namespace CampaignGenerator
{
    public static class Drawing
    {
        public static void drawRectangle(Bitmap bmp, Rectangle rectangle, Color color)
        {
            Graphics gfx;
            gfx = Graphics.FromImage(bmp);
            // SourceCopy makes drawn pixels, alpha included, replace the bitmap's pixels instead
            // of blending with them.
            gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;


            // Pens: one of big black, one in the given color.
            Pen bigoutline = new Pen(Color.Black, 2);
            // The black rectangle goes down first so that the colored one drawn next lies on top
            // of it.
            gfx.DrawRectangle(bigoutline, rectangle);
            Pen coloredpen = new Pen(color, 2);
            // The colored rectangle is shifted 2 pixels up and left of the black one, so the black
            // shows along its lower right. Example: rectangle at (10,10) gives black at (10,10)
            // and color at (8,8). Rectangle is a struct, so the caller's value does not change.
            rectangle.X = rectangle.X - 2;
            rectangle.Y = rectangle.Y - 2;
            gfx.DrawRectangle(coloredpen, rectangle);
            coloredpen.Dispose();
            bigoutline.Dispose();
            gfx.Dispose();
        }

        public static void drawCircle(Bitmap bmp, Point point, Color color, int size, int thickness)
        {
            Graphics gfx;
            gfx = Graphics.FromImage(bmp);
            gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            // Pens: one of big black, one in the given color.
            Pen bigoutline = new Pen(Color.Black, thickness + 1);
            // Both ellipses use the same size bounding box, but the colored one is shifted 2
            // pixels right and down. Example: point (100,50) and size 20 give black at
            // (100,50,20,20) and color at (102,52,20,20). The black pen is one pixel wider.
            gfx.DrawEllipse(bigoutline, point.X, point.Y, size, size);
            Pen coloredpen = new Pen(color, thickness);
            gfx.DrawEllipse(coloredpen, point.X + 2, point.Y + 2, size, size);
            coloredpen.Dispose();
            bigoutline.Dispose();
            gfx.Dispose();
        }

        /// <summary>
        /// Generates a dash pattern for DrawLine and DrawArrow
        /// pips=-1 => solid line
        /// pips=0  => dashed line
        /// pips>0  => number of pips in dashed line
        /// </summary>
        /// <param name="pips"></param>
        /// <returns></returns>
        private static float[] GenerateDashPattern(int pips)
        {
            // The pattern always starts with a dash of 8. Pen.DashPattern values are multiples of
            // the pen width. Traces: pips -1 or lower gives [8]; pips 0 gives [8,1], a long dash
            // and a short gap; pips 2 gives [8,1,1,1,1,1], a long dash followed by two short
            // dashes.
            List<float> pattern = new List<float>();
            pattern.Add(8);
            if (pips > -1)
            {
                pattern.Add(1);
                if (pips > 0)
                {
                    for (int i = 0; i < pips; i++)
                    {
                        pattern.Add(1);
                        pattern.Add(1);
                    }
                }
            }

            return pattern.ToArray();
        }

        public static void drawLine(Bitmap bmp, Point start, Point finish, Color color, int thickness, int pips)
        {
            Graphics gfx;
            gfx = Graphics.FromImage(bmp);
            gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            // Pens: one of big black, one in the given color.
            Pen bigoutline = new Pen(Color.Black, thickness + 2);
            // Both pens get a RoundAnchor cap at the start point, with the black cap drawn under
            // the colored one.
            bigoutline.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
            gfx.DrawLine(bigoutline, start.X, start.Y, finish.X, finish.Y);
            Pen coloredpen = new Pen(color, thickness);
            coloredpen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
            coloredpen.DashPattern = GenerateDashPattern(pips);
            gfx.DrawLine(coloredpen, start.X, start.Y, finish.X, finish.Y);
            coloredpen.Dispose();
            bigoutline.Dispose();
            gfx.Dispose();
        }


        public static void drawArrow(Bitmap bmp, Point start, Point finish, Color color, int thickness, int pips)
        {
            Graphics gfx;
            gfx = Graphics.FromImage(bmp);
            gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            // Pens: one of big black, one in the given color.
            Pen bigoutline = new Pen(Color.Black, thickness + 2);
            // Both pens put an ArrowAnchor on the finish end, so the black arrowhead frames the
            // colored one. The dash pattern is set only on the colored pen.
            bigoutline.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            gfx.DrawLine(bigoutline, start.X, start.Y, finish.X, finish.Y);
            Pen coloredpen = new Pen(color, thickness);
            coloredpen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            coloredpen.DashPattern = GenerateDashPattern(pips);
            gfx.DrawLine(coloredpen, start.X, start.Y, finish.X, finish.Y);
            coloredpen.Dispose();
            bigoutline.Dispose();
            gfx.Dispose();
        }


        public static void drawMarker(Bitmap bmp, Point point, Color color, int size)
        {
            Graphics gfx;
            gfx = Graphics.FromImage(bmp);
            gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            // Both filled circles share the same top-left corner, and the black one is 2 larger.
            // Its border therefore shows mostly on the right and bottom edges.
            Brush bigoutline = new SolidBrush(Color.Black);
            gfx.FillEllipse(bigoutline, point.X, point.Y, size + 2, size + 2);
            bigoutline.Dispose();
            bigoutline = new SolidBrush(color);
            gfx.FillEllipse(bigoutline, point.X, point.Y, size, size);
            bigoutline.Dispose();
            gfx.Dispose();
        }


        /// <summary>
        /// Draws on the caller's Graphics, which is not disposed here. Black copies of the text go
        /// at the eight positions one unit around (stringX, stringY) to make a thin outline.
        /// </summary>
        public static void DrawStringOutlined(String text, Graphics graphics, Font font, float stringX, float stringY)
        {
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            SolidBrush whiteBrush = new SolidBrush(Color.White);

            PointF point = new PointF(stringX - 1, stringY - 1);
            graphics.DrawString(text, font, blackBrush, point);

            point = new PointF(stringX, stringY - 1);
            graphics.DrawString(text, font, blackBrush, point);

            point = new PointF(stringX + 1, stringY - 1);
            graphics.DrawString(text, font, blackBrush, point);

            point = new PointF(stringX - 1, stringY);
            graphics.DrawString(text, font, blackBrush, point);

            point = new PointF(stringX + 1, stringY);
            graphics.DrawString(text, font, blackBrush, point);

            point = new PointF(stringX - 1, stringY + 1);
            graphics.DrawString(text, font, blackBrush, point);

            point = new PointF(stringX, stringY + 1);
            graphics.DrawString(text, font, blackBrush, point);

            point = new PointF(stringX + 1, stringY + 1);
            graphics.DrawString(text, font, blackBrush, point);

            // The white copy is drawn last at the exact position so it sits above all eight black
            // copies.
            point = new PointF(stringX, stringY);
            graphics.DrawString(text, font, whiteBrush, point);
            whiteBrush.Dispose();
            blackBrush.Dispose();
        }

        /// <summary>
        /// Each output channel becomes 0.3R + 0.59G + 0.11B, and alpha passes through unchanged.
        /// The three weights sum to 1, so white stays white. Example: pure red (255,0,0) becomes
        /// about (76,76,76).
        /// </summary>
        public static Bitmap ToGrayscale(Image original)
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            Graphics g = Graphics.FromImage(newBitmap);

            //create the grayscale ColorMatrix
            ColorMatrix colorMatrix = new ColorMatrix(
               new float[][] 
              {
                 new float[] {.3f, .3f, .3f, 0, 0},
                 new float[] {.59f, .59f, .59f, 0, 0},
                 new float[] {.11f, .11f, .11f, 0, 0},
                 new float[] {0, 0, 0, 1, 0},
                 new float[] {0, 0, 0, 0, 1}
              });

            //create some image attributes
            ImageAttributes attributes = new ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //draw the original image on the new image
            //using the grayscale color matrix
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
               0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

            //dispose the Graphics object
            g.Dispose();
            // The caller owns the returned bitmap and must dispose it.
            return newBitmap;
        }
    }
}
