/*
 * Opens the platform leaderboard UI when the user is signed in. Otherwise it only starts a sign-in
 * and logs the result and user details, so the leaderboard opens on a later call.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LeaderBoardController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void ShowLeaderBoard() {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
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
    }
}
