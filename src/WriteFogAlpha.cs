/*
 * Keeps a fog-of-war overlay for the globe. WriteAnArea clears fog around a world point by raising
 * pixel alpha in the "_PathMask" texture, and Reset copies originaltexture back over it. StartFog
 * clears fog around human nations, plays a timed series of sounds and fades the fog renderer in,
 * while EndFogOfWar fades it out. The two coroutines cancel each other through short-lived flags
 * set by the CoroutineKiller methods. Game-state hooks end the fog on stop, and the mask is
 * restored on stop, reset and application quit.
 */
using Models;
using System.Collections;
using UnityEngine;

public class WriteFogAlpha : GameStatusListenerMonoBehaviour {
    public Camera mycam;
    public Renderer therenderer;
    public Texture2D tex;
    public Texture2D originaltexture;
    public SoundMachine sm;
    /// <summary>
    /// Set briefly by CoroutineKillerEnd; StartFog and JustPlayFogSound stop when they see it.
    /// </summary>
    private bool coroutineexitbeforeend;
    /// <summary>
    /// Set briefly by CoroutineKillerStart; EndFogOfWar stops when it sees it.
    /// </summary>
    private bool coroutineexitbeforestart;
    private static WriteFogAlpha _instance;
    void Start() {
        mycam = Camera.main;
        SetupGameStatusListener();
    }
    void OnDestroy() {
        TearDownGameStatusListener();
    }
    /// <summary>
    /// The first instance becomes the singleton.
    /// </summary>
    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }
    public override void HandleGameStateStopped() {
        // The fade-out keeps running while Reset restores the mask at once.
        StartCoroutine(EndFogOfWar());
        Reset();
    }
    public override void HandleGameStateReset() {
        Reset();
    }
    public bool WriteAnArea(Vector3 worldposition) {
        RaycastHit hit;
        // A layer bitmask with only bit 9 set, so the ray sees only colliders on layer 9.
        LayerMask testerlayer = 512;
        // Casts from the point toward the globe centre at the origin.
        if (!Physics.Raycast(worldposition, -worldposition, out hit, Mathf.Infinity, testerlayer.value)) {
            return false;
        }
        // Only a hit on an object tagged "selector" is painted; any other hit, or a missing
        // renderer, material, texture or mesh collider, returns false.
        if (hit.collider.gameObject.tag == "selector") {
            Renderer rend = therenderer;
            MeshCollider meshCollider = hit.collider as MeshCollider;
            if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null) {
                return false;
            }
            // tex is reassigned on each write, so Reset does nothing until a write has set it.
            tex = rend.sharedMaterial.GetTexture("_PathMask") as Texture2D;
            Vector2 pixelUV = hit.textureCoord;
            pixelUV.x *= tex.width;
            pixelUV.y *= tex.height;
            // Brush radius in pixels; rows run from -28 to 27 around the hit row.
            int radius = 28;
            for (int j = 0; j < radius * 2; j++) {
                int i3 = (-Mathf.FloorToInt(radius)) + j;
                // The row's position as a fraction of texture height, 0.5 at the equator.
                float circleutility = (1f / tex.height) * (pixelUV.y + i3);
                // Relative width of the latitude circle: 1 at the equator, falling toward 0 near
                // the top and bottom rows.
                float underlyingradius = Mathf.Sqrt(1f - Mathf.Pow((circleutility - 0.5f) * 2f, 2f));
                // Toward the poles the row span grows by poleWidening × width pixels, because each
                // pixel there covers less of the globe; at the equator nothing is added.
                float poleWidening = Mathf.Abs(underlyingradius - 1f);
                poleWidening = Mathf.Pow(poleWidening, 1.6f);
                for (int i = 0; i < Mathf.RoundToInt(radius * 2 + poleWidening * tex.width / 1f); i++) {
                    int i2 = (-Mathf.FloorToInt(radius)) - Mathf.FloorToInt(poleWidening * tex.width / 2) + i;
                    // Horizontal offsets shrink with the circle width, so the brush stays roughly
                    // round on the sphere; a dist of 1 is the brush edge.
                    float distanta = Mathf.Sqrt(Mathf.Pow(i3, 2f) + Mathf.Pow(i2 * Mathf.Pow(underlyingradius, 1.5f), 2f));
                    float dist = 1f / radius * distanta;
                    int inX2 = Mathf.RoundToInt(pixelUV.x + i2);
                    int inY2 = Mathf.RoundToInt(pixelUV.y + i3);
                    // Offsets past an edge wrap around to the other side.
                    if (inX2 < 0) {
                        inX2 += tex.width;
                    }
                    if (inY2 < 0) {
                        inY2 += tex.height;
                    }
                    if (inX2 > tex.width) {
                        inX2 -= tex.width;
                    }
                    if (inY2 > tex.height) {
                        inY2 -= tex.height;
                    }
                    Color originalpixel = tex.GetPixel(inX2, inY2);
                    Color desiredpixel;
                    // Inside 0.95 of the radius the mask becomes fully opaque, and between 0.95
                    // and 1 it ramps: dist 0.975 gives 0.5 plus the old alpha, capped at 1. Alpha
                    // only rises, so a later write never re-covers cleared fog.
                    if (dist < 0.95f) {
                        desiredpixel = new Color(originalpixel.r, originalpixel.g, originalpixel.b, 1f);
                    } else if (dist > 0.95f && dist < 1f) {
                        desiredpixel = new Color(originalpixel.r, originalpixel.g, originalpixel.b, Mathf.Min(1f - (dist - 0.95f) * 20 + originalpixel.a, 1f));
                    } else {
                        desiredpixel = new Color(originalpixel.r, originalpixel.g, originalpixel.b, originalpixel.a);
                    }
                    // Unchanged pixels are skipped, and one Apply uploads every change at the end.
                    if (desiredpixel != originalpixel) {
                        tex.SetPixel(inX2, inY2, desiredpixel);
                    }
                }
            }
            tex.Apply();
            return true;
        }
        return false;
    }
    public void Reset() {
        if (tex) {
            // Copies each pixel back one at a time, assuming tex and originaltexture have the same
            // size.
            for (int x = 0; x < originaltexture.width; x++) {
                for (int y = 0; y < originaltexture.height; y++) {
                    tex.SetPixel(x, y, originaltexture.GetPixel(x, y));
                }
            }
            tex.Apply();
        }
    }
    void OnApplicationQuit() {
        Reset();
    }
    public IEnumerator StartFog() {
        StartCoroutine(CoroutineKillerStart());
        // Fog alpha starts at 0 so the fade at the end can bring it in.
        therenderer.sharedMaterial.color = new Color(therenderer.sharedMaterial.color.r, therenderer.sharedMaterial.color.g, therenderer.sharedMaterial.color.b, 0f);
        NationModel n = null;
        foreach (NationView nv in GameModel.UnityNationViews) {
            n = nv.GetModel();
            if (n.Alliance != null && n.Alliance.IsHuman) {
                // Writes at a point 100 units above each human nation, because the write casts
                // from there back toward the origin.
                WriteAnArea(n.Position + n.Transform.up * 100);
            }
        }
        Color originalcolor = therenderer.material.color;
        // After a 1 second pause come four waits of about a second each, followed by sounds 6, 6,
        // 6 and then 7.
        yield return new WaitForSeconds(1f);
        {
            float t = 0;
            // Time is counted by summing frame deltas; on abort the fog is left fully opaque.
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1f);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(6);
        {
            float t = 0;
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1f);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(6);
        {
            float t = 0;
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1f);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(6);
        {
            float t = 0;
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1f);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(7);
        // Shows the renderer and fades alpha from 0 to 1 over about a second.
        therenderer.enabled = true;
        float time = 0f;
        while (time < 1f) {
            if (coroutineexitbeforeend) {
                therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1f);
                yield break;
            }
            therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, time / 1f);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
        }
    }
    /// <summary>
    /// Uses the same sound timing as StartFog without touching the fog or the texture.
    /// </summary>
    public IEnumerator JustPlayFogSound() {
        yield return new WaitForSeconds(1f);
        {
            float t = 0f;
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(6);
        {
            float t = 0;
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(6);
        {
            float t = 0;
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(6);
        {
            float t = 0;
            while (t < 1f) {
                if (coroutineexitbeforeend) {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
        }
        sm.StartExternalSoundPlay(7);
    }
    public IEnumerator EndFogOfWar() {
        // Raising the end flag stops any running StartFog.
        StartCoroutine(CoroutineKillerEnd());
        float time = 0f;
        Color originalcolor = therenderer.sharedMaterial.color;
        while (time < 2f) {
            if (coroutineexitbeforestart) {
                // If StartFog begins meanwhile, this leaves the fog fully transparent and exits.
                therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 0f);
                yield break;
            }
            // Alpha falls from 1 to 0 over two seconds, so it is 0.75 at 0.5 seconds; the renderer
            // is then hidden.
            therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1f - time / 2f);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
        }
        therenderer.enabled = false;
    }
    public IEnumerator CoroutineKillerEnd() {
        coroutineexitbeforeend = true;
        // WaitForSeconds runs on scaled time, so multiplying by timeScale keeps the window near
        // 0.2 real seconds.
        yield return new WaitForSeconds(0.2f * Time.timeScale);
        coroutineexitbeforeend = false;
    }
    public IEnumerator CoroutineKillerStart() {
        coroutineexitbeforestart = true;
        yield return new WaitForSeconds(0.2f * Time.timeScale);
        coroutineexitbeforestart = false;
    }
    public static WriteFogAlpha Instance {
        get {
            return _instance;
        }
    }
}
