/*
 * Shows a rating on a row of star images, where the level counts half stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarGauge : MonoBehaviour
{
    public Sprite starBlank;
    public Sprite starHalf;
    public Sprite starFill;
    public Image[] stars;
    private int starLevel;

    public void SetLevel(float level)
    {
        // Converts stars to half-star units with truncation, so 2.7 becomes 5.
        SetLevel((int)(level * 2));
    }

    public void SetLevel(int level)
    {
        starLevel = level;
        for (int i = 0; i < stars.Length; i++)
        {
            // With level 5 and three stars: star 0 is full (5 > 1), star 1 is full (5 > 3), and
            // star 2 is half (5 > 4 but not > 5).
            if (level > i * 2 + 1)
            {
                stars[i].sprite = starFill;
            }
            else if (level > i * 2)
            {
                stars[i].sprite = starHalf;
            }
            else
            {
                stars[i].sprite = starBlank;
            }
        }
    }
}
