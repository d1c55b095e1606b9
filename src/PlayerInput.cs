/*
 * Per-player action bindings for four directions and two actions, plus a gamepad vibrator, loaded
 * as an XML asset.
 */
using Bismuth.Framework;
using Bismuth.Framework.Input;

namespace Mutanimalz
{
    public class PlayerInput : XmlAsset
    {
        public ActionInput Up { get; set; }
        public ActionInput Down { get; set; }
        public ActionInput Left { get; set; }
        public ActionInput Right { get; set; }
        public ActionInput ActionA { get; set; }
        public ActionInput ActionB { get; set; }
        public GamePadVibrator Vibrator { get; set; }
    }
}
