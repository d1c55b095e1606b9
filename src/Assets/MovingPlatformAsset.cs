/*
 * XML description of a moving platform; Load builds the base object, copies key points, mode and
 * flags onto it, and places it at its first key point.
 */
using System;
using System.Linq;
using Bismuth.Framework;
using Mutanimalz.GameObjects;
using System.Xml.Serialization;

namespace Mutanimalz.Assets
{
    [XmlType("MovingPlatform")]
    public class MovingPlatformAsset : ActiveObjectAsset
    {
        public KeyPoint[] KeyPoints { get; set; }
        public MovingPlatformMode Mode { get; set; }
        public bool StopAnimationWhenNotMoving { get; set; }
        public bool IsBlocking { get; set; }

        public override object Load(XmlContentManager content)
        {
            var platform = (MovingPlatform)base.Load(content);

            // A null list becomes empty, and cloning gives the platform its own array rather than
            // the asset's.
            platform.KeyPoints = (KeyPoint[])(this.KeyPoints ?? new KeyPoint[0]).Clone();
            platform.Mode = Mode;
            // Open/close behaviour is enabled when any key point is of type Open or Close.
            platform.UseOpenClose = platform.KeyPoints.Any(k => k.Type == KeyPointType.Open || k.Type == KeyPointType.Close);
            platform.StopAnimationWhenNotMoving = StopAnimationWhenNotMoving;
            platform.IsBlocking = IsBlocking;

            // With no key points, the position set by base.Load stays.
            if( platform.KeyPoints.Length > 0 )
            {
                platform.Position = platform._position = platform.KeyPoints[0].Position;
            }

            return platform;
        }
    }
}
