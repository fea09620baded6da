/*
 * Builds and edits free routes drawn as lines. CreateRoute copies the nodes into a
 * FreeRouteController with a new line renderer from the injected factory. InsertNodeInPoint
 * splices a point into the segment nearest to it and edits the controller's node list in place.
 * Both methods redraw the line from that list.
 */
using System.Collections.Generic;
using RouteCreator;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    public class FreeRouteController
    {
        public int Id { get; }
        public List<Vector3> Nodes { get; }
        public FreeRouteLineRenderer LineRenderer { get; }

        public FreeRouteController(int id, List<Vector3> nodes, FreeRouteLineRenderer lineRenderer)
        {
            Id = id;
            Nodes = nodes;
            LineRenderer = lineRenderer;
        }
    }

    public class TrainingManagerEditorFreeRouteManager
    {
        [Inject]
        private FreeRouteLineRenderer.FreeRouteLineRendererFactory _lineRendererFactory;

        private readonly Dictionary<int, FreeRouteController> _routes = new Dictionary<int, FreeRouteController>();

        public FreeRouteController CreateRoute(IEnumerable<Vector3> nodes)
        {
            // Ids start at 1 and follow the route count, so the third route gets id 3.
            int id = _routes.Count + 1;
            var lineRenderer = _lineRendererFactory.Create();
            lineRenderer.gameObject.name = "Free_Route_Line_" + id;
            var route = new FreeRouteController(id, new List<Vector3>(nodes), lineRenderer);
            _routes[id] = route;
            DrawLine(route);
            return route;
        }

        public FreeRouteController GetFrcFromRouteId(int id)
        {
            // An unknown id throws KeyNotFoundException from the dictionary indexer.
            return _routes[id];
        }

        public void InsertNodeInPoint(FreeRouteController route, Vector3 point)
        {
            int nearestSegment = 0;
            float nearestDistance = float.MaxValue;
            // With a single node the loop never runs, and the point goes in at index 1, after that
            // node.
            for (int i = 0; i < route.Nodes.Count - 1; i++)
            {
                float distance = DistanceToSegment(point, route.Nodes[i], route.Nodes[i + 1]);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestSegment = i;
                }
            }
            // Inserting after the start of the nearest segment places the point between that
            // segment's ends. For nodes (0,0,0), (10,0,0), (10,0,10) and point (5,0,1), segment 0
            // is 1 away and segment 1 is 5 away, so the point lands at index 1.
            route.Nodes.Insert(nearestSegment + 1, point);
            DrawLine(route);
        }

        private static float DistanceToSegment(Vector3 point, Vector3 start, Vector3 end)
        {
            var segment = end - start;
            // The projection fraction is clamped to [0,1], so a point past an end is measured to
            // that end. For a segment from (0,0,0) to (10,0,0), point (13,0,4) gives 1.3, which
            // clamps to 1, for a distance of 5.
            float along = Mathf.Clamp01(Vector3.Dot(point - start, segment) / Vector3.Dot(segment, segment));
            return (point - (start + segment * along)).magnitude;
        }

        private static void DrawLine(FreeRouteController route)
        {
            var line = route.LineRenderer._unityEngineLineRender;
            // The count is set before copying so the renderer holds exactly one position per node.
            line.positionCount = route.Nodes.Count;
            line.SetPositions(route.Nodes.ToArray());
        }
    }
}
