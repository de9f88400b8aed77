using System.Reflection;
using H.Games.BBQCoaster.Scripts.Gameplay.Player;
using UnityEngine;
using Xunit;

namespace BBQCoaster.Tests
{
    public class PlayerHealthTests
    {
        private static PlayerHealthController Health(float max, float step)
        {
            Host.Clear();
            var go = new GameObject("health");
            go.SetActive(false);
            var health = go.AddComponent<PlayerHealthController>();
            foreach (var (name, value) in new[] { ("maxHealth", max), ("healthStep", step) })
                typeof(PlayerHealthController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(health, value);
            go.SetActive(true);
            return health;
        }

        [Fact]
        public void DamageIsTakenInWholeStepsAndDeathComesBelowOneStep()
        {
            var health = Health(3, 1);
            var died = 0;
            health.OnPlayerDied += () => died++;

            health.Damage(1.5f);
            Assert.Equal(2, health.Health);
            health.Damage(1f);
            Assert.Equal(2, health.Health);
            health.Damage(1.5f);
            Assert.Equal(1, health.Health);
            Assert.Equal(0, died);

            health.Damage(1.2f);
            Assert.True(health.Health < 1);
            Assert.Equal(1, died);
        }
    }
}
