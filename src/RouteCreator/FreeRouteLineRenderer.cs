/*
 * Right-clicks on a route line insert a node at the clicked world point, using a route id read
 * from the object's name and the injected free-route manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using TellaDor.Services.TrainingManager;

namespace RouteCreator {
    public class FreeRouteLineRenderer : MonoBehaviour, IPointerClickHandler {
        [Inject] private TrainingManagerEditorFreeRouteManager _frManager;

        [SerializeField] public LineRenderer _unityEngineLineRender;
        [SerializeField] public MeshCollider _meshCollider;
    
        public void OnPointerClick(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Right) {
                // The fourth underscore-separated part of the name must be an integer. For
                // example, "x_y_z_7" gives route 7. Fewer parts or a non-number makes this line
                // throw.
                int idRoute = int.Parse(gameObject.name.Split('_')[3]);
                // The node goes where the press raycast hit.
                _frManager.InsertNodeInPoint(_frManager.GetFrcFromRouteId(idRoute),eventData.pointerPressRaycast.worldPosition);
            }
        }

        public class FreeRouteLineRendererFactory : Factory<FreeRouteLineRenderer> {}
    }
}  
