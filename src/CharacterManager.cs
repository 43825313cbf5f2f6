/*
 * Keeps the player's six cosmetic selections: profile, body, jersey, shorts, shoes and ball. Awake
 * loads them from PlayerPrefsx, and each property writes changes back to it. EquipItem sends a
 * store item to the matching selection by its type. The component also answers lookups over
 * inspector-set tables: dunks by id, body lists per head id, and the next or previous entry in
 * playerIDs. Texture combining goes through one CombineTexturesCamera, created on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Body
{
	public int headID;
	public List<int> bodyIDs;
}

[Serializable]
public class Dunk
{
	public int level;
	public int id = 1000;
	public int displayID = 1;
	public string name = string.Empty;
	public int cost = 200;
	public bool rareItem;
	public Material dunkMat;

	public Dunk()
	{
	}
	
	public Dunk(int i, int d, string n, int c, int l, bool r, Material m)
	{
		id =  i;
		displayID = d;
		name = n;
		cost = c;
		level = l;
		rareItem = r;
		dunkMat = m;
	}
}

public class CharacterManager : SingletonScript<CharacterManager>
{
	public Player playerPrefab;
	public Player defenderPrefab;
	public Body[] bodies;
	public Dunk[] dunks;
	public CombineTexturesCamera combineTexturesCameraPrefab;
	private CombineTexturesCamera combineTexturesCamera;
	
	public AudioClip dunkJumpClip;
	public AudioCrumb stunCrumb;
	public AudioCrumb slowMoCrumb;
	
	public List<int> playerIDs;
		
	public AnimationCurve dunkPowerIncreaseCurve;
	public AnimationCurve levelingDifficultyCurve;

	public Rangef speedRange = new Rangef(18.0f, 28.0f);
	public Rangef shootingAccuracyRange = new Rangef(-0.10f, 0.10f);
	
	/// <summary>
	/// Awake sets this to false whatever was stored, and SetUnlockAll turns it on and records
	/// UnlockAll in PlayerPrefsx.
	/// </summary>
	[HideInInspector]
	public bool unlockAll;
	public bool debugUnlockAll;
	
	private int selectedShoesID = -1;
	private int selectedProfileID = -1;
	private int selectedJerseyID = -1;
	private int selectedShortsID = -1;
	private int selectedBodyID = -1;
	private int selectedBallID = -1;
	private Dictionary<int, int> shoesDict;
	
	public Material baseTorsoMat;
	public Material baseLegsMat;
	public Material baseHeadMat;
	
	public Material baseJerseyMat;
	public Material baseShortsMat;
	public Material baseShoesMat;
	public Material baseUnderwearMat;
	
	/// <summary>
	/// Each Selected setter writes to PlayerPrefsx before updating its field, so a change persists
	/// at once; Awake assigns the fields directly and so does not rewrite what it just read.
	/// </summary>
	public int SelectedShoesID
	{
		get
		{
			return selectedShoesID;	
		} set
		{
			PlayerPrefsx.SetInt("SelectedShoesID", value);
			selectedShoesID = value;
		}
	}
	
	public int SelectedProfileID
	{
		get
		{
			return selectedProfileID;	
		} set
		{
			PlayerPrefsx.SetInt("SelectedProfileID", value);
			selectedProfileID = value;
			
		}
	}
	
	public int SelectedJerseyID
	{
		get
		{
			return selectedJerseyID;	
		} set
		{
			PlayerPrefsx.SetInt("SelectedJerseyID", value);
			selectedJerseyID = value;
		}
	}
	
	public int SelectedShortsID
	{
		get
		{
			return selectedShortsID;	
		} set
		{
			PlayerPrefsx.SetInt("SelectedShortsID", value);
			selectedShortsID = value;
		}
	}
	
	public int SelectedBodyID
	{
		get
		{
			return selectedBodyID;
		} set
		{
			PlayerPrefsx.SetInt("SelectedBodyID", value);
			selectedBodyID = value;
		}
	}
	
	public int SelectedBallID
	{
		get
		{
			return selectedBallID;	
		} set
		{
			PlayerPrefsx.SetInt("SelectedBallID", value);
			selectedBallID = value;	
		}
	}

	/// <summary>
	/// When a key is missing the defaults are profile 1000, body 1100, jersey 1200, shorts 1300,
	/// shoes 1400 and ball 1500.
	/// </summary>
	void Awake()
	{
		//load preferred id from PlayerPrefs
		selectedProfileID = PlayerPrefsx.GetInt("SelectedProfileID", 1000);
		selectedBodyID = PlayerPrefsx.GetInt("SelectedBodyID", 1100);
		selectedJerseyID = PlayerPrefsx.GetInt("SelectedJerseyID", 1200);
		selectedShortsID = PlayerPrefsx.GetInt("SelectedShortsID", 1300);
		selectedShoesID = PlayerPrefsx.GetInt("SelectedShoesID", 1400);
		selectedBallID = PlayerPrefsx.GetInt("SelectedBallID", 1500);
		
		unlockAll = false;
	}
	
	public Player PlayerPrefab()
	{
		return playerPrefab;
	}
	
	public Player InstantiatePlayer()
	{
		return Instantiate(PlayerPrefab()) as Player;
	}
	
	/// <summary>
	/// The base texture goes first and the overlay second in the list handed to the camera. The
	/// camera is instantiated once, parented under this object and reused after that.
	/// </summary>
	public void GetCombinedTexture(MultipartCharacter player, Texture2D baseTex, Texture2D overlayTex)
	{
		List<Texture2D> texs = new List<Texture2D>();
		texs.Add(baseTex);
		texs.Add(overlayTex);
		
		if(combineTexturesCamera == null)
		{
			combineTexturesCamera = Instantiate(combineTexturesCameraPrefab) as CombineTexturesCamera;
			combineTexturesCamera.transform.parent = transform;
		}
		
		combineTexturesCamera.CombineTextures(texs, player.gameObject, player);
	}
	
	/// <summary>
	/// Wraps forward: with playerIDs [1000, 1001, 1002], 1001 gives 1002, while 1002 or an id not
	/// in the list gives 1000. An empty list throws on the index.
	/// </summary>
	public int NextCharacterID(int id)
	{
		for(int i=0; i<playerIDs.Count; i++)
		{
			if(playerIDs[i] == id)
			{
				if(i != playerIDs.Count-1)
				{
					return playerIDs[i+1];	
				}
			}
		}
		
		return playerIDs[0];
	}
	
	/// <summary>
	/// Mirrors NextCharacterID: 1001 gives 1000, while 1000 or an unknown id gives the last entry,
	/// 1002.
	/// </summary>
	public int PreviousCharacterID(int id)
	{
		for(int i=0; i<playerIDs.Count; i++)
		{
			if(playerIDs[i] == id)
			{
				if(i != 0)
				{
					return playerIDs[i-1];	
				}
			}
		}
		
		return playerIDs[playerIDs.Count-1];
	}
	
	/// <summary>
	/// Item types other than these six leave every selection unchanged.
	/// </summary>
	public void EquipItem(StoreItem item)
	{
		if(item.type == StoreItemType.Characters)
		{
			SelectedProfileID = item.id;
		} else if(item.type == StoreItemType.Shoes)
		{
			SelectedShoesID = item.id;
		} else if(item.type == StoreItemType.Jerseys)
		{
			SelectedJerseyID = item.id;
		} else if(item.type == StoreItemType.Shorts)
		{
			SelectedShortsID = item.id;
		} else if(item.type == StoreItemType.Bodies)
		{
			SelectedBodyID = item.id;
		} else if(item.type == StoreItemType.Balls)
		{
			SelectedBallID = item.id;
		}
	}
	
	/// <summary>
	/// The first dunk with a matching id wins, and a miss is logged and returns null.
	/// </summary>
	public Dunk DunkForID(int id)
	{
		foreach(Dunk d in dunks)
		{
			if(d.id == id)
			{
				return d;
			}
		}
		
		Debug.Log("Couldn't find dunks for id: " + id);
		return null;
	}
	
	/// <summary>
	/// Drops rare dunks and orders the rest by displayID, so display ids 3, 1, 2 come back as 1, 2,
	/// 3. List.Sort is not stable, so dunks with equal display ids may come out in either order.
	/// </summary>
	public List<Dunk> VisibleDunks()
	{
		List<Dunk> visible = new List<Dunk>();
		foreach(Dunk d in dunks)
		{
			if(!d.rareItem)
			{
				visible.Add(d);	
			}
		}
		
		visible.Sort((a, b) => a.displayID.CompareTo(b.displayID));
		return visible;
	}
	
	public int RandomUnlockedDunk()
	{
		return 1000;
	}
	
	public void SetUnlockAll()
	{
		unlockAll = true;
		PlayerPrefsx.SetInt("UnlockAll", 1);
	}
	
	/// <summary>
	/// Returns the inspector list itself, so changes to the result alter the table; an unknown head
	/// id is logged and gives null.
	/// </summary>
	public List<int> GetBodiesForHead(int id)
	{
		foreach(Body b in bodies)
		{
			if(b.headID == id)
			{
				return b.bodyIDs;	
			}
		}
		
		Debug.Log("Didn't find head with id: " + id);
		return null;
	}
	
}
