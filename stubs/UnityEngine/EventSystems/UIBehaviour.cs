// Engine stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with the lifecycle
// messages as overridable methods and IsActive().
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
