/*
 * Plays the serialized audio source whenever playSound is called.
 */
using UnityEngine;

public class LogoController : MonoBehaviour
{
    [SerializeField] AudioSource sound;

    public void playSound() {
        sound.Play();
    }
}
