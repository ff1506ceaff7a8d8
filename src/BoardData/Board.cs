/*
 * Holds a chess position and generates legal moves from it. The per-piece generators yield moves
 * that ignore check. The parameterless GetAllMoves keeps only the moves that, once played on a
 * Copy, leave the mover's king unattacked. It tests this with the UnderAttack family, which looks
 * outward from one square for each piece type. SimpleMove.UseOn changes a board by calling
 * StartMove first and FinishMove last. FinishMove hands the turn over and throws MateGE or DrawGE
 * when the new side has no legal move.
 */
using System.Collections.Generic;
using System.Linq;
using BoardData_implementation______;

namespace BoardData
{
	/// <summary>
	/// Squares is indexed [column, row]. Row 0 is Black's home row and row 7 is White's, so White
	/// pawns advance toward row 0. White pieces use codes 0 to 5 and Black pieces add 6 (Black king
	/// 6, Black rook 10), while -1 marks an empty square. In C#, -1 % 6 is -1, so an empty square
	/// never matches a piece-type test such as % 6 == 4.
	/// </summary>
	public class Board//Chess machine
	{
		//0-King 1-Queen 2-Bishop 3-Knight 4-Rook 5-Pawn
		internal sbyte[,] Squares;
		/// <summary>
		/// Cleared for good by SimpleMove.UseOn as soon as the piece coded 6 moves.
		/// </summary>
		internal bool BlackKingCastleAllowed;
		/// <summary>
		/// The rook flags belong to the home corners: left is column 0 and right column 7, on row 0
		/// for Black and row 7 for White.
		/// </summary>
		internal bool BlackLeftRookCastleAllowed;
		internal bool BlackRightRookCastleAllowed;
		internal bool WhiteKingCastleAllowed;
		internal bool WhiteLeftRookCastleAllowed;
		internal bool WhiteRightRookCastleAllowed;
		/// <summary>
		/// Column of a pawn that has just made a two-square advance, or null. SimpleMove.UseOn
		/// clears it through StartMove before every move, so it lasts for one reply only.
		/// </summary>
		internal sbyte? EnPassantColumn;
		/// <summary>
		/// True while White is to move. FinishMove flips it after each played move.
		/// </summary>
		internal bool white_move;
		
		/// <summary>
		/// Grants every castling right and gives White the move. It leaves Squares and
		/// EnPassantColumn as they are.
		/// </summary>
		public void Reset()
		{
			BlackKingCastleAllowed = true;
			BlackLeftRookCastleAllowed = true;
			BlackRightRookCastleAllowed = true;
			WhiteKingCastleAllowed = true;
			WhiteLeftRookCastleAllowed = true;
			WhiteRightRookCastleAllowed = true;
			white_move = true;
		}
		
