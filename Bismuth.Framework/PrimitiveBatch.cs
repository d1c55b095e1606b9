/*
 * Queues coloured rectangles as vertex arrays and draws them with a BasicEffect that uses
 * per-vertex colour. Each rectangle adds six triangle-list vertices for its fill and eight
 * line-list vertices for its border, and either part is skipped when its colour's alpha is zero.
 * Add flushes the queue through Apply when either array is full. Apply draws both lists in
 * viewport pixel coordinates, then resets the counts.
 */
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework
{
    /// <summary>
    /// Debug renderer: rectangles (a filled body and a border) are queued during the frame and drawn
    /// with WorldTransform on Apply, after the sprites. A transparent colour draws nothing.
    /// </summary>
    public class PrimitiveBatch
    {
        private readonly GraphicsDevice _device;
        private readonly BasicEffect _effect;
        private readonly VertexPositionColor[] _triangles;
        private readonly VertexPositionColor[] _lines;
        private int _triangleCount;
        private int _lineCount;

        /// <summary>
        /// bufferSize: the vertices held of each kind before they are drawn.
        /// </summary>
        public PrimitiveBatch(GraphicsDevice graphicsDevice, int bufferSize)
        {
            _device = graphicsDevice;
            _effect = new BasicEffect(graphicsDevice) { VertexColorEnabled = true };
            // Lengths are cut to whole rectangles (6 fill vertices, 8 border vertices), so the
            // counts reach the length exactly and the full check in Add can test equality; for
            // example, bufferSize 100 gives 96 and 96.
            _triangles = new VertexPositionColor[bufferSize - bufferSize % 6];
            _lines = new VertexPositionColor[bufferSize - bufferSize % 8];
            WorldTransform = Matrix.Identity;
        }

        public Matrix WorldTransform { get; set; }

        public void DrawRectangle(BoundingBox2D box, Color fillColor, Color borderColor)
        {
            Add(box.Min, box.Max, fillColor, borderColor, Matrix.Identity);
        }

        /// <summary>
        /// The rectangle is moved by transform before WorldTransform applies.
        /// </summary>
        public void DrawRectangle(Rectangle rectangle, Color fillColor, Color borderColor, Matrix transform)
        {
            Add(new Vector2(rectangle.Left, rectangle.Top), new Vector2(rectangle.Right, rectangle.Bottom), fillColor, borderColor, transform);
        }

        /// <summary>
        /// Draws and empties the queue.
        /// </summary>
        public void Apply()
        {
            Viewport viewport = _device.Viewport;

            _effect.World = WorldTransform;
            // Maps x from 0 to width and y from 0 to height onto the viewport with y pointing
            // down, so vertices are in pixels from the top-left corner.
            _effect.Projection = Matrix.CreateOrthographicOffCenter(0, viewport.Width, viewport.Height, 0, 0, 1);
            _device.BlendState = BlendState.AlphaBlend;
            _device.DepthStencilState = DepthStencilState.None;
            _device.RasterizerState = RasterizerState.CullNone;
            // The pass is applied after World and Projection are set so that the draws below use
            // them.
            _effect.CurrentTechnique.Passes[0].Apply();

            if (_triangleCount > 0)
            {
                // Three vertices make each triangle; in the line list below, two make each line.
                _device.DrawUserPrimitives(PrimitiveType.TriangleList, _triangles, 0, _triangleCount / 3);
            }

            if (_lineCount > 0)
            {
                _device.DrawUserPrimitives(PrimitiveType.LineList, _lines, 0, _lineCount / 2);
            }

            _triangleCount = 0;
            _lineCount = 0;
        }

        private void Add(Vector2 min, Vector2 max, Color fillColor, Color borderColor, Matrix transform)
        {
            // Flushing first leaves room for a whole rectangle, because the counts only grow in
            // steps of 6 and 8.
            if (_triangleCount == _triangles.Length || _lineCount == _lines.Length)
            {
                Apply();
            }

            // The corners go round the box as min, (max.X, min.Y), max, (min.X, max.Y); transform
            // is applied here and WorldTransform later, in Apply.
            Vector3 a = Vector3.Transform(new Vector3(min.X, min.Y, 0), transform);
            Vector3 b = Vector3.Transform(new Vector3(max.X, min.Y, 0), transform);
            Vector3 c = Vector3.Transform(new Vector3(max.X, max.Y, 0), transform);
            Vector3 d = Vector3.Transform(new Vector3(min.X, max.Y, 0), transform);

            if (fillColor.A > 0)
            {
                foreach (Vector3 corner in new[] { a, b, c, a, c, d })
                {
                    _triangles[_triangleCount++] = new VertexPositionColor(corner, fillColor);
                }
            }

            if (borderColor.A > 0)
            {
                foreach (Vector3 corner in new[] { a, b, b, c, c, d, d, a })
                {
                    _lines[_lineCount++] = new VertexPositionColor(corner, borderColor);
                }
            }
        }
    }
}
