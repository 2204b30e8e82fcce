/*
 * Pickup trigger: when a collider carrying a Ship enters, it adds one to the current seed-runner
 * stage's seed count, spawns the stage's seed effect, plays PickupSound and deactivates itself;
 * other colliders are ignored.
 */
using UnityEngine;

public class Seed : MonoBehaviour
{    
    private void OnTriggerEnter(Collider collider)
    {
        SeedRunnerLevel level = (SeedRunnerLevel)Core.Instance.CurrentLevel;
        SeedRunnerStage stage = level.SeedRunnerStage;
        Ship ship = collider.GetComponent<Ship>();

        if (ship != null)
        {
            Debug.Log("Trigger:  Ship/Seed");
            
            stage.SeedsCollected += 1;
            stage.SpawnSeedEffect(transform);

            AudioManager.Instance.FX.Play(PickupSound);

            gameObject.SetActive(false);
        }
    }

    public AudioClip PickupSound;
}
