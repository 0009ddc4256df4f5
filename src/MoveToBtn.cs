using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveToBtn : MonoBehaviour
{
    public static AsyncOperation game;

    /// <summary>
    /// Lets the pending load activate. type is ignored, and game must be non-null first.
    /// </summary>
    public void moveTo(string type) {
        game.allowSceneActivation = true;
    }
}
