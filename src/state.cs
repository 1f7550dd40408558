/*
 * Names the phases the game can be in; an unset state field defaults to Load.
 */
namespace Homeless {
    enum state {
        Load, Title, Play, MIROVIA, Splash, Highscores, Advisory
    }
}
