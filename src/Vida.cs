/*
 * Tints the health bar sprite according to the number of remaining lives passed in.
 */
using UnityEngine;

public class Vida : MonoBehaviour
{
    private Color color1;
    public void QuitarVida(int nivelVida)
    {
        // Any other value leaves color1 unchanged and reapplies it.
        if (nivelVida == 2)
        {
            ColorUtility.TryParseHtmlString("#D0F508", out color1);
        }
        else if(nivelVida == 1)
        {
            ColorUtility.TryParseHtmlString("#F51008", out color1);
    }
        GetComponent<SpriteRenderer>().color = color1;
    }
}
