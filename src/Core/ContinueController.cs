/*
 * Places the coaster back at the start of the path for a new run or a continue. Reset rebuilds the
 * path and currency around the lead trolley's position, then over several frames disables the
 * follower joints, positions the trolleys, resets every IResettable child and the time scale, and
 * finally raises ForceUpdates. Prepare performs the same placement without rebuilding or touching
 * the time scale.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using H.Games.BBQCoaster.Scripts.Paths;
using CalsaLio.API;
using System.Collections;
using H.Games.BBQCoaster.Scripts.Configs;
using H.Games.BBQCoaster.Scripts.Gameplay.Currencies;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Core
{
    public class ContinueController : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField] private Vector3 startOffset;
        [SerializeField] public Vector3 FollowTrolleySpacing1;
        [SerializeField] public Vector3 FollowTrolleySpacing2;
        [Header("Dependencies")]
        [SerializeField] private PathController pathController;
        [SerializeField] private SoftCurrencyManager softCurrencyManager;
        [SerializeField] private TimeScaleController timeScaleController;
        [SerializeField] private Rigidbody2D[] trolleyBodies;

        /// <summary>
        /// Read from BBQCoasterCustomConfig in Start; if the config is missing it stays 0, and
        /// InitPlayerPosition then deactivates every trolley.
        /// </summary>
        private int numOfContinueTrolleys;
        
        /// <summary>
        /// Invoked without a null check at the end of Reset, so a listener must be attached before
        /// Reset runs.
        /// </summary>
        public UnityAction ForceUpdates;

        #region Methods
        private void Start()
        {
            var config = HApi.Utils.GetConfig<BBQCoasterCustomConfig>();

            if (config != null)
            {
                numOfContinueTrolleys = config.NumOfContinueTrolleys;
            }
            else
            {
                Debug.LogError("Custom config not found.");
            }
        }

        public IEnumerator Prepare()
        {
            DisableJoints();

            yield return null;
            
            InitPlayerPosition();

            yield return null;
            
            ResetChildren();
        }

        public IEnumerator Reset()
        {
            RebuilPath();
            DisableJoints();

            yield return null;

            InitPlayerPosition();

            yield return null;

            ResetChildren();

            yield return null;
            
            ResetTimeScale();

            ResetChildren();

            ForceUpdates.Invoke();
        }

        private void DisableJoints()
        {
            // Skips trolleyBodies[0] and expects every other entry to carry a Joint2D.
            for (int i = 1; i < trolleyBodies.Length; i++)
            {
                var joint = trolleyBodies[i].GetComponent<Joint2D>();
                joint.enabled = false;
            }
        }

        private void RebuilPath()
        {
            // Read before the trolleys are moved, so currency and path are rebuilt around where
            // the run stopped.
            Vector2 position = trolleyBodies[0].position;
            softCurrencyManager.ResetToPosition(position);
            pathController.RebuildForContinue(position);
        }

        private void InitPlayerPosition()
        {
            for (int i = 0; i < trolleyBodies.Length; i++)
            {
                Rigidbody2D trolleyBody = trolleyBodies[i];
                // With numOfContinueTrolleys 2 and three bodies, indexes 0 and 1 stay active and
                // index 2 is deactivated.
                trolleyBody.gameObject.SetActive(i < numOfContinueTrolleys);
            }
            
            Part part = pathController.FirstPart;
            Segment segment = part.FirstSegment;
            Vector3 position = segment.RealPosition;
            
            position += startOffset;
            // The lead trolley sits one spacing ahead, so the first follower lands exactly on
            // segment.RealPosition plus startOffset.
            position += FollowTrolleySpacing1;

            trolleyBodies[0].position = position;
            trolleyBodies[1].position = position - FollowTrolleySpacing1;
            // Indexes 1 and 2 are written unconditionally, so trolleyBodies needs at least three
            // entries even when fewer stay active.
            trolleyBodies[2].position = position - FollowTrolleySpacing1 - FollowTrolleySpacing2;

            // Spring distances match the spacing lengths, so the joints start at rest: a spacing
            // of (1,0,0) gives distance 1.
            trolleyBodies[1].GetComponent<SpringJoint2D>().distance 
                = FollowTrolleySpacing1.magnitude;
            trolleyBodies[2].GetComponent<SpringJoint2D>().distance
                = FollowTrolleySpacing2.magnitude;
        }

        private void ResetChildren()
        {
            foreach (var resettable in GetComponentsInChildren<IResettable>())
            {
                resettable.Reset();
            }
        }

        private void ResetTimeScale()
        {
            timeScaleController.Reset();
        }
        #endregion
    }
}
