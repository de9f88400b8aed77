/*
 * Holds the player's health, starting at maxHealth on Awake and on Reset. Damage is first cut down
 * to a whole number of healthSteps and then subtracted. Death happens once less than one step
 * remains, or when Kill sets health to zero. Each change is reported through
 * OnPlayerHealthUpdated. After OnPlayerDied fires, the dead flag blocks further damage and kills
 * until the next Reset.
 */
using H.Games.BBQCoaster.Scripts.Gameplay.Common;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Player
{
    public class PlayerHealthController: MonoBehaviour, IResettable
    {
        public UnityAction<float> OnPlayerHealthUpdated;
        public UnityAction OnPlayerDied;

        [SerializeField]
        private float maxHealth;
        [SerializeField]
        private float healthStep;

        private float health;
        private bool dead;
        
        public float MaxHealth => maxHealth;
        public float Health => health;

        private void Awake()
        {
            Init();
        }

        public void Reset()
        {
            Init();
        }

        private void Init()
        {
            health = maxHealth;
            dead = false;
        }

        public void Kill()
        {
            // The guard makes Kill do nothing once the player is dead or already at zero health.
            if (!dead && health > Mathf.Epsilon)
            {
                health = 0;
                if (OnPlayerHealthUpdated != null)
                {
                    OnPlayerHealthUpdated(health);
                }
                ProcessDeath();    
            }
        }

        public void Damage(float damage)
        {
            if (!dead && health > Mathf.Epsilon)
            {
                damage = GetNormalizedDamage(damage);
                if (damage > Mathf.Epsilon)
                {
                    health -= damage;
                    if (OnPlayerHealthUpdated != null)
                    {
                        OnPlayerHealthUpdated(health);
                    }
                    // With a step of 1 and health 3: a damage of 3.2 becomes 3, leaving 0, and the
                    // player dies. A damage of 2.5 becomes 2, leaving 1, and the player survives.
                    if (health < healthStep - Mathf.Epsilon)
                    {
                        ProcessDeath();
                    }                    
                }
            }
        }

        /// <summary>
        /// Adds whole steps while the total is still below damage minus one step. With a step of 1,
        /// 2.5 gives 2, 3.2 gives 3, exactly 3 gives 2, and 1 gives 0, which Damage then ignores.
        /// </summary>
        private float GetNormalizedDamage(float damage)
        {
            var normalized = 0f;
            while (normalized < damage - healthStep)
            {
                normalized += healthStep;
            }
            return normalized;
        }

        private void ProcessDeath()
        {
            if (OnPlayerDied!= null)
            {
                // Listeners run before dead is set, so an IsDead call from inside the handler
                // still returns false.
                OnPlayerDied();
            }
            dead = true;
        }

        public bool IsDead()
        {
            return dead;
        }
    }
}
