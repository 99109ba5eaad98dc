/*
 * Boss animator contract, not a bean, that sets a BossAnimationState, feeds a 2D move vector and
 * starts actions or hits with the default or a given AnimationClip.
 */
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
    public interface IBossAnimatorController
    {
        void StartAction();

        void StartAction(AnimationClip clip);

        void SetAnimatorState(BossAnimationState state);

        void UpdateMoveVector(Vector2 moveVector);

        void AnimateHit();

        void AnimateHit(AnimationClip clip);
    }
}
