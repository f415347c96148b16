/*
 * Paints scars onto the material's main texture around world points, using the same
 * latitude-corrected round brush as the fog writer. It restores the texture from originaltexture
 * when the game resets or the application quits. TSAR explosions reach it through the object
 * tagged "cdg".
 */
using Models;
using UnityEngine;

public class WriteTextureColor : GameStatusListenerMonoBehaviour {
    public Camera mycam;
    public Renderer therenderer;
    public Texture2D tex;
    public Texture2D originaltexture;
    void Start() {
        mycam = Camera.main;
        SetupGameStatusListener();
    }
    void OnDestroy() {
        TearDownGameStatusListener();
    }
    public bool WriteAnArea(Vector3 worldposition) {
        // The default brush radius is 17 pixels.
        return WriteAnVariableArea(worldposition, 17);
    }
    /// <summary>
    /// Returns true only when the ray from the point toward the origin hits a "selector"-tagged
    /// mesh collider and the renderer has a main texture.
    /// </summary>
    public bool WriteAnVariableArea(Vector3 worldposition, int newRadius) {
        RaycastHit hit;
        LayerMask testerlayer = 512;
        if (!Physics.Raycast(worldposition, -worldposition, out hit, Mathf.Infinity, testerlayer.value)) {
            return false;
        }
        if (hit.collider.gameObject.tag == "selector") {
            Renderer rend = therenderer;
            MeshCollider meshCollider = hit.collider as MeshCollider;
            if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null) {
                return false;
            }
            // Unlike the fog writer, this targets the main texture.
            tex = rend.sharedMaterial.mainTexture as Texture2D;
            Vector2 pixelUV = hit.textureCoord;
            pixelUV.x *= tex.width;
            pixelUV.y *= tex.height;
            int radius = newRadius;
            for (int j = 0; j < radius * 2; j++) {
                int i3 = (-Mathf.FloorToInt(radius)) + j;
                float circleutility = (1f / tex.height) * (pixelUV.y + i3);
                float underlyingradius = Mathf.Sqrt(1f - Mathf.Pow((circleutility - 0.5f) * 2f, 2f));
                float poleWidening = Mathf.Abs(underlyingradius - 1f);
                poleWidening = Mathf.Pow(poleWidening, 1.6f);
                for (int i = 0; i < Mathf.RoundToInt(radius * 2 + poleWidening * tex.width / 1f); i++) {
                    int i2 = (-Mathf.FloorToInt(radius)) - Mathf.FloorToInt(poleWidening * tex.width / 2) + i;
                    float distanta = Mathf.Sqrt(Mathf.Pow(i3, 2f) + Mathf.Pow(i2 * Mathf.Pow(underlyingradius, 1.5f), 2f));
                    float dist = 1f / radius * distanta;
                    int inX2 = Mathf.RoundToInt(pixelUV.x + i2);
                    int inY2 = Mathf.RoundToInt(pixelUV.y + i3);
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
                    Color desiredpixel = Color.black;
                    // Within a quarter of the radius alpha becomes 0.9. From 0.25 to 1 it ramps
                    // down and adds the old alpha, capped at 0.9, so dist 0.625 gives about 0.5
                    // plus the old alpha. Beyond the edge, pixels keep their alpha.
                    if (dist < 0.25f) {
                        desiredpixel = new Color(originalpixel.r, originalpixel.g, originalpixel.b, (1f - 0.1f));
                    } else if (dist > 0.25f && dist < 1f) {
                        float alfaux = 1f - ((dist - 0.25f) * 1.33f) + originalpixel.a;
                        alfaux = Mathf.Min((1f - 0.1f), alfaux);
                        desiredpixel = new Color(originalpixel.r, originalpixel.g, originalpixel.b, alfaux);
                    } else {
                        desiredpixel = new Color(originalpixel.r, originalpixel.g, originalpixel.b, originalpixel.a);
                    }
                    // Only changed pixels are written, with one Apply at the end.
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
    /// <summary>
    /// Does nothing until a write has set tex; after that, every pixel of originaltexture is copied
    /// back, so the two textures need matching sizes.
    /// </summary>
    public void Reset() {
        if (tex) {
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
    public override void HandleGameStateReset() {
        Reset();
    }
}
