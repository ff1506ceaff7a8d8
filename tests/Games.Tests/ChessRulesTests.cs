/*
 * Tests of the chess rules on boards built by hand, with moves named as Board prints them. Play
 * finds each move among the generated moves and applies it, including the turn change and game-end
 * exceptions. Piece codes are written as Squares stores them. The second class checks how a bot
 * chooses moves, and it joins the "Bot" collection because it shares Bot's static fields.
 */
using System.Linq;
using BoardData;
using BotData;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Positions are set up by hand; squares are named as on a chess board ("e2"), with White's
    /// back rank on row 7 of Board.Squares.
    /// </summary>
    public class ChessRulesTests
    {
        /// <summary>
        /// The column letter gives x and the row digit gives y = 8 - row, so "e2" maps to [4, 6]
        /// and "a8" maps to [0, 0]. Returning a ref lets tests assign pieces through it.
        /// </summary>
        internal static ref sbyte At(Board b, string sq) => ref b.Squares[sq[0] - 'a', '8' - sq[1]];

        /// <summary>
        /// A board holding only the given pieces, with the given side to move.
        /// </summary>
        internal static Board Setup(bool white_move, params (string sq, sbyte piece)[] pieces)
        {
            var b = new Board { white_move = white_move };
            // Every square is first set to -1, the value the assertions below treat as empty.
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 8; y++)
                    b.Squares[x, y] = -1;
            foreach (var (sq, piece) in pieces) At(b, sq) = piece;
            return b;
        }

        internal static string[] Names(Board b) => b.GetAllMoves().Select(m => m.ToString()).ToArray();

        /// <summary>
        /// Single throws when no generated move, or more than one, carries the name, so an illegal
        /// move fails the test. UseOn runs with its default look_for_GE, so the turn passes and a
        /// game end throws.
        /// </summary>
        internal static void Play(Board b, params string[] moves)
        {
            foreach (var name in moves)
                b.GetAllMoves().Single(m => m.ToString() == name).UseOn(b);
        }

        [Fact]
        public void EnPassantIsOfferedAfterADoubleStepAndRemovesThePawn()
        {
            var b = Board.GetStartBoard();
            Play(b, "E2-E4", "A7-A6", "E4-E5", "D7-D5");
            // Column 3 is d ('d' - 'a'), the column of Black's double step, which lands beside the
            // white pawn on e5.
            Assert.Equal((sbyte?)3, b.EnPassantColumn);
            Play(b, "E5-D6 e.p.");
            // The capturing pawn lands on d6; the captured pawn on d5 and the origin square e5 are
            // both emptied.
            Assert.Equal(5, At(b, "d6"));
            Assert.Equal(-1, At(b, "d5"));
            Assert.Equal(-1, At(b, "e5"));
        }

        [Fact]
        public void BlackCapturesEnPassantToo()
        {
            var b = Board.GetStartBoard();
            // Mirror case: White's E2-E4 passes Black's pawn on d4, and the capture lands on e3
            // and clears e4.
            Play(b, "A2-A3", "D7-D5", "A3-A4", "D5-D4", "E2-E4", "D4-E3 e.p.");
            Assert.Equal(11, At(b, "e3"));
            Assert.Equal(-1, At(b, "e4"));
        }

        [Fact]
        public void APawnOnTheLastRowIsPromotedToAPieceOfItsColour()
        {
            var white = Setup(true, ("a8", 5), ("e1", 0), ("h5", 6));
            // The four promotion names must all appear among the generated moves.
            Assert.Subset(Names(white).ToHashSet(), new[] { "A8=Q", "A8=R", "A8=B", "A8=N" }.ToHashSet());
            Play(white, "A8=Q");
            Assert.Equal(1, At(white, "a8"));

            var black = Setup(false, ("h1", 11), ("e8", 6), ("a4", 0));
            Play(black, "H1=N");
            // A black pawn on the first row promotes as well, here to a knight.
            Assert.Equal(9, At(black, "h1"));
        }

        [Fact]
        public void ShortCastlingMovesKingAndRookAndUsesUpTheRight()
        {
            var b = Setup(true, ("e1", 0), ("h1", 4), ("e8", 6), ("a7", 11));
            Play(b, "0-0");
            Assert.Equal(0, At(b, "g1"));
            Assert.Equal(4, At(b, "f1"));
            Assert.Equal(-1, At(b, "e1"));
            Assert.Equal(-1, At(b, "h1"));
            Assert.False(b.WhiteKingCastleAllowed);

            // Back on the home squares, the right stays gone.
            At(b, "g1") = -1; At(b, "f1") = -1; At(b, "e1") = 0; At(b, "h1") = 4;
            Play(b, "A7-A6");
            Assert.DoesNotContain("0-0", Names(b));

            // A rook captured on its corner takes the right with it, even when another rook
            // later stands there.
            var captured = Setup(false, ("e1", 0), ("h1", 4), ("h2", 4), ("g3", 9), ("e8", 6));
            // Black's knight takes the h1 rook, the h2 rook steps onto the corner, and Black makes
            // a spare king move; castling must still not be offered.
            Play(captured, "G3-H1", "H2-H1", "E8-D8");
            Assert.DoesNotContain("0-0", Names(captured));
        }

        [Fact]
        public void CastlingIsRefusedThroughAnAttackedSquare()
        {
            // The black rook on f8 attacks f1, the square the king crosses.
            var b = Setup(true, ("e1", 0), ("h1", 4), ("e8", 6), ("f8", 10));
            Assert.DoesNotContain("0-0", Names(b));
        }

        [Fact]
        public void LongCastlingNeedsColumnsOneToThreeEmpty()
        {
            // The knight on b1 blocks long castling; once b1 is emptied, the same board allows it.
            var b = Setup(true, ("e1", 0), ("a1", 4), ("b1", 3), ("e8", 6));
            Assert.DoesNotContain("0-0-0", Names(b));

            At(b, "b1") = -1;
            Play(b, "0-0-0");
            Assert.Equal(0, At(b, "c1"));
            Assert.Equal(4, At(b, "d1"));
            Assert.Equal(-1, At(b, "a1"));
        }

        [Fact]
        public void FinishMoveThrowsMateWithTheWinnerAndDrawOnStalemate()
        {
            var mate = Board.GetStartBoard();
            // Fool's mate: Black's queen move ends the game, and the winner flag reports Black.
            Play(mate, "F2-F3", "E7-E5", "G2-G4");
            var ge = Assert.Throws<MateGE>(() => Play(mate, "D8-H4"));
            Assert.False(ge.white_win);

            // After G5-G6, Black's king on h8 has no move and is not in check.
            var stalemate = Setup(true, ("h8", 6), ("f7", 0), ("g5", 1));
            Assert.Throws<DrawGE>(() => Play(stalemate, "G5-G6"));
        }
    }

    [Collection("Bot")]
    public class BotMoveChoiceTests
    {
        [Fact]
        public void AReplyThatMatesTheBotCountsAsALoss()
        {
            var bot = new Bot(2);
            var b = Board.GetStartBoard();
            ChessRulesTests.Play(b, "F2-F3", "E7-E5");
            var g4 = b.GetAllMoves().Single(m => m.ToString() == "G2-G4");
            // The value is computed on a copy so the test board is not changed; G2-G4 lets Black
            // mate at once, so its value is negative infinity.
            Assert.Equal(double.NegativeInfinity, bot.AssignValue(b.Copy(), g4, true));
            Assert.NotEqual("G2-G4", bot.DecideMove(b, true).ToString());
        }

        [Fact]
        public void AStalemateFoundFirstIsNotPreferredToABetterMove()
        {
            var bot = new Bot(2);
            var nodes = ((NEAT_NNData.NEAT_NN)bot.brain).Nodes;
            nodes[0].Weight = 1;
            // Node 0 is given weight 1 and no connections, so the network's output does not hinge
            // on its random initial weights.
            System.Array.Clear(nodes[0].Connections, 0, nodes[0].Connections.Length);
            var b = ChessRulesTests.Setup(true, ("a8", 6), ("d7", 1), ("h1", 0));
            // D7-C7 is generated first and leaves Black's king on a8 with no move, which is
            // stalemate; the bot must still pick a different move.
            Assert.Equal("D7-C7", b.GetAllMoves().First().ToString());
            Assert.NotEqual("D7-C7", bot.DecideMove(b, true).ToString());
        }

        [Fact]
        public void TheBotPlaysAMateInOne()
        {
            var bot = new Bot(2);
            var b = Board.GetStartBoard();
            ChessRulesTests.Play(b, "F2-F3", "E7-E5", "G2-G4");
            Assert.Equal("D8-H4", bot.DecideMove(b, false).ToString());
        }

        [Fact]
        public void AWholeGameBetweenTwoNewBotsEndsWithAResult()
        {
            // A single board slot for the game index 0 passed below.
            Bot.CurrentBoards = new Board[1];
            var result = Bot.PlayOneGame(new Bot(2), new Bot(2), 0);
            Assert.Contains(result, new[] { 1, 0, -1 });
        }
    }
}
