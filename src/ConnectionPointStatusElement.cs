/*
 * A HUD row of three labels showing a connection point's direction, fluid and status message. The
 * status label carries a "correct" or "incorrect" class, and the whole element can carry a
 * highlight class. SetCorrectness applies the status class only when the state changes, while
 * SetNeutral clears it and re-arms the next SetCorrectness call.
 */
using UnityEngine.UIElements;

public class ConnectionPointStatusElement : VisualElement
{
    public new class UxmlFactory : UxmlFactory<ConnectionPointStatusElement, UxmlTraits> { }

    /// <summary>
    /// Each property looks up its child label by name on every access; the labels exist because the
    /// constructor adds them.
    /// </summary>
    public string direction
    {
        get => this.Q<Label>("direction").text;
        set => this.Q<Label>("direction").text = value;
    }
    public string fluid
    {
        get => this.Q<Label>("fluid").text;
        set => this.Q<Label>("fluid").text = value;
    }
    
    public string msg
    {
        get => this.Q<Label>("status").text;
        set => this.Q<Label>("status").text = value;
    }

    /// <summary>
    /// Last status class applied; it only has meaning while initialized is true.
    /// </summary>
    private bool correctness;
    private bool initialized;

    public ConnectionPointStatusElement()
    {
        Add(new Label { name = "direction" });
        this.Q<Label>("direction").AddToClassList("hud-text");
        Add(new Label { name = "fluid" });
        this.Q<Label>("fluid").AddToClassList("hud-text");
        Add(new Label { name = "status" });
        this.Q<Label>("status").AddToClassList("hud-text");
    }

    public void SetCorrectness(bool state)
    {
        // initialized forces the first call, and the first after SetNeutral, to apply a class, even
        // when state matches the default false.
        if (state != correctness || !initialized)
        {
            // Reset classes
            this.Q<Label>("status").RemoveFromClassList("incorrect");
            this.Q<Label>("status").RemoveFromClassList("correct");

            // Update to new state
            this.Q<Label>("status").AddToClassList(state ? "correct" : "incorrect");
            correctness = state;
            initialized = true;
        }
    }

    public void SetNeutral()
    {
        this.Q<Label>("status").RemoveFromClassList("incorrect");
        this.Q<Label>("status").RemoveFromClassList("correct");
        correctness = false;
        initialized = false;
    }

    /// <summary>
    /// Toggles the class on the whole element rather than on the status label, independently of the
    /// correctness classes.
    /// </summary>
    public void SetHighlighted(bool highlighted) {
        if (highlighted)
            AddToClassList("fluid-highlighted");
        else
            RemoveFromClassList("fluid-highlighted");
    }
}
