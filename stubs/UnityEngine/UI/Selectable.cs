// Engine stand-in for UnityEngine.UI.Selectable, ColorBlock and Button: interactable (and the interactable flag of
// parent CanvasGroups), the pointer state with the state-transition hook, and Button's onClick on a click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only fadeDuration is kept here; Unity's ColorBlock also holds the state colors and a color
    /// multiplier.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] private float m_FadeDuration;

        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Unity's enum also has a Selected state before Disabled; this stub has none, so Disabled
        /// is 3 here.
        /// </summary>
        protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Disabled = 3 }

        [SerializeField] private ColorBlock m_Colors = new ColorBlock { fadeDuration = 0.1f };
        [SerializeField] private bool m_Interactable = true;
        [NonSerialized] private bool isPointerInside;
        [NonSerialized] private bool isPointerDown;

        protected Selectable() { }

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                DoStateTransition(currentSelectionState, false);
            }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            isPointerInside = false;
            isPointerDown = false;
            DoStateTransition(SelectionState.Normal, true);
            base.OnDisable();
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, which applies the color tint, sprite swap or animation
        /// for the state.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        private void EvaluateAndTransitionToSelectionState()
        {
            if (IsActive()) DoStateTransition(currentSelectionState, false);
        }

        /// <summary>
        /// Unlike Unity, the stub does not make the pressed object the EventSystem's current
        /// selection.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button() { }

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
    }
}
