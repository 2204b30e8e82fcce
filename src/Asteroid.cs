/*
 * An obstacle in the seed runner stage. When a Ship enters its trigger, it spawns an explosion and
 * costs one shield, or marks the ship destroyed if none are left. It then plays its sound and
 * deactivates itself.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    /// <summary>
    /// A hit spends one shield; with none left the ship is destroyed.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        // The cast assumes the current level is a SeedRunnerLevel.
        SeedRunnerLevel level = (SeedRunnerLevel)Core.Instance.CurrentLevel;
        SeedRunnerStage stage = level.SeedRunnerStage;
        Ship ship = collider.GetComponent<Ship>();

        if (ship != null)
        {
            Debug.Log("Trigger:  Ship/Asteroid");

            stage.SpawnExplosion(transform);
            if (Core.Instance.Shields > 0)
            {
                Core.Instance.ModifyShields(-1);
            }
            else
            {
                stage.ShipDestroyed = true;
            }

            AudioManager.Instance.FX.Play(ExplosionSound);

            // Deactivating the asteroid keeps it from hitting more than once.
            gameObject.SetActive(false);
        }
    }

    public AudioClip ExplosionSound;
}
