/*
 * Draws a verification image: a random code of the requested length is rendered as a JPEG with
 * noise lines, rotated characters in random fonts and colors, and random colored pixels. The code
 * text and the image stream are returned together.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace EvtaNo.Core.Common
{
	public class VerifyCode
	{
		public static (string, MemoryStream) GetVerifyImage(int numbers = 4, bool isNumber = false)
        {
            string code = CreateRandomCode(numbers, isNumber);
            MemoryStream stream = null;
            Color[] randomColor = {Color.Black, Color.Red, Color.Blue, Color.Green,
            Color.Brown, Color.DarkBlue};
            string fontFamily = "Times New Roman,MS Mincho,Book Antiqua,Gungsuh,PMingLiU,Impact";
            string[] fonts = fontFamily.Split(',');

            // Width is 18 pixels per character, so 4 characters make a 72×32 image; zero
            // characters make the Bitmap constructor throw.
            using (var bmp = new Bitmap(code.Length * 18, 32))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);

                    var tmpRand = new Random();
                    // 画随机干扰线
                    for (int i = 0; i < 25; i++)
                    {
                        int x1 = tmpRand.Next(bmp.Width);
                        int x2 = tmpRand.Next(bmp.Width);
                        int y1 = tmpRand.Next(bmp.Height);
                        int y2 = tmpRand.Next(bmp.Height);
                        Color pixelColor = randomColor[tmpRand.Next(randomColor.Length)];
                        using var pen = new Pen(Color.Silver);
                        g.DrawLine(pen, x1, y1, x2, y2);

                    }


                    StringFormat format = new StringFormat(StringFormatFlags.NoClip);
                    format.Alignment = StringAlignment.Center; //对齐方式为居中
                    format.LineAlignment = StringAlignment.Center;
                    for (int i = 0; i < code.Length; i++)
                    {
                        using Font font = new Font(fonts[tmpRand.Next(fonts.Length)], 18);
                        Color randomcolor = randomColor[tmpRand.Next(randomColor.Length)];
                        // Random.Next excludes its upper bound, so angles run from -45 to 44
                        // degrees.
                        float angle = tmpRand.Next(-45, 45);
                        g.TranslateTransform(12, 12);
                        g.RotateTransform(angle);
                        using var brush = new SolidBrush(randomcolor);
                        g.DrawString(code[i].ToString(), font, brush, -2, 2, format);
                        g.RotateTransform(-angle);
                        // Transforms accumulate on g and each pass nets a 14-pixel shift right,
                        // since the rotation is undone: a 4-character code centres near x=10, 24,
                        // 38 and 52.
                        g.TranslateTransform(2, -12);
                    }
                    for (int i = 0; i < 100; i++)
                    {
                        int x = tmpRand.Next(bmp.Width);
                        int y = tmpRand.Next(bmp.Height);
                        Color pixelColor = randomColor[tmpRand.Next(randomColor.Length)];
                        bmp.SetPixel(x, y, pixelColor);
                    }

                    stream = new MemoryStream();
                    // Save leaves the stream positioned at its end; a reader must rewind it before
                    // reading, though ToArray is unaffected.
                    bmp.Save(stream, ImageFormat.Jpeg);


                }
            }
            return (code, stream);

        }

        private static string CreateRandomCode(int n, bool isNumber)
        {
            // The digit set has nine entries without 7; the mixed set has 45, leaving out 0, 1, 7
            // and several letters in both cases.
            string allChar = isNumber ? "0,1,2,3,4,5,6,8,9" : "2,3,4,5,6,8,9,A,B,C,D,E,F,G,H,J,K,M,N,P,R,S,U,W,X,Y,a,b,c,d,e,f,g,h,j,k,m,n,p,r,s,u,w,x,y";

            string[] allCharArray = allChar.Split(',');

            string randomCode = "";

            for (int i = 0; i < n; i++)
            {
                // GetInt32 picks each character uniformly from a cryptographic generator, unlike
                // the Random used for drawing.
                int t = RandomNumberGenerator.GetInt32(allCharArray.Length);
                randomCode += allCharArray[t];
            }
            return randomCode;
        }
    }
}
