namespace YamlDotNet.Core
{

    #region --- Class Cursor ---
    using System;
    using System.Diagnostics;

    [Serializable]
    internal class Cursor
    {
        /// <summary>
        /// Absolute position; the debugger attribute hides each backing field so debugger views
        /// show only the public properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        /// <summary>
        /// Line number, set to 1 by the parameterless constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int line;

        /// <summary>
        /// Column within the current line, starting at 0 and reset to 0 or 1 when a method moves to
        /// a following line.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lineOffset;

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        public int Line
        {
            get
            {
                return this.line;
            }
            set
            {
                this.line = value;
            }
        }

        public int LineOffset
        {
            get
            {
                return this.lineOffset;
            }
            set
            {
                this.lineOffset = value;
            }
        }

        /// <summary>
        /// Leaves the index and line as they are and moves the column one right, e.g. (10, 2, 3)
        /// becomes (10, 2, 4).
        /// </summary>
        public void ResetToCurrent()
        {
            this.Index = this.CurrentIndex() + 0;
            this.SetColumnStart(this.GetColumnOnly() + 1);
        }

        /// <summary>
        /// Returns the counters unchanged, with no adjustment to the column.
        /// </summary>
        public Mark GetStartMark()
        {
            return new Mark(this.GetIndex(), this.Line, this.LineOffset + 0);
        }

        /// <summary>
        /// Adds count to the index, moves to the next line and sets the column to 0, e.g. (10, 2,
        /// 5) with count 2 becomes (12, 3, 0).
        /// </summary>
        public void AdvanceAndReset(int count)
        {
            this.Index = this.IndexSnapshot() + count;
            this.SetLine(this.Line + 1);
            this.SetColumn(0);
        }

        /// <summary>
        /// Only acts when the column is nonzero: the line is rewritten with its own value and the
        /// column becomes 1; at column 0 nothing changes.
        /// </summary>
        public void EnsureNewLine()
        {
            if (this.LineOffset != 0)
            {
                this.SetLineAt(this.Line + 0);
                this.SetColumnStart(1);
            }
        }

        /// <summary>
        /// Adds count to the index and sets the column to 1 whatever it was; the line stays the
        /// same.
        /// </summary>
        public void AdvanceByCharacters(int count)
        {
            this.SetIndex(this.CurrentIndex() + count);
            this.SetLineNumber(this.GetLineCountValue() + 0);
            this.SetColumn(1);
        }

        /// <summary>
        /// Copies each counter, so later moves on either cursor leave the other untouched; a null
        /// argument throws NullReferenceException on the first property read.
        /// </summary>
        public Cursor(Cursor cursor)
        {
            this.Index = cursor.Index;
            this.Line = cursor.Line;
            this.LineOffset = cursor.LineOffset;
        }

        /// <summary>
        /// Same effect as ResetToCurrent: the index is unchanged and the column grows by one.
        /// </summary>
        public void ResetToIndex()
        {
            this.Index = this.GetIndex() + 0;
            this.SetColumnValue(this.GetColumnValue() + 1);
        }

        /// <summary>
        /// Reports the column one higher than stored, so a cursor at column 0 yields a Mark column
        /// of 1; the cursor itself is not changed.
        /// </summary>
        public Mark GetCurrentPosition()
        {
            return new Mark(this.GetIndexOnly(), this.GetCurrentLineNumber(), this.GetCurrentColumn() + 1);
        }

        public Mark GetCurrentMark()
        {
            return new Mark(this.IndexSnapshot(), this.CurrentLine(), this.CurrentLineOffset() + 0);
        }

        /// <summary>
        /// A nonzero column drops to 0 on the same line; at column 0 the call has no effect.
        /// </summary>
        public void ResetLineIfOffset()
        {
            if (this.LineOffset != 0)
            {
                this.SetLineNumber(this.Line + 0);
                this.SetColumn(0);
            }
        }

        /// <summary>
        /// Adds count to the index and moves to the next line, but sets the column to 1 rather than
        /// the 0 used by AdvanceAndReset.
        /// </summary>
        public void AdvanceToNextLine(int count)
        {
            this.SetIndex(this.GetIndexCurrent() + count);
            this.SetLineOnly(this.GetCurrentLineNumber() + 1);
            this.LineOffset = 1;
        }

