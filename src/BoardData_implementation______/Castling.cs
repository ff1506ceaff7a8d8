/*
 * Represents one castling move for either colour and direction. UseOn moves the king and rook on
 * the board in one step, ToString gives the 0-0 form, and GetAllColoredTiles returns one of four
 * highlight lists. Both constructors run InitializeTiles first, which fills the shared static tile
 * tables and derives the per-instance lists from them through PABCSystem.Arr. Row 7 is white's
 * back rank, row 0 is black's, and column 4 is the king's starting column.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BoardData_implementation______
{
  public class Castling : BoardData.Move
  {
    internal Boolean white;
    internal Boolean left;
    internal static Tuple<Int32, Int32, Byte>[] WhiteLeftCastleTiles;
    internal Tuple<Int32, Int32, Byte>[] WhiteLeftColoredTiles;
    internal static Tuple<Int32, Int32, Byte>[] WhiteRightCastleTiles;
    internal Tuple<Int32, Int32, Byte>[] WhiteRightColoredTiles;
    internal static Tuple<Int32, Int32, Byte>[] BlackLeftCastleTiles;
    internal Tuple<Int32, Int32, Byte>[] BlackLeftColoredTiles;
    internal static Tuple<Int32, Int32, Byte>[] BlackRightCastleTiles;
    internal Tuple<Int32, Int32, Byte>[] BlackRightColoredTiles;
    /// <summary>
    /// Each entry is (column, row, highlight code): code 1 marks the king's target square, and code
    /// 3 marks the rook's start and end squares. The static arrays are shared by all instances.
    /// Array.Resize creates them on the first call and keeps the length-3 array after that, so
    /// later calls only overwrite the entries with equal tuples.
    /// </summary>
    public void InitializeTiles()
    {
      Array.Resize(ref WhiteLeftCastleTiles, 3);
      WhiteLeftCastleTiles[0] = Tuple.Create(2, 7, (Byte)1);
      WhiteLeftCastleTiles[1] = Tuple.Create(0, 7, (Byte)3);
      WhiteLeftCastleTiles[2] = Tuple.Create(3, 7, (Byte)3);
      this.WhiteLeftColoredTiles = PABCSystem.PABCSystem.Arr(WhiteLeftCastleTiles);
      Array.Resize(ref WhiteRightCastleTiles, 3);
      WhiteRightCastleTiles[0] = Tuple.Create(6, 7, (Byte)1);
      WhiteRightCastleTiles[1] = Tuple.Create(7, 7, (Byte)3);
      WhiteRightCastleTiles[2] = Tuple.Create(5, 7, (Byte)3);
      this.WhiteRightColoredTiles = PABCSystem.PABCSystem.Arr(WhiteRightCastleTiles);
      Array.Resize(ref BlackLeftCastleTiles, 3);
      BlackLeftCastleTiles[0] = Tuple.Create(2, 0, (Byte)1);
      BlackLeftCastleTiles[1] = Tuple.Create(0, 0, (Byte)3);
      BlackLeftCastleTiles[2] = Tuple.Create(3, 0, (Byte)3);
      this.BlackLeftColoredTiles = PABCSystem.PABCSystem.Arr(BlackLeftCastleTiles);
      Array.Resize(ref BlackRightCastleTiles, 3);
      BlackRightCastleTiles[0] = Tuple.Create(6, 0, (Byte)1);
      BlackRightCastleTiles[1] = Tuple.Create(7, 0, (Byte)3);
      BlackRightCastleTiles[2] = Tuple.Create(5, 0, (Byte)3);
      this.BlackRightColoredTiles = PABCSystem.PABCSystem.Arr(BlackRightCastleTiles);
    }
    
    public Castling(Boolean white, Boolean left)
    {
      this.InitializeTiles();
      {
        this.white = white;
        this.left = left;
      }
    }
    
    internal override void UseOn(BoardData.Board b, Boolean look_for_GE)
    {
      // StartMove always runs before any square changes, while FinishMove runs only when
      // look_for_GE is set. For example, white castling left moves the king from (4,7) to (2,7)
      // and the rook from (0,7) to (3,7).
      b.StartMove();
      Int32 x;
      Int32 nx;
      Int32 rx;
      if (this.left)
      {
        x = 2;
        nx = 3;
        rx = 0;
      }
      else
      {
        x = 6;
        nx = 5;
        rx = 7;
      }
      Int32 y;
      if (this.white)
      {
        y = 7;
        // The move clears that side's castling flag. The piece codes written are 0 for the king
        // and 4 for the rook for white, and each is plus 6 for black.
        b.WhiteKingCastleAllowed = false;
        b.Squares[x, y] = 0;
        b.Squares[nx, y] = 4;
      }
      else
      {
        y = 0;
        b.BlackKingCastleAllowed = false;
        b.Squares[x, y] = 6;
        b.Squares[nx, y] = 10;
      }
      b.Squares[rx, y] = -1;
      b.Squares[4, y] = -1;
      if (look_for_GE) b.FinishMove();
    }
    
    public override String ToString()
    {
      // Left, toward column 0, prints as 0-0-0 for both colours.
      return !this.left ? "0-0" : "0-0-0";
    }
    
    public override IEnumerable<Tuple<Int32, Int32, Byte>> GetAllColoredTiles()
    {
      return !this.left ? (!this.white ? BlackRightColoredTiles : WhiteRightColoredTiles) : (!this.white ? BlackLeftColoredTiles : WhiteLeftColoredTiles);
    }
    
    public override void Save(BinaryWriter bw)
    {
      throw new Exception();
    }
    
    protected internal Castling()
    {
      this.InitializeTiles();
    }
  }
}
