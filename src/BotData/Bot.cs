/*
 * Evolves a population of game-playing bots, each holding a neural network that scores board
 * positions. NextGen calls Tournament, which starts CoresUsed threads that each run
 * GameRunner.RunGames: they draw random white/black pairs from shared per-bot quotas and call
 * PlayOneGame until the quotas are empty. Each result (1, 0 or -1 for white) is added to the white
 * bot's last_score and subtracted from the black bot's. NextGen then keeps the best bots of each
 * opening-move group with mutated copies and refills to max_bots by crossover. Every Bot
 * constructor adds the new bot to the static bots list.
 */
using BoardData;
using NEAT_NNData;
using SNNData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using static PABCSystem.PABCSystem;

namespace BotData
{
    public delegate int PlayGameDelegate(Bot white, Bot black, int game_id);

    public class GameRunner
    {
        /// <summary>
        /// These map each bot to the games it still has to play as white or as black. Both
        /// dictionaries are guarded by the lock on to_play_as_white.
        /// </summary>
        public Dictionary<Bot, byte> to_play_as_white;
        public Dictionary<Bot, byte> to_play_as_black;
        /// <summary>
        /// Called with the running thread's id, which indexes Bot.LastGEs and Bot.CurrentBoards.
        /// </summary>
        public PlayGameDelegate game_proc;

        public Action<int> multi_game_proc;
        public List<Thread> extra_threads;

        public void RunGames(int id)
        {
            while (true)
            {
                Bot wp, bp;
                lock (to_play_as_white)
                {
                    if (to_play_as_white.Count == 0) break;
                    // Both picks may land on the same bot. The two dictionaries start with equal
                    // totals and each game takes one from each, so they empty together and black
                    // is never empty while white still has games.
                    wp = to_play_as_white.ElementAt(Random(to_play_as_white.Count)).Key;
                    bp = to_play_as_black.ElementAt(Random(to_play_as_black.Count)).Key;
                    to_play_as_white[wp]--;
                    if (to_play_as_white[wp] == 0) to_play_as_white.Remove(wp);
                    to_play_as_black[bp]--;
                    if (to_play_as_black[bp] == 0) to_play_as_black.Remove(bp);
                }
                int ge = game_proc(wp, bp, id);
                Bot.LastGEs[id] = ge;
                // Scores and GamesCompleted are shared by all threads, so they are updated under
                // the lock; LastGEs[id] is this thread's own slot.
                lock (to_play_as_white)
                {
                    // A white win (ge = 1) adds 1 to white and takes 1 from black; a bot that
                    // played both sides nets zero.
                    wp.last_score += ge;
                    bp.last_score += -ge;

                    Bot.GamesCompleted++;
                }
            }
        }
    }

    public sealed class Bot
    {
        internal const int max_bots = 100;
        internal const int max_move_search_lvl = 2;

        public static List<Bot>
            bots = new List<Bot>(max_bots);
        /// <summary>
        /// One slot per worker thread, indexed by thread id: the board of its current game and its
        /// last result, which is -2 until its first game ends.
        /// </summary>
        public static Board[] CurrentBoards;
        public static int[] LastGEs;
        public static int TotalGames = 1; //max(total_games_count)
        public static int GamesCompleted = 0; //total_games_count

        public SNNData.NN brain;
        public int last_score;

        /// <summary>
        /// Set on every game this bot plays as white, so it holds the opening move of its latest
        /// such game; NextGen groups bots by it.
        /// </summary>
        public int FirstMoveHash;

        public static int CoresUsed = 1;

        public Bot(ushort t)
        {
            bots.Add(this);
            switch (t)
            {
                case 1: brain = new SNNData.SNN(); break;
                case 2: brain = new NEAT_NNData.NEAT_NN(); break;
                default:
                    throw new NNData.UnsupportedNNVesionException(t);
            }
        }
        public Bot(string fname)
        {
            bots.Add(this);
            // The leading ushort is the network type that selects the loader; NEAT_NN.Save writes
            // 2 there.
            var br = new BinaryReader(File.OpenRead(fname));
            brain = SNNData.NN.Load(br.ReadUInt16(), br);
            br.BaseStream.Close();
        }
        public Bot(Bot b1)
        {
            bots.Add(this);
            brain = b1.brain.Mutate();
        }
        public Bot(Bot b1, Bot b2)
        {
            bots.Add(this);
            brain = b1.brain.Mutate(b2.brain);
        }

