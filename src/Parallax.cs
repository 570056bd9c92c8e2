/*
 * Scrolls three background objects downward by a fixed 0.009 units every frame and wraps each one
 * back to the top once it reaches the lower limit, giving a looping backdrop. Each background is
 * handled on its own with the same rule.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public GameObject fondo1;
    public GameObject fondo2;
    public GameObject fondo3;

    private float avanceY = 0.009f;

    private float limiteInferior = -13.01f;
    private float limiteSuperior = 14.54f;
    void Update()
    {
        // Example: starting from 14.54, an object needs about 3,062 frames to reach -13.01. On the
        // next frame it jumps straight back to 14.54 without moving down that frame.
        if (fondo1.GetComponent<Transform>().position.y <= limiteInferior)
        {
            fondo1.GetComponent<Transform>().position = new Vector2(fondo1.GetComponent<Transform>().position.x, limiteSuperior);
        }
        else
        {
            fondo1.GetComponent<Transform>().position = new Vector2(fondo1.GetComponent<Transform>().position.x, fondo1.GetComponent<Transform>().position.y - avanceY);
        }

        if (fondo2.GetComponent<Transform>().position.y <= limiteInferior)
        {
            fondo2.GetComponent<Transform>().position = new Vector2(fondo2.GetComponent<Transform>().position.x, limiteSuperior);
        }
        else
        {
            fondo2.GetComponent<Transform>().position = new Vector2(fondo2.GetComponent<Transform>().position.x, fondo2.GetComponent<Transform>().position.y - avanceY);
        }

        if (fondo3.GetComponent<Transform>().position.y <= limiteInferior)
        {
            fondo3.GetComponent<Transform>().position = new Vector2(fondo3.GetComponent<Transform>().position.x, limiteSuperior);
        }
        else 
        {
            fondo3.GetComponent<Transform>().position = new Vector2(fondo3.GetComponent<Transform>().position.x, fondo3.GetComponent<Transform>().position.y - avanceY);
        }
    }
}
