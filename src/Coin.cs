/*
 * A pickup in the seed runner stage. A Ship entering its trigger adds one to the stage's coin
 * count, spawns the effect, plays PickupSound and deactivates the coin, so it counts once.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        SeedRunnerLevel level = (SeedRunnerLevel)Core.Instance.CurrentLevel;
        SeedRunnerStage stage = level.SeedRunnerStage;
        Ship ship = collider.GetComponent<Ship>();

        if (ship != null)
        {
            Debug.Log("Trigger:  Ship/Coin");

            stage.CoinsCollected += 1;
            stage.SpawnCoinEffect(transform);

            AudioManager.Instance.FX.Play(PickupSound);

            gameObject.SetActive(false);
        }
    }

    public AudioClip PickupSound;
}
