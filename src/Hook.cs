using UnityEngine;

/// <summary>
/// On the hook: a fish that touches it is hooked and drawn up by PlayerController; a shark eats the worm
/// instead. Nothing happens while a fish is hooked or the line is pulled.
/// </summary>
public class Hook : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other) {
        var player = PlayerController.Instance;
        var fish = other.GetComponent<Fish>();
        if (player.hooked || player.pull || fish == null)
            return;

        if (fish.shark) {
            GetComponent<SpriteRenderer>().color = Color.red;
            player.pull = true;
            GameManager.Instance.PlayOneShotEatSound();
            player.Failure();
        }
        else {
            fish.hooked = true;
            player.hooked = true;
            player.hookedObject = other.gameObject;
        }
    }
}
