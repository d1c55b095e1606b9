using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework
{
    /// <summary>
    /// The game draws in a fixed virtual space (e.g. 640x400) with TransformMatrix; it is scaled to
    /// the largest viewport of its aspect ratio that fits the display, centred, with black bars.
    /// </summary>
    public class ResolutionManager
    {
        private readonly GraphicsDeviceManager _graphics;
        private int _width;
        private int _height;
        private bool _isFullScreen;
        private int _virtualWidth;
        private int _virtualHeight;

        public ResolutionManager(GraphicsDeviceManager graphics)
        {
            _graphics = graphics;
        }

        /// <summary>
        /// Scales virtual coordinates to the viewport.
        /// </summary>
        public Matrix TransformMatrix
        {
            get
            {
                Viewport viewport = GetViewport();

                return Matrix.CreateScale((float)viewport.Width / _virtualWidth, (float)viewport.Height / _virtualHeight, 1f);
            }
        }

        public void SetDisplayResolution(int width, int height, bool isFullScreen)
        {
            _width = width;
            _height = height;
            _isFullScreen = isFullScreen;
        }

        public void SetVirtualResolution(int width, int height)
        {
            _virtualWidth = width;
            _virtualHeight = height;
        }

        public void ApplyChanges()
        {
            _graphics.PreferredBackBufferWidth = _width;
            _graphics.PreferredBackBufferHeight = _height;
            _graphics.IsFullScreen = _isFullScreen;
            _graphics.ApplyChanges();
        }

        /// <summary>
        /// Clears the whole back buffer black (the bars) and sets the scaled viewport.
        /// </summary>
        public void ResetViewport()
        {
            GraphicsDevice device = _graphics.GraphicsDevice;
            PresentationParameters parameters = device.PresentationParameters;

            device.Viewport = new Viewport(0, 0, parameters.BackBufferWidth, parameters.BackBufferHeight);
            device.Clear(Color.Black);
            device.Viewport = GetViewport();
        }

        /// <summary>
        /// Sets the scissor rectangle to the virtual space as moved by matrix (e.g. an earthquake's
        /// shake) and scaled to the viewport, kept inside the viewport. It clips drawing done with a
        /// RasterizerState that enables the scissor test.
        /// </summary>
        public void SetScissorByMatrix(Matrix matrix)
        {
            Viewport viewport = GetViewport();
            Matrix transform = matrix * TransformMatrix;
            Vector2 min = Vector2.Transform(Vector2.Zero, transform);
            Vector2 max = Vector2.Transform(new Vector2(_virtualWidth, _virtualHeight), transform);
            Rectangle bounds = new Rectangle(viewport.X + (int)min.X, viewport.Y + (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));

            _graphics.GraphicsDevice.ScissorRectangle = Rectangle.Intersect(bounds, viewport.Bounds);
        }

        /// <summary>
        /// The virtual space, from (0, 0).
        /// </summary>
        public Rectangle GetVirtualBounds()
        {
            return new Rectangle(0, 0, _virtualWidth, _virtualHeight);
        }

        private Viewport GetViewport()
        {
            PresentationParameters parameters = _graphics.GraphicsDevice.PresentationParameters;
            int width = parameters.BackBufferWidth;
            int height = parameters.BackBufferHeight;
            int viewportWidth = width;
            int viewportHeight = (int)((long)width * _virtualHeight / _virtualWidth);

            if (viewportHeight > height)
            {
                viewportHeight = height;
                viewportWidth = (int)((long)height * _virtualWidth / _virtualHeight);
            }

            return new Viewport((width - viewportWidth) / 2, (height - viewportHeight) / 2, viewportWidth, viewportHeight);
        }
    }
}
