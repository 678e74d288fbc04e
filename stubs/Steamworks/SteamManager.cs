/*
 * Stand-in for the SteamManager script that ships with Steamworks.NET: a MonoBehaviour, made on first
 * use, that starts the Steam API and runs its callbacks every frame.
 */
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager Instance_;
    private bool initialized_;

    private static SteamManager Instance
    {
        get
        {
            if (Instance_ == null)
            {
                Instance_ = new GameObject("SteamManager").AddComponent<SteamManager>();
                Instance_.initialized_ = SteamAPI.Init();
            }
            return Instance_;
        }
    }

    public static bool Initialized
    {
        get { return Instance.initialized_; }
    }

    private void Update()
    {
        if (initialized_)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