		/// <summary>
		/// A one-step target is yielded when it is empty or holds the other colour; cs &lt; 6 means
		/// a White piece once -1 is ruled out. Castling is offered only to the side to move, with
		/// its king on the home square (4,7) or (4,0).
		/// </summary>
		internal IEnumerable<Move> GetAllMovesForKing(sbyte x, sbyte y)
		{
			var dx = new sbyte[] { -1, 0, 1, -1, 1, -1, 0, 1 };
			var dy = new sbyte[] { -1, -1, -1, 0, 0, 1, 1, 1 };
			for (var i = 0; i < 8; i++)
			{
				var tx = (sbyte)(x + dx[i]);
				var ty = (sbyte)(y + dy[i]);
				if (tx >= 0 && tx <= 7 && ty >= 0 && ty <= 7)
				{
					var cs = Squares[tx, ty];
					if (cs == -1 || IsWhite(x, y) != (cs < 6))
						yield return new SimpleMove(x, y, tx, ty);
				}
			}
			
			if (white_move && WhiteKingCastleAllowed && x == 4 && y == 7) //Возможна ли рокировка?
			{
				// The king's square and both squares it crosses must be free of black attack, and
				// the rook flag plus a white rook (4) on (7,7) are both required; on the long side
				// columns 1 to 3 must be empty.
				if (Squares[5, 7] == -1 && Squares[6, 7] == -1 && !UnderAttack(4, 7, false) && !UnderAttack(5, 7, false) && !UnderAttack(6, 7, false) && WhiteRightRookCastleAllowed && Squares[7, 7] == 4)
					yield return new Castling(true, false);
				// On the column-0 side the king crosses columns 3 and 2, so only those are checked
				// for attack together with column 4. Column 1 only has to be empty. Castling gets
				// true as its second argument for this side.
				if (Squares[3, 7] == -1 && Squares[2, 7] == -1 && Squares[1, 7] == -1 && !UnderAttack(4, 7, false) && !UnderAttack(3, 7, false) && !UnderAttack(2, 7, false) && WhiteLeftRookCastleAllowed && Squares[0, 7] == 4)
					yield return new Castling(true, true);
			}
			else if (!white_move && BlackKingCastleAllowed && x == 4 && y == 0) //Возможна ли рокировка?
			{
				// Mirrors the White case on row 0. It asks whether White attacks the squares, and
				// it expects a Black rook (10) in the corner.
				if (Squares[5, 0] == -1 && Squares[6, 0] == -1 && !UnderAttack(4, 0, true) && !UnderAttack(5, 0, true) && !UnderAttack(6, 0, true) && BlackRightRookCastleAllowed && Squares[7, 0] == 10)
					yield return new Castling(false, false);
				if (Squares[3, 0] == -1 && Squares[2, 0] == -1 && Squares[1, 0] == -1 && !UnderAttack(4, 0, true) && !UnderAttack(3, 0, true) && !UnderAttack(2, 0, true) && BlackLeftRookCastleAllowed && Squares[0, 0] == 10)
					yield return new Castling(false, true);
			}
		}
		
		/// <summary>
		/// Walks left, right, up and down from (x, y). Each ray stops before a piece of the mover's
		/// colour, or right after yielding the capture of an enemy piece. Example: a White rook on
		/// (0,7) with a White pawn on (0,6) gets nothing upward.
		/// </summary>
		internal IEnumerable<Move> GetAllMovesForRook(sbyte x, sbyte y)
		{
			for (var i = (sbyte)(x - 1); i >= 0; i--)
			{
				if (Squares[i, y] != -1 && IsWhite(i, y) == IsWhite(x, y))
					break;
				yield return new SimpleMove(x, y, i, y);
				if (Squares[i, y] != -1)
					break;
			}
			for (var i = (sbyte)(x + 1); i <= 7; i++)
			{
				if (Squares[i, y] != -1 && IsWhite(i, y) == IsWhite(x, y))
					break;
				yield return new SimpleMove(x, y, i, y);
				if (Squares[i, y] != -1)
					break;
			}
			for (var i = (sbyte)(y - 1); i >= 0; i--)
			{
				if (Squares[x, i] != -1 && IsWhite(x, i) == IsWhite(x, y))
					break;
				yield return new SimpleMove(x, y, x, i);
				if (Squares[x, i] != -1)
					break;
			}
			for (var i = (sbyte)(y + 1); i <= 7; i++)
			{
				if (Squares[x, i] != -1 && IsWhite(x, i) == IsWhite(x, y))
					break;
				yield return new SimpleMove(x, y, x, i);
				if (Squares[x, i] != -1)
					break;
			}
		}
		
