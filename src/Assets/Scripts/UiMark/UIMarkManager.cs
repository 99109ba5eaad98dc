/*
 * Places screen-space UI markers for world points or followed transforms, clamping any marker
 * whose target is off-screen or behind the camera to an inset border of the screen. The marker
 * prefab database is read in PostResolved, and every ShowMark overload depends on it. Each
 * ShowMark call creates a MarkContainer under a new id, stores it in activeMarks and asks the game
 * view to create the marker. Each frame, Update asks every container for a screen position and
 * forwards it to the game view. HideMark removes the container and disables the view-side marker
 * for the same id.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.UIMark
{
    [Singleton]
    public class UIMarkManager : MonoBehaviour, IUIMarkManager, IPostResolved, IBean
    {
        /// <summary>
        /// Holds one marker's target and the camera captured when the marker was shown, and turns
        /// them into a screen position that is clamped to the screen border.
        /// </summary>
        private class MarkContainer
        {
            public readonly int Id;
            private readonly Transform targetTransform;
            private readonly Vector3 position;
            private readonly UnityEngine.Camera camera;
            private readonly float Offset;

            public MarkContainer(int id, Vector3 position, UnityEngine.Camera camera, float offset)
            {
                Id = id;
                this.position = position;
                this.camera = camera;
                Offset = offset;
            }

            public MarkContainer(int id, Transform transform, UnityEngine.Camera camera, float offset)
            {
                Id = id;
                this.targetTransform = transform;
                this.camera = camera;
                Offset = offset;
            }

            /// <summary>
            /// Unity's bool conversion on Transform is false once the object is destroyed. The
            /// transform-based constructor never sets position, so a destroyed target falls back to
            /// the zero vector.
            /// </summary>
            private Vector3 target => targetTransform ? targetTransform.position : position;
            
            public Vector3 UpdateMarkerPosition()
            {
                var camTarget = target - camera.transform.position;
                var center = camera.ViewportToScreenPoint(Vector3.one * 0.5f);
                var screenPos = target;
                // An angle above 90 degrees means the target lies behind the camera, where
                // WorldToScreenPoint returns a mirrored x.
                var angle = Vector3.Angle(camera.transform.forward, camTarget.normalized);
                screenPos = camera.WorldToScreenPoint(screenPos);
                var pointStartLeftBottom = (Vector2)camera.ViewportToScreenPoint(new Vector2(0, 0));
                var pointStartRightBottom = (Vector2)camera.ViewportToScreenPoint(new Vector2(1, 0));
                var pointEndLeftTop = (Vector2)camera.ViewportToScreenPoint(new Vector2(0, 1));
                var pointEndRightTop = (Vector2)camera.ViewportToScreenPoint(new Vector2(1, 1));

                // Reflects x about half of the top-right x and forces y to 0, which pushes the
                // marker towards the bottom edge. Example: top-right x 1920 and x 300 gives
                // 300-960=-660, then 660, then 1620.
                if (angle > 90)
                {
                    var screenTargetPosX = screenPos.x - pointEndRightTop.x / 2;
                    screenTargetPosX *= -1;
                    screenTargetPosX += pointEndRightTop.x / 2;
                    screenPos = new Vector3(screenTargetPosX, 0, screenPos.z);
                }

                // Tests the segment from the screen centre to the projected point against the
                // bottom, top, left and right edges, in that order, each moved inward by Offset
                // pixels. The first edge crossed sets the position, with z set to 0. If no edge is
                // crossed, the target is inside the inset rectangle and is returned unchanged.
                if (IsCrossing(center, screenPos, pointStartLeftBottom + Vector2.up * Offset,
                    pointStartRightBottom + Vector2.up * Offset))
                {
                    screenPos = CrossingPoint(center, screenPos, pointStartLeftBottom + Vector2.up * Offset,
                        pointStartRightBottom + Vector2.up * Offset);
                }
                else if (IsCrossing(center, screenPos, pointEndLeftTop + Vector2.down * Offset,
                    pointEndRightTop + Vector2.down * Offset))
                {
                    screenPos = CrossingPoint(center, screenPos, pointEndLeftTop + Vector2.down * Offset,
                        pointEndRightTop + Vector2.down * Offset);
                }
                else if (IsCrossing(center, screenPos, pointStartLeftBottom + Vector2.right * Offset,
                    pointEndLeftTop + Vector2.right * Offset))
                {
                    screenPos = CrossingPoint(center, screenPos, pointStartLeftBottom + Vector2.right * Offset,
                        pointEndLeftTop + Vector2.right * Offset);
                }
                else if (IsCrossing(center, screenPos, pointStartRightBottom + Vector2.left * Offset,
                    pointEndRightTop + Vector2.left * Offset))
                {
                    screenPos = CrossingPoint(center, screenPos, pointStartRightBottom + Vector2.left * Offset,
                        pointEndRightTop + Vector2.left * Offset);
                }

                return screenPos;
            }


            /// <summary>
            /// Produces a, b, c for the line a*x + b*y + c = 0 through p1 and p2. Substituting p1
            /// gives x1(y2-y1) + y1(x1-x2) - x1(y2-y1) + y1(x2-x1) = 0.
            /// </summary>
            public void LineEquation(Vector2 p1, Vector2 p2, out float a, out float b, out float c)
            {
                a = p2.y - p1.y;
                b = p1.x - p2.x;
                c = -p1.x * (p2.y - p1.y) + p1.y * (p2.x - p1.x);
            }

            /// <summary>
            /// Intersects the two infinite lines using Cramer's rule. d is zero for parallel lines,
            /// but the only callers check IsCrossing first, and that test requires strict sign
            /// changes, which parallel segments cannot produce.
            /// </summary>
            private Vector2 CrossingPoint(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
            {
                LineEquation(p1, p2, out var a1, out var b1, out var c1);
                LineEquation(p3, p4, out var a2, out var b2, out var c2);
                var cross = new Vector2();
                var d = a1 * b2 - b1 * a2;
                var dx = -c1 * b2 + b1 * c2;
                var dy = -a1 * c2 + c1 * a2;
                cross.x = dx / d;
                cross.y = dy / d;

                return cross;
            }

            /// <summary>
            /// The segments cross only if p1 and p2 lie strictly on opposite sides of p3-p4, and p3
            /// and p4 lie strictly on opposite sides of p1-p2. Touching or collinear cases make a
            /// product zero and return false.
            /// </summary>
            public bool IsCrossing(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
            {
                var v1 = VectorMult(p4.x - p3.x, p4.y - p3.y, p1.x - p3.x, p1.y - p3.y);
                var v2 = VectorMult(p4.x - p3.x, p4.y - p3.y, p2.x - p3.x, p2.y - p3.y);
                var v3 = VectorMult(p2.x - p1.x, p2.y - p1.y, p3.x - p1.x, p3.y - p1.y);
                var v4 = VectorMult(p2.x - p1.x, p2.y - p1.y, p4.x - p1.x, p4.y - p1.y);
                if (v1 * v2 < 0 && v3 * v4 < 0)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Z component of the 2D cross product. Its sign tells which side of the first vector
            /// the second one lies on.
            /// </summary>
            private float VectorMult(float ax, float ay, float bx, float by)
            {
                return ax * by - bx * ay;
            }
        }

        /// <summary>
        /// Static, so ids keep rising across instances. It is pre-incremented before use, so the
        /// first id is 1 and -1 is left free to signal failure.
        /// </summary>
        private static int idCounter = 0;

        [Inject]
        private ICameraManager cameraManager = null;

        [Inject]
        private IGameView gameView = null;

        private readonly IDictionary<int, MarkContainer> activeMarks = new Dictionary<int, MarkContainer>();

        [SerializeField]
        private UIMarkDatabase markDatabase = null;

        /// <summary>
        /// Inset in screen pixels between each screen edge and the line markers are clamped to.
        /// </summary>
        [SerializeField]
        private float offset = 20;

        /// <summary>
        /// Stays null until PostResolved runs, so any ShowMark call before then fails on the
        /// lookup.
        /// </summary>
        private IDictionary<UIMarkType, UIMarkBase> database = null;

        public void PostResolved()
        {
            database = markDatabase.GetDatabase();
        }

        /// <summary>
        /// An unknown type logs an error and returns -1 without consuming an id. The camera is
        /// fetched once here, so a later change of main camera does not reach this marker.
        /// </summary>
        public int ShowMark(UIMarkType type, Vector3 position)
        {
            if (!database.TryGetValue(type, out var mark))
            {
                Debug.LogErrorFormat("No mark prefab for type {0}", type);
                return -1;
            }

            ++idCounter;
            var markContainer = new MarkContainer(idCounter, position, cameraManager.GetMainCamera(), offset);
            activeMarks.Add(idCounter, markContainer);
            // The game view gets the same id that Update later uses to move this marker.
            gameView.AddUIMarker(idCounter, mark, null);
            return idCounter;
        }

        public int ShowMark(UIMarkType type, Transform targetTransform)
        {
            if (!database.TryGetValue(type, out var mark))
            {
                Debug.LogErrorFormat("No mark prefab for type {0}", type);
                return -1;
            }

            ++idCounter;
            var markContainer = new MarkContainer(idCounter, targetTransform, cameraManager.GetMainCamera(), offset);
            activeMarks.Add(idCounter, markContainer);
            gameView.AddUIMarker(idCounter, mark, null);
            return idCounter;
        }

        public int ShowMark(UIMarkType type, Vector3 position, Action onClick)
        {
            if (!database.TryGetValue(type, out var mark))
            {
                Debug.LogErrorFormat("No mark prefab for type {0}", type);
                return -1;
            }

            ++idCounter;
            var markContainer = new MarkContainer(idCounter, position, cameraManager.GetMainCamera(), offset);
            activeMarks.Add(idCounter, markContainer);
            gameView.AddUIMarker(idCounter, mark, onClick);
            return idCounter;
        }

        public int ShowMark(UIMarkType type, Transform targetTransform, Action onClick)
        {
            if (!database.TryGetValue(type, out var mark))
            {
                Debug.LogErrorFormat("No mark prefab for type {0}", type);
                return -1;
            }

            ++idCounter;
            var markContainer = new MarkContainer(idCounter, targetTransform, cameraManager.GetMainCamera(), offset);
            activeMarks.Add(idCounter, markContainer);
            gameView.AddUIMarker(idCounter, mark, onClick);
            return idCounter;
        }

        /// <summary>
        /// DisableUIMarker is called even when the id was not active, including the -1 returned by
        /// a failed ShowMark.
        /// </summary>
        public void HideMark(int id)
        {
            if (activeMarks.ContainsKey(id))
            {
                activeMarks.Remove(id);
            }

            gameView.DisableUIMarker(id);
        }

        /// <summary>
        /// Recomputes every active marker each frame, because the camera or a followed transform
        /// may have moved.
        /// </summary>
        void Update()
        {
            if (activeMarks.Count <= 0)
            {
                return;
            }

            foreach (var markObject in activeMarks.Values)
            {
                gameView.UpdateUIMarker(markObject.Id, markObject.UpdateMarkerPosition());
            }
        }
    }
}
