/*
 * Controls global mute. Start loads the saved "Sound" preference into GameParams and applies it
 * through AudioListener.volume and the button sprite. SwitchSound flips the setting, applies it
 * the same way and saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundBtn : MonoBehaviour
{
    public Sprite spriteOn;
    public Sprite spriteOff;
    private Image view;
    // Start is called before the first frame update
    void Start()
    {
        // A saved 1 means sound on and any other value means off. With no saved key, the
        // GameParams default of on stays.
        if (PlayerPrefs.HasKey("Sound")) {
            if (PlayerPrefs.GetInt("Sound")==1) {
                GameParams.Instance.sound = true;
            }
            else
            {
                GameParams.Instance.sound = false;
            }
        }
        view = GetComponent<Image>();

        if (!GameParams.Instance.sound)
        {
            view.sprite = spriteOff;
            AudioListener.volume = 0;
        }
        else
        {
            view.sprite = spriteOn;
            AudioListener.volume = 1;
        }
    }

    public void SwitchSound() {
        if (!GameParams.Instance.sound)
        {
            GameParams.Instance.sound = true;
            view.sprite = spriteOn;
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("Sound", 1);
        }
        else {
            GameParams.Instance.sound = false;
            view.sprite = spriteOff;
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("Sound", 0);
        }
    }
}
