// Stands in for the Unity engine's keyframed curve (UnityEngine.AnimationCurve, Keyframe).
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(_keys, (k0, k1) => k0.time.CompareTo(k1.time));
        }

        // Flat tangents at both ends: a smooth step from start to end.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // Equal start and end times divide by zero here and give non-finite tangents. Unity's
            // Linear returns a one-key curve at timeStart instead.
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // Cubic Hermite between the neighbouring keys; before the first and after the last key the curve holds its end value.
        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
                return 0f;
            if (time <= _keys[0].time)
                return _keys[0].value;
            int last = _keys.Length - 1;
            if (time >= _keys[last].time)
                return _keys[last].value;

            int i = 1;
            while (_keys[i].time < time)
                i++;
            Keyframe k0 = _keys[i - 1], k1 = _keys[i];
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
