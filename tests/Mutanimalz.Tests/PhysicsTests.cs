/*
 * Tests the physics layer against a small tile map. It covers PhysicsSimulator integrating gravity
 * and one-step forces, TileMap lookup of the tile that covers a pixel, TileMapCollisionSpace
 * stopping a falling body on colliding tiles, and TileMapHelper line-of-sight checks. LoadMap
 * deserializes MapXml into a TileMapAsset and loads it, so each test gets its own map. In the
 * collision test, DoCollisions runs after each simulator Update.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Bismuth.Framework.Assets;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Physics;
using Bismuth.Framework.TileMapFramework;
using Microsoft.Xna.Framework;
using Xunit;

namespace Mutanimalz.Tests
{
    public class PhysicsTests
    {
        /// <summary>
        /// Every step uses 16 ms of elapsed time and all the expected values scale with it; total
        /// time stays at zero.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

        // A 4x4 map of 16-pixel cells: a Block floor on row 3, a Solid tile at (3, 2), a Platform
        // at (1, 1) whose box is the top 4 pixels of its cell, open Air at (2, 1), empty cells
        // elsewhere.
        private const string MapXml =
            "<TileMapAsset><TileSize><X>16</X><Y>16</Y></TileSize><Tiles>" +
            "<Tile Key='#' TileType='Block' />" +
            "<Tile Key='=' TileType='Platform'><BoundingBox><Min><X>0</X><Y>0</Y></Min><Max><X>16</X><Y>4</Y></Max></BoundingBox></Tile>" +
            "<Tile Key='~' TileType='Air' /><Tile Key='S' TileType='Solid' /></Tiles>" +
            "<Rows><Row>....</Row><Row>.=~</Row><Row>...S</Row><Row>####</Row></Rows></TileMapAsset>";

        internal static TileMap LoadMap()
        {
            TileMapAsset asset = (TileMapAsset)new XmlSerializer(typeof(TileMapAsset)).Deserialize(new StringReader(MapXml));
            // The asset is loaded with a null argument in place of a content manager.
            return (TileMap)asset.Load(null);
        }

        [Fact]
        public void GravityAcceleratesBodiesThatDoNotIgnoreIt()
        {
            PhysicsSimulator simulator = new PhysicsSimulator(new Vector2(0, 0.5f));
            Body falling = new Body { Position = new Vector2(10, 100) };
            Body floating = new Body { Position = new Vector2(10, 100), IgnoreGravity = true };
            // pushed starts at the origin and ignores gravity, so only its Force changes its
            // velocity: 1 * 16 ms gives 16 px/s.
            Body pushed = new Body { Force = new Vector2(1, 0), IgnoreGravity = true };
            simulator.Add(falling);
            simulator.Add(floating);
            simulator.Add(pushed);

            for (int i = 0; i < 10; i++)
            {
                simulator.Update(Frame);
            }

            // Step k leaves the velocity at k * 0.5 * 16 = 8k px/s and moves 8k * 0.016 px:
            // 0.128 * (1 + ... + 10) = 7.04 px in all.
            Assert.Equal(80f, falling.Velocity.Y, 3);
            Assert.Equal(107.04f, falling.Position.Y, 3);
            // IgnoreGravity must keep floating exactly where it started through all ten steps.
            Assert.Equal(new Vector2(10, 100), floating.Position);
            // The force acts for one step only.
            Assert.Equal(16f, pushed.Velocity.X, 3);
        }

        [Theory]
        [InlineData(8, 8, '.')]
        [InlineData(20, 20, '=')]
        [InlineData(63.9f, 48, '#')]
        [InlineData(40, 20, '~')]
        [InlineData(-1, 50, '.')]
        [InlineData(70, 50, '.')]
        public void TileMapAnswersTheTileCoveringAPoint(float x, float y, char expected)
        {
            TileMap map = LoadMap();
            // With 16-pixel cells, (63.9, 48) lies in column 3 of row 3, the floor, and (40, 20)
            // in column 2 of row 1, the Air tile. The points at x = -1 and x = 70 lie outside the
            // 4x4 map and are expected to give null.
            Tile tile = map[TileVector.FromVector(new Vector2(x, y), map.TileSize)];

            // The tile's index in map.Tiles maps back to its XML key, and a null tile reads as '.'
            // like an empty cell.
            Assert.Equal(expected, tile == null ? '.' : "#=~"[Array.IndexOf(map.Tiles, tile)]);
        }

        [Theory]
        [InlineData(8, 48f)]    // onto the floor
        [InlineData(24, 16f)]   // onto the platform's 4-pixel box
        [InlineData(40, 48f)]   // through the Air tile
        public void CollisionSpaceStopsAFallingBodyOnACollidingTile(float x, float floorY)
        {
            TileMapCollisionSpace space = new TileMapCollisionSpace(LoadMap());
            PhysicsSimulator simulator = new PhysicsSimulator(new Vector2(0, 1));
            // The box spans 4 px to each side and 2 px above the position, so Position.Y is the
            // body's bottom edge. It should come to rest on a tile's top: 48 for the row-3 floor
            // and 16 for the platform's box at the top of row 1.
            Body body = new Body { Position = new Vector2(x, 2), BoundingBox = new BoundingBox2D(-4, -2, 4, 0) };
            simulator.Add(body);

            for (int i = 0; i < 60; i++)
            {
                simulator.Update(Frame);
                space.DoCollisions(body);
            }

            Assert.Equal(floorY, body.Position.Y);
            Assert.Equal(0f, body.Velocity.Y);
            // A copy one pixel lower must overlap the tile while the resting body itself must not,
            // so the body ends exactly touching the surface.
            Assert.True(space.CheckCollision(new Body { Position = new Vector2(x, floorY + 1), BoundingBox = body.BoundingBox }));
            Assert.False(space.CheckCollision(body));
        }

        [Fact]
        public void SolidTilesBlockTheLineOfSight()
        {
            TileMap map = LoadMap();

            // Straight down onto the Solid tile, straight down the column beside it, and across.
            Assert.False(TileMapHelper.IsLineOfSight(map, new Vector2(56, 8), new Vector2(56, 44)));
            // Column 2 holds the Air tile in row 1 and nothing in row 2, so this vertical line is
            // expected to be clear.
            Assert.True(TileMapHelper.IsLineOfSight(map, new Vector2(40, 8), new Vector2(40, 44)));
            Assert.False(TileMapHelper.IsLineOfSight(map, new Vector2(8, 40), new Vector2(56, 36)));
        }
    }
}
