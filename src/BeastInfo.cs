/*
 * Beast-specific tuning values layered on the shared MutanimalInfo values. CopyTo writes them into
 * another BeastInfo and then lets the base copy the shared movement values.
 */
using System;
using System.Collections.Generic;
using Bismuth.Framework;

namespace Mutanimalz
{
    public class BeastInfo : MutanimalInfo
    {
        public float DizzyJumpFactor { get; set; }
        public float DizzySpeedFactor { get; set; }
        public float DizzyDuration { get; set; }

        public float ChargeSpeed { get; set; }
        public float ChargeDuration { get; set; }
        public float ChargeSpeedBoost { get; set; }

        public float PunchCooldown { get; set; }
        public float StompCooldown { get; set; }
        public int StunChance { get; set; }

        public override void CopyTo(MutanimalInfo info)
        {
            // The target must be a BeastInfo, otherwise the cast throws InvalidCastException; a
            // null target fails on the first assignment.
            var beastInfo = (BeastInfo)info;
            beastInfo.DizzyJumpFactor = this.DizzyJumpFactor;
            beastInfo.DizzySpeedFactor = this.DizzySpeedFactor;
            beastInfo.DizzyDuration = this.DizzyDuration;
            beastInfo.ChargeSpeed = this.ChargeSpeed;
            beastInfo.ChargeDuration = this.ChargeDuration;
            beastInfo.ChargeSpeedBoost = this.ChargeSpeedBoost;
            beastInfo.PunchCooldown = this.PunchCooldown;
            beastInfo.StompCooldown = this.StompCooldown;
            beastInfo.StunChance = this.StunChance;

            // The base call last copies the six shared movement values.
            base.CopyTo(info);
        }
    }
}
