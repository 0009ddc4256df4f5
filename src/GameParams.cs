/*
 * Holds settings shared across scenes through one static instance: the sound switch, game type and
 * first-play flag. None of them are saved here.
 */
using UnityEngine;

public class GameParams
{
    private static readonly GameParams _instance = new GameParams();

    public bool sound = true;
    public string gameType = "falling";

    public bool firstPlay = true;

    public static GameParams Instance
    {
        get
        {
            return _instance;
        }

    }

}
