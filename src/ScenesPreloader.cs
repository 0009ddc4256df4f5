/*
 * Starts loading a scene in the background with activation held back. It shares the operation
 * through MoveToBtn.game, so either goToScene or MoveToBtn.moveTo can let it finish. Further load
 * requests are ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScenesPreloader : MonoBehaviour
{
    public Animator anim;

    private AsyncOperation scene;
    private bool loading=false;
    public void loadScene(string type) {
        if (!loading)
        {
            anim.SetBool("play", true);
            scene = SceneManager.LoadSceneAsync(type);
            scene.allowSceneActivation = false;
            MoveToBtn.game = scene;
            loading = true;
        }
    }

    public void goToScene() {
        scene.allowSceneActivation = true;
    }
}
