using UnityEngine;
using System;

[ExecuteInEditMode]
public class GlobalManagers : MonoBehaviour
{
    public GameObject[] general;
    public GameObject[] iOS;
    public GameObject[] android;
    public GameObject[] mac;
    public GameObject[] web;

    static GlobalManagers instance;

    void Awake()
    {
        if (Application.isPlaying)
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
            }
            else
            {
                instance = this;
                DontDestroyOnLoad(gameObject);

                SpawnObjects(general);
#if UNITY_ANDROID
                SpawnObjects(android);
#endif
            }
        }
    }

    void SpawnObjects(GameObject[] gos)
    {
        for (int i = 0; i < gos.Length; i++)
        {
            if (gos[i] == null)
            {
                continue;
            }

            GameObject go = GameObject.Instantiate(gos[i]) as GameObject;
            DontDestroyOnLoad(go);
            go.transform.parent = transform;
            if (go.name.Contains("(Clone)") && !go.name.Contains("SessionMManager"))
            {
                go.name = go.name.Remove(go.name.Length - 7);
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            return;
        }

        int launchDate = DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day;
        bool tutorialComplete = (PlayerPrefsx.GetInt("CompletedTutorial", 0) == 1);

        PlayerPrefs.SetInt("LastLaunchDate", launchDate);
        if (tutorialComplete)
        {
            PlayerPrefs.SetInt("FirstLaunch", 1);
        }
    }

    void OnApplicationQuit()
    {
        bool tutorialComplete = (PlayerPrefsx.GetInt("CompletedTutorial", 0) == 1);
        if (tutorialComplete)
        {
            PlayerPrefs.SetInt("FirstLaunch", 1);
        }
    }
}