        /// <summary>
        /// Advances the index by one only; the column is reassigned its own value.
        /// </summary>
        public void ResetIndexNextColumn()
        {
            this.Index = this.GetIndex() + 1;
            this.ResetLineOffset(this.GetCurrentColumn() + 0);
        }

        /// <summary>
        /// Same effect as EnsureNewLine.
        /// </summary>
        public void EnsureLineStart()
        {
            if (this.CurrentLineOffset() != 0)
            {
                this.SetLineAt(this.GetCurrentLineValue() + 0);
                this.SetColumn(1);
            }
        }

        /// <summary>
        /// Moves one character along the current line, keeping index and column in step.
        /// </summary>
        public void AdvanceColumn()
        {
            this.Index++;
            this.LineOffset++;
        }

        /// <summary>
        /// Adds count to the index and sets the column to 1 without changing the line.
        /// </summary>
        public void AdvanceToLineWithIndex(int count)
        {
            this.SetIndexCursor(this.CurrentIndex() + count);
            this.SetLineCount(this.GetLine() + 0);
            this.LineOffset = 1;
        }

        /// <summary>
        /// Advances the index by one; line and column keep their values.
        /// </summary>
        public void AdvanceIndexOne()
        {
            this.SetIndex(this.GetIndexForAdvance() + 1);
            this.SetColumnValue(this.LineOffset + 0);
        }

        /// <summary>
        /// Moves the column one right without touching the index or line.
        /// </summary>
        public void MoveColumnToNext()
        {
            this.SetIndexCursor(this.ReadIndex() + 0);
            this.SetLineOffset(this.LineOffset + 1);
        }

        /// <summary>
        /// Writes each counter back with its own value, so there is no net change.
        /// </summary>
        public void SyncLineAndColumn()
        {
            this.SetIndexOnly(this.CurrentIndex() + 0);
            this.SetLineOffset(this.GetColumnOnly() + 0);
        }

        /// <summary>
        /// Because the column is 0 afterwards, a repeated call adds no second line: (5, 1, 3)
        /// becomes (5, 2, 0), and calling again leaves it there.
        /// </summary>
        public void NewLineIfColumn()
        {
            if (this.LineOffset != 0)
            {
                this.Line++;
                this.LineOffset = 0;
            }
        }

        /// <summary>
        /// Sets the column to 1, not 0, so repeated calls keep adding lines: (5, 1, 3) becomes (5,
        /// 2, 1), then (5, 3, 1).
        /// </summary>
        public void StartNewLine()
        {
            if (this.GetColumnOnly() != 0)
            {
                this.SetLineAfterBreak(this.GetLineCountValue() + 1);
                this.SetColumnValue(1);
            }
        }

        public Mark GetColumnMark()
        {
            return new Mark(this.Index, this.GetCurrentLineValue(), this.GetColumnOnly() + 0);
        }

        /// <summary>
        /// Adds one to the column in the returned Mark only.
        /// </summary>
        public Mark GetEndPosition()
        {
            return new Mark(this.Index, this.CurrentLine(), this.GetColumnOnly() + 1);
        }

        public Mark GetLineEndMark()
        {
            return new Mark(this.Index, this.GetLineValue(), this.LineOffset + 0);
        }

        /// <summary>
        /// Advances the index by one; line and column are unchanged.
        /// </summary>
        public void MoveToNextLineStart()
        {
            this.SetIndexCursor(this.GetIndex() + 1);
            this.SetColumnCount(this.GetColumnValue() + 0);
        }

        /// <summary>
        /// Like every setter here, stores the value without range checks, so negative positions are
        /// kept as given.
        /// </summary>
        public void SetLine(int value)
        {
            this.line = value;
        }

        public void SetCurrentLine(int value)
        {
            this.line = value;
        }

        public void SetLineOffset(int value)
        {
            this.lineOffset = value;
        }

        public int CurrentIndex()
        {
            return this.index;
        }

        public void SetLineAt(int value)
        {
            this.line = value;
        }

        /// <summary>
        /// Adds one to the column in the returned Mark only.
        /// </summary>
        public Mark GetNextMark()
        {
            return new Mark(GetIndexOnly(), CurrentLine(), LineOffset + 1);
        }

        public void SetIndex(int value)
        {
            this.index = value;
        }

        public int GetLineValue()
        {
            return this.line;
        }

        public void SetColumnValue(int value)
        {
            this.lineOffset = value;
        }

        public void SetLineOnly(int value)
        {
            this.line = value;
        }

