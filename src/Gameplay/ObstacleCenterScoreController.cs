/*
 * Each frame, every obstacle from PathController's list is tested against the player's position.
 * The first time the player is inside an obstacle that is not yet used, the bonus event fires, a
 * "+N" text is sent, N is added to the score, and the obstacle is marked used. The obstacle is
 * then swapped for a burning object fetched from the pool. That object goes back to the pool after
 * particlesEmittingTime.
 */
using System.Collections;
using System.Collections.Generic;
using H.Games.BBQCoaster.Scripts.Paths;
using H.Games.BBQCoaster.Scripts.Paths.Config.Obstacles;
using H.Games.BBQCoaster.Scripts.Paths.Obstacle;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay
{
    public class ObstacleCenterScoreController: MonoBehaviour
    {
        [Header("Dependencies")]
        [SerializeField]
        private Rigidbody2D playerBody;
        [SerializeField]
        private ScoreController scoreController;
        [SerializeField]
        private PathController pathController;
        [SerializeField]
        private BurningObstaclesPool burningObstaclesPool;

        private List<Obstacle> obstacles;
        
        public UnityAction OnObstacleBonus;
        public UnityAction<string> OnTextDisplayed;
        
        private string bonusScoreText;

        [Header("Custom parameters")] 
        [SerializeField] 
        private float particlesEmittingTime = 3f;

        private void Awake()
        {
            // The list is fetched once here, and Update walks this same reference every frame.
            obstacles = pathController.GetObstaclesList();
        }

        private void Update()
        {
            foreach (var obstacle in obstacles)
            {
                if (obstacle.IsObstacleUsed() == false && obstacle.IsInsideObstacle(playerBody.transform.position))
                {
                    // These actions are invoked without a null check, so both need a subscriber
                    // before the player reaches an unused obstacle.
                    OnObstacleBonus();

                    var obstacleScore = obstacle.GetObstacleBonusScore();
                    bonusScoreText = $"+{obstacleScore}";
                    OnTextDisplayed(bonusScoreText);
                    
                    scoreController.IncreaseScore(obstacleScore);
                    
                    // Marking the obstacle used makes the IsObstacleUsed test skip it on later
                    // frames, so each obstacle pays out once.
                    obstacle.MarkAsUsed();

                    var burningObs = burningObstaclesPool.FetchBurningObstacle();
                    
                    obstacle.ReplaceWithBurningOne(burningObs);

                    // The coroutine runs on this component, so disabling it also stops pending
                    // returns to the pool.
                    StartCoroutine(ClearAfterAnimation(burningObs));
                }
            }
        }

        private IEnumerator ClearAfterAnimation(GameObject burningObstacle)
        {
            yield return new WaitForSeconds(particlesEmittingTime);
            // this is a kind of animation, wait until it is finished
            BurningObstaclesPool.ReturnBurningObstacle(burningObstacle);
        }
    }
}