		/// <summary>
		/// Uses the same ray rule as the rook along the four diagonals. tx and ty are reset to the
		/// start square before each ray.
		/// </summary>
		internal IEnumerable<Move> GetAllMovesForBishop(sbyte x, sbyte y)
		{
			var tx = x;
			var ty = y;
			while (true)
			{
				tx++; ty++;
				if (tx > 7 || ty > 7) break;
				if (Squares[tx, ty] != -1 && IsWhite(tx, ty) == IsWhite(x, y)) break;
				yield return new SimpleMove(x, y, tx, ty);
				if (Squares[tx, ty] != -1) break;
			}
			tx = x; ty = y;
			while (true)
			{
				tx++; ty--;
				if (tx > 7 || ty < 0) break;
				if (Squares[tx, ty] != -1 && IsWhite(tx, ty) == IsWhite(x, y)) break;
				yield return new SimpleMove(x, y, tx, ty);
				if (Squares[tx, ty] != -1) break;
			}
			tx = x; ty = y;
			while (true)
			{
				tx--; ty--;
				if (tx < 0 || ty < 0) break;
				if (Squares[tx, ty] != -1 && IsWhite(tx, ty) == IsWhite(x, y)) break;
				yield return new SimpleMove(x, y, tx, ty);
				if (Squares[tx, ty] != -1) break;
			}
			tx = x; ty = y;
			while (true)
			{
				tx--; ty++;
				if (tx < 0 || ty > 7) break;
				if (Squares[tx, ty] != -1 && IsWhite(tx, ty) == IsWhite(x, y)) break;
				yield return new SimpleMove(x, y, tx, ty);
				if (Squares[tx, ty] != -1) break;
			}
		}
		
		/// <summary>
		/// Lazy: rook-style moves come first, then diagonal ones.
		/// </summary>
		internal IEnumerable<Move> GetAllMovesForQueen(sbyte x, sbyte y) => GetAllMovesForRook(x, y).Concat(GetAllMovesForBishop(x, y));
		
		/// <summary>
		/// dx[i] and dy[i] form the eight L-shaped offsets. Targets off the board are skipped.
		/// </summary>
		internal IEnumerable<Move> GetAllMovesForKnight(sbyte x, sbyte y)
		{
			var dx = new sbyte[] { 1, 1, -1, -1, 2, 2, -2, -2 };
			var dy = new sbyte[] { 2, -2, -2, 2, 1, -1, -1, 1 };
			for (var i = 0; i < 8; i++)
			{
				var tx = (sbyte)(x + dx[i]);
				var ty = (sbyte)(y + dy[i]);
				if (tx >= 0 && tx <= 7 && ty >= 0 && ty <= 7)
				{
					var cs = Squares[tx, ty];
					if (cs == -1 || IsWhite(x, y) != (cs < 6))
						yield return new SimpleMove(x, y, tx, ty);
				}
			}
		}
		
		/// <summary>
		/// dir is -1 for White and +1 for Black, so ty is the square straight ahead.
		/// </summary>
		internal IEnumerable<Move> GetAllMovesForPawn(sbyte x, sbyte y)
		{
			var white = IsWhite(x, y);
			var dir = (sbyte)(white ? -1 : 1);
			var ty = (sbyte)(y + dir);
			if (ty < 0 || ty > 7)
			{
				// A pawn on the last row is turned, in place, into a queen, rook, bishop or knight.
				foreach (var piece in new sbyte[] { 1, 4, 2, 3 })
					yield return new Promotion(x, y, (sbyte)(white ? piece : piece + 6));
				yield break;
			}
			if (Squares[x, ty] == -1)
			{
				yield return new SimpleMove(x, y, x, ty);
				// Nested in the single-step test, so both squares ahead must be empty. Example: a
				// White pawn on (4,6) may reach (4,5) or (4,4).
				if (y == (white ? 6 : 1) && Squares[x, ty + dir] == -1) // если пешка не двигалась ,то
					yield return new SimpleMove(x, y, x, (sbyte)(ty + dir));
			}
			// Checks the two diagonal squares ahead. An enemy piece there gives a capture. An
			// empty one gives en passant only when its column equals EnPassantColumn and the pawn
			// stands where an enemy two-step lands beside it: row 3 for White, row 4 for Black.
			// Example: Black plays (5,1) to (5,3), which sets column 5, and a White pawn on (4,3)
			// gets EnPassant to (5,2).
			for (var dx = -1; dx <= 1; dx += 2)
			{
				var tx = (sbyte)(x + dx);
				if (tx < 0 || tx > 7)
					continue;
				if (Squares[tx, ty] != -1 && IsWhite(tx, ty) != white)
					yield return new SimpleMove(x, y, tx, ty);
				else if (Squares[tx, ty] == -1 && EnPassantColumn == tx && y == (white ? 3 : 4))
					yield return new EnPassant(x, y, tx, ty);
			}
		}
		
