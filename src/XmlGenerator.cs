/*
 * Static helpers that each build a sample asset object in code and write it to an XML file.
 * Configuration is saved on its own; every other helper wraps its objects in an XmlContent
 * container and gives the serializer the content types that container holds. The methods are
 * independent of one another, take no arguments and read nothing back.
 */
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Mutanimalz.Assets;

namespace Mutanimalz
{
	public static class XmlGenerator
	{
        public static void CreateConfiguration()
        {
            // Unlike the other helpers, this serializes the Configuration object directly rather
            // than inside an XmlContent container.
            var serializer = new XmlSerializer<Configuration>();
            serializer.Save("C:\\Test\\Configuration.xml", new Configuration()
            {
                Video = new VideoSettings()
                {
                    IsFullScreen = true,
                    AutoDetectResolution = true,
                    Width = 1280,
                    Height = 800
                },
                Audio = new AudioSettings()
                {
                    IsMusicEnabled = true
                }
            });
        }

        public static void CreatePlayerInput()
        {
            XmlContent content = new XmlContent();

            var input = new PlayerInput();
            input.Name = "Player1";
            input.Up = new ActionInput(Keys.Up);
            input.Down = new ActionInput(Keys.Down);
            input.Left = new ActionInput(Keys.Left);
            input.Right = new ActionInput(Keys.Right);
            // Right is the only action here that also gets a game pad binding; the others are
            // keyboard only.
            input.Right.GamePad1 = new[] { Buttons.DPadRight };
            input.ActionA = new ActionInput(Keys.M);
            input.ActionB = new ActionInput(Keys.N);

            content.Add(input);

            // PlayerInput is listed as a content type of the container being saved.
            var serializer = new XmlSerializer<XmlContent>(typeof(PlayerInput));
            serializer.Save("C:\\PlayerInput.xml", content);
        }

        public static void CreateInput()
        {
            XmlContent content = new XmlContent();

            var menuInput = new MenuInput();
            // The entry is named "Menu", the name WorldSelectionScene uses when it loads its
            // MenuInput.
            menuInput.Name = "Menu";
            menuInput.Up = new ActionInput(Keys.Up);
            menuInput.Down = new ActionInput(Keys.Down);
            menuInput.Enter = new ActionInput(Keys.Enter);
            // Escape serves as Back in the menu input and as Quit in the scene input; they are
            // separate entries.
            menuInput.Back = new ActionInput(Keys.Escape);

            content.Add(menuInput);

            var sceneInput = new SceneInput();
            sceneInput.Name = "Scene";
            sceneInput.Quit = new ActionInput(Keys.Escape);
            sceneInput.Pause = new ActionInput(Keys.Pause);

            content.Add(sceneInput);

            // Both content types are passed because the container holds one entry of each.
            var serializer = new XmlSerializer<XmlContent>(typeof(MenuInput), typeof(SceneInput));
            serializer.Save("D:\\Input.xml", content);
        }

        public static void CreateWorld()
        {
            // A WorldAsset is saved with whatever defaults its constructor gives.
            WorldAsset worldAsset = new WorldAsset();

            XmlContent content = new XmlContent();
            content.Add(worldAsset);

            var serializer = new XmlSerializer<XmlContent>(typeof(WorldAsset));
            serializer.Save("C:\\World.xml", content);
        }

        public static void CreateWorldMaps()
        {
            WorldMaps worldMaps = new WorldMaps();

            // The array has one entry, and WorldSelectionScene lays out whatever number of maps
            // the file holds. File, Title and Preview are what a map entry carries, and the scene
            // loads Preview as a texture asset.
            worldMaps.Maps = new WorldMapInfo[1];
            worldMaps.Maps[0] = new WorldMapInfo()
            {
                File = "WorldMap1",
                Title = "Jungle Fever",
                Preview = "menu_WorldMap1"
            };

            XmlContent content = new XmlContent();
            content.Add(worldMaps);

            var serializer = new XmlSerializer<XmlContent>(typeof(WorldMaps));
            serializer.Save("C:\\WorldMaps.xml", content);
        }

