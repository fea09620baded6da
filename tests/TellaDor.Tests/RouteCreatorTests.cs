/*
 * Checks route editing in the free route manager. A left click on a route's line changes nothing.
 * A right click inserts the clicked point into the nearest segment and updates both the node list
 * and the rendered line, while the other route is left as it was.
 */
using System.Linq;
using Example;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.EventSystems;
using VehicleDynamics;
using Xunit;

namespace TellaDor.Tests
{
    public class RouteCreatorTests : SceneTest
    {
        [Fact]
        public void RightClickOnTheLineInsertsANodeInTheNearestSegment()
        {
            Scene.RegisterAssets(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            var routes = Scene.Install(TellaDorInstaller.ApplicationMode.Simulator).Resolve<TrainingManagerEditorFreeRouteManager>();
            // This two-node route is read back later by id 1, unchanged.
            routes.CreateRoute(new[] { Vector3.zero, new Vector3(10, 0, 0) });
            var route = routes.CreateRoute(new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10) });
            var click = new PointerEventData { button = PointerEventData.InputButton.Left, pointerPressRaycast = new RaycastResult { worldPosition = new Vector3(9, 0, 4) } };

            route.LineRenderer.OnPointerClick(click);
            Assert.Equal(3, route.Nodes.Count);
            click.button = PointerEventData.InputButton.Right;
            route.LineRenderer.OnPointerClick(click);

            // The point (9,0,4) lies 4 from segment (0,0,0)-(10,0,0) and 1 from
            // (10,0,0)-(10,0,10), so it goes in at index 2.
            var expected = new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(9, 0, 4), new Vector3(10, 0, 10) };
            Assert.Equal(expected, route.Nodes);
            var line = route.LineRenderer._unityEngineLineRender;
            Assert.Equal(expected, Enumerable.Range(0, line.positionCount).Select(line.GetPosition));
            Assert.Equal(2, routes.GetFrcFromRouteId(1).Nodes.Count);
        }
    }
}
