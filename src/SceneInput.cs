using Bismuth.Framework;
using Bismuth.Framework.Input;

namespace Mutanimalz
{
    /// <summary>
    /// Defines the input mapping for the scene.
    /// </summary>
    public class SceneInput : XmlAsset
    {
        public ActionInput Quit { get; set; }
        public ActionInput Pause { get; set; }
    }
}
