using UnityEngine;

/// <summary>
/// Component with no members.
/// </summary>
class PlayerCollider : MonoBehaviour
{
}
