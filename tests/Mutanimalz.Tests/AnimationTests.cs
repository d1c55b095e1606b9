/*
 * Tests frame animations, storyboards, a spawn-rate property animation and the loading of
 * animation assets from XML. The Animation and Storyboard tests step time with a GameTime that
 * carries only an elapsed span, so each expected frame index, frame time or eased position can be
 * worked out by hand. The Content helper writes XML asset files to disk and returns a content
 * manager; the storyboard and asset tests then load from it by file name and asset name.
 */
using System;
using System.IO;
using Bismuth.Framework;
using Bismuth.Framework.Assets;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Storyboarding;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Bismuth.Framework.Particles;
using Mutanimalz.Storyboarding;
using Xunit;

namespace Mutanimalz.Tests
{
    public class AnimationTests
    {
        private const string Root = "AnimationTestContent";

        /// <summary>
        /// Total game time stays zero and only the elapsed span is set, so each Update call
        /// advances by exactly the given seconds.
        /// </summary>
        private static GameTime Elapsed(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Wraps each asset snippet in an XmlContent/Assets root that declares the xsi namespace,
        /// so the snippets' xsi:type attributes can pick the asset class. The manager is given
        /// AnimationAsset and StoryboardAsset as its asset types.
        /// </summary>
        private static XmlContentManager Content(params string[] files)
        {
            Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, Root));

            // The arguments alternate a file name and that file's asset XML, so i steps by 2; an
            // odd count throws IndexOutOfRangeException on files[i + 1].
            for (int i = 0; i < files.Length; i += 2)
            {
                // The files go under the base directory in the folder named by Root, the same
                // relative root the ContentManager is built with.
                File.WriteAllText(Path.Combine(AppContext.BaseDirectory, Root, files[i] + ".xml"),
                    "<XmlContent xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Assets>" + files[i + 1] + "</Assets></XmlContent>");
            }

            return new XmlContentManager(new ContentManager(new GameServiceContainer(), Root), typeof(AnimationAsset), typeof(StoryboardAsset));
        }

        /// <summary>
        /// At 10 FPS, 0.45 s is 4.5 frames over a 4-frame animation. Played once forward it stops
        /// Finished on frame 3. Looping forward it advances 4 frames and wraps back to 0, still
        /// Started. Backwards it starts on 3 and either stops Finished on 0 or wraps round to 3.
        /// </summary>
        [Theory]
        [InlineData(false, AnimationDirection.Forward, 3, AnimationState.Finished)]
        [InlineData(true, AnimationDirection.Forward, 0, AnimationState.Started)]
        [InlineData(false, AnimationDirection.Backwards, 0, AnimationState.Finished)]
        [InlineData(true, AnimationDirection.Backwards, 3, AnimationState.Started)]
        public void PlayedOnceFinishesOnItsLastFrameAndLoopingWraps(bool loop, AnimationDirection direction, int frameIndex, AnimationState state)
        {
            Animation animation = new Animation(null, new AnimationFrame[4]) { FPS = 10, Loop = loop, Direction = direction };
            animation.Reset();
            // Before Play, even a full second of Update leaves the animation Idle.
            animation.Update(Elapsed(1));
            Assert.Equal(AnimationState.Idle, animation.State);

            animation.Play();
            animation.Update(Elapsed(0.45));
            Assert.Equal(frameIndex, animation.FrameIndex);
            Assert.Equal(state, animation.State);

            // A finished animation stays finished when played again, until it is reset.
            animation.Play();
            // The copy taken after the second Play keeps the state, so it shows that Play did not
            // change it; resetting the original afterwards leaves the copy untouched.
            Animation copy = new Animation(animation);
            animation.Reset();
            Assert.Equal(state, copy.State);
            Assert.Equal(AnimationState.Idle, animation.State);
            Assert.Equal(direction == AnimationDirection.Forward ? 0 : 3, animation.FrameIndex);
        }

