/*
 * Runs a scratch-card reward popup. Show resets the per-visit state, turns on the input blockers,
 * slides and rotates the window in, and starts ShowHelper. ShowHelper assigns a random possible
 * reward to each slot, then waits for Finished (the first card scratched) and for ContinuePressed.
 * It then enlarges and grants the chosen reward, waits until coin updates finish, and hides the
 * screen. Hide also clears the reward list, so every Show draws new rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardScreen : SingletonScript<RewardScreen> {
    public UIButton continueButton;

    public AudioClip presentWinningsClip;

    public ScratchOffItem[] scratchOffItems;
    private ScratchOffItem choosenItem;
    public Transform[] rewardTransforms;

    public Transform rewardViewTransform;
    public Transform windowTransform;
    public AnimationCurve slideInCurve;

    public Collider inputBlocker;

    private bool visible;
    public bool Visible {
        get {
            return visible;
        }
    }

    /// <summary>
    /// Set by the first Finished call. It releases ShowHelper's first wait and makes later Finished
    /// calls do nothing until Show resets it.
    /// </summary>
    private bool hasScratched;
    private ScratchReward scratchReward;

    private bool continuePressed;

    /// <summary>
    /// Filled in rewardTransforms order. Finished reads it by the card's index in scratchOffItems,
    /// so both arrays must list matching slots in the same order.
    /// </summary>
    private List<PossibleReward> possibleRewards = new List<PossibleReward>();

    /// <summary>
    /// Starts hidden, with both input blockers off.
    /// </summary>
    private void Awake() {
        Hide();
    }

    public void Hide() {
        Utilityx.SetVisibility(transform, false);
        visible = false;
        foreach (ScratchOffItem so in scratchOffItems) {
            so.Hide();
            so.GetComponent<AudioSource>().Stop();
        }
        inputBlocker.enabled = false;
        // The GameCamera blocker is touched only when a GameCamera exists in the scene.
        if (FindObjectOfType(typeof(GameCamera))) {
            SingletonScript<GameCamera>.i.inputBlocker.enabled = false;
        }

        possibleRewards.Clear();
    }

    /// <summary>
    /// Returns the ShowHelper coroutine, so a caller can yield on it until the screen has finished
    /// and hidden itself.
    /// </summary>
    public Coroutine Show() {
        visible = true;
        choosenItem = null;
        hasScratched = false;
        continuePressed = false;
        Utilityx.SetVisibility(transform, true);
        inputBlocker.enabled = true;
        if (FindObjectOfType(typeof(GameCamera))) {
            SingletonScript<GameCamera>.i.inputBlocker.enabled = true;
        }
        StartCoroutine(SlideInTransform(windowTransform, 1.2f, Vector3.up * 4));
        RotateIn.RotateInTransform(windowTransform, 0.9f, new Vector3(0, 0, 5));
        foreach (ScratchOffItem so in scratchOffItems) {
            so.Show();
        }
        continueButton.Hide();
        CoinUI.i.Show();
        // The 1.2 s first wait in ShowHelper matches the 1.2 s window slide started above.
        return StartCoroutine(ShowHelper(1.2f));
    }
      
    /// <summary>
    /// Starts the transform at its current local position plus startOffset and moves it back toward
    /// its original position as the curve rises. With an offset of 4 up, a curve value of 0 places
    /// it 4 units high, 0.5 places it 2 units high, and 1 returns it home.
    /// </summary>
    private IEnumerator SlideInTransform(Transform t, float length, Vector3 startOffset) {
        float timer = 0;

        Vector3 startPosition = t.localPosition;
        Vector3 targetPos = startPosition + startOffset;

        while (timer < length) {
            Vector3 newPos = Vector3.Lerp(targetPos, startPosition, slideInCurve.Evaluate(timer / length));
            t.localPosition = newPos;
            // Unscaled time makes the slide advance at real-time speed even when the game is
            // slowed.
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Each reward slot gets its icon texture from the store item matching the drawn reward's
    /// number.
    /// </summary>
    private IEnumerator ShowHelper(float waitTime) {
        foreach (Transform rt in rewardTransforms) {
            PossibleReward pr = SingletonScript<StoreManager>.i.PossibleReward();
            rt.GetComponent<Renderer>().material.mainTexture = SingletonScript<StoreManager>.i.ItemForID(pr.number).icon;
            possibleRewards.Add(pr);
        }
        yield return new WaitForSeconds(waitTime);
        while (!hasScratched) {
            yield return null;
        }
        // ContinuePressed sets this flag; it is cleared only by Show.
        while (!continuePressed) {
            yield return null;
        }
        // The reward is granted inside AnimateWinnings, so the coin wait below follows the grant.
        yield return StartCoroutine(AnimateWinnings(scratchReward));
        yield return new WaitForSeconds(0.2f);
        // Polls every frame until CurrencyManager reports its coin update has finished, then
        // lingers 1.5 s before hiding.
        while(SingletonScript<CurrencyManager>.i.CoinsAreUpdating()){
            yield return null;
        }
        yield return new WaitForSeconds(1.5f);
        CoinUI.i.Hide();
        Hide();
    }

    /// <summary>
    /// Grows the reward to 1.4 times its scale along a Hermite curve over 1.6 s of scaled time,
    /// then calls Give. For example, at 0.8 s the Hermite parameter is 0.5.
    /// </summary>
    private IEnumerator AnimateWinnings(ScratchReward reward) {
        float timer = 0;
        float length = 1.6f;
        Vector3 startPos = reward.transform.position;
        Vector3 startScale = reward.transform.localScale;
        SingletonScript<AudioManager>.i.PlayClip(presentWinningsClip, 1, Random.Range(0.9f, 1f));
        while (timer < length) {
            reward.transform.localScale = Vector3x.Hermite(startScale, startScale * 1.4f, timer / length);
            timer += Time.deltaTime;
            yield return null;
        }
        reward.Give();
    }

    /// <summary>
    /// The first card to finish wins. The card's index in scratchOffItems selects the matching
    /// entry in possibleRewards for the ScratchReward.
    /// </summary>
    public void Finished(ScratchOffItem so) {
        if (hasScratched)
            return;
        choosenItem = so;
        hasScratched = true;
        continueButton.Show();
        for (int a = 0; a < scratchOffItems.Length; a++) {
            if (scratchOffItems[a] == so) {
                scratchReward = new ScratchReward(possibleRewards[a].number, scratchOffItems[a].transform);
            }
        }
    }

    /// <summary>
    /// Disables every card except the one given.
    /// </summary>
    public void DisableOthers(ScratchOffItem so) {
        foreach (ScratchOffItem tso in scratchOffItems) {
            if (tso != so)
                tso.Disable();
        }
    }

    private void ContinuePressed(){
        continuePressed = true;
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
        choosenItem.HidePlane();
        continueButton.Hide();
        // Packs today's date into a yyyymmdd integer: year times 10000, plus month times 100, plus
        // day. For example, month 3 and day 9 add 309.
        int today = System.DateTime.Today.Year * 10000 + System.DateTime.Today.Month * 100 + System.DateTime.Today.Day;
        PlayerPrefs.SetInt("LastLaunchDate", today);
    }
}
