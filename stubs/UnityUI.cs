// Stand-in for Unity's Animation and AudioSource (they record what was played), the UI
// components (Text, Image, Button, ScrollRect) and the EventSystems pointer interfaces.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animation and AudioSource record the names they are asked to play, and nothing ends by
    /// itself: playing and isPlaying stay set until Stop, whereas Unity clears them when a clip
    /// that does not loop finishes.
    /// </summary>
    public class Animation : Behaviour
    {
        /// <summary>The clip names this animation holds; Play(name) of any other name fails.</summary>
        public List<string> clips = new List<string>();
        public AnimationClip clip;
        [System.NonSerialized] public string playing;
        [System.NonSerialized] public List<string> played = new List<string>();

        public bool isPlaying { get { return playing != null; } }

        public bool Play()
        {
            string name = clip != null ? clip.name : (clips.Count > 0 ? clips[0] : null);
            return name != null && Play(name);
        }

        public bool Play(string animation)
        {
            if (!clips.Contains(animation) && (clip == null || clip.name != animation))
            {
                return false;
            }
            playing = animation;
            played.Add(animation);
            return true;
        }

        public void Stop()
        {
            playing = null;
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        [System.NonSerialized] public bool isPlaying;
        [System.NonSerialized] public List<string> played = new List<string>();

        public void Play()
        {
            if (clip != null)
            {
                isPlaying = true;
                played.Add(clip.name);
            }
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
            {
                played.Add(oneShot.name);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Blank art has no size of its own, so the rect keeps its size.</summary>
        public void SetNativeSize()
        {
        }
    }

    /// <summary>
    /// Unlike Unity's Button, this one has no onClick event.
    /// </summary>
    public class Button : MonoBehaviour
    {
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId;
        public Vector2 position;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
