/*
 * Declares mark kinds and a bean that shows a mark at a fixed position or on a transform, with an
 * optional click action, and returns an id that HideMark takes.
 */
using System;
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.UIMark
{
    public enum UIMarkType
    {
        Waypoint,
    }

    public interface IUIMarkManager : IBean
    {
        int ShowMark(UIMarkType type, Vector3 position);
        int ShowMark(UIMarkType type, Transform targetTransform);

        int ShowMark(UIMarkType type, Vector3 position, Action onClick);
        int ShowMark(UIMarkType type, Transform targetTransform, Action onClick);

        void HideMark(int id);
    }
}
