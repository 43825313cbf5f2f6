// Stand-in for Amplify Motion's camera motion blur (a bought plug-in): a behaviour to switch on and off; nothing is drawn.
using UnityEngine;

public class AmplifyMotionEffect : MonoBehaviour {
}
