// Stand-in for the online highscore component that shared scores with network peers over Xbox
// LIVE. There is no LIVE here, so it keeps a local table only, for as long as the game runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace DoubleVision
{
    public class Highscore
    {
        public string Gamer;
        public int Score;
        public DateTime When;
        public string Message;
    }

    public class HighscoreComponent : GameComponent
    {
        readonly List<Highscore> scores = new List<Highscore>();

        public event HighscoresChanged HighscoresChanged;

        /// <summary>
        /// The session argument was the network link to the peers; it is not used here.
        /// </summary>
        public HighscoreComponent(Game game, object session, string gameName)
            : base(game)
        {
        }

        /// <summary>
        /// The signed-in gamertag, otherwise a default name.
        /// </summary>
        public static string NameFromPlayer(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            return gamer != null ? gamer.Gamertag : "Player" + ((int)player + 1);
        }

        public void SetNewScore(PlayerIndex player, int score, string message)
        {
            scores.Add(new Highscore { Gamer = NameFromPlayer(player), Score = score, When = DateTime.Now, Message = message });

            if (HighscoresChanged != null)
                HighscoresChanged(this, Best(null).First());
        }

        /// <summary>
        /// Fills the array best first and returns how many it filled.
        /// </summary>
        public int GetHighscores(Highscore[] highscores)
        {
            return Fill(highscores, Best(null));
        }

        /// <summary>
        /// As GetHighscores, with that player's scores only.
        /// </summary>
        public int GetHighscores(Highscore[] highscores, PlayerIndex player)
        {
            return Fill(highscores, Best(NameFromPlayer(player)));
        }

        IEnumerable<Highscore> Best(string gamer)
        {
            return scores.Where(s => gamer == null || s.Gamer == gamer).OrderByDescending(s => s.Score);
        }

        static int Fill(Highscore[] highscores, IEnumerable<Highscore> best)
        {
            int count = 0;
            foreach (Highscore score in best.Take(highscores.Length))
                highscores[count++] = score;
            return count;
        }
    }
}
