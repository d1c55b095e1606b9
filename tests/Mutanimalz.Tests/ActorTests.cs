using System;
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;
using Mutanimalz.Inventories;
using Mutanimalz.Inventories.PowerUps;
using Xunit;

namespace Mutanimalz.Tests
{
    /// <summary>
    /// The fighters' rules in a Classic battle on the Jungle map, where Ump, the creature a seat
    /// joins as, starts with 200 health points.
    /// </summary>
    public class ActorTests
    {
        /// <summary>
        /// Gives an item the way a pickup is taken: parked off screen in the fighter's inventory.
        /// </summary>
        private static void Give(Mutanimal mutanimal, PowerUp powerUp)
        {
            powerUp.LoadContent();
            powerUp.Position = new Vector2(-9999);
            mutanimal.Inventory.Add(powerUp);
        }

        [Fact]
        public void DamageIsAmplifiedByTheAttackerAndReducedByTheTargetBeforeHealthFalls()
        {
            using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
            {
                Mutanimal attacker = battle.Join(0).CurrentMutanimal;
                Player target = battle.Join(1);

                Func<float> hit = () =>
                {
                    float health = target.CurrentMutanimal.HealthPoints;
                    target.CurrentMutanimal.TakeDamage(40, attacker);
                    return health - target.CurrentMutanimal.HealthPoints;
                };

                Assert.Equal(40, hit());

                Give(attacker, new BerserkerPowerUp(battle.Game));
                Assert.Equal(80, hit());

                Give(target.CurrentMutanimal, new ShieldPowerUp(battle.Game));
                Assert.Equal(40, hit());

                // The shield goes along into Spikey, whose curled-up defence halves once more.
                target.MorphTo(2);
                battle.RunUntil(() => !target.IsMorphing, 600);
                battle.Runner.Press(battle.Seats[1].ActionB);
                Assert.True(((Spikey)target.CurrentMutanimal).IsDefenceMode);
                Assert.Equal(20, hit());
            }
        }

        [Fact]
        public void AFighterWithoutHealthIsKilledScoredAndRespawnsAfterTheCountdown()
        {
            using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
            {
                Player attacker = battle.Join(0);
                Player target = battle.Join(1);
                Mutanimal victim = target.CurrentMutanimal;

                victim.TakeDamage(200, attacker.CurrentMutanimal);

                Assert.True(target.IsKilled);
                Assert.Null(victim.World);
                // Classic: the damage dealt as points, plus 50 for the kill; the dead take no more.
                Assert.Equal(250, attacker.Score);
                victim.TakeDamage(40, attacker.CurrentMutanimal);
                Assert.Equal(250, attacker.Score);

                Assert.Equal(3000f, target.SpawnCountDown);
                battle.Runner.Press(battle.Seats[1].ActionA);
                Assert.True(target.IsKilled);

                battle.RunUntil(() => target.SpawnCountDown <= 0f, 600);
                battle.Join(1);
                Assert.False(target.IsKilled);
                Assert.Equal(200, target.CurrentMutanimal.HealthPoints);
            }
        }

        [Fact]
        public void AMorphedFighterTurnsBackIntoUmpWhenItsMorphTimeRunsOut()
        {
            using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
            {
                // A minute in Classic; a second here.
                battle.Battle.GameRules.Info.MaxMorphTime = 1000f;
                Player player = battle.Join(0);

                player.MorphTo(1);
                battle.RunUntil(() => !player.IsMorphing, 600);
                Mutanimal beast = player.CurrentMutanimal;
                Assert.Same(player.AllMutanimalz[1], beast);

                battle.RunUntil(() => player.CurrentMutanimal == player.AllMutanimalz[0], 600);
                Assert.NotNull(player.CurrentMutanimal.World);
                Assert.Null(beast.World);
            }
        }
    }
}
