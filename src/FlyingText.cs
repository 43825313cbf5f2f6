/*
 * Animates pooled pop-up text that FlyingTextManager hands out and takes back. Spawn shows it and
 * scales it up. Animate plays the show sound, floats the text up, waits, and fades it unless
 * shouldFly is set, then returns it to the manager. The manager calls Despawn, which re-parents it
 * and its particles for reuse.
 */
using UnityEngine;
using System.Collections;

public class FlyingText : MonoBehaviour {

	public float visibleTime = 0.8f;
	public float fadeTime = 0.8f;
	public CCText text;
	public CCText text2;
	public Transform backgroundTransform;
	public Transform particlesTransform;
	public int teamNum;
	public bool isPowerup;
	public Transform[] fadeTransforms;
	public Transform[] fadeToBlackTransforms;
	public Vector2 flyTarget;
	public bool shouldFly;
	public bool shouldFloatUp = true;
	[HideInInspector]
	public AudioClip showClip;
	public AudioClip flyClip;
	public float flyTime;

	private Vector3 startScaleVec1;
	private Vector3 startScaleVec2;
	private AudioSource audioSource;
	private Color backgroundCol;
	public bool berpOut = true;
	
	void Awake() {
		// On a 1920x1080 screen, the fly target is the screen point (345.6, 972).
		flyTarget = new Vector2(Screen.width*0.18f, Screen.height*0.9f);
		startScaleVec1 = text.transform.localScale;
		startScaleVec2 = text2.transform.localScale;

		audioSource = GetComponent<AudioSource>();
	}

	public void Spawn() {
		shouldFly = false;
		Utilityx.SetVisibility(transform, true);
		Utilityx.EmitRecursively(transform, true);
		// Started by name, so StopCoroutine("BerpHelper") can stop it.
		StartCoroutine("BerpHelper");
	}
			
	public void Despawn() {
		// Puts it back under the manager with its local pose reset, so the next Spawn starts from
		// a known place.
		transform.parent = FlyingTextManager.i.transform;
		transform.transform.localPosition = Vector3.zero;
		transform.transform.localRotation = Quaternion.identity;
		if (particlesTransform) {
			// Takes back the particles that AnimateHelper detached.
			particlesTransform.parent = transform;
			particlesTransform.transform.localPosition = Vector3.zero;
			particlesTransform.transform.localRotation = Quaternion.identity;
		}
	}

	void Update() {
		// The text drifts up 1.2 units a second on every frame, on top of any coroutine movement.
		transform.position += Vector3.up * 1.2f * Time.deltaTime;
	}

	public void Animate() {
		if (showClip != null) {
			audioSource.clip = showClip;
			audioSource.Play();
		}
		StartCoroutine(AnimateHelper());
	}
	
	IEnumerator AnimateHelper() {
		if (particlesTransform != null) {
			// The particles are detached so they stay where they were emitted while the text
			// moves.
			particlesTransform.parent = null;
		}
		
		if (shouldFloatUp)
			yield return StartCoroutine(FloatUpHelper(0.4f));

		yield return new WaitForSeconds(visibleTime);

		// The text is unparented before it fades or flies, so the old parent's motion no longer
		// carries it.
		transform.parent = null;
		
		if (!shouldFly)
			yield return StartCoroutine(FadeOutHelper(fadeTime));
		FlyingTextManager.i.Despawn(this);
	}

	IEnumerator FloatUpHelper(float length) {		
		float timer = 0f;
		Vector3 startPos = transform.localPosition;
		Renderer textRenderer = text.GetComponent<Renderer>();
		while (timer < length) {
			float alpha = (timer/length);			
			Vector3 pos = transform.localPosition;
			// Over 0.4 s the local y rises 1.3 units while the text fades in from transparent
			// white.
			pos.y = Mathfx.Berp(startPos.y, startPos.y + 1.3f, alpha);
			transform.localPosition = pos;
			textRenderer.material.color = Color.Lerp(Colorx.transparentWhite, Color.white, alpha);
			// Unscaled time keeps the float-up at real-time speed when the game is slowed or paused.
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
	}

	IEnumerator FlyHelper() {
		float timer = 0f;
		Vector3 startPos = transform.position;
		Camera mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		float dist = Vector3.Distance(transform.position, mainCamera.transform.position);
		Vector3 targetPosition = mainCamera.ScreenToWorldPoint(new Vector3(flyTarget.x, flyTarget.y, dist));
		float length = flyTime;
		// When flyTime is 0, the time scales with distance: 0 units gives 0.05 s, 10 or more gives
		// 0.6 s, and 5 units gives 0.325 s.
		if (length == 0) {
			length = Mathf.Lerp(0.05f, 0.6f, Mathf.InverseLerp(0, 10, (transform.position - targetPosition).magnitude));
		}

		while (timer < length) {
			// The target is recomputed on each frame so it tracks the camera if the camera moves.
			targetPosition = mainCamera.ScreenToWorldPoint(new Vector3(flyTarget.x, flyTarget.y, dist));
			transform.position = Vector3.Lerp(startPos, targetPosition, timer/length);
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
	}
	
	IEnumerator FadeOutHelper(float length) {
		if (berpOut)
			BerpOut.BerpOutTransform(text.transform, length+0.3f, 1.4f);
		foreach (Transform t in fadeTransforms) {
			// Each listed transform needs a Renderer; its alpha goes to 0, then the colour is
			// restored and the renderer turned off.
			FadeColor c = FadeColor.FadeTransform(t, length, t.GetComponent<Renderer>().material.color, new Color(t.GetComponent<Renderer>().material.color.r, t.GetComponent<Renderer>().material.color.g, t.GetComponent<Renderer>().material.color.b, 0f));
			c.revertColor = true;
			c.disableRenderer = true;
		}
		
		foreach (Transform t in fadeToBlackTransforms) {
			FadeColor c = FadeColor.FadeTransform(t, length, t.GetComponent<Renderer>().material.color, Color.black);
			c.revertColor = true;
			c.disableRenderer = true;
		}

		// The extra 0.2 s lets the fades finish before the caller despawns the text.
		yield return new WaitForSeconds(length+0.2f);
	}

	IEnumerator BerpHelper() {
		float length = 0.45f;
		float timer = 0f;
		Transform textTrans1 = text.transform;
		Transform textTrans2 = text2.transform;
		while (timer < length) {
			// Both texts grow from 1% of their Awake scale to full scale over 0.45 s.
			textTrans1.localScale = Vector3x.Berp(startScaleVec1 * 0.01f, startScaleVec1, timer/length);
			textTrans2.transform.localScale = Vector3x.Berp(startScaleVec2 * 0.01f, startScaleVec2, timer/length);
			// smoothDeltaTime evens out frame spikes so the growth looks steady.
			timer += Time.smoothDeltaTime;
			yield return null;
		}
		text.transform.localScale = startScaleVec1;
		text2.transform.localScale = startScaleVec2;
	}
}
