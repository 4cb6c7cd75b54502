using UnityEngine;

/// <summary>
/// The game's root script. Woken first, it makes the Game that the other scripts reach through p.
/// </summary>
public class PiperMain : MonoBehaviour {
    public static PiperMain p;

    public Game game;

    private void Awake() {
        p = this;
        game = new Game();
    }
}
