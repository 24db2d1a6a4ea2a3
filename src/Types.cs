/*
 * Plain value types holding the position, rotation, scale and leftward speed of asteroids and the
 * ship.
 */
using Microsoft.Xna.Framework;

namespace AsteroidDaredevilPilotSimulator
{
    public struct Asteroid
    {
        public Vector2 Position;
        public float Rotation;
        public float Size;
        public float Speed;
    }
    public struct SpaceShip
    {
        public Vector2 Position;
    }
}
