/*
 * Represents a pawn promotion as a single square overwrite. UseOn writes the new piece code at (x,
 * y) and moves nothing else, and ToString prints the square followed by the piece letter.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BoardData_implementation______
{
  public class Promotion : BoardData.Move
  {
    internal SByte x;
    internal SByte y;
    internal SByte Piece;
    public void Initialize()
    {
    }
    
    public Promotion(SByte fx, SByte fy, SByte fig)
    {
      this.Initialize();
      {
        x = fx;
        y = fy;
        Piece = fig;
      }
    }
    
    internal override void UseOn(BoardData.Board b, Boolean look_for_GE)
    {
      b.StartMove();
      b.Squares[x, y] = Piece;
      if (look_for_GE) b.FinishMove();
    }
    
    public override String ToString()
    {
      Char[] chars = "  = ".ToCharArray();
      chars[0] = (Char)('A' + x);
      chars[1] = (Char)('8' - y);
      // Piece % 6 maps white and black codes to the same type, so 1 and 7 both print Q. Remainders
      // 0 and 5 leave the letter blank, as in "A8= ".
      switch (Piece % 6)
      {
        case 4:
        chars[3] = 'R';
        break;
        case 3:
        chars[3] = 'N';
        break;
        case 2:
        chars[3] = 'B';
        break;
        case 1:
        chars[3] = 'Q';
        break;
      }
      return new String(chars);
    }
    
    public override IEnumerable<Tuple<Int32, Int32, Byte>> GetAllColoredTiles()
    {
      Tuple<Int32, Int32, Byte>[] t = new Tuple<Int32, Int32, Byte>[1];
      // Code 4 highlights the promotion square.
      t[0] = Tuple.Create((Int32)x, (Int32)y, (Byte)4);
      return t;
    }
    
    public override void Save(BinaryWriter bw)
    {
      throw new Exception();
    }
    
    protected internal Promotion()
    {
      this.Initialize();
    }
  }
}
