/*
 * Spikey-specific tuning values layered on MutanimalInfo. CopyTo writes them into another
 * SpikeyInfo and then chains to the base copy of the shared movement values.
 */
using System;
using System.Collections.Generic;
using Bismuth.Framework;

namespace Mutanimalz
{
    public class SpikeyInfo : MutanimalInfo
    {
        public int SpikeCount { get; set; }
        public float SpikeInterval { get; set; }
        public float PoisonDuration { get; set; }
        public float PoisonDamage { get; set; }
        public float PoisonRate { get; set; }
        public float PlantDamage { get; set; }
        public float DigTime { get; set; }
        public float ShootCooldown { get; set; }

        public override void CopyTo(MutanimalInfo info)
        {
            // The target must be a SpikeyInfo, otherwise the cast throws InvalidCastException.
            var spikeyInfo = (SpikeyInfo)info;
            spikeyInfo.SpikeCount = this.SpikeCount;
            spikeyInfo.SpikeInterval = this.SpikeInterval;
            spikeyInfo.PoisonDuration = this.PoisonDuration;
            spikeyInfo.PoisonDamage = this.PoisonDamage;
            spikeyInfo.PoisonRate = this.PoisonRate;

            spikeyInfo.PlantDamage = this.PlantDamage;
            spikeyInfo.DigTime = this.DigTime;
            spikeyInfo.ShootCooldown = this.ShootCooldown;

            // The base call copies the shared movement values after the Spikey-specific ones.
            base.CopyTo(info);
        }
    }
}
