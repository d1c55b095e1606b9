/*
 * Recolors textures using a palette texture. The palette's first row lists the source colors, and
 * each later row holds replacement colors in the same columns. The constructor reads the whole
 * palette and indexes the first row. Replace then maps each matching pixel of another texture to
 * the chosen row, returning a new texture and leaving the input texture unchanged.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Mutanimalz
{
    public class ColorScheme
    {
        private Texture2D _texture;
        private Color[] _colors;
        private Dictionary<Color, int> _colorDictionary = new Dictionary<Color, int>();

        public ColorScheme(Texture2D texture)
        {
            _texture = texture;
            _colors = new Color[texture.Width * texture.Height];
            texture.GetData<Color>(_colors);

            // Only the first row is indexed, and a repeated color keeps the column where it first
            // appears.
            for (int i = 0; i < texture.Width; i++)
            {
                if (!_colorDictionary.ContainsKey(_colors[i]))
                {
                    _colorDictionary.Add(_colors[i], i);
                }
            }
        }

        public Texture2D Replace(Texture2D texture, int index)
        {
            Texture2D newTexture = new Texture2D(texture.GraphicsDevice, texture.Width, texture.Height, false, texture.Format);
            Color[] colors = new Color[texture.Width * texture.Height];
            texture.GetData<Color>(colors);

            for (int i = 0; i < colors.Length; i++)
            {
                if (_colorDictionary.ContainsKey(colors[i]))
                {
                    var indexOfColor = _colorDictionary[colors[i]];
                    // With a palette 8 wide, a pixel matching column 3 and index 2 reads _colors[3
                    // + 2 * 8], which is row 2, column 3; index 0 maps each color to itself.
                    colors[i] = _colors[indexOfColor + index * _texture.Width];
                }
            }

            newTexture.SetData<Color>(colors);
            return newTexture;
        }

        public Color GetColor(int index, int column)
        {
            // Here index is the row, as in Replace.
            return _colors[index * _texture.Width + column];
        }
    }
}
