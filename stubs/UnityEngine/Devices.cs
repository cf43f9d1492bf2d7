// Stands in for the Unity engine's devices: nothing is drawn or played. Sounds and videos write a
// line to the log (standard error); animators, particles and lines keep what they are told; the
// text picture of PlayerLoop shows sprites, images and texts. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public float volume = 1;

        public float pitch = 1;

        // Music plays from the first frame, after the scene's Start calls have set its volume.
        public bool playOnAwake;

        private bool myPlayedOnAwake;

        public void Play()
        {
            Console.Error.WriteLine("sound " + (clip ? clip.name : name) + ", volume " + volume);
        }

        private void Update()
        {
            if (playOnAwake && !myPlayedOnAwake)
            {
                myPlayedOnAwake = true;
                Play();
            }
        }
    }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();

        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public int playedState = -1;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void Play(int stateNameHash)
        {
            playedState = stateNameHash;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Draws the first letter of its object's name in the text picture.
    /// </summary>
    public class SpriteRenderer : Behaviour
    {
    }

    public class LineRenderer : Component
    {
        public readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }
}

namespace UnityEngine.Video
{
    /// <summary>
    /// Plays a blank placeholder of the given length while enabled, then raises loopPointReached
    /// and plays it again.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public double length;

        private float myVolume = 1;

        private double myTime = -1;

        public float GetDirectAudioVolume(ushort trackIndex)
        {
            return myVolume;
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
            myVolume = volume;
        }

        private void Update()
        {
            if (myTime < 0)
            {
                myTime = 0;
                Console.Error.WriteLine("video " + name + ", volume " + myVolume);
            }
            myTime += Time.deltaTime;
            if (myTime >= length)
            {
                myTime -= length;
                loopPointReached?.Invoke(this);
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Draws the first letter of its object's name while its colour is not transparent.
    /// </summary>
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Writes its text in the text picture.
    /// </summary>
    public class Text : Behaviour
    {
        public string text = "";

        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Spaces its active children one unit apart along x.
    /// </summary>
    public class HorizontalLayoutGroup : Behaviour
    {
        private void Update()
        {
            int slot = 0;
            foreach (Transform child in transform.myChildren)
            {
                if (child.gameObject.activeSelf)
                {
                    child.localPosition = new Vector3(slot++, child.localPosition.y, 0);
                }
            }
        }
    }
}
