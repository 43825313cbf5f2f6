/*
 * Half a second after start, loops forever, yielding on each RewardScreen Show call.
 */
using UnityEngine;
using System.Collections;

public class RewardTester : MonoBehaviour {
  

  private IEnumerator Start() {
    yield return new WaitForSeconds(0.5f);
    while (true) {
      yield return SingletonScript<RewardScreen>.i.Show();
    }
  }
}
