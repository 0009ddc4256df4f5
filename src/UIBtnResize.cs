/*
 * Scales its object uniformly at start to match screen width.
 */
using UnityEngine;

public class UIBtnResize : MonoBehaviour {
    void Start() {
        // A screen 720 pixels wide gives a scale of 2.
        transform.localScale = Vector3.one * (Screen.width / 360f);
    }
}
