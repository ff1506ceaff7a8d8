/*
 * Checks the bot population through Bot's static state: one generation, saving and loading each
 * network type, refusal of an unknown type, and error logging to Errors.txt. Each test first
 * replaces Bot.bots with an empty list, so only the bots it makes take part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BoardData;
using BotData;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Bot keeps its bots, boards and results in static fields, so these tests run one at a time.
    /// </summary>
    [CollectionDefinition("Bot", DisableParallelization = true)]
    public class BotCollection { }

    [Collection("Bot")]
    public class BotTests
    {
        /// <summary>
        /// A fresh directory under the temp path; each caller deletes it recursively in its finally
        /// block.
        /// </summary>
        static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void OneGenerationPlaysEveryGameAndRefillsThePopulation()
        {
            Bot.bots = new List<Bot>();
            // Four bots of type 2 are expected to take part in 8 games in total.
            var players = Enumerable.Range(0, 4).Select(_ => new Bot(2)).ToList();
            Bot.CoresUsed = 2;
            Bot.NextGen();
            // After the generation, the population is expected to be refilled up to max_bots.
            Assert.Equal(Bot.max_bots, Bot.bots.Count);
            Assert.Equal(8, Bot.TotalGames);
            Assert.Equal(Bot.TotalGames, Bot.GamesCompleted);
            // The expected zero means the four players' scores cancel out.
            Assert.Equal(0, players.Sum(b => b.last_score));
        }

        /// <summary>
        /// Runs once for each network type, 1 and 2.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void ASavedBotLoadsBackWithTheSameNetwork(ushort type)
        {
            var dir = TempDir();
            try
            {
                Bot.bots = new List<Bot>();
                var saved = new Bot(type);
                Directory.CreateDirectory(Path.Combine(dir, "Bots"));
                // Saved as Bots/bot0.bin, the same layout Trainer writes and InitFrom reads.
                saved.Save(Path.Combine(dir, "Bots", "bot0.bin"));

                Bot.bots = new List<Bot>();
                Bot.InitFrom(dir);
                var loaded = Assert.Single(Bot.bots);
                // Besides the matching type, the loaded network must score the start board exactly
                // as the saved one does, for both sides.
                Assert.IsType(saved.brain.GetType(), loaded.brain);
                var start = Board.GetStartBoard();
                Assert.Equal(saved.brain.Calc(start, true), loaded.brain.Calc(start, true));
                Assert.Equal(saved.brain.Calc(start, false), loaded.brain.Calc(start, false));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void AnUnknownNetworkTypeIsRefused()
        {
            var dir = TempDir();
            try
            {
                var fname = Path.Combine(dir, "bot.bin");
                File.WriteAllBytes(fname, new byte[] { 3, 0, 0, 0, 0, 0 });
                // The same exception is expected from reading this file and from asking for type 3
                // directly.
                Assert.Throws<NNData.UnsupportedNNVesionException>(() => new Bot(fname));
                Assert.Throws<NNData.UnsupportedNNVesionException>(() => new Bot((ushort)3));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public async Task ATournamentWithAFailingBotEndsAndLogsTheError()
        {
            // Deleting the log first ensures every line read below comes from this tournament.
            File.Delete("Errors.txt");
            try
            {
                Bot.bots = new List<Bot>();
                for (int i = 0; i < 3; i++) new Bot(2);
                // The fourth bot loses its network, so each of its games should fail.
                new Bot(2).brain = null;
                Bot.CoresUsed = 2;
                var tournament = Task.Run(() => Bot.Tournament());
                // WhenAny returns the tournament task only if it finishes within five minutes, so
                // a tournament that hangs fails the test instead of blocking it.
                Assert.Same(tournament, await Task.WhenAny(tournament, Task.Delay(TimeSpan.FromMinutes(5))));

                var lines = File.ReadAllLines("Errors.txt");
                Assert.StartsWith("Started|", lines[0]);
                // The first line marks the start of the run; at least one later line must name the
                // NullReferenceException.
                Assert.Contains(lines.Skip(1), l => l.Contains("|System.NullReferenceException"));
            }
            finally { File.Delete("Errors.txt"); }
        }

        [Fact]
        public async Task AnErrorLogThatCannotBeWrittenFailsInsteadOfHanging()
        {
            File.WriteAllText("Errors.txt", "");
            try
            {
                // Holding the file open with FileShare.None means SaveError cannot open it while
                // the handle is held.
                using (new FileStream("Errors.txt", FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    var save = Task.Run(() => BoardData.BoardData.SaveError(new object[] { "x" }));
                    // The write must give up within a minute and surface an IOException rather
                    // than keep retrying.
                    Assert.Same(save, await Task.WhenAny(save, Task.Delay(TimeSpan.FromMinutes(1))));
                    await Assert.ThrowsAsync<IOException>(() => save);
                }
            }
            finally { File.Delete("Errors.txt"); }
        }
    }
}
