/*
 * Plain per-player record of public fields: race result, scores, hints and continues left, win
 * counts per mode, seconds played, completion flags and one flag per achievement. It holds no
 * logic, so any code using it reads and sets these fields directly. Hints start at three,
 * continues at one, and every completion flag at false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleVision
{
    class Player
    {
        public Boolean WINNER; //has the player won the race
        public Int32 Score; // his chosen score
        public Int32 bonusCounter; // Score during the bonustime.
        public Int32 lastScore;

        public Boolean SignedIN;
        public Int32 RemainingHints = 3;
        public Int32 continues = 1;

        /// <summary>
        /// Separate win counters for each mode, next to the total play time in seconds.
        /// </summary>
        public Int32 Arcade_Win_Count;
        public Int32 Freeplay_Win_Count;
        public Int32 PuzzleJunk_Win_Count;
        public Int32 Seconds_Played;

        public Boolean Completed_Arcade = false;
        public Boolean Completed_ArcadeWithoutHints = false;
        public Boolean Completed_Freeplay = false;
        public Boolean Completed_FreeplayWithoutHints = false;
        public Boolean Completed_PuzzleJunk = false;



        public Boolean Achievement_PocketChange;
        public Boolean Achievement_GrandMaster;
        public Boolean Achievement_TimeChallenge;
        public Boolean Achievement_PuzzleJunker;
        public Boolean Achievement_DoubleVision;
        public Boolean Achievement_FreeplayJunkie;
        public Boolean Achievement_Juggler;
        public Boolean Achievement_Gamer;
        public Boolean Achievement_Head2Head;
        public Boolean Achievement_MoneyBags;
        public Boolean Achievement_Seeker;
        public Boolean Achievement_Determination;
    }
}
