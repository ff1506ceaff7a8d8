using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BoardData;

namespace BoardData_implementation______
{
	public static class BoardData_implementation______
	{
		/// <summary>
		/// The time the program started, for the first line of the error log.
		/// </summary>
		public static readonly DateTime StartTime = System.Diagnostics.Process.GetCurrentProcess().StartTime;
	}
	public class ErrorLogger
	{
		
		public object[] obj;
		
		public void Init()
		{
		}
		
		public ErrorLogger(object[] _obj)
		{
			Init();
			
			obj = _obj;
		}
		
		public void PlayBeep()
		{
			System.Console.Beep(1000,1000);
		}
		
		/// <summary>
		/// The beep runs on its own thread so the one-second tone does not hold up writing the log.
		/// </summary>
		public void WriteLog()
		{
			new System.Threading.Thread(new System.Threading.ThreadStart(PlayBeep)).Start();
			// A new log file first gets a start line.
			if ( ! File.Exists("Errors.txt"))
				BoardData.BoardData.WriteToFile("Errors.txt",new object[] {"Started|",BoardData_implementation______.StartTime});
			// A failed write is tried again, as another thread may be appending at that moment; a
			// file that still can't be written after 1000 tries throws the last error.
			var loop = true;
			var tries = 0;
			while(loop)
				try 
				{
					BoardData.BoardData.WriteToFile("Errors.txt",new object[] {DateTime.Now,'|'}.Concat(obj).ToArray());
					loop = false;
				} catch (System.Exception) when (++tries < 1000)
				{
				}
		}
		
		protected internal ErrorLogger()
		{
			Init();
		}
	}
	public class SimpleMove : Move
	{
		// fromX = 0..7 ; toX = 0..7 ; fromY = 0..7 ; toY = 0..7 ;
		internal sbyte fromX;
		internal sbyte toX;
		internal sbyte fromY;
		internal sbyte toY;
		
		public void Initialize()
		{
		}
		
		public SimpleMove(sbyte fx, sbyte fy, sbyte tx, sbyte ty) : base()
		{
			Initialize();
			
			fromX = fx;
			fromY = fy;
			toX = tx;
			toY = ty;
		}
		
		/// <summary>
		/// Moving a king or a rook off its home corner, or capturing on that corner, removes the
		/// matching castling right for good; a two-square pawn advance records its file for en passant.
		/// </summary>
		internal override void UseOn(Board b, bool look_for_GE)
		{
			b.StartMove();
			var type = b.Squares[fromX, fromY];
			if (type==0)
				b.WhiteKingCastleAllowed = false;
			else if (type==6)
				b.BlackKingCastleAllowed = false;
			else if (type==4 && fromY==7)
			{
				if (fromX == 0)
					b.WhiteLeftRookCastleAllowed = false;
				else if (fromX == 7)
					b.WhiteRightRookCastleAllowed = false;
				
			}
			else if (type==10 && fromY==0)
			{
				if (fromX == 0)
					b.BlackLeftRookCastleAllowed = false;
				else if (fromX == 7)
					b.BlackRightRookCastleAllowed = false;
				
			}
			else if (type % 6 == 5)
			{
				if (type / 6 == 0)
				{
					// A black pawn (type 11) moves from row 1 to 3; white pawns move from row 6 to
					// 4.
					if (fromY == 6 && toY == 4)
						b.EnPassantColumn = fromX;
					
				}
				else if (fromY == 1 && toY == 3)
					b.EnPassantColumn = fromX;
				
			}
			// Any move onto a rook's home corner, a capture included, also removes that right.
			if (toY == 7 && toX == 0)
				b.WhiteLeftRookCastleAllowed = false;
			else if (toY == 7 && toX == 7)
				b.WhiteRightRookCastleAllowed = false;
			else if (toY == 0 && toX == 0)
				b.BlackLeftRookCastleAllowed = false;
			else if (toY == 0 && toX == 7)
				b.BlackRightRookCastleAllowed = false;
			// The destination is simply overwritten, which is how a capture removes the piece.
			b.Squares[toX, toY] = b.Squares[fromX, fromY];
			b.Squares[fromX, fromY] = -1;
			if (look_for_GE)
				b.FinishMove();
			
		}
		
		/// <summary>
		/// Gives text such as "E2-E4": file letter from 'A' + x and rank digit from '8' - y, so y =
		/// 6 gives '2'.
		/// </summary>
		public override string ToString()
		{
			var res = "  -  ".ToCharArray();
			res[0] = (char) (65 + fromX);
			res[1] = (char) (56 - fromY);
			res[3] = (char) (65 + toX);
			res[4] = (char) (56 - toY);
			return new string(res);
		}
		
		public override System.Collections.Generic.IEnumerable<System.Tuple<int,int,byte>> GetAllColoredTiles()
		{
			var spls = new System.Tuple<int,int,byte>[] { System.Tuple.Create((int) toX,(int) toY,(byte) 1) };
			return spls;
		}
		
		public override void Save(BinaryWriter bw)
		{
			throw new System.Exception();
		}
		
		protected internal SimpleMove() : base()
		{
			Initialize();
		}
		
		public override int GetHashCode()
		{
			// Each coordinate fits in one byte (0..7), so the four shifted values do not overlap;
			// e.g. 4,6 to 4,4 gives 0x04060404.
			return (int) ((fromX << 24) | (fromY << 16) | (toX << 8) | toY);
		}
	}
}