		/// <summary>
		/// The piece type is code % 6, so both colours share one switch. An empty square gives -1
		/// and falls to the empty default.
		/// </summary>
		internal IEnumerable<Move> GetAllMoves(sbyte x, sbyte y)
		{
			switch (Squares[x, y] % 6)
			{
				case 0: return GetAllMovesForKing(x, y);
				case 1: return GetAllMovesForQueen(x, y);
				case 2: return GetAllMovesForBishop(x, y);
				case 3: return GetAllMovesForKnight(x, y);
				case 4: return GetAllMovesForRook(x, y);
				case 5: return GetAllMovesForPawn(x, y);
				default: return new Move[0];
			}
		}
		
		/// <summary>
		/// Scans column by column for pieces of the side to move.
		/// </summary>
		internal IEnumerable<Move> GetAllMoves()
		{
			for (sbyte x = 0; x <= 7; x++)
				for (sbyte y = 0; y <= 7; y++)
					if (Squares[x, y] != -1 && IsWhite(x, y) == white_move)
						foreach (var m in GetAllMoves(x, y))
						{
							// Each candidate is played on its own copy, so the real board is never
							// touched during the test.
							var b = Copy();
							// false keeps UseOn from calling FinishMove, so the copy's white_move
							// still names the mover when its king is tested.
							m.UseOn(b, false);
							if (!(white_move ? b.WKingUnderAttack() : b.BKingUnderAttack()))
								yield return m;
						}
		}
		
		/// <summary>
		/// Squares starts as all zeros here. Copy and GetStartBoard replace the array right after
		/// construction.
		/// </summary>
		internal Board()
		{
			Reset();
			Squares = new sbyte[8, 8];
		}
		
		/// <summary>
		/// Clone copies the sbyte values, so trial moves on the result leave this board's Squares
		/// unchanged.
		/// </summary>
		internal Board Copy()
		{
			var res = new Board();
			res.Squares = (sbyte[,])Squares.Clone();
			res.BlackKingCastleAllowed = BlackKingCastleAllowed;
			res.BlackLeftRookCastleAllowed = BlackLeftRookCastleAllowed;
			res.BlackRightRookCastleAllowed = BlackRightRookCastleAllowed;
			res.WhiteKingCastleAllowed = WhiteKingCastleAllowed;
			res.WhiteLeftRookCastleAllowed = WhiteLeftRookCastleAllowed;
			res.WhiteRightRookCastleAllowed = WhiteRightRookCastleAllowed;
			res.EnPassantColumn = EnPassantColumn;
			res.white_move = white_move;
			return res;
		}
		
		/// <summary>
		/// Each inner line of the initializer is one column, read from row 0 to row 7. Example:
		/// column 4 holds the Black king (6) at row 0 and the White king (0) at row 7.
		/// </summary>
		internal static Board GetStartBoard()
		{
			var res = new Board();
			res.Squares = new sbyte[8, 8]
			{
				{ 10, 11, -1, -1, -1, -1, 5, 4 },
				{ 9 , 11, -1, -1, -1, -1, 5, 3 },
				{ 8 , 11, -1, -1, -1, -1, 5, 2 },
				{ 7 , 11, -1, -1, -1, -1, 5, 1 },
				{ 6 , 11, -1, -1, -1, -1, 5, 0 },
				{ 8 , 11, -1, -1, -1, -1, 5, 2 },
				{ 9 , 11, -1, -1, -1, -1, 5, 3 },
				{ 10, 11, -1, -1, -1, -1, 5, 4 }
			};
			return res;
		}
		
