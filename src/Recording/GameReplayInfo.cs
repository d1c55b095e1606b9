/*
 * Replay header that Read and Write convert to and from a flat string array of 13 fields in a
 * fixed order. The fields are the map title, file, song and preview; the rules class, name,
 * winning score, max morph time and morph time gain; the player list; the levels as XML; the
 * random seed; and the total time. Read also rebuilds the game rules object through
 * GameRulesInfo.Create. The levels travel through one shared XmlSerializer, written without line
 * breaks and read with DTDs refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Mutanimalz.Statistics;

namespace Mutanimalz.Recording
{
    public class GameReplayInfo
    {
        /// <summary>
        /// A single serializer for MutanimalLevels arrays, built once and shared by both
        /// directions.
        /// </summary>
        static readonly XmlSerializer _serializer = new XmlSerializer(typeof(MutanimalLevels[]));

        public WorldMapInfo MapInfo { get; set; }

        public GameRules.IGameRules Rules { get; set; }

        public string TotalTime { get; set; }

        public Individual[] Individuals { get; set; }

        public MutanimalLevels[] Levels { get; set; }

        public int Seed { get; set; }

        /// <summary>
        /// data needs at least 13 entries; int.Parse and long.Parse throw FormatException on
        /// non-numeric fields.
        /// </summary>
        public void Read(string[] data, MutanimalzGame game)
        {
            MapInfo = new WorldMapInfo();
            MapInfo.Title = data[0];
            MapInfo.File = data[1];
            MapInfo.Song = data[2];
            MapInfo.Preview = data[3];

            GameRulesInfo rulesInfo = new GameRulesInfo();
            rulesInfo.Class = data[4];
            rulesInfo.Name = data[5];
            rulesInfo.WinningScore = int.Parse(data[6]);
            rulesInfo.MaxMorphTime = int.Parse(data[7]);
            rulesInfo.MorphTimeGain = int.Parse(data[8]);
            Rules = rulesInfo.Create(game);

            // Field 9 alternates name and color index; with 5 items only the first 4 are used,
            // making 2 individuals, and the trailing one is ignored.
            string[] individuals = data[9].Split(',');
            int individualsLength = individuals.Length / 2;
            Individuals = new Individual[individualsLength];
            for (int i = 0; i < individualsLength; i++)
            {
                Individuals[i] = new Individual()
                {
                    Name = individuals[i * 2],
                    ColorIndex = int.Parse(individuals[i * 2 + 1])
                };
            }

            DeserializeLevels(data[10]);

            Seed = int.Parse(data[11]);

            // Field 12 is a tick count turned into text; 36000000000 ticks is one hour and reads
            // "01:00:00".
            TotalTime = TimeSpan.FromTicks(long.Parse(data[12])).ToString(@"hh\:mm\:ss");
        }

        /// <summary>
        /// Fills the same slots Read reads, so data must already have room for 13 entries.
        /// </summary>
        public void Write(string[] data)
        {
            data[0] = MapInfo.Title;
            data[1] = MapInfo.File;
            data[2] = MapInfo.Song;
            data[3] = MapInfo.Preview;
            data[4] = Rules.Info.Class;
            data[5] = Rules.Info.Name;
            data[6] = Rules.Info.WinningScore.ToString();
            data[7] = Rules.Info.MaxMorphTime.ToString();
            data[8] = Rules.Info.MorphTimeGain.ToString();
            data[9] = string.Join(",", Individuals.Select(i => i.ToString()));
            data[10] = SerializeLevels();
            data[11] = Seed.ToString();
            data[12] = TotalTime;
        }

        string SerializeLevels()
        {
            // No indentation or line breaks, so the XML stays on one line inside field 10.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.NewLineHandling = NewLineHandling.None;
            settings.Indent = false;

            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
                {
                    _serializer.Serialize(writer, Levels);
                    return stringWriter.ToString();
                }
            }
        }

        void DeserializeLevels(string xml)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are refused and no resolver is set, so the embedded XML cannot pull in outside
            // entities.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            using (StringReader stringReader = new StringReader(xml))
            {
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    Levels = (MutanimalLevels[])_serializer.Deserialize(reader);
                }
            }
        }
    }
}