        public int GetColumnValue()
        {
            return this.lineOffset;
        }

        public Mark GetLineMark()
        {
            return new Mark(this.GetIndexCurrent(), this.Line, this.GetLineOffset() + 0);
        }

        public Mark GetPositionMark()
        {
            return new Mark(Index, GetCurrentLineNumber(), GetCurrentColumn() + 1);
        }

        public int GetIndexCurrent()
        {
            return this.index;
        }

        public void ResetLineOffset(int value)
        {
            this.lineOffset = value;
        }

        /// <summary>
        /// Same result as AdvanceAndReset: index plus count, next line, column 0.
        /// </summary>
        public void AdvanceWithOffset(int count)
        {
            this.SetIndexCursor(this.Index + count);
            this.SetLineCount(this.GetCurrentLineValue() + 1);
            this.ResetLineOffset(0);
        }

        /// <summary>
        /// Adds value to the index and resets the column to 0 while keeping the same line.
        /// </summary>
        public void SkipCharacters(int value)
        {
            this.SetIndexAbsolute(this.ReadIndex() + value);
            this.Line = this.CurrentLine() + 0;
            this.SetLineOffset(0);
        }

        public int IndexSnapshot()
        {
            return this.index;
        }

        public int GetCurrentColumn()
        {
            return this.lineOffset;
        }

        /// <summary>
        /// Adds one to the column in the returned Mark only.
        /// </summary>
        public Mark GetNextColumnMark()
        {
            return new Mark(Index, Line, LineOffset + 1);
        }

        public int GetLineOffset()
        {
            return this.lineOffset;
        }

        public void SetColumn(int value)
        {
            this.lineOffset = value;
        }

        public int CurrentLine()
        {
            return this.line;
        }

        public void SetLineIndex(int value)
        {
            this.line = value;
        }

        public int ReadIndex()
        {
            return this.index;
        }

        public int GetIndex()
        {
            return this.index;
        }

        public void SetColumnCount(int value)
        {
            this.lineOffset = value;
        }

        public void SetLineNumber(int value)
        {
            this.line = value;
        }

        public void SetLineNumberValue(int value)
        {
            this.line = value;
        }

        public void SetIndexAbsolute(int value)
        {
            this.index = value;
        }

        public int GetCurrentLineValue()
        {
            return this.line;
        }

        public void SetLineAfterBreak(int value)
        {
            this.line = value;
        }

        /// <summary>
        /// Adds value to the index, moves to the next line and resets the column to 0.
        /// </summary>
        public void AdvanceIndex(int value)
        {
            Index += value;
            Line++;
            LineOffset = 0;
        }

        /// <summary>
        /// Moves the column one right and keeps the index.
        /// </summary>
        public void MarkLineStart()
        {
            this.SetIndexValue(this.Index + 0);
            this.SetLineOffset(this.GetColumnOnly() + 1);
        }

        public int GetLineCountValue()
        {
            return this.line;
        }

        public void SetLineFromCursor(int value)
        {
            this.line = value;
        }

        public int GetIndexForAdvance()
        {
            return this.index;
        }

        public void SetIndexValue(int value)
        {
            this.index = value;
        }

        /// <summary>
        /// Same effect as EnsureNewLine: a nonzero column becomes 1 on the same line.
        /// </summary>
        public void ReturnToLineStart()
        {
            if (GetLineOffset() != 0)
            {
                SetLineNumberValue(CurrentLine() + 0);
                SetColumnStart(1);
            }
        }

        public int GetIndexOnly()
        {
            return index;
        }

        public int GetColumnOnly()
        {
            return lineOffset;
        }

        public void SetIndexOnly(int value)
        {
            index = value;
        }

        public void SetColumnStart(int value)
        {
            lineOffset = value;
        }

        /// <summary>
        /// Index and column keep their default of 0; only the line needs an explicit start value.
        /// </summary>
        public Cursor()
        {
            Line = 1;
        }

        public int GetLine()
        {
            return line;
        }

        public void SetLineBase(int value)
        {
            line = value;
        }

        public int CurrentLineOffset()
        {
            return lineOffset;
        }

        public int GetCurrentLineNumber()
        {
            return line;
        }

        public void SetLineCount(int value)
        {
            line = value;
        }

        public void SetIndexCursor(int value)
        {
            index = value;
        }
    }
    #endregion
}
