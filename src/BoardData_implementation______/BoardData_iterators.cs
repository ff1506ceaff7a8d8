/*
 * Lazily produces moves for a BoardData. SquareMoves yields the one-step moves from a single
 * square plus castling. AllLegalMoves walks the side to move, asks the board for each piece's
 * moves and keeps only those that leave that side's king unattacked. Each class is a hand-written
 * enumerator around a yield-based Enumerate method, which is built on the first MoveNext, so obj
 * (and x, y) must be set before iterating. After the first yielded move, GetEnumerator returns a
 * fresh copy instead of the same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BoardData_implementation______ {
    public class SquareMoves : IEnumerable<BoardData.Move>, IEnumerable, IEnumerator<BoardData.Move>, IDisposable, IEnumerator {
        public BoardData obj;
        public sbyte x;
        public sbyte y;
        /// <summary>
        /// Stays 0 until MoveNext yields a move, then stays 1; GetEnumerator and MoveNext use it to
        /// decide reuse.
        /// </summary>
        int state;
        BoardData.Move current;
        IEnumerator<BoardData.Move> iterator;

        public SquareMoves() {
            this.Initialize();
        }
        public void Initialize() {
        }
        public void Reset() {
        }
        /// <summary>
        /// Creates the inner iterator on first use, so Enumerate reads obj, x and y only at that
        /// moment.
        /// </summary>
        public bool MoveNext() {
            if (this.iterator == null)
                this.iterator = Enumerate(this.x, this.y).GetEnumerator();
            // If nothing was ever yielded, the inner iterator is dropped so a later MoveNext
            // rebuilds it; once a move was yielded, an exhausted iterator keeps returning false.
            if (!this.iterator.MoveNext()) {
                if (this.state == 0)
                    this.iterator = null;
                return false;
            }
            this.current = this.iterator.Current;
            this.state = 1;
            return true;
        }
        /// <summary>
        /// Bounds checks keep indices in 0..7, so on corner (0,0) only (1,0), (0,1) and (1,1) are
        /// candidates.
        /// </summary>
        IEnumerable<BoardData.Move> Enumerate(sbyte x, sbyte y) {
            bool is_black = obj.IsBlack(x, y);
            // A target qualifies when empty (-1) or when its IsWhite result equals the mover's
            // IsBlack result, meaning it holds the other colour.
            if (x >= 1 && (obj.cls[x - 1, y] == -1 || is_black == obj.IsWhite((sbyte)(x - 1), y)))
                yield return new SimpleMove(x, y, (sbyte)(x - 1), y);
            if (x <= 6 && (obj.cls[x + 1, y] == -1 || is_black == obj.IsWhite((sbyte)(x + 1), y)))
                yield return new SimpleMove(x, y, (sbyte)(x + 1), y);
            if (y >= 1 && (obj.cls[x, y - 1] == -1 || is_black == obj.IsWhite(x, (sbyte)(y - 1))))
                yield return new SimpleMove(x, y, x, (sbyte)(y - 1));
            if (y <= 6 && (obj.cls[x, y + 1] == -1 || is_black == obj.IsWhite(x, (sbyte)(y + 1))))
                yield return new SimpleMove(x, y, x, (sbyte)(y + 1));
            if (x <= 6 && y <= 6 && (obj.cls[x + 1, y + 1] == -1 || is_black == obj.IsWhite((sbyte)(x + 1), (sbyte)(y + 1))))
                yield return new SimpleMove(x, y, (sbyte)(x + 1), (sbyte)(y + 1));
            if (x <= 6 && y >= 1 && (obj.cls[x + 1, y - 1] == -1 || is_black == obj.IsWhite((sbyte)(x + 1), (sbyte)(y - 1))))
                yield return new SimpleMove(x, y, (sbyte)(x + 1), (sbyte)(y - 1));
            if (x >= 1 && y >= 1 && (obj.cls[x - 1, y - 1] == -1 || is_black == obj.IsWhite((sbyte)(x - 1), (sbyte)(y - 1))))
                yield return new SimpleMove(x, y, (sbyte)(x - 1), (sbyte)(y - 1));
            if (x >= 1 && y <= 6 && (obj.cls[x - 1, y + 1] == -1 || is_black == obj.IsWhite((sbyte)(x - 1), (sbyte)(y + 1))))
                yield return new SimpleMove(x, y, (sbyte)(x - 1), (sbyte)(y + 1));
            // Black castles on row 0 and white on row 7, only while the side's bko or wko flag is
            // set.
            if (is_black) {
                if (obj.bko) {
                    // The first-argument-true castling needs columns 1 to 3 empty and columns 2 to
                    // 4 unattacked; the other needs 5 and 6 empty and 4 to 6 unattacked.
                    if (obj.blro && obj.cls[1, 0] == -1 && obj.cls[2, 0] == -1 && obj.cls[3, 0] == -1 && !obj.UnderAttack(2, 0, true) && !obj.UnderAttack(3, 0, true) && !obj.UnderAttack(4, 0, true))
                        yield return new Castling(false, true);
                    if (obj.brro && obj.cls[6, 0] == -1 && obj.cls[5, 0] == -1 && !obj.UnderAttack(6, 0, true) && !obj.UnderAttack(5, 0, true) && !obj.UnderAttack(4, 0, true))
                        yield return new Castling(false, false);
                }
            } else if (obj.wko) {
                if (obj.wlro && obj.cls[1, 7] == -1 && obj.cls[2, 7] == -1 && obj.cls[3, 7] == -1 && !obj.UnderAttack(2, 7, false) && !obj.UnderAttack(3, 7, false) && !obj.UnderAttack(4, 7, false))
                    yield return new Castling(true, true);
                if (obj.wrro && obj.cls[6, 7] == -1 && obj.cls[5, 7] == -1 && !obj.UnderAttack(6, 7, false) && !obj.UnderAttack(5, 7, false) && !obj.UnderAttack(4, 7, false))
                    yield return new Castling(true, false);
            }
        }
        object IEnumerator.Current {
            get { return this.current; }
        }
        public BoardData.Move Current {
            get { return this.current; }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
        /// <summary>
        /// A never-advanced instance is handed out as is; otherwise a new one with the same obj, x
        /// and y starts a separate pass.
        /// </summary>
        public IEnumerator<BoardData.Move> GetEnumerator() {
            SquareMoves copy;
            if (this.state == 0) {
                return this;
            } else {
                copy = new SquareMoves();
                copy.x = this.x;
                copy.y = this.y;
                copy.obj = this.obj;
                return copy;
            }
        }
        public void Dispose() {
        }
    }

    public class AllLegalMoves : IEnumerable<BoardData.Move>, IEnumerable, IEnumerator<BoardData.Move>, IDisposable, IEnumerator {
        public BoardData obj;
        int state;
        BoardData.Move current;
        IEnumerator<BoardData.Move> iterator;

        public AllLegalMoves() {
            this.Initialize();
        }
        public void Initialize() {
        }
        public void Reset() {
        }
        /// <summary>
        /// Same lazy build and state handling as SquareMoves.MoveNext.
        /// </summary>
        public bool MoveNext() {
            if (this.iterator == null)
                this.iterator = Enumerate().GetEnumerator();
            if (!this.iterator.MoveNext()) {
                if (this.state == 0)
                    this.iterator = null;
                return false;
            }
            this.current = this.iterator.Current;
            this.state = 1;
            return true;
        }
        /// <summary>
        /// Scans column by column, x outer and y inner, so moves come out grouped by origin square
        /// in that order.
        /// </summary>
        IEnumerable<BoardData.Move> Enumerate() {
            for (int x = 0; x <= 7; x++) {
                for (int y = 0; y <= 7; y++) {
                    // Skips empty squares and pieces whose colour differs from the side to move.
                    if (obj.cls[x, y] != -1 && obj.IsWhite((sbyte)x, (sbyte)y) == obj.white_move) {
                        var moves = obj.GetAllMoves((sbyte)x, (sbyte)y);
                        foreach (var move in moves) {
                            // Each candidate is tried on its own copy, so the original board is
                            // never changed while testing.
                            var copied_data = obj.Copy();
                            move.UseOn(copied_data, false);
                            // Keeps a move only if the mover's own king is not attacked
                            // afterwards; for white to move that is WKingUnderAttack on the copy.
                            if (!(obj.white_move ? copied_data.WKingUnderAttack() : copied_data.BKingUnderAttack()))
                                yield return move;
                        }
                    }
                }
            }
        }
        object IEnumerator.Current {
            get { return this.current; }
        }
        public BoardData.Move Current {
            get { return this.current; }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
        public IEnumerator<BoardData.Move> GetEnumerator() {
            AllLegalMoves copy;
            if (this.state == 0) {
                return this;
            } else {
                copy = new AllLegalMoves();
                copy.obj = this.obj;
                return copy;
            }
        }
        public void Dispose() {
        }
    }
}
