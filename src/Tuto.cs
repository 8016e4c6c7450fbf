using UnityEngine;
using UnityEngine.UI;
public class Tuto : MonoBehaviour
{
    private bool paused;

    // Start is called before the first frame update
    void Start()
    {
        // The key is absent on first play after the title screen, so the game starts frozen.
        if (!PlayerPrefs.HasKey("tuto"))
        {
            paused = true;
            GameManager.instance.paused = true;
            GetComponent<Image>().enabled = true;
            Time.timeScale = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(paused){
            // Only a fresh press closes the overlay; an Attack still held from before doesn't.
            if (Input.GetButtonDown("Attack"))
            {
                Time.timeScale = 1;
                GetComponent<Image>().enabled = false;
                // Stores the key so a later Start skips the overlay until the title clears it.
                PlayerPrefs.SetInt("tuto", 1);
                paused = false;
                GameManager.instance.paused = false;
            }
        }else if (Input.GetButton("Pause"))
        {
            paused = true;
            GameManager.instance.paused = true;
            GetComponent<Image>().enabled = true;
            Time.timeScale = 0;
        }
    }
}
