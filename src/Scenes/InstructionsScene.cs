/*
 * Shows a ring of instruction pages that the player flips left and right with an eased slide; Back
 * returns to the title scene. LoadContent loads input bindings, textures and eight pages.
 * InitializeText then fills damage values into each page's text, splits it into trimmed upper-case
 * lines with per-line colours, and loads the page images. Update waits for Left or Right while
 * _scrollTarget is 0; otherwise it animates _scrollPos over 500 ms and then moves _index. Draw
 * shows the current page at _scrollPos and, during a slide, the neighbour page beside it.
 */
using System;

using Bismuth.Framework.Mathematics;
using Bismuth.Framework.SceneFramework;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Mutanimalz.GameObjects;
using Mutanimalz.SceneTransitions;

namespace Mutanimalz.Scenes
{
    public class InstructionsScene : GameScene
    {
        public MutanimalzGame Game
        {
            get;
            private set;
        }
        public MenuInput Input
        {
            get;
            private set;
        }
        public Texture2D Background
        {
            get;
            private set;
        }
        public InstructionsInfo[] Instructions
        {
            get;
            private set;
        }

        private Texture2D _backTexture;

        private float _scrollPos;
        private float _scrollTarget;

        private int _index;
        private float _changeCounter;

        public InstructionsScene(MutanimalzGame game)
            : base(game.SceneManager)
        {
            this.Game = game;
        }

        public override void LoadContent()
        {
            this.Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
            this.Background = Game.Content.Load<Texture2D>("Textures/Menu/Background");
            _backTexture = Game.Content.Load<Texture2D>("Textures/Menu/B");

            // The slot indices, not the load order, set the page order: how-to-play, info screen,
            // the two control pages, the three character pages, then power-ups. All eight slots
            // must be filled before InitializeText, which walks every entry.
            Instructions = new InstructionsInfo[8];

            Instructions[0] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "HowToPlay");
            Instructions[1] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "InfoScreen");

