/*
 * xUnit tests that drive the real AsteroidGame through TestGame. Each test starts a game either
 * just after its first frame or already past the countdown, then advances it with Step calls of
 * chosen lengths and may change private fields or asteroids between them. Results are checked
 * through fields, asteroids, back-buffer pixels and text matched by Shows. The last two tests run
 * the whole Run loop and press real keys, with the EachFrame callback returning false to stop.
 * Mouse and keyboard are system-wide, so every key pressed is released afterwards.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AsteroidDaredevilPilotSimulator
{
    public class GameTests
    {
        [Fact]
        public void StartsLoadsTheContentAndDrawsTheShip()
        {
            TestGame game = TestGame.Started();
            game.Step(0);
            // The ship is at (10, 300) during the countdown, so a 60 by 32 area there must be
            // covered by its drawing.
            Assert.All(game.Read(new Rectangle(10, 300, 60, 32)), pixel => Assert.NotEqual(Color.Black, pixel));
        }

        [Fact]
        public void TimerCutsSecondsAndMillisecondsDown()
        {
            TestGame game = TestGame.Playing();
            // The timer reads 0:59:700 after 59.7 s, so the 6 s step that ended the countdown adds
            // nothing to it.
            game.Step(59.7);
            Assert.True(game.Shows("mainFont", "SURVIVED 0:59:700", new Vector2(5, 530)));
        }

        [Fact]
        public void CountdownShowsTheSecondsLeftAndHoldsEverythingStill()
        {
            // RunOneFrame runs at most 0.5 s of updates, so 5 to 5.5 s are left.
            TestGame game = TestGame.Started();
            Asteroid[] before = game.Asteroids.ToArray();
            game.Step(1);
            Assert.True(game.Shows("bigFont", "STARTING IN 4", new Vector2(50, 30)));
            // Asteroid is compared by value, so equality means no asteroid moved or changed.
            Assert.Equal(before, game.Asteroids);
            Assert.Equal(new Vector2(10, 300), game.Get<SpaceShip>("ship").Position);
            Assert.Equal(0f, game.Get<float>("timeSinceStart"));
        }

        [Fact]
        public void ShipFollowsTheMouseWithinTheWindow()
        {
            TestGame game = TestGame.Playing();
            // Y 300 is followed exactly, but Y 0 gives 1 and Y 599 gives 568, so the ship is held
            // inside the window. Each mouse move is read by the Step after it.
            foreach (var (mouseY, shipY) in new[] { (0, 1), (300, 300), (599, 568) })
            {
                Mouse.SetPosition(400, mouseY);
                game.Step(0);
                Assert.Equal(new Vector2(5, shipY), game.Get<SpaceShip>("ship").Position);
            }
        }

        [Fact]
        public void AsteroidsMoveLeftAndComeBackFasterAsTimePasses()
        {
            TestGame game = TestGame.Playing();
            Asteroid[] before = game.Asteroids.ToArray();
            game.Step(0.5);
            for (int i = 0; i < 20; ++i)
                Assert.Equal(before[i].Position.X - before[i].Speed * 0.5f, game.Asteroids[i].Position.X, 3);

            // An asteroid comes back once its centre is more than 64 x Size past the left edge.
            Asteroid stays = game.Asteroids[0], goes = game.Asteroids[1];
            // With -63 × Size the asteroid is just short of the 64 × Size limit, and with -65 ×
            // Size it is just past it.
            stays.Position.X = -63 * stays.Size;
            goes.Position.X = -65 * goes.Size;
            game.Asteroids[0] = stays;
            game.Asteroids[1] = goes;
            game.Step(0);
            Assert.Equal(stays, game.Asteroids[0]);
            Assert.InRange(game.Asteroids[1].Position.X, 820, 899);

            // 25 s sends every asteroid back at the old speeds; from 20 s on they come back faster.
            foreach (var (seconds, slowest, fastest) in new[] { (25.0, 100f, 300f), (10.0, 200f, 600f) })
            {
                game.Step(seconds);
                Assert.All(game.Asteroids, a =>
                {
                    Assert.InRange(a.Position.X, 820, 899);
                    Assert.InRange(a.Position.Y, -50, 599);
                    Assert.InRange(a.Size, 0.1f, 0.5f);
                    Assert.InRange(a.Speed, slowest, fastest);
                });
            }
            Assert.Equal(400f, game.Get<float>("speedVariance"));
        }

        [Fact]
        public void CollisionIsCloserThanTheRadiusToTheTipOrARearCorner()
        {
            // No frame is run; the ship stays at its starting position.
            AsteroidGame game = new TestGame();
            // Size 0.5 gives a radius of 30.5 around points counted from the ship at (10, 300).
            foreach (var (point, away) in new[] { (new Vector2(68, 316), 1), (new Vector2(12, 301), -1), (new Vector2(12, 331), -1) })
            {
                // The tip is pushed to the right and the two rear corners to the left. In each
                // case 30.4 px away collides and 30.6 px away does not.
                Assert.True(game.IsAsteroidCollidingWithShip(new Asteroid { Size = 0.5f, Position = point + new Vector2(away * 30.4f, 0) }));
                Assert.False(game.IsAsteroidCollidingWithShip(new Asteroid { Size = 0.5f, Position = point + new Vector2(away * 30.6f, 0) }));
            }
        }

        [Fact]
        public void CrashStopsTheRunAndShowsTheHelp()
        {
            TestGame game = TestGame.Playing();
            game.Step(0);
            // The offset (58, 16) from the ship is the tip used in the collision test, so this
            // asteroid overlaps the ship.
            game.Asteroids[0] = new Asteroid { Size = 0.5f, Position = game.Get<SpaceShip>("ship").Position + new Vector2(58, 16) };
            game.Step(0);
            Asteroid[] crashed = game.Asteroids.ToArray();
            // A full second after the crash must leave the asteroids as they were.
            game.Step(1);
            Assert.True(game.Get<bool>("dead"));
            Assert.Equal(crashed, game.Asteroids);
            Assert.Equal(0f, game.Get<float>("timeSinceStart"));
            Assert.True(game.Shows("mainFont", game.HELP_TEXT, new Vector2(50, 50)));
        }

        [Fact]
        public void EnterRestartsOnlyAfterACrash()
        {
            TestGame game = TestGame.Playing();
            float survived = 0;
            game.EachFrame = frame =>
            {
                if (frame == 1)
                    TestGame.Key("down", "Return");
                // The first Update that sees Enter held runs during play.
                if (survived == 0 && Keyboard.GetState().IsKeyDown(Keys.Enter))
                {
                    survived = game.Get<float>("timeSinceStart");
                    for (int i = 0; i < 20; ++i)
                        game.Asteroids[i] = new Asteroid();
                    game.Set("dead", true);
                }
                // The run continues only while the countdown is over. The restart sets it to 5.5
                // and so ends the run, and 600 frames caps a run where no restart happens.
                return game.Get<float>("countdown") <= 0 && frame < 600;
            };
            game.Run();
            // Enter is released so it is not still held in later tests.
            TestGame.Key("up", "Return");
            Assert.True(survived > 0);
            Assert.Equal(5.5f, game.Get<float>("countdown"));
            Assert.Equal(0f, game.Get<float>("timeSinceStart"));
            Assert.False(game.Get<bool>("dead"));
            Assert.All(game.Asteroids, a =>
            {
                Assert.InRange(a.Position.X, 820, 1499);
                Assert.InRange(a.Position.Y, -50, 599);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EscapeQuits(bool playing)
        {
            TestGame game = playing ? TestGame.Playing() : TestGame.Started();
            int frames = 0;
            game.EachFrame = frame =>
            {
                if (frame == 1)
                    TestGame.Key("down", "Escape");
                frames = frame;
                return frame < 600;
            };
            game.Run();
            TestGame.Key("up", "Escape");
            // The run stopped by Escape before the 600 frame cap.
            Assert.True(frames < 600);
        }
    }
}
