namespace AsteroidDaredevilPilotSimulator
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AsteroidGame game = new AsteroidGame())
            {
                game.Run();
            }
        }
    }
#endif
}
