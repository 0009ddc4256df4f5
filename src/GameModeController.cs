/*
 * Drives the game-mode picker. The chosen mode lives in GameParams.Instance.gameType, which
 * GameController reads. On start, the current mode's button moves to sibling index 1. Picking the
 * mode already chosen resets it to "none" and fires the show trigger. Picking a different mode
 * stores it, fires hide and moves that button to index 1.
 */
using UnityEngine;

public class GameModeController : MonoBehaviour
{
    private Animator animator;

    public GameObject fallingBtn;
    public GameObject nofallingBtn;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();

        if(GameParams.Instance.gameType == "falling")
        {
            fallingBtn.transform.SetSiblingIndex(1);
        }
        else if (GameParams.Instance.gameType == "nofalling") {
            nofallingBtn.transform.SetSiblingIndex(1);
        }
    }

    public void SetGameMode(string mode) {
        if (mode == GameParams.Instance.gameType) {
            GameParams.Instance.gameType = "none";
            animator.SetTrigger("show");
        }
        else {
            GameParams.Instance.gameType = mode;
            animator.SetTrigger("hide");
            if (mode == "falling")
            {
                fallingBtn.transform.SetSiblingIndex(1);
            }
            else if (mode == "nofalling")
            {
                nofallingBtn.transform.SetSiblingIndex(1);
            }
        }
    }
}
