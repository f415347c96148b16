/*
 * Maps world or screen positions to nations by reading a colour from the texture of a surface
 * tagged selector. Start casts a ray down onto each nation's position, samples the texture colour
 * at the hit and stores a colour-to-nation entry. The two cast methods later sample a colour the
 * same way and look it up, returning null for any miss.
 */
using UnityEngine;

using System.Collections.Generic;
using Models;

public class LookUpTextureColor : MonoBehaviour {
	private Camera mycam;
	/// <summary>
	/// Keys are Color32 values, so lookups match the exact 8-bit channels of the sampled pixel.
	/// </summary>
	private Dictionary<Color32, NationView> colorDict;
	private Texture2D tex;
	
	// Use this for initialization
	void Start () {
		mycam = Camera.main;
		colorDict = new Dictionary<Color32, NationView>();
		
		RaycastHit hit;
		MeshCollider meshcoll = null;
		Vector2 pixel;
		foreach(NationView nation in GameModel.UnityNationViews) {
			// Each ray starts 100 units above the nation along its up axis and points down through
			// its position.
			if (Physics.Raycast(nation.GetModel().Position + nation.GetModel().Transform.up*100, 
				-nation.GetModel().Transform.up, out hit)) {
				if(hit.collider.gameObject.tag=="selector") {
					if(meshcoll==null) {
						meshcoll = hit.collider as MeshCollider;
						// The texture is taken from the first selector hit only, and all nations
						// are sampled from it.
						tex = hit.collider.gameObject.GetComponent<Renderer>().material.mainTexture as Texture2D;
					}

					// textureCoord is a 0 to 1 UV coordinate; scaling and rounding turn it into a
					// pixel, so UV (0.5, 0.25) on a 1024x512 texture gives pixel (512, 128).
					pixel = hit.textureCoord;
					pixel.x		*= tex.width;
					pixel.y		*= tex.height;

					// Add throws if two nations sample the same colour.
					colorDict.Add(tex.GetPixel(Mathf.RoundToInt(pixel.x), Mathf.RoundToInt(pixel.y)),nation);
				}
			}
		}
	}
	
	public NationModel MakeRocketColorCast(Vector3 worldposition) {
		RaycastHit hit;
		// Slight possible trouble when just placing (0,1000,0) below a nation on the "planetcam"
		LayerMask mask = (1 << 9);
		// The ray points from the position toward the world origin, of any length.
		if (!Physics.Raycast(worldposition, -worldposition, out hit, Mathf.Infinity, mask)) return null;
		
		if (hit.collider.gameObject.tag=="selector") {
			Renderer current = hit.collider.GetComponent<Renderer>();
			MeshCollider meshcoll = hit.collider as MeshCollider;
			
			// textureCoord is only meaningful on a MeshCollider, so any other collider, or a
			// renderer without a texture, gives null.
			if (current == null || current.sharedMaterial == null || current.sharedMaterial.mainTexture == null || meshcoll == null) {
				return null;
			}
			
			tex = current.material.mainTexture as Texture2D;
			Vector2 pixel = hit.textureCoord;
			pixel.x		*= tex.width;
			pixel.y		*= tex.height;
			return GetNationForColor(tex.GetPixel(Mathf.RoundToInt(pixel.x), Mathf.RoundToInt(pixel.y)));
		}
		return null;
	}
	
	public NationModel MakeColorCast(Vector2 mouseposition) {
		int layermask = 9;
		int layermask2 = 1;
		// Layers 9 and 1 give a mask of 514.
		int mask = (1 << layermask)|(1 << layermask2);
		RaycastHit hit;
		if (!Physics.Raycast(mycam.ScreenPointToRay(mouseposition), out hit, Mathf.Infinity, mask)) return null;
		
		if (hit.collider.gameObject.tag=="selector") {
			Renderer current = hit.collider.GetComponent<Renderer>();
			MeshCollider meshcoll = hit.collider as MeshCollider;
			
			if (current == null || current.sharedMaterial == null || current.sharedMaterial.mainTexture == null || meshcoll == null) {
				return null;
			}
			
			tex = current.material.mainTexture as Texture2D;
			Vector2 pixel = hit.textureCoord;
			pixel.x		*= tex.width;
			pixel.y		*= tex.height;
			return GetNationForColor(tex.GetPixel(Mathf.RoundToInt(pixel.x), Mathf.RoundToInt(pixel.y)));
		}
		return null;
	}
	
	NationModel GetNationForColor(Color color) {
		NationModel targetmodel = null;
		NationView target = null;
		// The float colour is converted back to Color32 to match the keys; a colour with no entry
		// leaves target null and the method returns null.
		colorDict.TryGetValue((Color32)color, out target);
		
		if (target!=null) {
			targetmodel = target.GetModel();
		}
		return targetmodel;
	}
}
