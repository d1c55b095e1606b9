/*
 * Builds and holds every shared particle effect the scene uses, mostly loaded from XML
 * definitions, each drawing particles from the game's single particle pool. Load must run once
 * before any property is read; until then every property is null. Effects are registered in _all,
 * except the trace effect, which goes into _allPrev. CountActiveParticles sums the particle counts
 * over _all only.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using Mutanimalz.ParticleEffects;
using Bismuth.Framework;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
    public class ParticleEffectDictionary
    {
        #region Fields

        /// <summary>
        /// Effects are kept in two groups: _all holds everything Load adds except the trace effect,
        /// and _allPrev holds only the trace effect.
        /// </summary>
        private List<IParticleEffect> _all = new List<IParticleEffect>();
        private List<IParticleEffect> _allPrev = new List<IParticleEffect>();

        #endregion

        #region Properties

        public IParticleEffect PlayerStartParticleEffect { get; private set; }
        public IParticleEffect MorphParticleEffect { get; private set; }
        public IParticleEffect DamageParticleEffect { get; private set; }
        public IParticleEffect TeleportParticleEffect { get; private set; }
        public IParticleEffect TraceParticleEffect { get; private set; }

        public IParticleEffect RegenLargeParticleEffect { get; private set; }
        public IParticleEffect RegenSmallParticleEffect { get; private set; }

        public IParticleEffect SpawnParticleEffect { get; private set; }
        public IParticleEffect Smoke { get; private set; }

        /// <summary>
        /// PointsEmitter is created in Load but belongs to neither list.
        /// </summary>
        public ParticleEmitter PointsEmitter { get; private set; }
        public PointsParticleEffect WinPointsParticleEffect { get; private set; }
        public PointsParticleEffect LoosePointsParticleEffect { get; private set; }
        public PointsParticleEffect LevelUpParticleEffect { get; private set; }
        public PointsParticleEffect DefenceParticleEffect { get; private set; }

        public IParticleEffect Beast_ChargeParticleEffect { get; private set; }
        public IParticleEffect Beast_DischargeParticleEffect { get; private set; }
        public IParticleEffect Beast_StompParticleEffect { get; private set; }

        /// <summary>
        /// Holds 24 feather effects, one per color scheme index, looked up by Hawk with its team
        /// color index.
        /// </summary>
        public IParticleEffect[] Hawk_FeatherParticleEffect { get; private set; }

        public IParticleEffect MeteorExplosion { get; private set; }
        public IParticleEffect Disappear { get; private set; }

        public List<IParticleEffect> All { get { return _all; } }
        public List<IParticleEffect> AllPrev { get { return _allPrev; } }

        #endregion

        #region Methods

        /// <summary>
        /// Each effect gets Game.ParticlePool, so all of them allocate particles from the same
        /// pool. Calling Load twice would add every effect to the lists again.
        /// </summary>
        public void Load(MutanimalzGame Game)
        {
            PlayerStartParticleEffect = new PlayerStartParticleEffect(Game);
            PlayerStartParticleEffect.Pool = Game.ParticlePool;
            _all.Add(PlayerStartParticleEffect);

            MorphParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Morph", "Morph");
            MorphParticleEffect.Pool = Game.ParticlePool;
            _all.Add(MorphParticleEffect);

            TeleportParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Warp");
            TeleportParticleEffect.Pool = Game.ParticlePool;
            _all.Add(TeleportParticleEffect);
            
            TraceParticleEffect = new TraceParticleEffect();
            TraceParticleEffect.Pool = Game.ParticlePool;
            // The trace effect goes into _allPrev instead of _all, so CountActiveParticles does
            // not include its particles.
            _allPrev.Add(TraceParticleEffect);

            RegenLargeParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Regen", "Large");
            RegenLargeParticleEffect.Pool = Game.ParticlePool;
            _all.Add(RegenLargeParticleEffect);

            RegenSmallParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Regen", "Small");
            RegenSmallParticleEffect.Pool = Game.ParticlePool;
            _all.Add(RegenSmallParticleEffect);

            SpawnParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/NewSpawn", "NewSpawn");
            SpawnParticleEffect.Pool = Game.ParticlePool;
            _all.Add(SpawnParticleEffect);

            Smoke = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/EggSmoke", "EggSmoke");
            Smoke.Pool = Game.ParticlePool;
            _all.Add(Smoke);
            
            DamageParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Damage", "Blood");
            DamageParticleEffect.Pool = Game.ParticlePool;
            _all.Add(DamageParticleEffect);

            PointsEmitter = new ParticleEmitter();

            WinPointsParticleEffect = Game.XmlContent.Load<PointsParticleEffect>("ParticleEffects/Points", "WinPoints");
            WinPointsParticleEffect.Font = Game.Content.Load<SpriteFont>("Fonts/PointsFont");
            // A composite format string with one placeholder; a leading "+" marks points won and
            // "-" marks points lost.
            WinPointsParticleEffect.Text = "+{0}";
            WinPointsParticleEffect.Pool = Game.ParticlePool;
            _all.Add(WinPointsParticleEffect);

            LoosePointsParticleEffect = Game.XmlContent.Load<PointsParticleEffect>("ParticleEffects/Points", "LoosePoints");
            LoosePointsParticleEffect.Font = Game.Content.Load<SpriteFont>("Fonts/PointsFont");
            LoosePointsParticleEffect.Text = "-{0}";
            LoosePointsParticleEffect.Pool = Game.ParticlePool;
            _all.Add(LoosePointsParticleEffect);

            // The level-up and defence effects reuse the WinPoints definition but override its
            // colors and text: white with "LEVEL {0}" for level-up, and dark gray with "-{0}" for
            // defence.
            LevelUpParticleEffect = Game.XmlContent.Load<PointsParticleEffect>("ParticleEffects/Points", "WinPoints", true);
            LevelUpParticleEffect.Font = Game.Content.Load<SpriteFont>("Fonts/PointsFont");
            LevelUpParticleEffect.Colors = new[] { new Microsoft.Xna.Framework.Color(255, 255, 255) };
            LevelUpParticleEffect.Text = "LEVEL {0}";
            LevelUpParticleEffect.Pool = Game.ParticlePool;
            _all.Add(LevelUpParticleEffect);

            DefenceParticleEffect = Game.XmlContent.Load<PointsParticleEffect>("ParticleEffects/Points", "WinPoints", true);
            DefenceParticleEffect.Font = Game.Content.Load<SpriteFont>("Fonts/PointsFont");
            DefenceParticleEffect.Colors = new[] { new Microsoft.Xna.Framework.Color(80, 80, 80) };
            DefenceParticleEffect.Text = "-{0}";
            DefenceParticleEffect.Pool = Game.ParticlePool;
            _all.Add(DefenceParticleEffect);

            Beast_ChargeParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/BeastParticleEffects", "Charge");
            Beast_ChargeParticleEffect.Pool = Game.ParticlePool;
            _all.Add(Beast_ChargeParticleEffect);

            Beast_DischargeParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Discharge", "Discharge");
            Beast_DischargeParticleEffect.Pool = Game.ParticlePool;
            _all.Add(Beast_DischargeParticleEffect);

            Beast_StompParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Stomp", "Stomp");
            Beast_StompParticleEffect.Pool = Game.ParticlePool;
            _all.Add(Beast_StompParticleEffect);

            // The feather definition is loaded 24 times. Entry i has its texture recolored with
            // scheme index i and is registered separately, so every team color has its own feather
            // effect.
            Hawk_FeatherParticleEffect = new IParticleEffect[24];
            var colorScheme = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));
            for (int i = 0; i < 24; i++)
            {
                var feather = Game.XmlContent.Load<BasicParticleEffect>("ParticleEffects/Feather", "Feather", true);
                feather.Animation.Texture = colorScheme.Replace(feather.Animation.Texture, i);
                feather.Pool = Game.ParticlePool;
                _all.Add(feather);
                Hawk_FeatherParticleEffect[i] = feather;
            }

            MeteorExplosion = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/MeteorExplosion", "MeteorExplosion");
            MeteorExplosion.Pool = Game.ParticlePool;
            _all.Add(MeteorExplosion);

            Disappear = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Disappear", "Disappear");
            Disappear.Pool = Game.ParticlePool;
            _all.Add(Disappear);
        }

        /// <summary>
        /// Sums ParticleCount over _all. For example, three effects holding 10, 0 and 5 particles
        /// give 15.
        /// </summary>
        public int CountActiveParticles()
        {
            int count = 0;
            foreach (var effect in _all)
            {
                count += effect.ParticleCount;
            }
            return count;
        }

        #endregion
    }
}
