using System;
using System.Collections.Generic;

namespace SolneDex
{
	/// <summary>
	/// One sparse row of a GridList: cells indexed by x in RowData, with the occupied span kept in
	/// BufferStart (first occupied x) and BufferEnd (one past the last). The row carries its own
	/// linked-list node so that the list can link it without allocating.
	/// </summary>
	public class GridListRow<TCell>
	{
		public TCell[] RowData { get; private set; }
		public int BufferStart { get; private set; }
		public int BufferEnd { get; private set; }
		public int Count { get; private set; }
		public int Y { get; set; }
		public bool IsRootRow { get; set; }
		public LinkedListNode<GridListRow<TCell>> rowNode { get; private set; }

		public GridListRow ()
		{
			RowData = new TCell[16];
			rowNode = new LinkedListNode<GridListRow<TCell>> (this);
		}

		public bool isEmpty ()
		{
			return Count == 0;
		}

		public void Reset ()
		{
			Array.Clear (RowData, 0, RowData.Length);
			Count = 0;
			BufferStart = BufferEnd = 0;
			Y = 0;
			IsRootRow = false;
		}

		public TCell this [int x] {
			get { return x >= 0 && x < RowData.Length ? RowData [x] : default(TCell); }
		}

		public bool Contain (int x)
		{
			return x >= 0 && x < RowData.Length && !IsFree (RowData [x]);
		}

		/// <summary>
		/// Fails on a negative x or an occupied cell.
		/// </summary>
		public bool Insert (int x, TCell cell)
		{
			if (x < 0 || Contain (x) || IsFree (cell)) {
				return false;
			}
			if (x >= RowData.Length) {
				var data = RowData;
				Array.Resize (ref data, Math.Max (x + 1, RowData.Length * 2));
				RowData = data;
			}
			RowData [x] = cell;
			BufferStart = Count == 0 ? x : Math.Min (BufferStart, x);
			BufferEnd = Count == 0 ? x + 1 : Math.Max (BufferEnd, x + 1);
			++Count;
			return true;
		}

		public bool Replace (int x, TCell cell)
		{
			if (!Contain (x)) {
				return Insert (x, cell);
			}
			if (IsFree (cell)) {
				return Remove (x);
			}
			RowData [x] = cell;
			return true;
		}

		public bool Remove (int x)
		{
			if (!Contain (x)) {
				return false;
			}
			RowData [x] = default(TCell);
			--Count;
			while (BufferStart < BufferEnd && IsFree (RowData [BufferStart])) {
				++BufferStart;
			}
			while (BufferEnd > BufferStart && IsFree (RowData [BufferEnd - 1])) {
				--BufferEnd;
			}
			return true;
		}

		private static bool IsFree (TCell cell)
		{
			return EqualityComparer<TCell>.Default.Equals (cell, default(TCell));
		}
	}
}
