/*
 * Groups the video and audio settings under one root object as plain settable properties, with no
 * validation and no defaults beyond the language's own.
 */
using Bismuth.Framework;

namespace Mutanimalz
{
	public class Configuration
	{
		public VideoSettings Video { get; set; }
		public AudioSettings Audio { get; set; }
	}

	public class VideoSettings
	{
		public bool IsFullScreen { get; set; }
		public bool AutoDetectResolution { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}

	public class AudioSettings
	{
		public bool IsMusicEnabled { get; set; }
	}
}
