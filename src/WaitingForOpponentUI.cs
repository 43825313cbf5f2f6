/*
 * Shows or hides its object by toggling this object's Renderer; Awake starts it hidden.
 */
using UnityEngine;

public class WaitingForOpponentUI : SingletonScript<WaitingForOpponentUI> {

    private void Awake() {
        Hide();
    }

    public void Show() {
        GetComponent<Renderer>().enabled = true;
    }

    public void Hide() {
        GetComponent<Renderer>().enabled = false;
    }

}
