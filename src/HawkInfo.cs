/*
 * Hawk-specific tuning values layered on MutanimalInfo. CopyTo writes them into another HawkInfo
 * and then chains to the base copy.
 */
using System;
using System.Collections.Generic;
using Bismuth.Framework;

namespace Mutanimalz
{
    public class HawkInfo : MutanimalInfo
    {
        public float SwoopCooldown { get; set; }
        public float SwoopSpeed { get; set; }

        public float EggCooldown { get; set; }
        public int ClusterCount { get; set; }
        public float EggHatchTime { get; set; }

        public override void CopyTo(MutanimalInfo info)
        {
            // Casting throws if the target is not a HawkInfo.
            var hawkInfo = (HawkInfo)info;
            hawkInfo.SwoopCooldown = this.SwoopCooldown;
            hawkInfo.EggCooldown = this.EggCooldown;
            hawkInfo.ClusterCount = this.ClusterCount;
            hawkInfo.EggHatchTime = this.EggHatchTime;
            hawkInfo.SwoopSpeed = this.SwoopSpeed;

            base.CopyTo(info);
        }
    }
}