		/// <summary>
		/// Integer division maps 0 to 5 to 0 and 6 to 11 to 1. -1 / 6 is also 0 in C#, so callers
		/// rule out -1 before trusting IsWhite.
		/// </summary>
		internal bool IsBlack(sbyte x, sbyte y) => Squares[x, y] / 6 == 1;
		
		internal bool IsWhite(sbyte x, sbyte y) => Squares[x, y] / 6 == 0;
		
		/// <summary>
		/// A White pawn attacks from the row below the square (y + 1), since it advances toward row
		/// 0. No White pawn can stand below row 7, and no Black pawn above row 0. Example: for
		/// (3,4) attacked by White, it checks (2,5) and (4,5) for code 5.
		/// </summary>
		internal bool UnderAttackByPawn(sbyte x, sbyte y, bool by_white)
		{
			if (by_white && y == 7 || !by_white && y == 0) return false;
			
			var yy = (sbyte)(by_white ? y + 1 : y - 1);
			return (x != 0 && Squares[x - 1, yy] % 6 == 5 && by_white == IsWhite((sbyte)(x - 1), yy)) || 
			   (x != 7 && Squares[x + 1, yy] % 6 == 5 && by_white == IsWhite((sbyte)(x + 1), yy));
		}
		
		/// <summary>
		/// Looks outward along each rank and file. The first occupied square decides the ray: it is
		/// an attacking rook of the given colour, or it blocks.
		/// </summary>
		internal bool UnderAttackByRook(sbyte x, sbyte y, bool by_white)
		{
			for (var i = (sbyte)(x - 1); i >= 0; i--)
			{
				if (Squares[i, y] % 6 == 4 && IsWhite(i, y) == by_white) return true;
				else if (Squares[i, y] != -1) break;
			}
			for (var i = (sbyte)(x + 1); i <= 7; i++)
			{
				if (Squares[i, y] % 6 == 4 && IsWhite(i, y) == by_white) return true;
				else if (Squares[i, y] != -1) break;
			}
			for (var i = (sbyte)(y - 1); i >= 0; i--)
			{
				if (Squares[x, i] % 6 == 4 && IsWhite(x, i) == by_white) return true;
				else if (Squares[x, i] != -1) break;
			}
			for (var i = (sbyte)(y + 1); i <= 7; i++)
			{
				if (Squares[x, i] % 6 == 4 && IsWhite(x, i) == by_white) return true;
				else if (Squares[x, i] != -1) break;
			}
			return false;
		}
		
		/// <summary>
		/// Each clause guards its own offset against the board edge before indexing. Example: the
		/// (+1,+2) jump needs x &lt;= 6 and y &lt;= 5.
		/// </summary>
		internal bool UnderAttackByKnight(sbyte x, sbyte y, bool by_white) =>
			(x <= 6 && y <= 5 && Squares[x + 1, y + 2] % 6 == 3 && by_white == IsWhite((sbyte)(x + 1), (sbyte)(y + 2))) ||
				(x <= 6 && y >= 2 && Squares[x + 1, y - 2] % 6 == 3 && by_white == IsWhite((sbyte)(x + 1), (sbyte)(y - 2))) ||
				(x >= 1 && y >= 2 && Squares[x - 1, y - 2] % 6 == 3 && by_white == IsWhite((sbyte)(x - 1), (sbyte)(y - 2))) ||
				(x >= 1 && y <= 5 && Squares[x - 1, y + 2] % 6 == 3 && by_white == IsWhite((sbyte)(x - 1), (sbyte)(y + 2))) ||
				(x <= 5 && y <= 6 && Squares[x + 2, y + 1] % 6 == 3 && by_white == IsWhite((sbyte)(x + 2), (sbyte)(y + 1))) ||
				(x <= 5 && y >= 1 && Squares[x + 2, y - 1] % 6 == 3 && by_white == IsWhite((sbyte)(x + 2), (sbyte)(y - 1))) ||
				(x >= 2 && y >= 1 && Squares[x - 2, y - 1] % 6 == 3 && by_white == IsWhite((sbyte)(x - 2), (sbyte)(y - 1))) ||
				(x >= 2 && y <= 6 && Squares[x - 2, y + 1] % 6 == 3 && by_white == IsWhite((sbyte)(x - 2), (sbyte)(y + 1)));
		
