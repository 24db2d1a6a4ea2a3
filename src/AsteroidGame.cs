/*
 * Runs a dodging game on an 800 by 600 window. The ship stays at a fixed X and follows the mouse's
 * Y, while twenty asteroids scroll left and respawn beyond the right edge. The fields countdown,
 * dead and timeSinceStart pick the phase that both Update and Draw act on: a countdown, live play,
 * or a dead screen waiting for Enter. Each live frame moves everything and tests every asteroid
 * against three points on the ship. Survival time widens the speed range of respawned asteroids.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AsteroidDaredevilPilotSimulator
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class AsteroidGame : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private SpaceShip ship;
        private List<Asteroid> asteroids;
        private Texture2D shipSprite;
        private Texture2D asteroidSprite;
        private SpriteFont mainFont;
        private SpriteFont bigFont;
        private SoundEffect explosion;
        private Random rand;
        //SECONDS SINCE GAME STARTED ON ONE LIFE
        private float timeSinceStart;
        /// <summary>
        /// Seconds left before play starts. Draw shows the floor of this value, so 5.5 reads 5 for
        /// the first half second and 0 for the last second.
        /// </summary>
        private float countdown = 5.5f;
        /// <summary>
        /// Width of the speed range for respawned asteroids, which get speeds from half of it to
        /// one and a half times it.
        /// </summary>
        private float speedVariance = 200;
        private bool dead;
        // Asteroid radius and ship points for collision checking
        public readonly float ASTEROID_BASE_RADIUS = 61;
        /// <summary>
        /// Offsets from the ship's draw position, its top-left corner, to the three points tested
        /// against each asteroid's circle.
        /// </summary>
        public readonly Vector2 SHIP_TIP_POSITION = new Vector2(58, 16);
        public readonly Vector2 SHIP_UPPER_SIDE_POSITION = new Vector2(2, 1);
        public readonly Vector2 SHIP_LOWER_SIDE_POSITION = new Vector2(2, 31);

        public readonly string HELP_TEXT = "Press ENTER to try again\nPress ESC to quit";

        public AsteroidGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            ship = new SpaceShip();
            asteroids = new List<Asteroid>(20);
            rand = new Random();

            ship.Position = new Vector2(10, 300);
        }

        protected override void Initialize()
        {
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            graphics.ApplyChanges();

            // Spreads the asteroids at X 820 to 1499, beyond the right edge, so they arrive
            // staggered.
            for (int i = 0; i < 20; ++i)
            {
                Asteroid a = new Asteroid();
                a.Position = new Vector2(rand.Next(820, 1500), rand.Next(650) - 50);
                a.Rotation = (float)rand.NextDouble() * (float)Math.PI;
                a.Size = ((float)rand.NextDouble() * 0.4f) + 0.1f;
                a.Speed = (((float)rand.NextDouble()) * 200) + 100;
                asteroids.Add(a);
            }

            SoundEffect.MasterVolume = 0.6f;
            base.Initialize();
        }
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            shipSprite = Content.Load<Texture2D>("ship");
            asteroidSprite = Content.Load<Texture2D>("asteroid");
            mainFont = Content.Load<SpriteFont>("MainFont");
            bigFont = Content.Load<SpriteFont>("BigFont");
            explosion = Content.Load<SoundEffect>("explosion");
        }
        protected override void UnloadContent()
        {
        }
        protected override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            MouseState mouse = Mouse.GetState();

            // Checked before the phase test, so Escape quits during the countdown and after death
            // as well.
            if (keyboard.IsKeyDown(Keys.Escape))
                this.Exit();

            if (countdown > 0)
            { countdown -= (float)gameTime.ElapsedGameTime.TotalSeconds; }
            else if (!dead)
            {
                timeSinceStart += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The ship's top-left is clamped to Y 1 to 568, which keeps 32 pixels below it
                // inside the 600-pixel-high back buffer.
                Vector2 position = new Vector2(5, mouse.Y);
                if (position.Y < 1) { position.Y = 1; }
                if (position.Y > 600 - 32) { position.Y = 600 - 32; }
                ship.Position = position;

                for (int i = 0; i < asteroids.Count; ++i)
                {
                    // Asteroid is a struct, so a is a copy, and changes only reach the list when
                    // it is written back below.
                    Asteroid a = asteroids[i];
                    Vector2 asteroidPosition = asteroids[i].Position;

                    asteroidPosition.X -= asteroids[i].Speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    a.Position = asteroidPosition;

                    // Position is the sprite centre (origin 64,64 scaled by Size), so the asteroid
                    // is fully off screen once X passes -64 times Size; for Size 0.5 that is X
                    // below -32.
                    if (asteroidPosition.X < -64 * a.Size)
                    {
                        asteroidPosition.X = rand.Next(820, 900);
                        asteroidPosition.Y = rand.Next(650) - 50;
                        a.Rotation = (float)rand.NextDouble() * (float)Math.PI;
                        a.Size = ((float)rand.NextDouble() * 0.4f) + 0.1f;
                        // With speedVariance at 200 this gives 100 to 300; after 20 seconds
                        // survived it is 400, giving 200 to 600.
                        a.Speed = (((float)rand.NextDouble()) * speedVariance) + speedVariance / 2;
                        a.Position = asteroidPosition;
                    }
                    asteroids[i] = a;
                    dead = dead || IsAsteroidCollidingWithShip(a);
                }

                // Steps up by 200 every 20 seconds survived: 0 to 19.9 s gives 200, and 20 to 39.9
                // s gives 400.
                speedVariance = ((float)Math.Floor(timeSinceStart / 20) + 1) * 200;
                // Reached only on live frames, and the frame after a hit takes the dead branch
                // instead, so the explosion plays once per death.
                if (dead)
                { explosion.Play(); }
            }
            else if (keyboard.IsKeyDown(Keys.Enter))
            {
                // Restart goes back through the countdown with fresh asteroids, and the ship keeps
                // its last position until play resumes.
                countdown = 5.5f;
                timeSinceStart = 0;
                ResetAsteroids();
                dead = false;
            }


            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            this.GraphicsDevice.Clear(Color.Black);


            spriteBatch.Begin();


            // Asteroids and the timer are hidden during the countdown, while the ship is drawn in
            // every phase.
            if (countdown > 0)
            {
                spriteBatch.DrawString(bigFont, "STARTING IN " + Math.Floor(countdown).ToString("0"), new Vector2(50, 30), Color.Red);
            }
            else
            {
                for (int i = 0; i < asteroids.Count; ++i)
                {
                    spriteBatch.Draw(asteroidSprite, asteroids[i].Position, null, Color.White, asteroids[i].Rotation, new Vector2(64, 64), asteroids[i].Size, SpriteEffects.None, 0); // location, color
                }


                // For example, 75.25 s reads "SURVIVED 1:15:250" and 59.7 s reads "SURVIVED 0:59:700".
                string timer = string.Format("SURVIVED {0}:{1:00}:{2:000}", Math.Floor(timeSinceStart / 60), Math.Floor(timeSinceStart % 60), Math.Floor((timeSinceStart * 1000) % 1000));
                spriteBatch.DrawString(mainFont, timer, new Vector2(5, 530), Color.Red);
            }

            spriteBatch.Draw(shipSprite, ship.Position, Color.White);
            if (dead)
            {
                spriteBatch.DrawString(mainFont, HELP_TEXT, new Vector2(50, 50), Color.Red);
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        public bool IsAsteroidCollidingWithShip(Asteroid a)
        {

            float distance1;
            float distance2;
            float distance3;

            // Each vector runs from a ship point to the asteroid centre, and a hit is any point
            // closer than the scaled radius.
            distance1 = (a.Position - ship.Position - SHIP_TIP_POSITION).Length();

            distance2 = (a.Position - ship.Position - SHIP_UPPER_SIDE_POSITION).Length();

            distance3 = (a.Position - ship.Position - SHIP_LOWER_SIDE_POSITION).Length();


            if (distance1 < ASTEROID_BASE_RADIUS * a.Size || distance2 < ASTEROID_BASE_RADIUS * a.Size || distance3 < ASTEROID_BASE_RADIUS * a.Size)
            {
                return true;
            }
            return false;
        }

        public void ResetAsteroids()
        {
            // Overwrites entries in place, so the list must already hold the twenty asteroids
            // added in Initialize.
            for (int i = 0; i < 20; ++i)
            {
                Asteroid a = new Asteroid();
                a.Position = new Vector2(rand.Next(820, 1500), rand.Next(650) - 50);
                a.Rotation = (float)rand.NextDouble() * (float)Math.PI;
                a.Size = ((float)rand.NextDouble() * 0.4f) + 0.1f;
                a.Speed = (((float)rand.NextDouble()) * 200) + 100;
                asteroids[i] = a;
            }
        }
    }
}