        public void Save(string fname)
        {
            var bw = new BinaryWriter(File.Create(fname));
            brain.Save(bw);
            bw.Flush();
            bw.Close();
        }

        /// <summary>
        /// Scores the position after m for the side given by white; m is applied to b, so b must be
        /// a copy. At lvl 1 each opponent reply is scored at lvl 2, where max_move_search_lvl stops
        /// the search and the network judges the board; odd levels take the minimum over replies,
        /// even levels the maximum. Example: replies scoring 0.3, -0.2 and 0.5 give -0.2.
        /// </summary>
        public double AssignValue(Board b, Move m, bool white, int lvl = 1)
        {
            try { 
            // A move that ends the game raises MateGE or DrawGE. The value returned is infinite
            // from the point of view of white, and a draw gives 0, the score of a drawn game.
            m.UseOn(b);
            } catch (MateGE mge)
            {
                return mge.white_win == white ? double.PositiveInfinity : double.NegativeInfinity;
            } catch (DrawGE)
            {
                return 0;
            }
            if (lvl == max_move_search_lvl) return brain.Calc(b, white);
            else if (lvl % 2 == 0)
            {
                var ret = double.NegativeInfinity;
                foreach (var mv in b.GetAllMoves())
                {
                    // Each reply gets its own copy, since AssignValue changes the board it is
                    // given.
                    var this_ret = AssignValue(b.Copy(), mv, white, lvl + 1);
                    // A forced win found in the reply subtree stops the scan early.
                    if (double.IsPositiveInfinity(this_ret)) return this_ret;
                    else if (this_ret > ret) ret = this_ret;
                }
                return ret;
            }
            else
            {
                var ret = double.PositiveInfinity;
                foreach (var mv in b.GetAllMoves())
                {
                    var this_ret = AssignValue(b.Copy(), mv, white, lvl + 1);
                    // A reply that mates us makes this move lost, and no other reply can lower the
                    // result further.
                    if (double.IsNegativeInfinity(this_ret)) return this_ret;
                    else if (this_ret < ret) ret = this_ret;
                }
                return ret;
            }
        }
        /// <summary>
        /// Returns the first move that forces a win, else the highest-valued one; only a strictly
        /// higher value replaces the best, so ties keep the earlier move. The first move seeds the
        /// best, so b must have at least one move.
        /// </summary>
        public Move DecideMove(Board b, bool white)
        {
            var best_val = double.NegativeInfinity;
            Move best_move;

            var moves_iter = b.GetAllMoves().GetEnumerator();
            moves_iter.MoveNext();
            best_move = moves_iter.Current;
            best_val = AssignValue(b.Copy(), best_move, white);
            if (double.IsPositiveInfinity(best_val)) return best_move;

            while (moves_iter.MoveNext())
            {
                var mv = moves_iter.Current;
                var v = AssignValue(b.Copy(), mv, white);
                if (double.IsPositiveInfinity(v)) return mv;
                if (v > best_val)
                {
                    best_move = mv;
                    best_val = v;
                }
            }
            return best_move;
        }

