// Stand-in for Unity (UnityEngine): not the real engine. The uGUI components (Graphic, Image, Text, Button, Slider, Scrollbar, InputField) and Canvas, CanvasGroup; they keep state, draw nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : MonoBehaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : MonoBehaviour
    {
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material = new Material(); // never null, as Unity gives a default one

        // What CrossFadeColor/CrossFadeAlpha set (Unity fades the canvas renderer's tint, not `color`);
        // the fade ends at once here. The colour on screen is color * crossFadeColor.
        [NonSerialized] Color crossFadeColor = Color.white;
        public Color shownColor => new Color(color.r * crossFadeColor.r, color.g * crossFadeColor.g, color.b * crossFadeColor.b, color.a * crossFadeColor.a);

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            crossFadeColor = new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : crossFadeColor.a);
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            crossFadeColor = new Color(crossFadeColor.r, crossFadeColor.g, crossFadeColor.b, alpha);
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    // Base of the controls.
    public class Selectable : MonoBehaviour, IPointerDownHandler
    {
        // Makes this the EventSystem's selected object.
        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.currentSelectedGameObject = gameObject;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Select();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A left click on an enabled button invokes onClick.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!isActiveAndEnabled) return;
            onClick.Invoke();
        }
    }

    // Slider and Scrollbar: value runs from 0 to 1 (Unity's default range); setting it fires onValueChanged only when it changes.
    public abstract class ValueSelectable : Selectable
    {
        [SerializeField] float m_Value = 0f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Slider : ValueSelectable { }

    public class Scrollbar : ValueSelectable { }

    // Setting text fires onValueChanged with the new text only when it changes.
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
