/*
 * Draws PNG captcha images on a white bitmap. Both Generate overloads pass their text drawing to
 * Draw. Draw adds silver lines before the text and scattered coloured pixels after it. The
 * selection overload also writes where each character was placed.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace EvtaNo.Core.Common.Captcha
{
    /// <summary>
    /// 用System.Drawing生成PNG验证码图片
    /// </summary>
    public class DefaultImageGenerator : IImageGenerator
    {
        private const string FontName = "WenQuanYi Micro Hei";
        /// <summary>
        /// The same palette colours the text and the noise pixels.
        /// </summary>
        private static readonly Color[] _colors = { Color.Black, Color.Red, Color.Blue, Color.Green, Color.Brown, Color.DarkBlue };

        /// <summary>
        /// 宽度，默认可放4到6个字符
        /// </summary>
        public int Width { get; set; } = 120;

        public int Height { get; set; } = 40;

        public byte[] Generate(string code)
        {
            return Draw((g, random) =>
            {
                // The font is half the height tall, in pixels: 20 px at the default height of 40.
                using var font = new Font(FontName, Height / 2f, FontStyle.Bold, GraphicsUnit.Pixel);
                // Each character gets an equal slot: 120/4 gives 30, with centres at 15, 45, 75
                // and 105.
                float step = (float)Width / code.Length;
                for (int i = 0; i < code.Length; i++)
                {
                    using var brush = new SolidBrush(_colors[random.Next(_colors.Length)]);
                    // Vertical jitter is random.Next(-3, 4), meaning -3 to 3 pixels.
                    DrawCenter(g, code[i], font, brush, step * i + step / 2, Height / 2f + random.Next(-3, 4));
                }
            });
        }

        /// <summary>
        /// 文字放在随机且互不重叠的位置，文字中心写入PositionX、PositionY
        /// </summary>
        public byte[] Generate(List<TextSelectionCaptchaModel> textSelectionCaptchaList)
        {
            return Draw((g, random) =>
            {
                // With 120×40 this gives 40/6, about 6.67 px.
                float size = Math.Min(Width, Height) / 6f;
                using var font = new Font(FontName, size, FontStyle.Bold, GraphicsUnit.Pixel);
                var placed = new List<PointF>();
                foreach (var item in textSelectionCaptchaList)
                {
                    PointF point;
                    int tries = 0;
                    do
                    {
                        // The ints truncate: x is drawn from [6, 113) and y from [6, 33), which
                        // keeps glyphs off the edges.
                        point = new PointF(random.Next((int)size, (int)(Width - size)), random.Next((int)size, (int)(Height - size)));
                    }
                    while (placed.Any(p => Math.Abs(p.X - point.X) < size * 1.5 && Math.Abs(p.Y - point.Y) < size * 1.5) && ++tries < 100);
                    placed.Add(point);
                    // This writes into the caller's items, so they hold the drawn centre of each
                    // character.
                    item.PositionX = point.X;
                    item.PositionY = point.Y;
                    using var brush = new SolidBrush(_colors[random.Next(_colors.Length)]);
                    DrawCenter(g, item.Text, font, brush, point.X, point.Y);
                }
            });
        }

        private static void DrawCenter(Graphics g, char text, Font font, Brush brush, float x, float y)
        {
            // Centred alignment makes x and y the glyph centre, not its top-left corner.
            using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(text.ToString(), font, brush, x, y, format);
        }

        private byte[] Draw(Action<Graphics, Random> drawText)
        {
            // Random.Shared can be used from many threads at once.
            var random = Random.Shared;
            using var bmp = new Bitmap(Width, Height);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                using var pen = new Pen(Color.Silver);
                for (int i = 0; i < 10; i++)
                {
                    g.DrawLine(pen, random.Next(Width), random.Next(Height), random.Next(Width), random.Next(Height));
                }
                // The Graphics object is disposed before SetPixel writes noise straight into the
                // bitmap.
                drawText(g, random);
            }
            // 120×40/50 gives 96 noise pixels, which can fall on the text too.
            for (int i = 0; i < Width * Height / 50; i++)
            {
                bmp.SetPixel(random.Next(Width), random.Next(Height), _colors[random.Next(_colors.Length)]);
            }
            using var stream = new MemoryStream();
            bmp.Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }
    }
}
