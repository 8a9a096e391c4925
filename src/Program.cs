namespace DoubleVision {
    internal static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main() {
            // The using block disposes the game once Run returns, so its graphics and content
            // resources are released on exit.
            using (DoubleVision game = new DoubleVision()) {
                game.Run();
            }
        }
    }
}
