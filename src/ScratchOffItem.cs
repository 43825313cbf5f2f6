/*
 * A scratch-card button that turns mesh vertices transparent where the pointer drags over them.
 * Awake copies the mesh's vertex, UV and triangle arrays, and Show writes them back with every
 * vertex color reset to white. While the pointer is held on the card, InputDown clears vertices
 * near the hit point and drives a scratch sound from drag speed. It also tells RewardScreen to
 * disable the other cards the first time scratching starts. InputUp counts the cleared vertices
 * and reports the card finished once more than three quarters are gone.
 */
using System;
using UnityEngine;

public class ScratchOffItem : UIButton
{
    public MeshFilter meshFilter;
    public bool isScratching;
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector2[] uvs;
    private int[] triangles;
    private Color[] meshColors;
    private float speedAve;
    private Vector3 lastPos = Vector3.zero;

    /// <summary>
    /// Keeps private copies of the original geometry so Show can reapply them. It also fills a
    /// color per vertex, which is what the scratching edits.
    /// </summary>
    void Awake()
    {
        mesh = meshFilter.mesh;
        vertices = new Vector3[mesh.vertices.Length];
        uvs = new Vector2[mesh.uv.Length];
        triangles = new int[mesh.triangles.Length];
        meshColors = new Color[mesh.vertices.Length];

        Array.Copy(mesh.vertices, vertices, mesh.vertices.Length);
        Array.Copy(mesh.uv, uvs, mesh.uv.Length);
        Array.Copy(mesh.triangles, triangles, mesh.triangles.Length);

        for (int i = 0; i < vertices.Length; i++)
        {
            meshColors[i] = Color.white;
        }
    }

    void Start()
    {
        raycastCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        Hide();
    }

    /// <summary>
    /// Restores an unscratched card: all vertex colors go back to white and the material tint
    /// returns from Disable's gray.
    /// </summary>
    public override void Show()
    {
        base.Show();
        isScratching = false;

        for (int i = 0; i < vertices.Length; i++)
        {
            meshColors[i] = Color.white;
        }

        GetComponent<Renderer>().material.color = Color.white;
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.colors = meshColors;
        meshFilter.mesh = mesh;
    }

    /// <summary>
    /// Polls pointer state each frame instead of using events. Each press that stays on this card's
    /// layer and object calls InputDown every frame. Sliding off ends the press early with
    /// InputUp(false). Releasing while still clicking calls InputUp(true).
    /// </summary>
    public override System.Collections.IEnumerator HandleInput()
    {
        yield return new WaitForSeconds(.2f * Time.timeScale);
        while (true)
        {
            while (!Inputx.InputDown())
            {
                yield return null;
            }

            while (Inputx.InputDown())
            {
                Ray touchRay = raycastCamera.ScreenPointToRay(Inputx.InputPosition());
                // Limits the raycast to this object's own layer, so colliders on other layers
                // cannot block it.
                LayerMask layerMask = 1 << gameObject.layer;

                RaycastHit hitDetails = new RaycastHit();
                if (Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask))
                {
                    if (hitDetails.transform.gameObject == gameObject)
                    {
                        InputDown(hitDetails);
                    }
                    else if (clicking)
                    {
                        InputUp(false);
                    }
                }
                else if (clicking)
                {
                    InputUp(false);
                }

                yield return null;
            }

            if(clicking)
                InputUp(true);
        }
    }

    /// <summary>
    /// Greys out the card and stops its sound, input coroutine and colliders, so it can no longer
    /// be scratched.
    /// </summary>
    public void Disable()
    {
        GetComponent<Renderer>().material.color = Color.gray;
        GetComponent<AudioSource>().Stop();
        StopCoroutine("HandleInput");
        Utilityx.SetCollider(transform, false);
        visible = false;
    }

    /// <summary>
    /// The first hit of a scratch session tells RewardScreen about this card. Later hits only
    /// erase.
    /// </summary>
    public override void InputDown(RaycastHit hitDetails)
    {
        if(!isScratching) {
            SingletonScript<RewardScreen>.i.DisableOthers(this);
            isScratching = true;
        }

        // Scratch radius is 0.05 world units. Comparing squared distances (0.0025) avoids a square
        // root per vertex.
        float scratchRadiusSquared = .05f * .05f;

        for(int i = 0; i < vertices.Length; i++) {
            Vector3 vertexInWorldSpace = transform.TransformPoint(vertices[i]);
            if((hitDetails.point - vertexInWorldSpace).sqrMagnitude < scratchRadiusSquared) {
                // Black with zero alpha marks a vertex as erased. InputUp tests the red channel to
                // count these.
                meshColors[i] = new Color(0f, 0f, 0f, 0f);
            }
        }

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.colors = meshColors;
        meshFilter.mesh = mesh;

        // Starting playback uses a near-silent volume. While already playing, volume and pitch
        // follow a smoothed drag speed.
        if(!GetComponent<AudioSource>().isPlaying) {
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().volume = .01f;
        }
        else {
            Vector3 deltaPos = Inputx.InputPosition() - lastPos;
            // After a release, lastPos is zero, so the first frame of a new drag counts as no
            // movement rather than a jump from the origin.
            if(lastPos == Vector3.zero) deltaPos = Vector3.zero;

            // speedAve is an exponentially smoothed squared screen-space distance per frame. For
            // example, speedAve 6 gives volume 6/15 = 0.4 and pitch 6/20 = 0.3, which is clamped
            // up to 0.8.
            speedAve = Mathf.Lerp(speedAve, deltaPos.sqrMagnitude, 10f * Time.deltaTime);
            GetComponent<AudioSource>().volume = Mathf.Clamp(speedAve / 15f, .05f, .8f);
            GetComponent<AudioSource>().pitch = Mathf.Clamp(speedAve / 20f, .8f, 1f);

            lastPos = Inputx.InputPosition();
        }

        clicking = true;
    }

    /// <summary>
    /// Runs on every release or slide-off, whether or not the card is done. It stops the sound and
    /// clears lastPos for the next drag.
    /// </summary>
    public override void InputUp(bool finished)
    {
        float fractionCleared = 0f;
        int total = vertices.Length;
        int numErased = 0;
        for(int i = 0; i < vertices.Length; i++) {
            if(meshColors[i].r < .01f) numErased++;
        }

        fractionCleared = (float)numErased / (float)total;

        clicking = false;
        GetComponent<AudioSource>().Stop();
        lastPos = Vector3.zero;

        // For example, 80 of 100 vertices erased gives 0.8 > 0.75, so RewardScreen is told this
        // card is finished. 75 of 100 is not enough.
        if(fractionCleared > .75f) {
            SingletonScript<RewardScreen>.i.Finished(this);
        }
    }
	
    public void HidePlane()
    {
        GetComponent<Renderer>().enabled = false;
    }
}