        /// <summary>
        /// Plays b1 as white against b2 as black on a fresh board stored in this thread's slot.
        /// MateGE or DrawGE from any UseOn ends the game; a repetition or the move limit also gives
        /// 0.
        /// </summary>
        public static int PlayOneGame(Bot b1, Bot b2, int game_id)
        {
            var b = Board.GetStartBoard();
            CurrentBoards[game_id] = b;
            Move m1 = default, m1p = default, m2 = default, m2p = default;
            try
            {
                var m = b1.DecideMove(b, true);
                b1.FirstMoveHash = m.GetHashCode();
                m.UseOn(b);
                b2.DecideMove(b, false).UseOn(b);

                for (int i = 1; i <= 248; ++i)
                {
                    m = b1.DecideMove(b, true);
                    m.UseOn(b);
                    var m_ = b2.DecideMove(b, false);
                    m_.UseOn(b);

                    // m1 and m1p hold the pair from two rounds back (default in the first two
                    // rounds), so repeating that exact pair is a draw.
                    if (m.IsSameSM(m1) && m_.IsSameSM(m1p)) return 0;
                    m1 = m2; m1p = m2p; m2 = m; m2p = m_;
                }
            }
            catch (MateGE mge)
            {
                return mge.white_win ? 1 : -1;
            }
            catch (DrawGE)
            {
                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Each bot gets two games as white and two as black, so TotalGames is twice the bot count.
        /// Threads get ids 0 to CoresUsed - 1, and the call polls every 100 ms until every thread
        /// has left extra_threads.
        /// </summary>
        public static void Tournament()
        {
            var multi_data = new GameRunner();
            GamesCompleted = 0;
            TotalGames = bots.Count * 2;

            var cu = CoresUsed;
            LastGEs = ArrFill(cu, -2);
            CurrentBoards = ArrFill(cu, Board.GetStartBoard());

            multi_data.to_play_as_white = new Dictionary<Bot, byte>();
            multi_data.to_play_as_black = new Dictionary<Bot, byte>();

            foreach (var b in bots)
            {
                b.last_score = 0;
                multi_data.to_play_as_white.Add(b, 2);
                multi_data.to_play_as_black.Add(b, 2);
            }
            multi_data.game_proc = Bot.PlayOneGame;
            multi_data.multi_game_proc = multi_data.RunGames;
            multi_data.extra_threads = new List<Thread>(cu);
            for (int i = 0; i < cu; ++i)
            {
                int thread_id = i;
                Thread thr_ = null;
                System.Action tp = () =>
                {
                    try
                    {
                        multi_data.multi_game_proc(thread_id);
                    }
                    catch (Exception e)
                    {
                        // Only this thread stops; the remaining quota is played by the other
                        // threads.
                        BoardData.BoardData.SaveError(new object[] { e });
                    }
                    finally
                    {
                        // A thread removes itself from the list when it ends, failed or not.
                        lock (multi_data.extra_threads) multi_data.extra_threads.Remove(thr_);
                    }
                };
                thr_ = new Thread(new ThreadStart(tp));

                // Added before Start, so the wait loop cannot see an empty list while this thread
                // is still to run.
                lock (multi_data.extra_threads) multi_data.extra_threads.Add(thr_);
                thr_.Start();
            }
            while (multi_data.extra_threads.Count > 0) Sleep(100);
        }

        public static void Init(ushort nn_t)
        {
            for (int i = 1; i <= max_bots; ++i) new Bot(nn_t);
        }
        public static void InitFrom(string dir)
        {
            foreach (var fname in Directory.EnumerateFiles(Path.Combine(dir, "Bots")))
                new Bot(fname);
        }

        /// <summary>
        /// In each FirstMoveHash group, up to two bots with the top score survive, each with a
        /// mutated copy. Example: scores 3, 3, 3, 1 keep the first two 3s, adding four bots.
        /// </summary>
        public static void NextGen()
        {
            Tournament();

            var newbots = new List<Bot>(max_bots);
            var positioned_to_bots = bots.ToLookup(b => b.FirstMoveHash);
            foreach (var grouped_by_pos in positioned_to_bots)
            {
                var max_score = grouped_by_pos.First().last_score;
                foreach (var b in grouped_by_pos) if (b.last_score > max_score) max_score = b.last_score;

                int champions_found = 0;
                foreach (var b in grouped_by_pos)
                    if (b.last_score == max_score)
                    {
                        ++champions_found;
                        newbots.Add(b);
                        newbots.Add(new Bot(b));
                        if (champions_found == 2) break;
                    }
            }

            bots = newbots;

            // If the groups already give max_bots or more, nothing is created. Each child joins
            // bots at once, so later children may have earlier ones as parents, and both parents
            // may be the same bot.
            int to_create = max_bots - bots.Count;
            for (int i = 1; i <= to_create; ++i) new Bot(bots[Random(bots.Count)], bots[Random(bots.Count)]);
        }
    }
}