        /// <summary>
        /// At 0.25 s the frame time is 15, so the progress through the 10-to-30 window is (15 - 10)
        /// / 20 = 0.25. With Power 2, EaseIn gives 0.25² = 0.0625, or 6.25 of the 100. EaseOut
        /// gives 1 - 0.75² = 0.4375, or 43.75. EaseInOut, in its first half, gives 0.5 × 0.5² =
        /// 0.125, or 12.5.
        /// </summary>
        [Theory]
        [InlineData("EaseIn", 6.25f)]
        [InlineData("EaseOut", 43.75f)]
        [InlineData("EaseInOut", 12.5f)]
        public void StoryboardAnimationEasesToItsTarget(string easingMode, float x)
        {
            XmlContentManager content = Content("Intro",
                "<XmlAsset xsi:type=\"StoryboardAsset\" PauseTime=\"20\"><Name>Fall</Name>" +
                "<Visuals><Visual><Name>Root</Name><Position><X>10</X><Y>0</Y></Position><Children><Visual><Name>Title</Name></Visual></Children></Visual></Visuals>" +
                "<Animations><PositionAnimation TargetName=\"Title\" BeginTime=\"10\" Duration=\"20\">" +
                "<From><X>0</X><Y>5</Y></From><To><X>100</X><Y>5</Y></To>" +
                "<EasingFunction xsi:type=\"PowerEase\" EasingMode=\"" + easingMode + "\" Power=\"2\" /></PositionAnimation></Animations></XmlAsset>");

            Storyboard storyboard = content.Load<Storyboard>("Intro", "Fall");
            storyboard.Initialize();
            GameVisual title = (GameVisual)storyboard.Visuals[0].Find("Title");
            Assert.Same(storyboard.Visuals[0], title.Parent);
            Assert.Equal(AnimationState.Ready, storyboard.State);

            storyboard.Play();
            storyboard.Update(Elapsed(0.25));
            // A quarter second gives a frame time of 15, so the storyboard's frame time runs at 60
            // units per second.
            Assert.Equal(15f, storyboard.FrameTime, 3);
            Assert.Equal(x, title.Position.X, 3);
            // The Root visual at X = 10 shifts its child through WorldTransform, while Y = 5 comes
            // from the animation's From and To values.
            Assert.Equal(new Vector2(10 + x, 5), Vector2.Transform(title.Position, title.Parent.WorldTransform));

            // It pauses at PauseTime until played again, then finishes on the end value.
            storyboard.Update(Elapsed(0.25));
            Assert.Equal(AnimationState.Pause, storyboard.State);
            // The second quarter second would reach 30, but the frame time is held at PauseTime.
            Assert.Equal(20f, storyboard.FrameTime);
            storyboard.Play();
            // One second takes the frame time well past the animation's end at 30, so the position
            // lands exactly on To.
            storyboard.Update(Elapsed(1));
            Assert.Equal(AnimationState.Finished, storyboard.State);
            Assert.Equal(new Vector2(100, 5), title.Position);
        }

        [Fact]
        public void SpawnRateAnimationEasesTheEmittersRate()
        {
            EmitterGameVisual visual = new EmitterGameVisual { Emitter = new ParticleEmitter() };
            SpawnRatePropertyAnimation animation = new SpawnRatePropertyAnimation { Target = visual, BeginTime = 10, Duration = 20, From = 100, To = 500 };

            // A frame time of 20 is halfway through the window from 10 to 30, and with no easing
            // set the rate is 100 + 0.5 × 400 = 300. At 40 the window is past and the rate is held
            // at To.
            animation.Update(20);
            Assert.Equal(300f, visual.SpawnRate, 3);
            animation.Update(40);
            Assert.Equal(500f, visual.SpawnRate);
        }

        [Fact]
        public void AnimationAssetGivesTheFramesOfItsXml()
        {
            XmlContentManager content = Content(
                "Sheet",
                "<XmlAsset xsi:type=\"AnimationAsset\" X=\"4\" Y=\"32\" FrameWidth=\"16\" FrameHeight=\"8\" FrameCount=\"5\" Columns=\"2\" FPS=\"12\" Loop=\"true\">" +
                "<Name>Run</Name><Origin><X>8</X><Y>8</Y></Origin></XmlAsset>" +
                "<XmlAsset xsi:type=\"AnimationAsset\"><Name>Pose</Name><Frames><Frame><Rectangle><X>1</X><Y>2</Y><Width>3</Width><Height>4</Height></Rectangle>" +
                "<Origin><X>1</X><Y>0</Y></Origin></Frame></Frames></XmlAsset>",
                "Links",
                "<XmlAsset xsi:type=\"AnimationReferenceAsset\"><Name>Run</Name><File>Sheet</File></XmlAsset>");

            Animation run = content.Load<Animation>("Sheet", "Run");
            // The frames fill the sheet row by row, two per row: frame i sits at x = 4 + 16 × (i %
            // 2) and y = 32 + 8 × (i / 2). For example, frame 4 is in column 0, row 2, at (4, 48).
            Assert.Equal(new[] { new Rectangle(4, 32, 16, 8), new Rectangle(20, 32, 16, 8), new Rectangle(4, 40, 16, 8), new Rectangle(20, 40, 16, 8), new Rectangle(4, 48, 16, 8) },
                Array.ConvertAll(run.Frames, f => f.Rectangle));
            Assert.Equal(new Vector2(8, 8), run.Origin);
            Assert.True(run.Loop);
            Assert.Equal(12f, run.FPS);

            AnimationFrame pose = content.Load<Animation>("Sheet", "Pose").Frames[0];
            Assert.Equal(new Rectangle(1, 2, 3, 4), pose.Rectangle);
            Assert.Equal(new Vector2(1, 0), pose.Origin);

            // A reference gives its own copy of the animation in the other file.
            Animation linked = content.Load<Animation>("Links");
            // The reference yields a separate Animation object, but it shares the Frames array
            // itself rather than a copy.
            Assert.NotSame(run, linked);
            Assert.Same(run.Frames, linked.Frames);
        }
    }
}
