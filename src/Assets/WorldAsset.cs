using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Storyboarding;
using Mutanimalz.GameObjects;
using Mutanimalz.Collision;
using Mutanimalz.Storyboarding;

namespace Mutanimalz.Assets
{
    /// <summary>
    /// XmlInclude lets the serializer read WorldTile elements where the base tile type is declared.
    /// </summary>
    [XmlInclude(typeof(WorldTileAsset))]
    [XmlType("World")]
    public class WorldAsset : XmlAsset
    {
        private List<ActorAsset> _actors = new List<ActorAsset>();
        private List<WorldLayerAsset> _layers = new List<WorldLayerAsset>();

        /// <summary>
        /// Gets or sets a value that represents the name of the background asset.
        /// </summary>
        public String BackgroundAssetName { get; set; }
        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BackgroundColor { get; set; }
        /// <summary>
        /// Gets or sets the gravity.
        /// </summary>
        public Vector2 Gravity { get; set; }
        /// <summary>
        /// Gets a list that contains the actors.
        /// </summary>
        public List<ActorAsset> Actors
        {
            get { return _actors; }
        }
        /// <summary>
        /// Gets a list that contains the layer.
        /// </summary>
        public List<WorldLayerAsset> Layers
        {
            get { return _layers; }
        }
        /// <summary>
        /// Gets or sets the borders.
        /// </summary>
        public BorderAsset[] Borders {get; set;}

        /// <summary>
        /// Returns the real object represented by the asset.
        /// </summary>
        public override object Load(XmlContentManager content)
        {
            // The caller must put the game into LoadParameters under "Game" before loading.
            // Otherwise the World is built with null.
            MutanimalzGame game = content.LoadParameters["Game"] as MutanimalzGame;

            World world = new World(game);
            if (!String.IsNullOrEmpty(this.BackgroundAssetName))
            {
                world.Background = content.Load<Texture2D>(this.BackgroundAssetName);
            }
            world.BackgroundColor = Color.FromNonPremultiplied(this.BackgroundColor.R, this.BackgroundColor.G, this.BackgroundColor.B, this.BackgroundColor.A);
            world.PhysicsSimulator.Gravity = this.Gravity;
            // Borders are optional. When the element is absent, the collision manager's borders
            // are left as they are.
            if (this.Borders != null)
            {
                world.CollisionManager.Borders = this.Borders.Select(b => (Border)b.Load(content)).ToArray();
            }
            foreach (ActorAsset asset in Actors)
            {
                Actor actor = (Actor)asset.Load(content);
                world.Add(actor);
                // PlayerStart actors are added to the World and also registered as spawn points.
                if (actor is PlayerStart)
                {
                    world.PlayerStarts.Add((PlayerStart)actor);
                }
                if (actor is ActiveObject)
                {
                    IParticleEffect particleEffect = ((ActiveObject)actor).ParticleEmitter.ParticleEffect;
                    if (particleEffect != null)
                    {
                        // Actors can share one particle effect instance, so each effect is
                        // registered only once, checked by reference.
                        if (!world.ParticleEffects.Contains(particleEffect))
                        {
                            world.ParticleEffects.Add(particleEffect);
                        }
                    }
                }
            }
            // Layers are added after every actor.
            foreach (WorldLayerAsset asset in Layers)
            {
                WorldLayer worldLayer = (WorldLayer)asset.Load(content);
                world.AddLayer(worldLayer);
            }
            return world;
        }
    }
}