		/// <summary>
		/// Uses the same first-occupied-square rule as UnderAttackByRook, along diagonals, for type
		/// 2.
		/// </summary>
		internal bool UnderAttackByBishop(sbyte x, sbyte y, bool by_white)
		{
			var a = x;
			var b = y;
			while (true)
			{
				a++; b++;
				if (a > 7 || b > 7) break;
				if (Squares[a, b] % 6 == 2 && by_white == IsWhite(a, b)) return true;
				else if (Squares[a, b] != -1) break;
			}
			a = x; b = y;
			while (true)
			{
				a++; b--;
				if (a > 7 || b < 0) break;
				if (Squares[a, b] % 6 == 2 && by_white == IsWhite(a, b)) return true;
				else if (Squares[a, b] != -1) break;
			}
			a = x; b = y;
			while (true)
			{
				a--; b--;
				if (a < 0 || b < 0) break;
				if (Squares[a, b] % 6 == 2 && by_white == IsWhite(a, b)) return true;
				else if (Squares[a, b] != -1) break;
			}
			a = x; b = y;
			while (true)
			{
				a--; b++;
				if (a < 0 || b > 7) break;
				if (Squares[a, b] % 6 == 2 && by_white == IsWhite(a, b)) return true;
				else if (Squares[a, b] != -1) break;
			}
			return false;
		}
		
		/// <summary>
		/// Combines the rook-style and bishop-style scans for type 1 in one method.
		/// </summary>
		internal bool UnderAttackByQueen(sbyte x, sbyte y, bool by_white)
		{
			for (var i = (sbyte)(x - 1); i >= 0; i--)
			{
				if (Squares[i, y] % 6 == 1 && IsWhite(i, y) == by_white) return true;
				else if (Squares[i, y] != -1) break;
			}
			for (var i = (sbyte)(x + 1); i <= 7; i++)
			{
				if (Squares[i, y] % 6 == 1 && IsWhite(i, y) == by_white) return true;
				else if (Squares[i, y] != -1) break;
			}
			for (var i = (sbyte)(y - 1); i >= 0; i--)
			{
				if (Squares[x, i] % 6 == 1 && IsWhite(x, i) == by_white) return true;
				else if (Squares[x, i] != -1) break;
			}
			for (var i = (sbyte)(y + 1); i <= 7; i++)
			{
				if (Squares[x, i] % 6 == 1 && IsWhite(x, i) == by_white) return true;
				else if (Squares[x, i] != -1) break;
			}
			var xx = x;
			var yy = y;
			while (true)
			{
				xx++; yy++;
				if (xx > 7 || yy > 7) break;
				if (Squares[xx, yy] % 6 == 1 && by_white == IsWhite(xx, yy)) return true;
				else if (Squares[xx, yy] != -1) break;
			}
			xx = x; yy = y;
			while (true)
			{
				xx++; yy--;
				if (xx > 7 || yy < 0) break;
				if (Squares[xx, yy] % 6 == 1 && by_white == IsWhite(xx, yy)) return true;
				else if (Squares[xx, yy] != -1) break;
			}
			xx = x; yy = y;
			while (true)
			{
				xx--; yy--;
				if (xx < 0 || yy < 0) break;
				if (Squares[xx, yy] % 6 == 1 && by_white == IsWhite(xx, yy)) return true;
				else if (Squares[xx, yy] != -1) break;
			}
			xx = x; yy = y;
			while (true)
			{
				xx--; yy++;
				if (xx < 0 || yy > 7) break;
				if (Squares[xx, yy] % 6 == 1 && by_white == IsWhite(xx, yy)) return true;
				else if (Squares[xx, yy] != -1) break;
			}
			return false;
		}
		
