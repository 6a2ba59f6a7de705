/*
 * Declares the contract the gadget manager relies on: initialise with a score manager, fly in to a
 * spawn point kept in m_spawnLocalPosition, fly out, and report collisions.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public abstract class GadgetEntity : EntityBase
    {
        public abstract void InitGadget(BubbleScoreManager scoreManager);
        public abstract void GadgetExit(Vector2 exitLocalPosition, float speed = -1);
        public abstract void GadgetEnter(Vector2 fromLocalPosition, Vector2 spawnLocalPoint);
        public Vector2 m_spawnLocalPosition { get; protected set; }
        public abstract event Action<GadgetEntity> m_onCollision;
    }
}
