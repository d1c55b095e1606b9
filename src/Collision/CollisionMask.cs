using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.Collision
{
    /// <summary>
    /// Per-column terrain heights read from a texture, used for pixel-based collision.
    /// </summary>
    public class CollisionMask
    {
        /// <summary>
        /// Gets or sets a value that represents the texture that represents this mask.
        /// </summary>
        public Texture2D Texture { get; set; }
        /// <summary>
        /// Gets or sets a value that indicates whether actors are able to decide, whether the mask is taken into account.
        /// </summary>
        public Boolean AllowActorsToIgnore { get; set; }
        /// <summary>
        /// Gets a value that determines actor's collision.
        /// </summary>
        public BoundingBox2D BoundingBox { get; private set; }
        /// <summary>
        /// Gets or sets the position of the mask.
        /// </summary>
        public Vector2 Position;
        /// <summary>
        /// Gets the pixel's height for the specified x-postion.
        /// </summary>
        public int this[int x]
        {
            // Valid only after ComputeHeights, and x must be in 0..Texture.Width-1.
            get { return _heights[x]; }
        }
        /// <summary>
        /// Gets or sets a value that determines whether the collisionsmask is enabled.
        /// </summary>
        public Boolean IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the origin.
        /// </summary>
        public Vector2 Origin;

        private int[] _heights;
        private Boolean _isEnabled = true;

        /// <summary>
        /// Computes the heights of the collision mask.
        /// </summary>
        public void ComputeHeights()
        {
            // The box covers the texture plus 8 extra pixels below, shifted by Origin. A 64 x 32
            // texture with Origin (32, 32) gives Min (-32, -32) and Max (32, 8).
            this.BoundingBox = new BoundingBox2D { Min = new Vector2(0, 0), Max = new Vector2(Texture.Width, Texture.Height + 8) } - this.Origin;

            Color[] colors = new Color[Texture.Width * Texture.Height];
            Texture.GetData<Color>(colors);
            _heights = new int[Texture.Width];
            for (int xIndex = 0; xIndex < Texture.Width; xIndex++)
            {
                for (int yIndex = 0; yIndex < Texture.Height; yIndex++)
                {
                    // GetData fills rows in order, so pixel (x, y) is at x + Width * y.
                    Color color = colors[xIndex + Texture.Width * yIndex];
                    // A pixel is solid when it is not fully transparent and its red channel is
                    // below 255. Each height is the first solid row from the top, and a column
                    // with no solid pixel keeps 0.
                    if (color.R < byte.MaxValue && color.A > 0)
                    {
                        _heights[xIndex] = yIndex;
                        break;
                    }
                }
            }
        }
    }
}
