/*
 * Holds one configured sound: its type key, clips, pitches and volume, plus cursors for the next
 * clip and the next pitch. GetNextClip and GetNextPitch choose a picking strategy from the
 * serialized order settings. Each strategy moves its cursor with wraparound. Both cursors start at
 * -1, and ResetPitch puts the pitch cursor back there. An empty list yields a null clip or a pitch
 * of 1.
 */
using System;
using System.ComponentModel;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Sound
{
    [Serializable]
    public class SoundData
    {
        /// <summary>
        /// The explicit numbers split the types into groups. Unity stores serialized enums as
        /// integers, so renumbering would change which type existing assets point to.
        /// </summary>
        public enum SoundTypeEnum
        {
            SimpleLanding,
            PerfectLanding,
            CrashLanding,

            LavaCrash,

            PlayerDamage = 10,
            PlayerDeath,
            TrolleyEngine = 20,

            ScoreUpdated = 30,
            HighScoreReached,
            LoopScored,
            CollectSoftCurrency,
            ObstacleBonus,
            WarningSign,

            Flying
        }

        private enum PlayOrderEnum
        {
            Ordered,
            Random
        }

        private enum PitchOrderEnum
        {
            Ascending,
            Descending,
            Random
        }

        [SerializeField] private SoundTypeEnum type;
        [SerializeField] private PlayOrderEnum playOrder;
        [SerializeField] private AudioClip[] clips;
        [SerializeField] private PitchOrderEnum pitchOrder;
        [SerializeField] private float[] pitches;
        [SerializeField] private float volume = 0.5f;

        /// <summary>
        /// -1 means nothing picked yet, so the first ordered pick lands on index 0.
        /// </summary>
        private int currentClip = -1;
        private int currentPitch = -1;

        public SoundTypeEnum Type
        {
            get { return type; }
        }

        public float Volume
        {
            get { return volume; }
        }

        public float[] Pitches
        {
            get { return pitches; }
            set { pitches = value; }
        }

        public AudioClip GetNextClip()
        {
            switch (playOrder)
            {
                case PlayOrderEnum.Ordered: return GetNextOrderedClip();
                case PlayOrderEnum.Random: return GetNextRandomClip();
                // Thrown for any stored value that matches no known order.
                default: throw new InvalidEnumArgumentException();
            }
        }

        private AudioClip GetNextOrderedClip()
        {
            if (clips.Length <= 0)
            {
                return null;
            }

            currentClip++;
            currentClip %= clips.Length;

            return clips[currentClip];
        }

        private AudioClip GetNextRandomClip()
        {
            if (clips.Length <= 0)
            {
                return null;
            }

            // Random.Range with int arguments excludes the upper bound, so the step is 1 to
            // Length−1 and the same clip never plays twice in a row when there are several. With 3
            // clips and the cursor at 0, the next clip is 1 or 2. With one clip, Range(1,1)
            // returns 1 and the index wraps back to 0.
            currentClip += UnityEngine.Random.Range(1, clips.Length);
            currentClip %= clips.Length;

            return clips[currentClip];
        }

        public float GetNextPitch()
        {
            switch (pitchOrder)
            {
                case PitchOrderEnum.Ascending: return GetNextAscendingPitch();
                case PitchOrderEnum.Descending: return GetNextDescendingPitch();
                case PitchOrderEnum.Random: return GetNextRandomPitch();
                default: throw new InvalidEnumArgumentException();
            }
        }

        private float GetNextAscendingPitch()
        {
            if (pitches.Length <= 0)
            {
                return 1f;
            }

            currentPitch++;
            currentPitch %= pitches.Length;

            return pitches[currentPitch];
        }

        private float GetNextDescendingPitch()
        {
            if (pitches.Length <= 0)
            {
                return 1f;
            }

            // From the initial -1, the cursor steps to -2 and wraps to the last entry. With 3
            // pitches the order is 2, 1, 0, 2.
            currentPitch--;
            if (currentPitch < 0)
            {
                currentPitch = pitches.Length - 1;
            }

            return pitches[currentPitch];
        }

        private float GetNextRandomPitch()
        {
            if (pitches.Length <= 0)
            {
                return 1f;
            }

            // Uses the same non-repeating step as the random clip. From -1, the first pick falls
            // between 0 and Length−2.
            currentPitch += UnityEngine.Random.Range(1, pitches.Length);
            currentPitch %= pitches.Length;

            return pitches[currentPitch];
        }

        /// <summary>
        /// Afterwards the next ascending pick returns index 0 and the next descending pick returns
        /// the last index; the clip cursor is unaffected.
        /// </summary>
        public void ResetPitch()
        {
            currentPitch = -1;
        }
    }
}
