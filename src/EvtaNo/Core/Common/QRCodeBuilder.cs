/*
 * Collects QR code rendering options through chained setters and passes them all to
 * QRCodeHelper.GetQRCode when an image is requested. An instance comes only from Create(), since
 * the constructor is private. Each setter overwrites one field and returns the same builder, so
 * the last call wins. One builder can render many contents with the same settings.
 */
using QRCoder;
using System;
using System.Drawing;

namespace EvtaNo.Core.Common
{
    public class QRCodeBuilder
    {
        /// <summary>
        /// Maps one-to-one onto QRCoder's error correction levels; a higher level tolerates more
        /// damage but needs a larger symbol for the same content.
        /// </summary>
        public enum ECCLevelEnum
        {
            //
            // 摘要:
            //     7% of data bytes can be restored.
            L = 0,
            //
            // 摘要:
            //     15% of data bytes can be restored.
            M = 1,
            //
            // 摘要:
            //     25% of data bytes can be restored.
            Q = 2,
            //
            // 摘要:
            //     30% of data bytes can be restored.
            H = 3
        }
        public enum EciModeEnum
        {
            // 摘要:
            //     Byte mode with ISO-8859-1 encoding
            Iso8859_1 = 3,
            //
            // 摘要:
            //     Byte mode with ISO-8859-2 encoding
            Iso8859_2 = 4,
            //
            // 摘要:
            //     Byte mode with UTF-8 encoding
            Utf8 = 26,
            Default = 0
        }

        /// <summary>
        /// Defaults: 20 pixels per module, black on white, quiet zone drawn, medium correction and
        /// no icon.
        /// </summary>
        private int _pixelsPerModule = 20;
        private Color _darkColor = Color.Black;
        private Color _lightColor = Color.White;
        private Bitmap _icon = null;
        private bool _drawQuietZones = true;
        private int _iconSizePercent = 15;
        private int _iconBorderWidth = 6;
        private bool _forceUtf8 = false;
        private bool _utf8BOM = false;
        private QRCodeGenerator.EciMode _eciMode;
        private QRCodeGenerator.ECCLevel _eccLevel = QRCodeGenerator.ECCLevel.M;
        private int _requestedVersion = -1;

        private QRCodeBuilder() { }
        public QRCodeBuilder BackgroundColor(Color backgroundColor)
        {
            _lightColor = backgroundColor;
            return this;
        }


        public QRCodeBuilder ForeColor(Color foreColor)
        {
            _darkColor = foreColor;
            return this;
        }

        public QRCodeBuilder NoneQuietZones()
        {
            _drawQuietZones = false;
            return this;
        }

        /// <summary>
        /// The size and border values are passed to the renderer as given. An icon hides modules,
        /// which error correction must make up for, so a higher ECC level leaves more room for it.
        /// </summary>
        public QRCodeBuilder Icon(Bitmap icon, int iconSizePercent = 15, int iconBorderWidth = 6)
        {
            _icon = icon;
            _iconSizePercent = iconSizePercent;
            _iconBorderWidth = iconBorderWidth;
            return this;
        }

        public QRCodeBuilder ECCLevel(ECCLevelEnum eccLevel)
        {
            // Values outside the four members leave the current level unchanged.
            switch (eccLevel)
            {
                case ECCLevelEnum.L:
                    _eccLevel = QRCodeGenerator.ECCLevel.L;
                    break;
                case ECCLevelEnum.M:
                    _eccLevel = QRCodeGenerator.ECCLevel.M;
                    break;
                case ECCLevelEnum.Q:
                    _eccLevel = QRCodeGenerator.ECCLevel.Q;
                    break;
                case ECCLevelEnum.H:
                    _eccLevel = QRCodeGenerator.ECCLevel.H;
                    break;
                default:
                    break;
            }

            return this;
        }

        public QRCodeBuilder PixelsPerModule(int pixelsPerModule)
        {
            _pixelsPerModule = pixelsPerModule;
            return this;
        }

        public Bitmap GetQRCode(string content)
        {
            // The returned Bitmap belongs to the caller, who must dispose it.
            return QRCodeHelper.GetQRCode(content, _pixelsPerModule, _darkColor, _lightColor, _eccLevel, _forceUtf8, _utf8BOM, _eciMode, _requestedVersion, _icon, _iconSizePercent, _iconBorderWidth, _drawQuietZones);
        }

        public byte[] GetQRCodeBytes(string content)
        {
            // The bitmap is disposed once its bytes are taken, so only the byte array leaves the
            // method.
            using var bitmap = QRCodeHelper.GetQRCode(content, _pixelsPerModule, _darkColor, _lightColor, _eccLevel, _forceUtf8, _utf8BOM, _eciMode, _requestedVersion, _icon, _iconSizePercent, _iconBorderWidth, _drawQuietZones);
            return bitmap.ToArray();
        }

        public static QRCodeBuilder Create()
        {
            return new QRCodeBuilder();
        }
    }
}
