/*
 * Holds two grids of cells addressed by integer x and y. GridList keeps an unbroken run of pooled
 * rows in a linked list, from highest Y at the front to lowest at the back. It also keeps them in
 * a 500-slot ring buffer indexed by wrapped Y, so lookups are direct. SetCell grows the run one
 * row at a time up to the new Y. After each set or remove, empty rows at either end go back to the
 * pool, unless they are root rows or trimming is turned off. GridList2 is a fixed-size 2D array
 * whose rows are addressed by wrapped Y.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

namespace SolneDex
{
	/// <summary>
	/// Rows between the two ends may be empty; only end rows are ever trimmed.
	/// </summary>
	public class GridList<TCell>
	{
		/// <summary>
		/// Ring buffer of rows indexed by WrapHeight(Y); a slot is null when no row holds that
		/// wrapped Y.
		/// </summary>
		private GridListRow<TCell>[] m_buffer;
		public int m_bufferHeight{ get; private set; }

		private LinkedList<GridListRow<TCell>> m_cellRowsList;
		public ObjectPool<GridListRow<TCell>> m_rowPool{ get; private set; }
		/// <summary>
		/// Returned by FirstRowHeight and LastRowHeight when the grid has no rows.
		/// </summary>
		public const int INVALID_HEIGHT = int.MinValue;

		public void SetRemoveUnusedHeadRow (bool remove)
		{
			_removeUnusedHeadRow = remove;
		}

		public void SetRemoveUnusedTailRow (bool remove)
		{
			_removeUnusedTailRow = remove;
		}

		public GridList ()
		{
			m_cellRowsList = new LinkedList<GridListRow<TCell>> ();

			m_rowPool = new ObjectPool<GridListRow<TCell>> ();

			_removeUnusedHeadRow = true;
			_removeUnusedTailRow = true;

			// Only the height is used: 500 slots, so the run can span at most 500 consecutive Y
			// values.
			ConfigBuffer (20, 500);
		}

		private bool _removeUnusedHeadRow;
		private bool _removeUnusedTailRow;

		private void ConfigBuffer (int w, int h)
		{
			m_buffer = new GridListRow<TCell>[h];
			m_bufferHeight = h;
		}

		/// <summary>
		/// Walks from the front (highest Y) and releases empty rows until it meets a non-empty or
		/// root row. The slot is cleared using row.Y before Reset runs on the row.
		/// </summary>
		public void EnsureUnusedHeadRowDelete ()
		{
			var cur = m_cellRowsList.First;
			while (cur != null) {
				var node = cur;
				cur = cur.Next;
				var row = node.Value;
				if (!row.isEmpty () || row.IsRootRow) {
					break; 
				}
				m_buffer [WrapHeight (row.Y)] = null;
				m_cellRowsList.Remove (node);
				row.Reset ();
				m_rowPool.Release (row);
			}
		}

		/// <summary>
		/// Same as the head trim, working from the back (lowest Y).
		/// </summary>
		public void EnsureUnusedTailRowDelete ()
		{
			var cur = m_cellRowsList.Last;
			while (cur != null) {
				var node = cur;
				cur = cur.Previous;
				var row = node.Value;
				if (!row.isEmpty () || row.IsRootRow) {
					break; 
				}
				m_buffer [WrapHeight (row.Y)] = null;
				m_cellRowsList.Remove (node);
				row.Reset ();
				m_rowPool.Release (row);
			}
		}

		public void EnsureUnusedRowDelete ()
		{
			if (_removeUnusedHeadRow) {
				EnsureUnusedHeadRowDelete ();
			}

			if (_removeUnusedTailRow) {
				EnsureUnusedTailRowDelete ();
			}
		}

		/// <summary>
		/// Maps any Y into 0 to m_bufferHeight - 1. With height 500, y = 503 gives 3, y = -1 gives
		/// (-1 % 500) + 500 = 499 and y = -500 gives 0.
		/// </summary>
		int WrapHeight (int y)
		{

			if (y >= 0) {
				y %= m_bufferHeight;
			} else {
				y = ((y % m_bufferHeight) + m_bufferHeight) % m_bufferHeight;
			}

			return y;
		}

		/// <summary>
		/// Returns null and changes nothing if the wrapped slot is taken or the pooled row's node
		/// is still in a list. Each row carries its own list node, which is linked in directly.
		/// </summary>
		private LinkedListNode<GridListRow<TCell>> AppendLast (int y)
		{
			int w = WrapHeight (y);
			if (m_buffer [w] != null) {
				Debug.LogError ("BUG");
				return null;
			}
			var row = m_rowPool.Get ();
			if (row.rowNode.List != null) {
				Debug.LogError ("error");
				return null;
			}
			row.Y = y;
			m_cellRowsList.AddLast (row.rowNode);
			m_buffer [w] = row;
			return row.rowNode;
		}

		private LinkedListNode<GridListRow<TCell>> AppendFirst (int y)
		{
			int w = WrapHeight (y);
			if (m_buffer [w] != null) {
				Debug.LogError ("BUG");
				return null;
			}

			var row = m_rowPool.Get ();
			if (row.rowNode.List != null) {
				Debug.LogError ("error");
				return null;
			}
			row.Y = y;
			m_cellRowsList.AddFirst (row.rowNode);
			m_buffer [w] = row;
			return row.rowNode;
		}

		/// <summary>
		/// Adds one row at a time, without gaps, so the list covers every Y between its ends and y.
		/// An empty grid starts with a single row at y. It stops at a row whose wrapped slot is
		/// taken, one buffer height from the far end.
		/// </summary>
		private void EnsureIncludeHeight (int y)
		{
			// Example: with rows 5 down to 3, y = 1 appends 2 and then 1 at the back, and y = 7
			// adds 6 and then 7 at the front.
			if (m_cellRowsList.Count == 0) {
				AppendFirst (y);
			} else {
				while (m_cellRowsList.Last != null) {
					var lastRow = m_cellRowsList.Last.Value;
					if (lastRow.Y > y) {
						if (AppendLast (lastRow.Y - 1) == null)
							break;
					} else {
						break;
					}
				}

				while (m_cellRowsList.First != null) {
					var firstRow = m_cellRowsList.First.Value;
					if (firstRow.Y < y) {
						if (AppendFirst (firstRow.Y + 1) == null)
							break;
					} else {
						break;
					}
				}
			}
		}

		public int FirstRowHeight {
			get {
				if (FirstRow == null)
					return INVALID_HEIGHT;
				return FirstRow.Y;
			}
		}

		public int LastRowHeight {
			get {
				if (LastRow == null)
					return INVALID_HEIGHT;
				return LastRow.Y;
			}
		}

		public int RowCount {
			get { return m_cellRowsList.Count; }
		}

		public GridListRow<TCell> FirstRow {
			get {
				var cur = m_cellRowsList.First;
				if (cur == null)
					return null;
				return cur.Value;
			}
		}

		public GridListRow<TCell> LastRow {
			get {
				var cur = m_cellRowsList.Last;
				if (cur == null)
					return null;
				return cur.Value;
			}
		}

		/// <summary>
		/// A null cell removes. If a row already holds the slot, the cell is replaced in place with
		/// no trim; otherwise SetCell creates the rows.
		/// </summary>
		public bool Replace (int x, int y, TCell cell)
		{
			if (cell == null) {
				return RemoveCell (x, y);
			}

			var row = m_buffer [WrapHeight (y)];
			if (row != null) {
				return row.Replace (x, cell);
			}

			return SetCell (x, y, cell);
		}

		/// <summary>
		/// Example: with only row 5 holding cells, SetCell at y = 2 creates rows 4, 3 and 2 and
		/// inserts at 2; the trim keeps 4 and 3 because they are not at an end.
		/// </summary>
		public bool SetCell (int x, int y, TCell cell)
		{
			EnsureIncludeHeight (y);

			var row = m_buffer [WrapHeight (y)];
			// EnsureIncludeHeight may stop early on a taken slot, so the row is checked to really
			// be y before inserting.
			if (row != null && row.Y == y) {
				bool result = row.Insert (x, cell);

				EnsureUnusedRowDelete ();

				return result;
			}

			EnsureUnusedRowDelete ();
			DebugUtils.assert (false, string.Empty);
			return false;
		}

		public bool RemoveCell (int x, int y)
		{
			var row = m_buffer [WrapHeight (y)];
			if (row != null) {
				var result = row.Remove (x);

				EnsureUnusedRowDelete ();

				return result;
			}
			return false;
		}

		/// <summary>
		/// Looks up by wrapped slot alone; with height 500, y = 3 and y = 503 read the same slot.
		/// </summary>
		public GridListRow<TCell> GetRowAt (int y)
		{
			var w = WrapHeight (y);
			if (w >= m_bufferHeight || w < 0) {
				return null;
			}

			return m_buffer [w];
					
		}

		public TCell GetCell (int x, int y)
		{
			var row = GetRowAt (y);
			if (row != null) {
				return row [x];
			}
			return default(TCell);
		}

		public bool Contain (int x, int y)
		{
			GridListRow<TCell> row = m_buffer [WrapHeight (y)];
			if (row != null) {
				return row.Contain (x);
			}
			return false;
		}

		public bool ContainHeight (int y)
		{
			if (m_buffer [WrapHeight (y)] != null) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns -1 when no row holds the slot, so callers can tell it apart from an empty row's
		/// 0.
		/// </summary>
		public int GetCellCount (int y)
		{
			GridListRow<TCell> row = m_buffer [WrapHeight (y)];
			if (row != null) {
				return row.Count;
			}
			return -1;
		}

		/// <summary>
		/// Returns every row to the pool and clears their buffer slots; the pool and the buffer
		/// size are kept.
		/// </summary>
		public virtual void Reset ()
		{
			if (m_buffer == null) {
				return;
			}

			var cur = m_cellRowsList.First;
			while (cur != null) {
				var node = cur;
				cur = cur.Next;
				var row = node.Value;
				m_buffer [WrapHeight (row.Y)] = null;
				row.Reset ();
				m_rowPool.Release (row);
			}

			m_cellRowsList.Clear ();
		}
	}
}

/// <summary>
/// Fixed grid that reuses rows by wrapping Y, like GridList, but never creates or frees rows.
/// </summary>
public class GridList2<TCell>
{
	public TCell[][] m_cellArray;
	public int m_height { get; private set; }
	public int m_width{ get; private set; }
	private LinkedList<TCell[]> m_cellLinkedList;
	private LinkedList<TCell[]> m_cellPoolLinkedList;

	/// <summary>
	/// Allocates height rows of width cells each; WrapHeight divides by m_height, so this must run
	/// before any access.
	/// </summary>
	public void ConfigSize (int width, int height)
	{
		m_cellArray = new TCell[height][];
		for (int i = 0; i < height; ++i) {
			m_cellArray [i] = new TCell[width];
		}

		m_width = width;
		m_height = height;
	}

	public int WrapHeight (int y)
	{
		if (y >= 0) {
			y %= m_height;
		} else {
			y = ((y % m_height) + m_height) % m_height;
		}

		return y;
	}

	/// <summary>
	/// Out-of-range x is refused and y wraps. A slot that already holds a non-null cell is not
	/// overwritten, and the call returns false.
	/// </summary>
	public bool SetCell (int x, int y, TCell cell)
	{
		if (x < 0 || x >= m_width)
			return false;
		y = WrapHeight (y);
		TCell c = m_cellArray [y] [x];
		if (c != null) {
			return false;
		}
		
		m_cellArray [y] [x] = cell;
		return true;
	}

	/// <summary>
	/// Writes default even to an empty slot; returns false only for out-of-range x.
	/// </summary>
	public bool RemoveCell (int x, int y)
	{
		if (x < 0 || x >= m_width)
			return false;
		y = WrapHeight (y);
		m_cellArray [y] [x] = default(TCell);
		return true;
	}
	
	public TCell GetCell(int x, int y){
		if (x < 0 || x >= m_width)
			return default(TCell);
		y = WrapHeight (y);
		return m_cellArray [y] [x];
	}

	public TCell [] GetCellRow (int y)
	{
		y = WrapHeight (y);
		return m_cellArray [y];
	}

	/// <summary>
	/// Takes the first node of the pool list and points it at the buffer row for y before linking
	/// it at the back.
	/// </summary>
	private LinkedListNode<TCell[]> AppendLast (int y)
	{
		LinkedListNode<TCell[]> rowNode = m_cellPoolLinkedList.First;
		m_cellPoolLinkedList.RemoveFirst ();
		if (rowNode.List != null) {
			Debug.LogError ("error");
			return null;
		}

		rowNode.Value = m_cellArray [WrapHeight (y)];
		m_cellLinkedList.AddLast (rowNode);
		return rowNode;
	}

	/// <summary>
	/// Front counterpart of AppendLast, linking the node at the front.
	/// </summary>
	private LinkedListNode<TCell[]> AppendFirst (int y)
	{
		LinkedListNode<TCell[]> rowNode = m_cellPoolLinkedList.First;
		m_cellPoolLinkedList.RemoveFirst ();
		if (rowNode.List != null) {
			Debug.LogError ("error");
			return null;
		}

		rowNode.Value = m_cellArray [WrapHeight (y)];

		m_cellLinkedList.AddFirst (rowNode);

		return rowNode;
	}
}
