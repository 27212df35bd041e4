/*
 * Loads an image file as a System.Drawing bitmap, returning null when the file is absent. A .dds
 * or .tga texture is converted once into a .bmp beside it through an XNA graphics device, and
 * later calls read that cached .bmp.
 */
using System;
using System.IO;
using System.Drawing;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace CampaignGenerator
{
    public class ImageHandler
    {
        public static Bitmap LoadBitmap(string filename)
        {
            // A missing file gives null from LoadImage, and the cast passes that null through.
            return (Bitmap)LoadImage(filename);
        }

        public static Image LoadImage(string filename)
        {
            if (File.Exists(filename))
            {
                // Replace swaps the text wherever it occurs, so "maps/a.tga" becomes "maps/a.bmp".
                // A path without either extension keeps its name, exists already, and is read
                // directly with no conversion.
                string bitmapname = filename.Replace(".dds", ".bmp");
                bitmapname = bitmapname.Replace(".tga", ".bmp");

                if (!File.Exists(bitmapname))
                {
                    PresentationParameters pp = new PresentationParameters();
                    pp.EnableAutoDepthStencil = false;
                    // The panel supplies only a window handle so the device can be created, and it
                    // is disposed with the device and texture.
                    using (System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel())
                    using (GraphicsDevice gd = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, panel.Handle, pp))
                    using (Texture2D tex = Texture2D.FromFile(gd, filename))
                    {
                        tex.Save(bitmapname, ImageFileFormat.Bmp);
                    }
                }
                // Read through a stream: System.Drawing under Mono can't open a path with a backslash.
                return new Bitmap(new MemoryStream(File.ReadAllBytes(bitmapname)));
            }
            return null;
        }
    }
}
