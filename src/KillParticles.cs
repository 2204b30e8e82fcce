/*
 * Destroys its game object once its particle system has stopped or is absent.
 */
using UnityEngine;

public class KillParticles : MonoBehaviour {

    void Update() {
        var particles = GetComponent<ParticleSystem>();
        if (particles == null || particles.isPlaying == false) {
            Destroy(gameObject);
        }
    }

}
