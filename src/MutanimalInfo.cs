/*
 * Movement tuning shared by every mutanimal kind. CopyTo copies its six values into another
 * instance, and each subclass overrides it to copy its own values before chaining here.
 */
using Bismuth.Framework;

namespace Mutanimalz
{
    /// <summary>
    /// XmlInclude lets XmlSerializer read and write the listed subclasses wherever a MutanimalInfo
    /// is declared, such as the arrays of MutanimalLevels.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(SpikeyInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(HawkInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(BeastInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(UmpInfo))]
    public class MutanimalInfo
    {
        public float MovementSpeed { get; set; }
        public float JumpStrength { get; set; }
        public float AirControl { get; set; }
        public float AirDamping { get; set; }
        public float GroundControl { get; set; }
        public float GroundDamping { get; set; }

        public virtual void CopyTo(MutanimalInfo info)
        {
            info.MovementSpeed = this.MovementSpeed;
            info.JumpStrength = this.JumpStrength;
            info.AirControl = this.AirControl;
            info.AirDamping = this.AirDamping;
            info.GroundControl = this.GroundControl;
            info.GroundDamping = this.GroundDamping;
        }
    }
}
