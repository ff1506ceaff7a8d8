/*
 * Represents an en passant capture. The pawn moves diagonally, and the captured pawn, which stands
 * beside the start square, is removed from the board.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BoardData_implementation______
{
  public class EnPassant : BoardData.Move
  {
    internal SByte fromX;
    internal SByte fromY;
    internal SByte toX;
    internal SByte toY;
    public void Initialize()
    {
    }
    
    public EnPassant(SByte fx, SByte fy, SByte tx, SByte ty)
    {
      this.Initialize();
      {
        fromX = fx;
        fromY = fy;
        toX = tx;
        toY = ty;
      }
    }
    
    internal override void UseOn(BoardData.Board b, Boolean look_for_GE)
    {
      b.StartMove();
      b.Squares[toX, toY] = b.Squares[fromX, fromY];
      b.Squares[fromX, fromY] = -1;
      // The captured pawn is on the destination column but on the origin row. For example, a move
      // from (4,3) to (3,2) clears (3,3).
      b.Squares[toX, fromY] = -1;
      if (look_for_GE) b.FinishMove();
    }
    
    public override String ToString()
    {
      // Columns become the letters A-H, and rows are flipped so row 0 prints as 8. The example
      // above yields "E5-D6 e.p.".
      Char[] chars = "  -   e.p.".ToCharArray();
      chars[0] = (Char)('A' + fromX);
      chars[1] = (Char)('8' - fromY);
      chars[3] = (Char)('A' + toX);
      chars[4] = (Char)('8' - toY);
      return new String(chars);
    }
    
    public override IEnumerable<Tuple<Int32, Int32, Byte>> GetAllColoredTiles()
    {
      // Code 1 highlights the landing square, and code 2 highlights the captured pawn's square.
      Tuple<Int32, Int32, Byte>[] t = new Tuple<Int32, Int32, Byte>[2];
      t[0] = Tuple.Create((Int32)toX, (Int32)toY, (Byte)1);
      t[1] = Tuple.Create((Int32)toX, (Int32)fromY, (Byte)2);
      return t;
    }
    
    public override void Save(BinaryWriter bw)
    {
      throw new Exception();
    }
    
    protected internal EnPassant()
    {
      this.Initialize();
    }
  }
}
