/*
 * Lists the playable maps, loaded as an XML asset, each with its file, title, preview, song and
 * song volume.
 */
using Bismuth.Framework;

namespace Mutanimalz
{
    public class WorldMaps : XmlAsset
    {
        public WorldMapInfo[] Maps
        {
            get;
            set;
        }
    }

    public class WorldMapInfo
    {
        public string File { get; set; }
        public string Title { get; set; }
        public string Preview { get; set; }
        public string Song { get; set; }
        public float SongVolume { get; set; }
    }
}
