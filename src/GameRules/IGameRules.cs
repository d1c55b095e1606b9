/*
 * Contract for a game mode bound to a BattleScene and a MutanimalzGame. It receives calls for
 * loading, initialization, game start, player entry, spawning, morphing, damage, kills,
 * destruction and per-frame updates. ReduceDamage is the only hook that returns a value, a float
 * for the given amount and pair of actors.
 */
#region Using Statements
using System;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Microsoft.Xna.Framework;
#endregion

namespace Mutanimalz.GameRules
{
    public interface IGameRules
    {
        string Name { get; }
        BattleScene Scene { get; set; }
        MutanimalzGame Game { get; set; }
        Boolean IsTeamPlay { get; }
        GameRulesInfo Info { get; }

        void LoadContent();
        void Initialize();
        void GameStart();
        void EnterGame(Player player);
        void Reset(Actor target);
        void SpawnBegin(Actor target);
        void SpawnEnd(Actor target);
        float ReduceDamage(float amount, Actor target, Actor other);
        void TakeDamage(float amount, Actor target, Actor other);
        void Killed(Actor target, Actor other);
        void Destroyed(Actor target);
        void Update(GameTime gameTime);
        void MorphBegin(Actor target);
        void MorphEnd(Actor target);
    }
}
