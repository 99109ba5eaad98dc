/*
 * Play-mode tests that load the PathManagerScene scene, fetch IPathManager from its SceneContext
 * and load the map asset named after the scene. One test walks a capsule along the flow field to
 * two targets in turn, first after a synchronous rebuild and then after a background one. The
 * others check sector ids and heights at fixed positions.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;


namespace Brarorix.Concept.Round.Path.Test
{
    public class PathManagerTest : BaseLoadSceneForTest
    {
        private IPathManager pathManager;

        protected override string SceneName => "PathManagerScene";

        /// <summary>
        /// Timeout is in milliseconds, 29 seconds; the walking loops have no other exit, so an
        /// actor that never arrives fails only by timing out.
        /// </summary>
        [UnityTest]
        [Timeout(29 * 1000)]
        public IEnumerator DirectionsInVectorMap() // custom timeout for test, cos it's very long even on step
        {
            var fixedUpdate = new WaitForFixedUpdate();
            const float soCloseDistance = 2;
            yield return LoadScene();
            InjectDependencies();
            GameObject actor = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            var directionsMap = pathManager.LoadMap(SceneName);
            var start = directionsMap.GetSectorCenter(10, 3);
            // Targets count back from the far edges, so the map needs at least 50 columns and rows
            // for them to lie inside it.
            var center = directionsMap.GetSectorCenter(directionsMap.ColumnCount() - 50, directionsMap.RowCount() - 50);
            var finish = directionsMap.GetSectorCenter(directionsMap.ColumnCount() - 10, directionsMap.RowCount() - 10);
            actor.transform.position = start;
            pathManager.RebuildMapForTarget(center);
            var closeEnought = Vector3.Distance(actor.transform.position, center) < soCloseDistance;
            while (!closeEnought)
            {
                var direction = pathManager.GetDirection(actor.transform.position);
                // Directions are unit vectors, so the actor moves one world unit per fixed update
                // whatever the sector size.
                actor.transform.position += direction;
                closeEnought = Vector3.Distance(actor.transform.position, center) < soCloseDistance;
                yield return fixedUpdate;
            }

            closeEnought = Vector3.Distance(actor.transform.position, finish) < soCloseDistance;
            // The actor keeps following the old field until the background rebuild replaces the
            // served map.
            pathManager.RebuildMapAsync(finish, null);
            while (!closeEnought)
            {
                var direction = pathManager.GetDirection(actor.transform.position);
                actor.transform.position += direction;
                closeEnought = Vector3.Distance(actor.transform.position, finish) < soCloseDistance;
                yield return fixedUpdate;
            }

            closeEnought = Vector3.Distance(actor.transform.position, finish) < soCloseDistance;
            Assert.IsTrue(closeEnought);
        }

        [UnityTest]
        public IEnumerator SectorId()
        {
            yield return LoadScene();
            InjectDependencies();
            pathManager.LoadMap(SceneName);
            // Relies on the scene's map covering x and z of 49 and not of -50.
            var id = pathManager.GetSector(Vector3.one * 49);
            Assert.AreNotEqual(-1, id);
            id = pathManager.GetSector(Vector3.one * -50);
            Assert.IsTrue(id == -1);
        }

        [UnityTest]
        public IEnumerator SectorHeight()
        {
            yield return LoadScene();
            InjectDependencies();
            pathManager.LoadMap(SceneName);
            var height = pathManager.GetHeight(Vector3.one * 30);
            // A position outside the map would throw rather than return -1.
            Assert.IsTrue(height != -1);
        }

        private void InjectDependencies()
        {
            pathManager = SceneContext.Instance.GetBean<IPathManager>();
        }
    }
}
