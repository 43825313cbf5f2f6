/*
 * Plays a mystery box reveal. Show restores the box texture cached in Awake, pops the box in and
 * starts ShowHelper. ShowHelper shakes the box with sounds at random intervals, then swaps in the
 * item's icon, unlocks the item through StoreManager and finally shows the continue button. Hide
 * hides the visuals and clears the Visible flag.
 */
using System.Collections;
using UnityEngine;

public class MysteryBoxUI : SingletonScript<MysteryBoxUI>
{
    public Transform centerItem;
    public CCText titleText;
    public UIButton continueButton;
    public AudioClip mainClip;
    public AudioClip giveRewardClip;
    public AudioClip shakeClip;

    private bool visible = false;

    public bool Visible
    {
        get { return visible; }
    }

    public ItemShake itemShake;
    public ParticleSystem smokeParticles;

    private Texture2D mysteryBoxTex;

    private void Awake()
    {
        // The box's starting texture is cached so each Show can restore it after an earlier reveal
        // replaced it with an item icon.
        mysteryBoxTex = (Texture2D) centerItem.GetComponent<Renderer>().material.mainTexture;
        Hide();
    }

    public void Show(StoreItem newStoreItem)
    {
        centerItem.GetComponent<Renderer>().material.mainTexture = mysteryBoxTex;
        Utilityx.SetVisibility(transform, true);
        continueButton.Hide();
        BerpIn.BerpInTransform(centerItem, 0.5f, 0.001f);
        SingletonScript<UIManager>.i.powerupShow.Play();
        SingletonScript<AudioManager>.i.PlayClip(mainClip, 1f, 1f);
        titleText.Text = string.Empty;
        visible = true;
        StartCoroutine(ShowHelper(newStoreItem));
    }

    private IEnumerator ShowHelper(StoreItem newStoreItem)
    {
        var timer = 0f;
        const float length = 5f;
        var counter = 0;

        // Each gap is 0.6 to 1.2 seconds, and the loop exits once their sum reaches 5. That gives
        // between 5 shakes (all 1.2s: 4.8 after four) and 9 (all 0.6s: 4.8 after eight). From the
        // fifth shake on, jitter grows by 0.05 per shake.
        while (timer < length)
        {
            var random = Random.Range(0.6f, 1.2f);
            yield return new WaitForSeconds(random);
            timer += random;
            if (counter > 3)
            {
                itemShake.jitterAmount += 0.05f;
            }
            SingletonScript<AudioManager>.i.PlayClip(shakeClip, 1f, 1f);
            itemShake.Add((Vector3) (Random.insideUnitCircle*Random.Range(1.5f, 3f)));
            counter++;
        }

        yield return new WaitForSeconds(2f);

        itemShake.Stop();
        smokeParticles.Play();
        centerItem.GetComponent<Renderer>().material.mainTexture = newStoreItem.icon;
        BerpIn.BerpInTransform(centerItem, 0.5f, 0.001f);
        titleText.Text = "YOU'VE UNLOCKED...";
        SingletonScript<StoreManager>.i.UnlockItem(newStoreItem);
        SingletonScript<AudioManager>.i.PlayClip(giveRewardClip, Random.Range(0.8f, 1f), 1f);
        SingletonScript<UIManager>.i.powerupShow.Play();
        yield return new WaitForSeconds(0.5f);
        continueButton.Show();
    }

    public void Hide()
    {
        Utilityx.SetVisibility(transform, false);
        continueButton.Hide();
        visible = false;
    }

    [ContextMenu("Show")]
    public void TestShow()
    {
        // Editor test entry: Random.Range with ints excludes the upper bound, so any inventory
        // index can be picked, but the inventory must not be empty.
        Show(SingletonScript<StoreManager>.i.inventory[Random.Range(0, SingletonScript<StoreManager>.i.inventory.Length)]);
    }

    private void ContinuePressed(UIButton button)
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
        Hide();
    }
}
