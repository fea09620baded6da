// Stand-in for the Unity engine's UI: Selectable, Toggle (isOn raises onValueChanged), Text and Image.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool _isOn = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => _isOn;
            set
            {
                // Unlike Unity's Toggle, no graphic or toggle group is updated here; only the
                // event fires.
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
