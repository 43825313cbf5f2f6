/*
 * Builds a customizable character from its child meshes. Awake gives each part its own copy of
 * CharacterManager's base materials, sorts the children by name into heads, torsos, legs, clothing
 * and shoes, and hides everything except the hips. Setup then applies a head, body type, top,
 * bottoms and shoe texture, taken either from explicit IDs or from CharacterManager's current
 * selection, by loading textures from Resources and toggling meshes. A body ID below 1150 selects
 * the skinny meshes, and 1150 or above the strong ones. The highQuality flag, set from the quality
 * level and updated by QualityManager's event, decides shaders, normal maps and how tattoos reach
 * the torso.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultipartCharacter : MonoBehaviour {
	
	/// <summary>
	/// These are per-instance copies made in Awake, so texture and shader changes here do not touch
	/// the shared base materials or other characters.
	/// </summary>
	private Material torsoMaterial;
	private Material legsMaterial;
	private Material headMaterial;
	private Material jerseyMaterial;
	private Material shortsMaterial;
	private Material shoesMaterial;
	private Material underwearMaterial;
	
	public Texture2D blackBumpMap;
	public Texture2D whiteTexture;
	
	private Transform[] shoes;
	private Transform underwear;
	private Transform shortsSkinny;
	private Transform shortsStrong;
	private Transform sweatpantsSkinny;
	private Transform sweatpantsStrong;
	private Transform jerseySkinny;
	private Transform jerseyStrong;
	private Transform tshirtSkinny;
	private Transform tshirtStrong;
	private Transform muscleShirtSkinny;
	private Transform muscleShirtStrong;
	private Transform hoodieSkinny;
	private Transform hoodieStrong;
	private Transform handsSkinny;
	private Transform handsStrong;
	
	/// <summary>
	/// These hold the last IDs applied, and the Set methods compare against them to skip reloading.
	/// currentTattoos holds the body ID passed to SetBody.
	/// </summary>
	private int currentCharacter;
	private int currentBody;
	private int currentTattoos;
	private int currentJersey;
	private int currentShorts;
	private int currentShoes;
	
	/// <summary>
	/// Keyed by the child's full name. SetProfile and SetBody look up exact names such as "head 3"
	/// or "torso skinny" and throw KeyNotFoundException if that child is missing.
	/// </summary>
	private Dictionary<string, Transform> headsDict = new Dictionary<string, Transform>();
	private Dictionary<string, Transform> torsoDict = new Dictionary<string, Transform>();
	private Dictionary<string, Transform> legsDict = new Dictionary<string, Transform>();
	private Dictionary<BodyPart, int> bodyPartDict = new Dictionary<BodyPart, int>();
	
	private bool highQuality = true;
	
	private void OnEnable()
	{
		// The subscription exists only while the component is enabled, so a disabled character
		// does not react to quality changes.
		QualityManager.qualityChangedEvent += qualityChangedEvent;
	}
	
	private void OnDisable()
	{
		QualityManager.qualityChangedEvent -= qualityChangedEvent;
	}
	
	private void Awake()
	{
		List<Transform> shoesList = new List<Transform>();
		
		torsoMaterial = new Material(CharacterManager.i.baseTorsoMat);
		legsMaterial = new Material(CharacterManager.i.baseLegsMat);
		headMaterial = new Material(CharacterManager.i.baseLegsMat);
		jerseyMaterial = new Material(CharacterManager.i.baseJerseyMat);
		shortsMaterial = new Material(CharacterManager.i.baseShortsMat);
		shoesMaterial = new Material(CharacterManager.i.baseShoesMat);
		underwearMaterial = new Material(CharacterManager.i.baseUnderwearMat);
		
		// Name tests run in order and the first match wins. "head" is checked first, and plain
		// torso meshes exclude names containing "arms" or "hands", so "torso hands" reaches its
		// own branch.
		foreach(Transform child in transform)
		{
			// Children whose name contains "view" are skipped entirely, so they keep their active
			// state and material.
			if(child.name.Contains("view"))
				continue;
			
			if(child.name.Contains("head"))
			{
				headsDict[child.name] = child;
				child.GetComponent<Renderer>().material = headMaterial;
			}
			else if(child.name.Contains("torso") && !child.name.Contains("arms") && !child.name.Contains("hands"))
			{
				torsoDict[child.name] = child;
				child.GetComponent<Renderer>().material = torsoMaterial;
			}
			else if(child.name.Contains("torso hands"))
			{
				if(child.name.Contains("skinny"))
					handsSkinny = child;
				else if(child.name.Contains("strong"))
					handsStrong = child;
				child.GetComponent<Renderer>().material = torsoMaterial;
			}
			else if(child.name.Contains("legs"))
			{
				legsDict[child.name] = child;
				child.GetComponent<Renderer>().material = legsMaterial;
			}
			else if(child.name.Contains("shoes"))
			{
				shoesList.Add(child);
				child.GetComponent<Renderer>().material = shoesMaterial;
			}
			else if(child.name.Contains("underwear"))
			{
				underwear = child;
				child.GetComponent<Renderer>().material = underwearMaterial;
			}
			else if(child.name.Contains("jersey"))
			{
				if(child.name.Contains("skinny"))
					jerseySkinny = child;
				else if(child.name.Contains("strong"))
					jerseyStrong = child;
				child.GetComponent<Renderer>().material = jerseyMaterial;
			}
			else if(child.name.Contains("hoodie"))
			{
				if(child.name.Contains("skinny"))
					hoodieSkinny = child;
				else if(child.name.Contains("strong"))
					hoodieStrong = child;
				child.GetComponent<Renderer>().material = jerseyMaterial;
			}
			else if(child.name.Contains("muscle shirt"))
			{
				if(child.name.Contains("skinny"))
					muscleShirtSkinny = child;
				else if(child.name.Contains("strong"))
					muscleShirtStrong = child;
				child.GetComponent<Renderer>().material = jerseyMaterial;
			}
			else if(child.name.Contains("tshirt"))
			{
				if(child.name.Contains("skinny"))
					tshirtSkinny = child;
				else if(child.name.Contains("strong"))
					tshirtStrong = child;
				child.GetComponent<Renderer>().material = jerseyMaterial;
			}
			else if(child.name.Contains("shorts"))
			{
				if(child.name.Contains("skinny"))
					shortsSkinny = child;
				else if(child.name.Contains("strong"))
					shortsStrong = child;
				child.GetComponent<Renderer>().material = shortsMaterial;
			}
			else if(child.name.Contains("sweatpants"))
			{
				if(child.name.Contains("skinny"))
					sweatpantsSkinny = child;
				else if(child.name.Contains("strong"))
					sweatpantsStrong = child;
				child.GetComponent<Renderer>().material = shortsMaterial;
			}
			
			// Every other child starts inactive, matched or not, except the one whose name
			// contains Player_Hips. Setup and the Set methods switch the needed parts back on.
			if(child.name.Contains("Player_Hips"))
				child.gameObject.SetActive(true);
			else
				child.gameObject.SetActive(false);
		}
		
		// Shoe meshes keep their hierarchy order, and Setup activates only shoes[0].
		shoes = shoesList.ToArray();
		
		// A quality level of 2 or higher counts as high quality. Setting it here, before any
		// Setup, means the first SetProfile and SetBody calls already see the right highQuality
		// value.
		SetQualityLevel(QualitySettings.GetQualityLevel() >= 2);
	}
	
	/// <summary>
	/// The body ID picks the skinny or strong meshes and also drives the tattoo lookup. Outfits are
	/// forced so clothing meshes match the body type even if the same IDs were applied before. This
	/// requires at least one shoes child and an underwear child.
	/// </summary>
	public void Setup(int charac, int body, int jersey, int shorts, int shoe)
	{
		bodyPartDict[BodyPart.Body] = body;
		bodyPartDict[BodyPart.Shoes] = shoe;
		
		SetProfile(charac, body);
		SetOutfit(jersey, body, true);
		SetOutfit(shorts, body, false);
		SetShoesTexture(shoe);
		
		shoes[0].gameObject.SetActive(true);
		underwear.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Works like the other overload but reads every ID from CharacterManager's current selection.
	/// </summary>
	public void Setup()
	{
		bodyPartDict[BodyPart.Body] = CharacterManager.i.SelectedBodyID;
		bodyPartDict[BodyPart.Shoes] = CharacterManager.i.SelectedShoesID;
		
		SetProfile(CharacterManager.i.SelectedProfileID, CharacterManager.i.SelectedBodyID);
		SetOutfit(CharacterManager.i.SelectedJerseyID, CharacterManager.i.SelectedBodyID, true);
		SetOutfit(CharacterManager.i.SelectedShortsID, CharacterManager.i.SelectedBodyID, false);
		SetShoesTexture(CharacterManager.i.SelectedShoesID);
		
		shoes[0].gameObject.SetActive(true);
		underwear.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// SetBody runs first, while currentCharacter still holds the previous character, so a new
	/// character always reloads the body. Only the head work is skipped when the character is
	/// unchanged.
	/// </summary>
	public void SetProfile(int index, int body)
	{
		SetBody(index, body, false);
		
		if(currentCharacter == index)
			return;
		
		Texture2D headTexture = Resources.Load("Heads/Head " + index) as Texture2D;
		headMaterial.SetTexture("_MainTex", headTexture);
		
		if(highQuality)
		{
			Texture2D headNormal = Resources.Load("Heads/Head " + index + "_NRM") as Texture2D;
			// Without a matching _NRM texture, the head falls back to blackBumpMap.
			if(headNormal)
				headMaterial.SetTexture("_BumpMap", headNormal);
			else
				headMaterial.SetTexture("_BumpMap", blackBumpMap);
		}
		
		// All heads are hidden, then only the child named "head " plus the index is shown.
		foreach(Transform head in headsDict.Values)
			head.gameObject.SetActive(false);
		
		headsDict["head " + index].gameObject.SetActive(true);
		
		currentCharacter = index;
	}
	
	/// <summary>
	/// playerIndex picks the skin textures and index is the body ID. For example, index 1160 with
	/// playerIndex 2 gives bodyType "strong", loads "Torsos/Torso 2 strong", and uses tattoo index
	/// 1110.
	/// </summary>
	public void SetBody(int playerIndex, int index, bool force = false)
	{
		// The rebuild is skipped when nothing has changed, unless force is set, as the quality
		// handler does to rebuild the torso for new shaders.
		if(!force && currentCharacter == playerIndex && currentTattoos == index)
			return;
		
		string bodyType = index < 1150 ? "skinny" : "strong";
		
		Texture2D torsoTexture = Resources.Load("Torsos/Torso " + playerIndex + " " + bodyType) as Texture2D;
		Texture2D legsTexture = Resources.Load("Legs/Legs " + playerIndex + " " + bodyType) as Texture2D;
		
		foreach(Transform torso in torsoDict.Values)
			torso.gameObject.SetActive(false);
		
		foreach(Transform legs in legsDict.Values)
			legs.gameObject.SetActive(false);
		
		torsoDict["torso " + bodyType].gameObject.SetActive(true);
		legsDict["legs " + bodyType].gameObject.SetActive(true);
		
		torsoMaterial.SetTexture("_MainTex", torsoTexture);
		legsMaterial.SetTexture("_MainTex", legsTexture);
		
		if(highQuality)
		{
			torsoMaterial.SetTexture("_BumpMap", blackBumpMap);
			legsMaterial.SetTexture("_BumpMap", blackBumpMap);
		}
		
		// Body IDs of 1150 and above subtract 50 for the tattoo lookup, while IDs below 1150 are
		// used as they are.
		int tattooIndex = index < 1150 ? index : index - 50;
		Texture2D tattooTexture = Resources.Load("Tattoos/Tattoo " + tattooIndex) as Texture2D;
		
		// In high quality, the torso and tattoo textures go to CharacterManager.GetCombinedTexture
		// along with this character. In low quality, the tattoo is set directly as the material's
		// _SecondTex.
		if(highQuality)
			CharacterManager.i.GetCombinedTexture(this, torsoTexture, tattooTexture);
		else
			torsoMaterial.SetTexture("_SecondTex", tattooTexture);
		
		currentTattoos = index;
	}
	
	private void CombinedTexture(Pair<MultipartCharacter, Texture2D> pair)
	{
		// Puts the pair's texture on the torso as its main texture, replacing the one SetBody set.
		torsoMaterial.SetTexture("_MainTex", pair.Second);
	}
	
	/// <summary>
	/// The index range picks the slot: 1200 to 1299 is a top, 1300 to 1399 are bottoms, and any
	/// other value does nothing. Among tops, 1200 to 1229 show the jersey, the 1230s the t-shirt,
	/// the 1240s the muscle shirt and the 1250s the hoodie. Other tops, including 1290, show no top
	/// mesh, although the texture is still loaded.
	/// </summary>
	public void SetOutfit(int index, int bodyIndex, bool force = false)
	{
		bool isStrong = bodyIndex >= 1150;
		
		if(index >= 1200 && index < 1300)
		{
			if(currentJersey == index && !force)
				return;
			
			bool isJersey = index != 1290 && index < 1230;
			bool isTshirt = index >= 1230 && index < 1240;
			bool isMuscleShirt = index >= 1240 && index < 1250;
			bool isHoodie = index >= 1250 && index < 1260;
			
			Texture2D jerseyTexture = Resources.Load("Jerseys/Jersey " + index) as Texture2D;
			jerseyMaterial.SetTexture("_MainTex", jerseyTexture);
			
			jerseySkinny.gameObject.SetActive(isJersey && !isStrong);
			jerseyStrong.gameObject.SetActive(isJersey && isStrong);
			tshirtSkinny.gameObject.SetActive(isTshirt && !isStrong);
			tshirtStrong.gameObject.SetActive(isTshirt && isStrong);
			muscleShirtSkinny.gameObject.SetActive(isMuscleShirt && !isStrong);
			muscleShirtStrong.gameObject.SetActive(isMuscleShirt && isStrong);
			hoodieSkinny.gameObject.SetActive(isHoodie && !isStrong);
			hoodieStrong.gameObject.SetActive(isHoodie && isStrong);
			
			string bodyType = bodyIndex < 1150 ? "skinny" : "strong";
			// A hoodie hides the bare torso and shows the matching hands instead. For example,
			// index 1255 with body 1160 turns on hoodieStrong and handsStrong and turns off "torso
			// strong".
			torsoDict["torso " + bodyType].gameObject.SetActive(!isHoodie);
			
			handsSkinny.gameObject.SetActive(isHoodie && !isStrong);
			handsStrong.gameObject.SetActive(isHoodie && isStrong);
			
			currentJersey = index;
		}
		else if(index >= 1300 && index < 1400)
		{
			if(currentShorts == index && !force)
				return;
			
			// 1300 to 1329 show shorts and 1330 to 1339 show sweatpants; any other bottoms show
			// neither mesh.
			bool isShorts = index != 1390 && index < 1330;
			bool isSweatpants = index >= 1330 && index < 1340;
			
			Texture2D shortsTexture = Resources.Load("Shorts/Shorts " + index) as Texture2D;
			shortsMaterial.SetTexture("_MainTex", shortsTexture);
			
			shortsSkinny.gameObject.SetActive(isShorts && !isStrong);
			shortsStrong.gameObject.SetActive(isShorts && isStrong);
			sweatpantsSkinny.gameObject.SetActive(isSweatpants && !isStrong);
			sweatpantsStrong.gameObject.SetActive(isSweatpants && isStrong);
			
			currentShorts = index;
		}
	}
	
	/// <summary>
	/// Only swaps the texture; which shoe mesh is visible is set in Setup.
	/// </summary>
	public void SetShoesTexture(int index)
	{
		if(currentShoes == index)
			return;
		
		Texture2D shoesTexture = Resources.Load("Shoes/Shoes " + index) as Texture2D;
		shoesMaterial.SetTexture("_MainTex", shoesTexture);
		
		currentShoes = index;
	}
	
	/// <summary>
	/// Both branches give the skin materials the same shader and grey tint and reset normal maps to
	/// blackBumpMap. They differ only in the clothing shader and the highQuality flag, which later
	/// SetProfile and SetBody calls read.
	/// </summary>
	private void SetQualityLevel(bool quality)
	{
		if(!quality)
		{
			torsoMaterial.shader = Shader.Find("Skin/Bumped Specular");
			torsoMaterial.color = Colorx.Hex("717171");
			legsMaterial.shader = Shader.Find("Skin/Bumped Specular");
			legsMaterial.color = Colorx.Hex("717171");
			headMaterial.shader = Shader.Find("Skin/Bumped Specular");
			headMaterial.color = Colorx.Hex("717171");
			jerseyMaterial.shader = Shader.Find("BAG/VertexLit");
			shortsMaterial.shader = Shader.Find("BAG/VertexLit");
			shoesMaterial.shader = Shader.Find("BAG/VertexLit");
			
			torsoMaterial.SetTexture("_BumpMap", blackBumpMap);
			legsMaterial.SetTexture("_BumpMap", blackBumpMap);
			headMaterial.SetTexture("_BumpMap", blackBumpMap);
			shoesMaterial.SetTexture("_BumpMap", blackBumpMap);
			
			highQuality = false;
		}
		else
		{
			torsoMaterial.shader = Shader.Find("Skin/Bumped Specular");
			torsoMaterial.color = Colorx.Hex("717171");
			legsMaterial.shader = Shader.Find("Skin/Bumped Specular");
			legsMaterial.color = Colorx.Hex("717171");
			headMaterial.shader = Shader.Find("Skin/Bumped Specular");
			headMaterial.color = Colorx.Hex("717171");
			shoesMaterial.shader = Shader.Find("Diffuse");
			jerseyMaterial.shader = Shader.Find("Diffuse");
			shortsMaterial.shader = Shader.Find("Diffuse");
			
			torsoMaterial.SetTexture("_BumpMap", blackBumpMap);
			legsMaterial.SetTexture("_BumpMap", blackBumpMap);
			headMaterial.SetTexture("_BumpMap", blackBumpMap);
			shoesMaterial.SetTexture("_BumpMap", blackBumpMap);
			
			highQuality = true;
		}
	}
	
	private void qualityChangedEvent(bool qual)
	{
		// After the shaders change, the body is reapplied with force so the torso texture and
		// tattoo follow the new highQuality path.
		SetQualityLevel(qual);
		SetBody(currentCharacter, currentTattoos, true);
	}
}
