using System;
using System.Linq;
using System.Reflection;
using Bismuth.Framework.TileMapFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;
using Xunit;

namespace Mutanimalz.Tests
{
    /// <summary>
    /// What the world's pieces draw, read back from a 64x64 target of the real game's device.
    /// </summary>
    public class DrawTests
    {
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

        /// <summary>
        /// The white pixels drawn, as points.
        /// </summary>
        private static Point[] Render(GraphicsDevice device, Action<SpriteBatch> draw)
        {
            using (RenderTarget2D target = new RenderTarget2D(device, 64, 64))
            using (SpriteBatch batch = new SpriteBatch(device))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Transparent);
                batch.Begin();
                draw(batch);
                batch.End();
                device.SetRenderTarget(null);

                Color[] pixels = new Color[64 * 64];
                target.GetData(pixels);
                return Enumerable.Range(0, pixels.Length).Where(i => pixels[i] == Color.White).Select(i => new Point(i % 64, i / 64)).ToArray();
            }
        }

        [Fact]
        public void VisualsDoodadsAndTileClippedMarksDrawWhereTheyArePlaced()
        {
            using (GameRunner runner = new GameRunner())
            {
                GraphicsDevice device = runner.Game.GraphicsDevice;
                // The shared white pixel of this game's device, not of an earlier test's game.
                typeof(TextureHelper).GetField("_whitePixel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                TextureHelper.Initialize(device);
                Texture2D square = new Texture2D(device, 8, 8);
                square.SetData(Enumerable.Repeat(Color.White, 64).ToArray());

                // An active object's texture, shifted by the visual's own origin once.
                ActiveObjectVisual visual = new ActiveObjectVisual { Texture = square, Origin = new Vector2(2, 0) };
                Point[] drawn = Render(device, batch => visual.Draw(Frame, batch, new Vector2(20, 4), Vector2.Zero, 0));
                Assert.Equal(new[] { 18, 25 }, new[] { drawn.Min(p => p.X), drawn.Max(p => p.X) });

                // A doodad's rectangle goes with the layer's offset, as its texture does.
                Doodad doodad = new Doodad { Rectangle = new Rectangle(0, 0, 2, 2), Position = new Vector2(5, 20), Color = Color.White, Opacity = 1 };
                drawn = Render(device, batch => doodad.Draw(Frame, batch, new Vector2(30, 0), Color.White));
                Assert.Equal(new[] { new Point(35, 20), new Point(36, 20), new Point(35, 21), new Point(36, 21) }, drawn);

                // Marks show only where they cover solid tiles: one over the floor's corner, and
                // none of one whose range's extra row and column reach the Solid tile.
                TileMap map = PhysicsTests.LoadMap();
                drawn = Render(device, batch =>
                {
                    TileMapHelper.Draw(Frame, batch, map, square, new Vector2(4, 44), null, Vector2.Zero, Color.White);
                    TileMapHelper.Draw(Frame, batch, map, square, new Vector2(36, 20), null, Vector2.Zero, Color.White);
                });
                Assert.Equal(32, drawn.Length);
                Assert.All(drawn, p => Assert.True(p.X >= 4 && p.X < 12 && p.Y >= 48 && p.Y < 52));
            }
        }
    }
}
