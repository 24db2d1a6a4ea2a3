using System;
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
            using TestGame game = TestGame.Started();
            game.Step(0);
            Assert.All(game.Read(new Rectangle(10, 300, 60, 32)), pixel => Assert.NotEqual(Color.Black, pixel));
        }

        [Fact]
        public void TimerCutsSecondsAndMillisecondsDown()
        {
            using TestGame game = TestGame.Playing();
            game.Step(59.7);
            Assert.True(game.Shows("theFont", "SURVIVED 0:59:700", new Vector2(5, 530)));
        }
    }
}