        public static void CreateMutanimalLevels()
        {
            // Each of the four characters gets a named entry with a one-element Levels array
            // holding its own info subtype.
            MutanimalLevels umpLevels = new MutanimalLevels();
            umpLevels.Name = "Ump";
            umpLevels.Levels = new MutanimalInfo[1];
            // All four characters use identical movement, jump, control and damping numbers.
            umpLevels.Levels[0] = new UmpInfo()
            {
                MovementSpeed = 100,
                JumpStrength = 270,
                AirControl = 0.7f,
                AirDamping = 0.998f,
                GroundControl = 0.9f,
                GroundDamping = 0.995f,
            };

            MutanimalLevels spikeyLevels = new MutanimalLevels();
            spikeyLevels.Name = "Spikey";
            spikeyLevels.Levels = new MutanimalInfo[1];
            spikeyLevels.Levels[0] = new SpikeyInfo()
            {
                MovementSpeed = 100,
                JumpStrength = 270,
                AirControl = 0.7f,
                AirDamping = 0.998f,
                GroundControl = 0.9f,
                GroundDamping = 0.995f,
            };

            MutanimalLevels beastLevels = new MutanimalLevels();
            beastLevels.Name = "Beast";
            beastLevels.Levels = new MutanimalInfo[1];
            beastLevels.Levels[0] = new BeastInfo()
            {
                MovementSpeed = 100,
                JumpStrength = 270,
                AirControl = 0.7f,
                AirDamping = 0.998f,
                GroundControl = 0.9f,
                GroundDamping = 0.995f,
            };

            MutanimalLevels hawkLevels = new MutanimalLevels();
            hawkLevels.Name = "Hawk";
            hawkLevels.Levels = new MutanimalInfo[1];
            hawkLevels.Levels[0] = new HawkInfo()
            {
                MovementSpeed = 100,
                JumpStrength = 270,
                AirControl = 0.7f,
                AirDamping = 0.998f,
                GroundControl = 0.9f,
                GroundDamping = 0.995f,
            };

            // The four level sets go into one container, in the order Ump, Spikey, Beast, Hawk.
            XmlContent content = new XmlContent();
            content.Add(umpLevels);
            content.Add(spikeyLevels);
            content.Add(beastLevels);
            content.Add(hawkLevels);

            // Only MutanimalLevels is passed as a content type, although the Levels arrays hold
            // the subtypes UmpInfo, SpikeyInfo, BeastInfo and HawkInfo.
            var serializer = new XmlSerializer<XmlContent>((typeof(MutanimalLevels)));
            serializer.Save("C:\\MutanimalLevels.xml", content);
        }

        public static void CreateGameRules()
        {
            var gameRules = new GameRulesInfo();
            // The rule values are stored in milliseconds.
            gameRules.MaxMorphTime = 60 * 1000; // 60 seconds
            gameRules.MorphTimeGain = 15 * 1000; // 15 seconds

            var content = new XmlContent();
            content.Add(gameRules);
            var serializer = new XmlSerializer<XmlContent>(typeof(GameRulesInfo));
            serializer.Save("C:\\Users\\DevUser\\Desktop\\Bismuth\\GameRules.xml", content);
        }

        public static void CreateInstructions()
        {
            // An instructions entry holds a name, a title, positioned text areas and positioned
            // images.
            var instructions = new InstructionsInfo()
            {
                Name = "NNAAMMEE",
                Title = "TTIITTLLEE",
                TextAreas = new[]
                {
                    new TextArea()
                    {
                        // Each text area pairs a position with its text and a list of per-line
                        // color overrides.
                        Position = new Vector2(4, 5),
                        Text = "TEXTEXTEXT",
                        TextColorItems = new ColorItem[]
                        {
                            new ColorItem()
                            {
                                // The color item ties Color.Red to the text line with index 1.
                                LineIndex = 1,
                                Color = Color.Red,
                            }
                        }
                    }
                },
                Images = new[]
                {
                    new Image()
                    {
                        // Each image pairs a position with the name of a texture asset.
                        Position = new Vector2(4, 5),
                        TextureAsset = "TTEXTURE",
                    }
                }
            };

            var content = new XmlContent();
            content.Add(instructions);
            var serializer = new XmlSerializer<XmlContent>(typeof(InstructionsInfo));
            serializer.Save("C:\\Test\\Fisk2\\Instructions.xml", content);
        }
	}
}
