/*
 * Activates the Play Games platform as the Social API backend, then starts sign-in when the scene
 * starts and logs the result, plus the user's name, id and underage flag on success. Activate runs
 * before Authenticate so that Social.localUser refers to Play Games.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPSConnect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        try
        {
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    Debug.Log("Authentication successful");
                    string userInfo = "Username: " + Social.localUser.userName +
                        "\nUser ID: " + Social.localUser.id +
                        "\nIsUnderage: " + Social.localUser.underage;
                    Debug.Log(userInfo);
                }
                else
                {
                    Debug.Log("Authentication failed");
                }
            });
        }
        catch (System.Exception) { 
        
        }
    }

}
