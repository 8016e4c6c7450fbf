using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's life as hearts filled in halves, and the golds picked up.
/// </summary>
public class Hud : MonoBehaviour
{
    public Image[] hearts;
    public Text goldsText;
    public int golds = 0;

    void Update()
    {
        goldsText.text = golds.ToString();
    }

    public void UpdateHeart(float life)
    {
        // Heart i shows what is left of the life above i, at most one whole heart.
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i].fillAmount = Mathf.Clamp01(life - i);
        }
    }
}
