using System;
using System.Collections.Generic;
using System.IO;
using BoardData_implementation______;

namespace BoardData
{
	/// <summary>
	/// One move of any kind; UseOn plays it on a board and, with look_for_GE, passes the turn and
	/// raises MateGE or DrawGE when the game ends.
	/// </summary>
	public abstract class Move
	{
		internal abstract void UseOn(Board b, bool look_for_GE = true);
		
		public abstract IEnumerable<Tuple<int, int, byte>> GetAllColoredTiles();
		
		public abstract void Save(BinaryWriter bw);
		
		/// <summary>
		/// True only when both are simple moves between the same squares; false for null.
		/// </summary>
		public bool IsSameSM(Move m) =>
			this is SimpleMove a && m is SimpleMove b && a.fromX == b.fromX && a.fromY == b.fromY && a.toX == b.toX && a.toY == b.toY;
	}
	
	/// <summary>
	/// Game end by mate; white_win tells which side gave it.
	/// </summary>
	public class MateGE : Exception
	{
		public bool white_win;
		
		public MateGE(bool white_win) { this.white_win = white_win; }
	}
	
	/// <summary>
	/// Game end by stalemate.
	/// </summary>
	public class DrawGE : Exception
	{
	}
	
	public static class BoardData
	{
		/// <summary>
		/// Appends the objects, written one after another, as one line to the file.
		/// </summary>
		public static void WriteToFile(string fname, object[] objects) =>
			File.AppendAllText(fname, string.Concat(objects) + Environment.NewLine);
		
		public static void SaveError(object[] objects) => new ErrorLogger(objects).WriteLog();
	}
}
