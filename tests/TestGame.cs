using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AsteroidDaredevilPilotSimulator
{
    // The real game, stepped with a made-up GameTime; reads its private fields and its back buffer.
    class TestGame : AsteroidGame
    {
        // Called after each Update of Run() with the frame's number; false ends the run.
        public Func<int, bool> EachFrame;
        private int frame;

        // Every game stays alive and undisposed to the end of the tests: once one is disposed or
        // finalized, the next one's Run() crashes in Mesa's GLX deleting the old GL context, and
        // its sounds no longer play.
        private static readonly List<TestGame> all = new List<TestGame>();

        public TestGame()
        {
            all.Add(this);
        }

        public static TestGame Started()
        {
            TestGame game = new TestGame();
            game.RunOneFrame();
            return game;
        }

        // Past the countdown, with the mouse at Y 300.
        public static TestGame Playing()
        {
            TestGame game = Started();
            Mouse.SetPosition(400, 300);
            game.Step(6);
            return game;
        }

        public T Get<T>(string name) { return (T)Field(name).GetValue(this); }
        public void Set(string name, object value) { Field(name).SetValue(this, value); }
        public List<Asteroid> Asteroids { get { return Get<List<Asteroid>>("asteroids"); } }

        private static FieldInfo Field(string name)
        {
            return typeof(AsteroidGame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        // One Update and Draw of the given length; the frame stays in the back buffer.
        public void Step(double seconds)
        {
            GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
            Update(time);
            Draw(time);
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (EachFrame != null && !EachFrame(++frame))
                Exit();
        }

        public Color[] Read(Rectangle area)
        {
            Color[] pixels = new Color[area.Width * area.Height];
            GraphicsDevice.GetBackBufferData(area, pixels, 0, pixels.Length);
            return pixels;
        }

        // Whether the frame holds, at that place, what the game's font draws of the text in red.
        public bool Shows(string font, string text, Vector2 at)
        {
            SpriteFont spriteFont = Get<SpriteFont>(font);
            Vector2 size = spriteFont.MeasureString(text);
            Rectangle area = new Rectangle((int)at.X, (int)at.Y, (int)size.X, (int)size.Y);
            Color[] shown = Read(area);
            SpriteBatch batch = Get<SpriteBatch>("spriteBatch");
            GraphicsDevice.Clear(Color.Black);
            batch.Begin();
            batch.DrawString(spriteFont, text, at, Color.Red);
            batch.End();
            return shown.SequenceEqual(Read(area));
        }

        public static void Key(string upOrDown, string key)
        {
            Process.Start("xdotool", "key" + upOrDown + " " + key).WaitForExit();
        }
    }
}
