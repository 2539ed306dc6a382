// Unity engine stand-in: UI components (UnityEngine.UI), CanvasGroup and UnityEvent (data only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { mListeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in mListeners.ToArray()) a();
        }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        internal float mAlpha = 1;

        public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        internal Color mColor = Color.white;

        public virtual Color color { get { return mColor; } set { mColor = value; } }
    }

    public class Text : Graphic
    {
        internal string mText = "";

        public string text { get { return mText; } set { mText = value ?? ""; } }
    }

    public class Image : Graphic
    {
        internal Sprite mSprite;
        internal float mFillAmount = 1;

        public Sprite sprite { get { return mSprite; } set { mSprite = value; } }
        public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        internal Texture mTexture;

        public Texture texture { get { return mTexture; } set { mTexture = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        /// <summary>
        /// Button reacts to no input here: listeners run only when onClick.Invoke is called,
        /// whereas Unity's Button invokes onClick when the user clicks it.
        /// </summary>
        internal ButtonClickedEvent mOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return mOnClick; } set { mOnClick = value; } }
    }

    public class Scrollbar : Selectable
    {
        internal float mValue;

        public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
    }
}
