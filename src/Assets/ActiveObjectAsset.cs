/*
 * XML description of a level object, which Load turns into a live ActiveObject. Load picks the
 * runtime class by name and lets it parse its free-form Parameters string. It then copies the
 * serialized settings onto the instance and its body and loads the nested visual and particle
 * assets through the same content manager. Finally it calls LoadContent, so that step sees every
 * field already in place.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Bismuth.Framework;
using Bismuth.Framework.Assets;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Storyboarding;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Assets
{
    /// <summary>
    /// The XmlInclude attributes let the serializer read PlayerStart and MovingPlatform elements
    /// wherever an ActiveObject is expected.
    /// </summary>
    [XmlType("ActiveObject")]
    [XmlInclude(typeof(PlayerStartAsset))]
    [XmlInclude(typeof(MovingPlatformAsset))]
    public class ActiveObjectAsset : ActorAsset
    {
        [XmlAttribute]
        
        public string Class { get; set; }
        
        [XmlAttribute]
        
        public Team Team { get; set; }
        
        public Vector2 Position { get; set; }
        
        public Vector2 Origin { get; set; }
        
        [XmlAttribute]
        
        public bool SimulatePhysics { get; set; }
        
        [XmlAttribute]
        
        public bool IgnoreGravity { get; set; }
        
        public BoundingBox2D BoundingBox { get; set; }

        [XmlAttribute]
        
        public string Tag { get; set; }

        [XmlAttribute]
        
        public string TargetTag { get; set; }

        [XmlAttribute]
        
        public bool IsActivated { get; set; }

        [XmlAttribute]
        
        public TriggerType TriggerType { get; set; }

        [XmlAttribute]
        
        public TriggerMode TriggerMode { get; set; }

        [XmlAttribute]
        
        public TriggerContainmentType ContainmentType { get; set; }

        public BoundingBox2D TriggerZone { get; set; }

        public string ActivationSound { get; set; }

        public string DeactivationSound { get; set; }

        public ActiveObjectVisualAsset[] Visuals { get; set; }

        public ParticleEffectReferenceAsset ParticleEffectReference { get; set; }

        public Vector2 ParticleEmitterPosition { get; set; }
        
        public float ParticleEmitterSpawnRate { get; set; }

        [XmlAttribute]
        
        public bool PrevDraw { get; set; }
        
        [XmlAttribute]
        
        public bool PostDraw { get; set; }

        /// <summary>
        /// Free-form text handed to the instance's ParseParameters; its format is up to each class.
        /// </summary>
        public string Parameters { get; set; }

        public override object Load(XmlContentManager content)
		{
			// The content manager must carry the game under the "Game" load parameter, because it
			// is passed to the object's constructor.
			MutanimalzGame game = content.LoadParameters["Game"] as MutanimalzGame;

			ActiveObject instance = null;
			if (string.IsNullOrEmpty(Class))
			{
				instance = new ActiveObject(game);
			}
			else
			{
				// Class must name a type that Type.GetType can resolve: namespace-qualified, or
				// assembly-qualified if it lives outside this assembly and mscorlib. It must
				// derive from ActiveObject and have a constructor that takes only the game.
				Type type = Type.GetType(Class);

				instance = (ActiveObject)Activator.CreateInstance(type, new object[] { game });
			}

			// Parameters are parsed before the asset's own fields are copied, so any field set
			// both ways ends up with the asset's value.
			instance.ParseParameters(Parameters);

			instance.Team = Team;
			instance.Position = Position;
			instance.Origin = Origin;
			instance.SimulatePhysics = SimulatePhysics;
			instance.Body.IgnoreGravity = IgnoreGravity;
			instance.Body.BoundingBox = BoundingBox;
			instance.Tag = Tag;
			instance.TargetTag = TargetTag;
			instance.IsActivated = IsActivated;
			instance.TriggerType = TriggerType;
			instance.TriggerMode = TriggerMode;
			instance.ContainmentType = ContainmentType;
			instance.TriggerZone = TriggerZone;
			instance.ActivationSound = ActivationSound;
			instance.DeactivationSound = DeactivationSound;

			if (Visuals != null)
			{
				instance.Visuals = new ActiveObjectVisual[Visuals.Length];
				for (int i = 0; i < Visuals.Length; i++)
				{
					instance.Visuals[i] = (ActiveObjectVisual)Visuals[i].Load(content);

					if (instance.Visuals[i].CollisionMask != null)
					{
						// Collision masks start at the body's position minus Origin.
						instance.Visuals[i].CollisionMask.Position = instance.Body.Position - instance.Origin;
					}
				}
			}
			else
			{
				// Leaves Visuals as an empty array rather than null when the asset lists none.
				instance.Visuals = new ActiveObjectVisual[0];
			}

			instance.ParticleEmitter.Position = ParticleEmitterPosition;
			// PreviousPosition is set to match Position, so the emitter begins with no movement
			// between the two.
			instance.ParticleEmitter.PreviousPosition = ParticleEmitterPosition;
			instance.ParticleEmitter.SpawnRate = ParticleEmitterSpawnRate;

			if (ParticleEffectReference != null)
			{
				instance.ParticleEmitter.ParticleEffect = (IParticleEffect)ParticleEffectReference.Load(content);
				// The loaded effect draws its particles from the game's shared pool.
				instance.ParticleEmitter.ParticleEffect.Pool = game.ParticlePool;
			}

			instance.PrevDraw = PrevDraw;
			instance.PostDraw = PostDraw;

            // LoadContent runs last, so subclass loading sees every copied setting; Gun, for
            // example, clears Owner there.
            instance.LoadContent();

			return instance;
		}
	}
}
