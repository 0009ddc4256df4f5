using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveToBtn : MonoBehaviour
{
    public static AsyncOperation game;

    /// <summary>
    /// Lets the load that ScenesPreloader.loadScene started activate. type is ignored, and a load must have
    /// been started first.
    /// </summary>
    public void moveTo(string type) {
        game.allowSceneActivation = true;
    }
}
