/*
 * Keeps a bit mask of the reasons that shooting is blocked. Several reasons can be set at once,
 * and each one is cleared on its own.
 */
using System;

namespace SolneDex.Bubble.Play.Logic
{
	public class ShootLogic
	{
		[Flags]
		public enum BlockReasonType
		{
			None = 0x00,

			Any = 0x01,
			
			GameInit = 0x02,
			GameHasResult = 0x04,
			GameRestart = 0x08,
			CheckingLose = 0x10,
			Lose = 0x20,
			Win = 0x40,
			BubblePunishment = 0x80,
		}

		public BlockReasonType m_blockReason { get; private set;}
		
		public ShootLogic()
		{
		}

		public BlockReasonType Block(BlockReasonType type)
		{
			// OR keeps earlier reasons, so the mask stays nonzero until every reason is cleared.
			m_blockReason |= type;
			return m_blockReason;
		}

		public BlockReasonType UnBlock(BlockReasonType type)
		{
			// Clears only the given bits, e.g. 0x22 (GameInit with Lose) unblocked with GameInit
			// leaves 0x20.
			m_blockReason = m_blockReason & ~type;
			return m_blockReason;
		}
	}
}
