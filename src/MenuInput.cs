/*
 * Action bindings for moving through menus, confirming, going back and deleting, loaded as an XML
 * asset.
 */
using Bismuth.Framework;
using Bismuth.Framework.Input;

namespace Mutanimalz
{
    public class MenuInput : XmlAsset
    {
        public ActionInput Up { get; set; }
        public ActionInput Down { get; set; }
        public ActionInput Left { get; set; }
        public ActionInput Right { get; set; }
        public ActionInput Enter { get; set; }
        public ActionInput Back { get; set; }
        public ActionInput Delete { get; set; }
    }
}
