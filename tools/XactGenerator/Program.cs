using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace XactGenerator
{
    /// <summary>
    /// Writes the game's placeholder XACT files (Mutanimalz.xgs, MutanimalzWaveBank.xwb,
    /// MutanimalzSoundBank.xsb) in the layout MonoGame 3.8's AudioEngine, WaveBank and SoundBank read.
    /// Usage: dotnet run --project tools/XactGenerator -- src/Content/Audio
    /// </summary>
    public static class Program
    {
        private const int SampleRate = 22050;
        private const string WaveBankName = "MutanimalzWaveBank";
        private const int Music = 0;
        private const int Sfx = 1;
        private const int Blip = 0;
        private const int Pulse = 1;

        /// <summary>
        /// Index = the category id a sound refers to.
        /// </summary>
        private static readonly string[] Categories = { "Music", "SFX" };

        /// <summary>
        /// Each song gets a looping cue "Music_" + song; WorldMapInfo.Song names one of them.
        /// </summary>
        private static readonly string[] Songs = { "Theme", "JungleJangle", "Wasteland", "Swamp", "Factory", "Rooftops" };

        /// <summary>
        /// The sound effects of Audio/CueNames.cs, with the exact cue spelling.
        /// </summary>
        private static readonly string[] Effects =
        {
            "Intro_Boom", "Menu_Move", "Menu_Select", "Menu_Back", "Hits", "Blast", "Blast2",
            "Morph_In", "Morph_Out", "Spawn", "Crunch", "Landing", "Metaldoor_Shut",
            "Button_Activate", "Button_Deactivate", "Platform_Start", "Platform_End",
            "Beast_ButtAttack", "Beast_ButtAttack_Lands", "Beast_Deaths", "Beast_Hurts", "Beast_Punch",
            "Beast_Stomp", "Beast_Charge",
            "Hawk_Cluster_Egg_Hits", "Hawk_Deaths", "Hawk_Egg_Hatching", "Hawk_Egg_Hits", "Hawk_Hurts",
            "Hawk_Laying_Egg", "Hawk_Shitting_Eggs", "Hawk_Swoop", "Hawk_Wings",
            "Spiky_Deaths", "Spiky_Hit_Tiles", "Spiky_Hurts", "Spiky_Rolled_TakeDamage", "Spiky_Rollsup",
            "Spiky_Shoots", "Plant_Trigger", "Ump_Deaths", "Ump_Hurts", "Gong", "BattleBallPickup", "Buzz",
            "KrokSnap", "KrokSnapKill", "PowerUp", "Worm", "WormEat", "earthquake", "Lazer",
        };

        private record Cue(string Name, int Category, int Wave, bool Loop);

        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : ".";
            Directory.CreateDirectory(folder);

            var cues = new List<Cue>();
            foreach (string song in Songs)
            {
                cues.Add(new Cue("Music_" + song, Music, Pulse, true));
            }
            cues.Add(new Cue("Intro_Pad", Music, Pulse, false));
            foreach (string effect in Effects)
            {
                cues.Add(new Cue(effect, Sfx, Blip, false));
            }

            // A quiet 0.1 s beep for effects; a 1 s soft pulse (0.25 s tone, then silence) for music.
            var waves = new[] { Tone(0.1, 0.1, 880), Tone(1.0, 0.25, 220) };

            File.WriteAllBytes(Path.Combine(folder, "Mutanimalz.xgs"), Settings(out uint volumeCurve, out uint pitchCurve));
            File.WriteAllBytes(Path.Combine(folder, WaveBankName + ".xwb"), WaveBank(waves));
            File.WriteAllBytes(Path.Combine(folder, "MutanimalzSoundBank.xsb"), SoundBank(cues, volumeCurve, pitchCurve));
            Console.WriteLine($"Wrote {cues.Count} cues to {folder}");
        }

        /// <summary>
        /// 16-bit mono PCM: a sine of the given length with a soft envelope, padded with silence.
        /// </summary>
        private static byte[] Tone(double seconds, double toneSeconds, double frequency)
        {
            var data = new byte[(int)(seconds * SampleRate) * 2];
            int toneSamples = (int)(toneSeconds * SampleRate);
            for (int i = 0; i < toneSamples; i++)
            {
                double envelope = Math.Sin(Math.PI * i / toneSamples);
                var sample = (short)(3000 * envelope * Math.Sin(2 * Math.PI * frequency * i / SampleRate));
                data[i * 2] = (byte)sample;
                data[i * 2 + 1] = (byte)(sample >> 8);
            }
            return data;
        }

        /// <summary>
        /// The global settings: the categories, the public cue-instance variables CustomVolume (0..100)
        /// and CustomPitch (0..200, 100 = unchanged) and the two RPC curves that apply them.
        /// </summary>
        private static byte[] Settings(out uint volumeCurve, out uint pitchCurve)
        {
            var w = new BinaryWriter(new MemoryStream());
            w.Write(0x46534758u); // "XGFS"
            w.Write((ushort)46); // tool version
            w.Write((ushort)42); // format version
            w.Write((ushort)0); // crc, not checked
            w.Write(0L); // last modified
            w.Write((byte)1); // platform
            w.Write((ushort)Categories.Length);
            w.Write((ushort)2); // variables
            w.Write(0u);
            w.Write((ushort)2); // RPC curves
            w.Write(0u); // DSP presets and parameters
            long offsets = w.BaseStream.Position;
            for (int i = 0; i < 11; i++)
            {
                w.Write(0u);
            }

            Patch(w, offsets, w.BaseStream.Position);
            foreach (string category in Categories)
            {
                w.Write((byte)0xFF); // no instance limit
                w.Write(0u); // fade in and out
                w.Write((byte)0); // instance flags
                w.Write((ushort)0);
                w.Write((byte)0xB4); // 0 dB
                w.Write((byte)0x02); // public
            }

            Patch(w, offsets + 4, w.BaseStream.Position);
            WriteVariable(w, 100f, 100f);
            WriteVariable(w, 100f, 200f);

            Patch(w, offsets + 24, w.BaseStream.Position);
            foreach (string category in Categories)
            {
                WriteString(w, category);
            }

            Patch(w, offsets + 28, w.BaseStream.Position);
            WriteString(w, "CustomVolume");
            WriteString(w, "CustomPitch");

            // Volume in hundredths of a dB, about linear in amplitude; pitch in thousandths of an octave.
            Patch(w, offsets + 32, w.BaseStream.Position);
            volumeCurve = (uint)w.BaseStream.Position;
            WriteCurve(w, 0, 0, new[] { 0f, -9600f, 25f, -1200f, 50f, -600f, 100f, 0f });
            pitchCurve = (uint)w.BaseStream.Position;
            WriteCurve(w, 1, 1, new[] { 0f, -1000f, 200f, 1000f });
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        private static void WriteVariable(BinaryWriter w, float initial, float max)
        {
            w.Write((byte)0x05); // public, per cue instance
            w.Write(initial);
            w.Write(0f);
            w.Write(max);
        }

        private static void WriteCurve(BinaryWriter w, ushort variable, ushort parameter, float[] points)
        {
            w.Write(variable);
            w.Write((byte)(points.Length / 2));
            w.Write(parameter);
            for (int i = 0; i < points.Length; i += 2)
            {
                w.Write(points[i]);
                w.Write(points[i + 1]);
                w.Write((byte)0); // linear
            }
        }

        /// <summary>
        /// An in-memory (non-streaming) wave bank, format version 46, with one PCM entry per wave.
        /// </summary>
        private static byte[] WaveBank(byte[][] waves)
        {
            const int headerSize = 52, bankDataSize = 96, entrySize = 24;
            int metaDataSize = waves.Length * entrySize;
            int dataOffset = headerSize + bankDataSize + metaDataSize;
            int dataSize = 0;
            foreach (byte[] wave in waves)
            {
                dataSize += wave.Length;
            }

            var w = new BinaryWriter(new MemoryStream());
            w.Write(0x444E4257u); // "WBND"
            w.Write(46); // version
            w.Write(44); // header version
            w.Write(headerSize);
            w.Write(bankDataSize);
            w.Write(headerSize + bankDataSize);
            w.Write(metaDataSize);
            w.Write(0L); // no seek tables
            w.Write(0L); // no entry names
            w.Write(dataOffset);
            w.Write(dataSize);

            w.Write(0); // flags: in memory
            w.Write(waves.Length);
            WriteName(w, WaveBankName);
            w.Write(entrySize);
            w.Write(0); // entry name size
            w.Write(4); // alignment
            w.Write(0); // compact format
            w.Write(0L); // build time

            // Format: PCM (bits 0-1), 1 channel (2-4), rate (5-22), block align 2 (23-30), 16 bits (31).
            int format = (1 << 2) | (SampleRate << 5) | (2 << 23) | (1 << 31);
            int offset = 0;
            foreach (byte[] wave in waves)
            {
                w.Write((wave.Length / 2) << 4); // duration in samples, no flags
                w.Write(format);
                w.Write(offset);
                w.Write(wave.Length);
                w.Write(0L); // loop region
                offset += wave.Length;
            }
            foreach (byte[] wave in waves)
            {
                w.Write(wave);
            }
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        /// <summary>
        /// One simple cue per name, each pointing to a complex sound of one clip with one PlayWave
        /// event (looping forever when Loop) and the two RPC curves.
        /// </summary>
        private static byte[] SoundBank(List<Cue> cues, uint volumeCurve, uint pitchCurve)
        {
            byte[] names = Encoding.ASCII.GetBytes(string.Join("\0", cues.ConvertAll(c => c.Name)) + "\0");

            var w = new BinaryWriter(new MemoryStream());
            w.Write(0x4B424453u); // "SDBK"
            w.Write((ushort)46); // tool version
            w.Write((ushort)43); // format version
            w.Write((ushort)0); // crc, not checked
            w.Write(0L); // last modified
            w.Write((byte)1); // platform
            w.Write((ushort)cues.Count); // simple cues
            w.Write((ushort)0); // complex cues
            w.Write((ushort)0);
            w.Write((ushort)cues.Count); // all cues
            w.Write((byte)1); // wave banks
            w.Write((ushort)cues.Count); // sounds
            w.Write((ushort)names.Length);
            w.Write((ushort)0);
            long offsets = w.BaseStream.Position;
            for (int i = 0; i < 10; i++)
            {
                w.Write(0xFFFFFFFFu); // absent unless patched below
            }
            WriteName(w, "MutanimalzSoundBank");

            Patch(w, offsets + 24, w.BaseStream.Position);
            WriteName(w, WaveBankName);

            Patch(w, offsets + 8, w.BaseStream.Position);
            w.Write(names);

            Patch(w, offsets, w.BaseStream.Position);
            long cueTable = w.BaseStream.Position;
            foreach (Cue cue in cues)
            {
                w.Write((byte)0); // flags
                w.Write(0u); // sound offset, patched below
            }

            Patch(w, offsets + 36, w.BaseStream.Position);
            for (int i = 0; i < cues.Count; i++)
            {
                Patch(w, cueTable + i * 5 + 1, w.BaseStream.Position);
                w.Write((byte)0x03); // complex, with RPC curves
                w.Write((ushort)cues[i].Category);
                w.Write((byte)0xB4); // 0 dB
                w.Write((short)0); // pitch
                w.Write((byte)0); // priority
                w.Write((ushort)0);
                w.Write((byte)1); // clips
                w.Write((ushort)11); // RPC data length
                w.Write((byte)2);
                w.Write(volumeCurve);
                w.Write(pitchCurve);

                w.Write((byte)0xB4); // clip volume 0 dB
                w.Write((uint)w.BaseStream.Position + 8); // clip events, right after this clip
                w.Write(0u); // no filter

                w.Write((byte)1); // events
                w.Write(1u); // PlayWave at time 0
                w.Write((ushort)0); // random offset
                w.Write((ushort)0);
                w.Write((ushort)cues[i].Wave);
                w.Write((byte)0); // wave bank
                w.Write((byte)(cues[i].Loop ? 255 : 0)); // 255 loops forever
                w.Write(0u); // pan
            }
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        private static void Patch(BinaryWriter w, long at, long value)
        {
            long position = w.BaseStream.Position;
            w.BaseStream.Position = at;
            w.Write((uint)value);
            w.BaseStream.Position = position;
        }

        private static void WriteString(BinaryWriter w, string text)
        {
            w.Write(Encoding.ASCII.GetBytes(text + "\0"));
        }

        private static void WriteName(BinaryWriter w, string name)
        {
            var bytes = new byte[64];
            Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            w.Write(bytes);
        }
    }
}