		/// <summary>
		/// Tests the eight neighbours for type 0 of the given colour. The bounds checks come first
		/// in each clause, so no index leaves the board.
		/// </summary>
		internal bool UnderAttackByKing(sbyte x, sbyte y, bool by_white) =>
			(x > 0 && Squares[x - 1, y + 0] % 6 == 0 && by_white == IsWhite((sbyte)(x - 1), y)) ||
				(x < 7 && Squares[x + 1, y + 0] % 6 == 0 && by_white == IsWhite((sbyte)(x + 1), y)) ||
				(y > 0 && Squares[x + 0, y - 1] % 6 == 0 && by_white == IsWhite(x, (sbyte)(y - 1))) ||
				(y < 7 && Squares[x + 0, y + 1] % 6 == 0 && by_white == IsWhite(x, (sbyte)(y + 1))) ||
				(x < 7 && y < 7 && Squares[x + 1, y + 1] % 6 == 0 && by_white == IsWhite((sbyte)(x + 1), (sbyte)(y + 1))) ||
				(x < 7 && y > 0 && Squares[x + 1, y - 1] % 6 == 0 && by_white == IsWhite((sbyte)(x + 1), (sbyte)(y - 1))) ||
				(x > 0 && y > 0 && Squares[x - 1, y - 1] % 6 == 0 && by_white == IsWhite((sbyte)(x - 1), (sbyte)(y - 1))) ||
				(x > 0 && y < 7 && Squares[x - 1, y + 1] % 6 == 0 && by_white == IsWhite((sbyte)(x - 1), (sbyte)(y + 1)));
		
		/// <summary>
		/// Short-circuits, so it stops at the first piece type found attacking.
		/// </summary>
		internal bool UnderAttack(sbyte x, sbyte y, bool by_white) =>
			UnderAttackByPawn(x, y, by_white) || UnderAttackByRook(x, y, by_white) || UnderAttackByKnight(x, y, by_white) || UnderAttackByBishop(x, y, by_white) || UnderAttackByQueen(x, y, by_white) || UnderAttackByKing(x, y, by_white);
		
		/// <summary>
		/// Returns the result for the first square coded 0. With no White king on the board it
		/// reports no attack.
		/// </summary>
		internal bool WKingUnderAttack()
		{
			for (sbyte x = 0; x <= 7; x++)
				for (sbyte y = 0; y <= 7; y++)
					if (Squares[x, y] == 0) return UnderAttack(x, y, false);
			return false;
		}
		
		/// <summary>
		/// Same search for the Black king, code 6, attacked by White.
		/// </summary>
		internal bool BKingUnderAttack()
		{
			for (sbyte x = 0; x <= 7; x++)
				for (sbyte y = 0; y <= 7; y++)
					if (Squares[x, y] == 6) return UnderAttack(x, y, true);
			return false;
		}
		
		/// <summary>
		/// Called by SimpleMove.UseOn before the move itself, so a two-step advance made by that
		/// move can set the column again.
		/// </summary>
		internal void StartMove() => EnPassantColumn = null;
		
		/// <summary>
		/// Runs after a move is played, with the turn already handed to the opponent.
		/// </summary>
		internal void FinishMove()
		{
			white_move = !white_move;
			// GetAllMoves is lazy, so one MoveNext stops at the first legal move instead of
			// testing them all.
			var enm = GetAllMoves().GetEnumerator();
			if (!enm.MoveNext())
			{
				// With no legal move, an attacked king means mate. MateGE gets true when White
				// made the last move. Otherwise the position is a draw.
				if (white_move ? WKingUnderAttack() : BKingUnderAttack()) throw new MateGE(!white_move);
				throw new DrawGE();
			}
		}
	}
}