            Instructions[4] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "Beast");
            Instructions[5] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "Hawk");
            Instructions[6] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "Spiky");

            Instructions[2] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "XboxControls");
            Instructions[3] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "KeyboardControls");
            Instructions[7] = Game.XmlContent.Load<InstructionsInfo>("Instructions", "PowerUps");

            InitializeText();
        }

        public void InitializeText()
        {
            foreach (InstructionsInfo ins in Instructions)
            {
                for (int i = 0; i < ins.TextAreas.Length; i++)
                {
                    ins.TextAreas[i].Text = InsertValues(ins.TextAreas[i].Text);

                    // Trimming each line afterwards also removes a trailing carriage return, which
                    // splitting CRLF text on '\n' leaves behind.
                    ins.TextAreas[i].TextLines = ins.TextAreas[i].Text.ToUpper().Split('\n');
                    ins.TextAreas[i].TextColors = new Color[ins.TextAreas[i].TextLines.Length];

                    for (int j = 0; j < ins.TextAreas[i].TextLines.Length; j++)
                    {
                        ins.TextAreas[i].TextColors[j] = Color.White;
                        ins.TextAreas[i].TextLines[j] = ins.TextAreas[i].TextLines[j].Trim();
                    }

                    if (ins.TextAreas[i].TextColorItems != null)
                    {
                        for (int j = 0; j < ins.TextAreas[i].TextColorItems.Length; j++)
                        {
                            ColorItem item = ins.TextAreas[i].TextColorItems[j];
                            // Overrides index the lines after splitting, so each LineIndex must be
                            // below the line count of its text area.
                            ins.TextAreas[i].TextColors[item.LineIndex] = item.Color;
                        }
                    }
                }

                for (int i = 0; i < ins.Images.Length; i++)
                {
                    ins.Images[i].Texture = Game.Content.Load<Texture2D>(ins.Images[i].TextureAsset);
                }
            }
        }

        public string InsertValues(string text)
        {
            // Each token includes its closing brace, so {Beast_ButtAttack} never matches inside
            // {Beast_ButtAttackStun}, and the order of replacements does not matter. Tokens not
            // listed here stay in the text as written.
            text = text.Replace("{Beast_ButtAttack}", Damage.Beast_ButtAttack.ToString());
            text = text.Replace("{Beast_ButtAttackStun}", Damage.Beast_ButtAttackStun.ToString());
            text = text.Replace("{Beast_PunchAttack}", Damage.Beast_PunchAttack.ToString());
            text = text.Replace("{Beast_PunchAttackStun}", Damage.Beast_PunchAttackStun.ToString());
            text = text.Replace("{Beast_RageAttack}", Damage.Beast_RageAttack.ToString());
            text = text.Replace("{Beast_RageAttackStun}", Damage.Beast_RageAttackStun.ToString());
            text = text.Replace("{Beast_Shockwave}", Damage.Beast_Shockwave.ToString());
            text = text.Replace("{Beast_ShockwaveStun}", Damage.Beast_ShockwaveStun.ToString());

            text = text.Replace("{Hawk_Egg}", Damage.Hawk_Egg.ToString());
            text = text.Replace("{Hawk_EggCluster}", Damage.Hawk_EggCluster.ToString());
            text = text.Replace("{Hawk_EggClusterStun}", Damage.Hawk_EggClusterStun.ToString());
            text = text.Replace("{Hawk_EggStun}", Damage.Hawk_EggStun.ToString());
            text = text.Replace("{Hawk_HawklingAttack}", Damage.Hawk_HawklingAttack.ToString());
            text = text.Replace("{Hawk_HawklingAttackStun}", Damage.Hawk_HawklingAttackStun.ToString());
            text = text.Replace("{Hawk_SwoopAttack}", Damage.Hawk_SwoopAttack.ToString());
            text = text.Replace("{Hawk_SwoopAttackStun}", Damage.Hawk_SwoopAttackStun.ToString());
            text = text.Replace("{Meteor}", Damage.Meteor.ToString());
            text = text.Replace("{MeteorStun}", Damage.MeteorStun.ToString());

            text = text.Replace("{Spikey_Defence}", Damage.Spikey_Defence.ToString());
            text = text.Replace("{Spikey_DefenceStun}", Damage.Spikey_DefenceStun.ToString());
            text = text.Replace("{Spikey_Spike}", Damage.Spikey_Spike.ToString());
            text = text.Replace("{Spikey_SpikeStun}", Damage.Spikey_SpikeStun.ToString());
            text = text.Replace("{Spikey_PlantDamage}", Damage.Spikey_PlantDamage.ToString());

            return text;
        }

        public override void Initialize()
        {
            _index = 0;
        }

        public override void Update(GameTime gameTime)
        {
            float deltaTimeMs = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // A _scrollTarget of 0 means idle. Input is only read then, so presses during a slide
            // are ignored. If Left and Right are both pressed in one frame, Right wins because it
            // is checked last.
            if (_scrollTarget == 0)
            {
                if (Input.Left.IsPressedOnce)
                {
                    // A positive target slides the pages right to bring in the previous page; a
                    // negative one slides them left to bring in the next.
                    _scrollTarget = 640.0f;
                }
                if (Input.Right.IsPressedOnce)
                {
                    _scrollTarget = -640.0f;
                }
            }
            else
            {
                _changeCounter += deltaTimeMs;
                // Cosine ease from 0 to _scrollTarget over 500 ms: at 250 ms with a target of 640,
                // (1 - cos(π/2)) * 0.5 * 640 = 320.
                _scrollPos = (1f - (float)Math.Cos(MathHelper.Pi * _changeCounter / 500.0)) * 0.5f * _scrollTarget;

                // In one frame the index moves by a page and all slide state is cleared. The next
                // Draw then shows the new page at offset 0, where the neighbour had just arrived.
                if (_changeCounter >= 500)
                {
                    if (_scrollTarget > 0)
                    {
                        _index = Wrap(_index - 1);
                    }
                    if (_scrollTarget < 0)
                    {
                        _index = Wrap(_index + 1);
                    }
                    _changeCounter = 0;
                    _scrollTarget = 0;
                    _scrollPos = 0;
                }
            }

            // Back is handled even in the middle of a slide.
            if (Input.Back.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Back").Play();
                SceneManager.ChangeScene("TitleScene", new FadeSceneTransition(Game));
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);

            Game.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, Game.Resolution.TransformMatrix);

            // With Immediate sorting, Begin applies its states at once, so setting the sampler
            // after Begin overrides the default for the draws that follow.
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;

            Game.SpriteBatch.Draw(Background, Vector2.Zero, Color.White);

            InstructionsInfo page = Instructions[_index];
            Vector2 pos = new Vector2(_scrollPos, 0);
            DrawInstructions(page, pos);

            // During a slide the neighbour sits one 640-unit page width away and moves by the same
            // offset: with target 640 and _scrollPos 320, the current page is at 320 and the
            // previous page at -320.
            if (_scrollTarget > 0)
            {
                InstructionsInfo neighborPage = Instructions[Wrap(_index - 1)];
                DrawInstructions(neighborPage, pos - new Vector2(640.0f, 0));
            }
            if (_scrollTarget < 0)
            {
                InstructionsInfo neighborPage = Instructions[Wrap(_index + 1)];
                DrawInstructions(neighborPage, pos + new Vector2(640.0f, 0));
            }

            Game.SpriteBatch.Draw(_backTexture, new Vector2(20, 364), Color.White);
            Game.SpriteBatch.DrawString(Game.PointFont, "BACK", new Vector2(84, 370), Color.White);

            Game.SpriteBatch.End();
        }

        public int Wrap(int index)
        {
            // Adding the length once before the modulo covers the -1 and +1 steps that Update and
            // Draw pass in: with eight pages, -1 becomes 7 and 8 becomes 0.
            if (index < 0)
            {
                index += Instructions.Length;
            }

            index %= Instructions.Length;
            return index;
        }

        public void DrawInstructions(InstructionsInfo ins, Vector2 pos)
        {
            string title = ins.Title.ToUpper();

            Vector2 titleSize = Game.StoneFont.MeasureString(title);
            // Centres the title across a 640-unit width at y 20, then moves it by the page's slide
            // offset.
            Vector2 titlePosition = new Vector2((640.0f - titleSize.X) * 0.5f, 20) + pos;

            Color shadowColor = Color.Black;
            shadowColor.A = 128;

            // Four half-transparent black copies at (-1,-1), (1,-1), (-1,1) and (5,5) form an
            // outline and a drop shadow under the white title drawn last.
            Game.SpriteBatch.DrawString(Game.StoneFont, title, titlePosition + new Vector2(-1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, title, titlePosition + new Vector2(1, -1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, title, titlePosition + new Vector2(-1, 1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, title, titlePosition + new Vector2(5), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, title, titlePosition, Color.White);

            foreach (Image img in ins.Images)
            {
                Game.SpriteBatch.Draw(img.Texture, img.Position + pos, Color.White);
            }

            foreach (TextArea ta in ins.TextAreas)
            {
                for (int i = 0; i < ta.TextLines.Length; i++)
                {
                    string textLine = ta.TextLines[i];
                    // Empty lines are skipped but keep their place, because each line's y offset
                    // is its index times 11.
                    if (!string.IsNullOrEmpty(textLine))
                        Game.SpriteBatch.DrawString(Game.PointFont, ta.TextLines[i], ta.Position + new Vector2(0, i * 11) + pos, ta.TextColors[i]);
                }
            }
        }
    }
}
