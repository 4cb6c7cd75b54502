/// <summary>
/// Holds the player's body, which PlayerBody.Awake stores here through PiperMain.p.
/// </summary>
public class Game {
    public PlayerBody playerObject;
}
