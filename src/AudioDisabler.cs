/*
 * An empty component that declares no fields, messages or methods.
 */
using UnityEngine;

public class AudioDisabler : MonoBehaviour {

}
