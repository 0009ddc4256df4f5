using UnityEngine;

public class InfoController : MonoBehaviour
{
    private Animator anim;
    private bool show=false;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Each call flips the panel between shown and hidden.
    /// </summary>
    public void ShowInfo() {
        show = !show;
        anim.SetBool("pause", show);
        anim.SetTrigger("play");
    }
}
