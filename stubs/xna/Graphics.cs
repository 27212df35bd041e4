// Stand-in for the XNA Framework's Microsoft.Xna.Framework.Graphics, which can't be had here.
// It holds only the members that ImageHandler calls: a texture read from a .dds or .tga file
// and saved as a .bmp. The decoding is handed to the NuGet package Pfim; the .bmp is written
// through System.Drawing. No graphics device is opened.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum DeviceType { Hardware }

    public enum ImageFileFormat { Bmp }

    public class PresentationParameters
    {
        public bool EnableAutoDepthStencil { get; set; }
    }

    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter { get; } = new GraphicsAdapter();
    }

    public class GraphicsDevice : IDisposable
    {
        public GraphicsDevice(GraphicsAdapter adapter, DeviceType deviceType, IntPtr renderWindowHandle, PresentationParameters presentationParameters)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Texture2D : IDisposable
    {
        private readonly Bitmap _bitmap;

        private Texture2D(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public static Texture2D FromFile(GraphicsDevice graphicsDevice, string filename)
        {
            using (global::Pfim.IImage image = global::Pfim.Pfim.FromFile(filename))
            {
                PixelFormat format;
                switch (image.Format)
                {
                    case global::Pfim.ImageFormat.Rgba32: format = PixelFormat.Format32bppArgb; break;
                    case global::Pfim.ImageFormat.Rgb24: format = PixelFormat.Format24bppRgb; break;
                    case global::Pfim.ImageFormat.R5g6b5: format = PixelFormat.Format16bppRgb565; break;
                    case global::Pfim.ImageFormat.R5g5b5: format = PixelFormat.Format16bppRgb555; break;
                    case global::Pfim.ImageFormat.R5g5b5a1: format = PixelFormat.Format16bppArgb1555; break;
                    default: throw new NotSupportedException(filename + ": pixel format " + image.Format);
                }
                Bitmap bitmap = new Bitmap(image.Width, image.Height, format);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, format);
                int rowBytes = Math.Min(image.Stride, Math.Abs(data.Stride));
                for (int y = 0; y < image.Height; y++)
                {
                    Marshal.Copy(image.Data, y * image.Stride, data.Scan0 + y * data.Stride, rowBytes);
                }
                bitmap.UnlockBits(data);
                return new Texture2D(bitmap);
            }
        }

        public void Save(string filename, ImageFileFormat format)
        {
            // System.Drawing under Mono can't take a path with a backslash: write through a stream.
            using (FileStream stream = File.Create(filename))
            {
                _bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        public void Dispose()
        {
            _bitmap.Dispose();
        }
    }
}
