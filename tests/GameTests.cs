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
    }
}
