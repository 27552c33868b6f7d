using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Utilities
{
    /// <summary>
    /// Makes mouse cursors from WPF elements.
    /// </summary>
    public static class CursorHelper
    {
        /// <summary>
        /// Renders the element as it looks now into a cursor whose hot spot is its top-left corner.
        /// </summary>
        public static Cursor CreateCursor(UIElement element)
        {
            // Lays the element out with its current (restyled) values before it is captured.
            element.UpdateLayout();
            int width = Math.Max(1, Math.Min(255, (int)Math.Ceiling(element.RenderSize.Width)));
            int height = Math.Max(1, Math.Min(255, (int)Math.Ceiling(element.RenderSize.Height)));

            // Drawn through a VisualBrush so the element's offset in its parent does not shift the image.
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, width, height));
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            MemoryStream png = new MemoryStream();
            encoder.Save(png);

            // A .cur file holding one PNG image: header (reserved, type 2 = cursor, count 1), then the
            // image entry (size, hot spot 0,0, data length, data offset 22).
            MemoryStream cursor = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(cursor);
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            writer.Write((byte)width);
            writer.Write((byte)height);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)0);
            writer.Write((short)0);
            writer.Write((int)png.Length);
            writer.Write(22);
            writer.Write(png.ToArray());
            writer.Flush();
            cursor.Position = 0;
            return new Cursor(cursor);
        }
    }
}
