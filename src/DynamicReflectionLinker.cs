using UnityEngine;

/// <summary>
/// Attempts to find the closest ReflectionNode to this object
/// and link that node's reflection to this object
/// </summary>
public class DynamicReflectionLinker : MonoBehaviour
{
	private bool m_SupportFade = true;
	
	public bool m_ForceParallax = false;
	private ReflectionNode m_LinkedNode;
	
	private float m_FadeStartTime;
	public float m_FadeLength = 0.5f;
	public bool m_ConsiderLinkingVolumes = true;
	
	/// <summary>
	/// Called for each camera rendering this object. The link is re-evaluated only when no fade is
	/// in progress.
	/// </summary>
	void OnWillRenderObject()
	{
		bool fading = UpdateFade();
		
		//dont update link if still fading
		if(!fading)
			UpdateLink();
	}
	
	//if fading then should not update link
	private bool UpdateFade()
	{
		// A start time above zero marks an active fade, and zero means none.
		if(m_SupportFade && m_LinkedNode && m_FadeStartTime > 0.0f)
		{
			float time = Time.time;
			// Fraction of the fade elapsed: 0.25 s into a 0.5 s fade gives 0.5.
			float fadeTime = ((time - m_FadeStartTime) / m_FadeLength);
			if(fadeTime > 1.0f)
			{
				// Past the end, the full link is applied and the start time is cleared.
				m_LinkedNode.LinkToDynamicObject(gameObject, m_ForceParallax);
				m_FadeStartTime = 0;
			}
			else
			{
				m_LinkedNode.LinkToDynamicObjectAlternate(gameObject, fadeTime, m_ForceParallax);
			}
	
			// Still returns true on the completing frame, so the link is next checked on the
			// following render.
			return true;
		}
		
		return false;
	}
	
	private void UpdateLink()
	{
		ReflectionNode closestNode = GetClosestReflectionNode(transform.position, m_ConsiderLinkingVolumes);
	
		if(closestNode != m_LinkedNode)
		{
			//will attempt to fade from one reflection to the next; with no node left there is none to fade to
			if(m_SupportFade && closestNode)
			{
				// The first link is applied at once. A change between nodes starts the new one at
				// weight 0 and fades it in through UpdateFade.
				if(m_LinkedNode == null)
				{
					closestNode.LinkToDynamicObject(gameObject, m_ForceParallax);
				}
				else
				{
					closestNode.LinkToDynamicObjectAlternate(gameObject, 0.0f, m_ForceParallax);
				}
				
				m_FadeStartTime = Time.time;
				m_LinkedNode = closestNode;
			}
			else//will immediately jump to closest node
			{
				m_LinkedNode = closestNode;
				
				if(m_LinkedNode)
					m_LinkedNode.LinkToDynamicObject(gameObject, m_ForceParallax);
			}
		}
	}
	
	/// <summary>
	/// Finds the closest reflection node to this object.  If parameter consider_linking_volumes is true then will
	/// also check if this object resides within a reflection node's volume and link to that node first if it is
	/// </summary>
	private ReflectionNode GetClosestReflectionNode(Vector3 position, bool consider_linking_volumes)
	{
		ReflectionNode[] nodes;
		
		// Searches the scene on every call, so the cost grows with the number of nodes.
		nodes = (ReflectionNode[])FindObjectsOfType(typeof(ReflectionNode));
		
		if(nodes.Length > 0)
		{
			float minDistance = Vector3.Distance(nodes[0].transform.position, position);
			
			ReflectionNode minNode = nodes[0];
			
			// Volume containment beats distance: the first node in array order containing the
			// point is returned even if another is nearer. With no nodes the result is null.
			if(consider_linking_volumes)
			{
				if(minNode.ContainsPoint(position))
				{
					return minNode;
				}
			}
	
			for(int i=1; i<nodes.Length; ++i)
			{
				if(consider_linking_volumes)
				{
					if(nodes[i].ContainsPoint(position))
					{
						return nodes[i];
					}
				}
				
				float distance = Vector3.Distance(nodes[i].transform.position, position);
				if(distance < minDistance)
				{
					minDistance = distance;
					minNode = nodes[i];
				}
			}
			
			return minNode;
		}
			
		return null;
	}
}
