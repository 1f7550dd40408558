/*
 * Creates the game, adds a VirtualPad component before Run starts, and disposes the game
 * afterwards.
 */
namespace Homeless {
    static class Program {
        static void Main(string[] args) {
            using (Game1 game = new Game1()) {
                game.Components.Add(new VirtualPad(game));
                game.Run();
            }
        }
    }
}
