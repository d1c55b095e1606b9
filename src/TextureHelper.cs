/*
 * Holds a single 1x1 white texture shared across the game.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Mutanimalz
{
    public class TextureHelper
    {
        private static Texture2D _whitePixel;

        /// <summary>
        /// Must run before WhitePixel is read, which returns null until then. Later calls keep the
        /// first texture and ignore the new device.
        /// </summary>
        public static void Initialize(GraphicsDevice graphicsDevice)
        {
            if (_whitePixel == null)
            {
                _whitePixel = new Texture2D(graphicsDevice, 1, 1);
                _whitePixel.SetData(new[] {Color.White});
            }
        }


        public static Texture2D WhitePixel
        {
            get { return _whitePixel; }
        }
    }
}
