/*
 * A horizontal store carousel of 35 item slots, cloned from firstItem at xOffset spacing.
 * SetVisibleItems activates the first itemCount slots, sets their icons and fits the scroll range
 * to them. A coroutine rescales and tints the slots every 0.02 seconds. When a fling slows down
 * near an item, it stops the scroller and asks StoreScreen to select that item. It also plays a
 * tick sound each time a drag crosses an xOffset boundary.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class StoreInventory : MonoBehaviour
{
    public UIScroller uiScroller;
    public Transform firstItem;
    public AudioClip tickClip;
    public AnimationCurve scaleCurve;
    public float xOffset = 0.22f;

    private List<Transform> itemList = new List<Transform>();
    /// <summary>
    /// Zero-based index of the highlighted item; -1 means none.
    /// </summary>
    private int selectedItem = -1;
    private Vector3 startPos;
    private Vector3 firstItemStartPos;
    private float lastXPos;
    private float timeSinceLastClick;
    private float timeSinceSprungBack;

    public List<Transform> ItemList
    {
        get
        {
            return itemList;
        }
    }

    void Awake()
    {
        startPos = transform.position;
        firstItemStartPos = firstItem.position;

        // create the list of possible items to choose from
        itemList.Add(firstItem.transform);
        float currentXPos = firstItem.transform.position.x;

        // Slot i is named from firstItem's name minus its last character, followed by i + 1. This
        // gives slot numbers 1 through 35, which ScrollerUpdate parses back.
        for (int i = 1; i < 35; i++)
        {
            GameObject newItem = (GameObject)Instantiate(firstItem.gameObject);
            newItem.transform.parent = firstItem.parent;
            newItem.name = firstItem.gameObject.name.Substring(0, firstItem.gameObject.name.Length - 1) + (i + 1);
            currentXPos += xOffset;
            newItem.transform.position = new Vector3(currentXPos, firstItem.transform.position.y, firstItem.transform.position.z);
            itemList.Add(newItem.transform);
        }
    }

    void Start()
    {
        StartCoroutine("ScrollerUpdate");
    }

    public void SetVisibleItems(int itemCount, List<Texture2D> icons)
    {
        // The left limit lets the last visible item scroll to the first item's start. With
        // itemCount 10, xOffset 0.22 and a first item at x 0, the range is -2.08 to 0.1, including
        // 0.1 of overshoot on each side.
        uiScroller.scrollXRange = new Rangef(firstItemStartPos.x + (-(itemCount - 1) * xOffset) - 0.1f, 0.1f);
        transform.position = startPos;
        uiScroller.SetVelocity(0f, 0f);

        for (int i = 0; i < itemList.Count; i++)
        {
            bool visible = i < itemCount;

            itemList[i].gameObject.SetActive(visible);
            Utilityx.SetVisibility(itemList[i], visible);
            
            if (visible)
            {
                itemList[i].GetComponent<UIButton>().Show();
                // icons needs at least itemCount entries. An itemCount above 35 still shows only
                // the 35 slots.
                itemList[i].Find("quad").GetComponent<Renderer>().material.mainTexture = icons[i];
            }
            else
            {
                itemList[i].GetComponent<UIButton>().Hide();
            }
        }
    }

    public void SelectItemNum(int num, bool jump)
    {
        selectedItem = num;

        if (jump)
        {
            // Shifting left by num * xOffset puts item num at the first item's start position. For
            // example, num 3 moves the strip 0.66.
            transform.position = new Vector3(startPos.x + (-xOffset * num), startPos.y, startPos.z);
            uiScroller.SetVelocity(0f, 0f);
        }

        UpdateButtons();
    }

    private IEnumerator ScrollerUpdate()
    {	
		while(true)
        {
			// Time spent hidden still counts toward the 0.8-second snap cooldown.
			while(!uiScroller.Visible)
            {
				timeSinceSprungBack += Time.deltaTime;
				yield return null;
			}
			
			UpdateButtons();

			// Snapping is considered only while the strip drifts on its own, not while dragged. It
			// also waits 0.8 seconds after the last snap.
			if(Mathf.Abs(uiScroller.Velocity.x) > .01f && !uiScroller.Dragging && timeSinceSprungBack > .8f)
            {
				Vector3 closestItemPos = itemList[0].position;
				int closestItemNum = 0;
                for (int i = 0; i < itemList.Count; i++)
                {  
					Transform t = itemList[i];
					// Finds the slot closest in x to the scroller's parent, which acts as the
					// selection point.
					if(Mathf.Abs(t.position.x - uiScroller.transform.parent.position.x) < Mathf.Abs(closestItemPos.x - uiScroller.transform.parent.position.x))
                    {
						closestItemPos = t.position;
						closestItemNum = i;
					}
				}
				
				if(Mathf.Abs(uiScroller.Velocity.x) < .2f)
                {
					// A snap happens only when the drift is slower than 0.2 and a slot is within
					// 0.1 of the selection point.
					if(Mathf.Abs(closestItemPos.x - uiScroller.transform.parent.position.x) < .1f)
                    {
						uiScroller.SetVelocity(0f, 0f);
						// Reads the slot's number from its name after the first five characters.
						// The number is one-based, so itemNum - 1 is compared with the zero-based
						// selectedItem.
						int itemNum = int.Parse(itemList[closestItemNum].name.Substring(5, itemList[closestItemNum].name.Length - 5));
						if(itemNum - 1 != selectedItem)
                        {
							SingletonScript<StoreScreen>.i.SelectItemNum(itemNum, itemList[closestItemNum].position.x, true);
						}	
						timeSinceSprungBack = 0f;
					}
				}
			}
			
			// A tick plays whenever the strip's x moves into a different xOffset-sized chunk
			// during a drag.
			if(tickClip && uiScroller.Dragging)
            {
				int previousChunk = GetChunkForPos(lastXPos);
				int currentChunk = GetChunkForPos(transform.position.x);
				if(previousChunk != currentChunk)
                {
					SingletonScript<AudioManager>.i.PlayClip(tickClip, 1f, 1f);
				}
				lastXPos = transform.position.x;
			}
			
			// Advances the cooldown by the fixed step length instead of measured time.
			timeSinceSprungBack += .02f;
            yield return new WaitForSeconds(.02f);
		}
	}

    private void UpdateButtons()
    {
		int itemNum = 0;
        foreach (Transform t in itemList)
        {
			if(!t.gameObject.activeInHierarchy) continue;
			
			// Scale comes from scaleCurve, sampled by distance from the first item's start, mapped
			// over 0 to 0.3. An item 0.15 away samples the curve at 0.5.
			float dist = Mathf.InverseLerp(0f, .3f, Mathf.Abs(firstItemStartPos.x - t.position.x));
			t.localScale = Vector3.one * scaleCurve.Evaluate(dist);
			
			// itemNum counts only active slots, so it lines up with selectedItem when hidden slots
			// follow the visible ones.
			if(itemNum == selectedItem)
            {
				Utilityx.SetColor(t, Color.white);
			}
			else
            {
				Utilityx.SetColor(t, new Color(.6f, .6f, .6f, 1f));
			}
			
			itemNum++;
		}
    }

    /// <summary>
    /// Counts whole xOffset steps from zero, truncating toward zero. With 0.22, 0.5 gives 2 and
    /// -0.5 gives -2, and everything from -0.22 to 0.22 gives 0.
    /// </summary>
    private int GetChunkForPos(float pos)
    {
		int i = 0;
		float tempPos = pos;
		if(pos > 0f)
        {
			for(; tempPos > xOffset; tempPos -= xOffset) i++;
		}
		else
        {
			for(; tempPos < -xOffset; tempPos += xOffset) i--;
		}
		return i;
	}
}
