/*
 * Reads keyboard input to move the player ship within a box, fires upward bullets while Space is
 * held, and shows the score stored in PlayerPrefs. Awake resets "Puntaje" and sets "ConVida" to 1;
 * enemies add to "Puntaje" only while "ConVida" stays 1, and the player clears it on death. Hits
 * by "Proyectil" cost one of three lives through the health bar, while touching an "Enemigo" ends
 * the run at once; both deaths show the restart button.
 */
using UnityEngine;
using TMPro;

public class Player : MonoBehaviour
{
    //velocidades
    private float velocidadMov = 0.2f;

    //limites
    private float limiteX_izquierdo = -7.9f;
    private float limiteX_derecho = 8.9f;
    private float limiteY_superior = 4.4f;
    private float limiteY_inferior = -4.6f;

    //disparos
    public GameObject prefabProyectil;
    private float velocidadProyectil = 7.5f;
    private float timeProyectilLife = 2f;
    private bool isFire;

    public Vida barraDeVida;
    private int vida = 3;

    public TextMeshProUGUI puntaje;
    public GameObject botonReinicio;

    private void Awake()
    {
        PlayerPrefs.SetInt("Puntaje", 0);
        PlayerPrefs.SetInt("ConVida", 1);
    }
    void Update()
    {
        // Rebuilt every frame because enemy objects write the score into PlayerPrefs rather than
        // sending it here.
        puntaje.text = "Puntaje: " + PlayerPrefs.GetInt("Puntaje").ToString();

        MoveX();
        MoveY();
        StartFire();
    }

    //*** MOVIMIENTO EN X ***
    public void MoveX()
    {
        // The limit is tested before the step, so the ship can end up to 0.2 units past it. Left
        // input wins: the return skips the rightward check for that frame.
        if (transform.position.x >= limiteX_izquierdo)
        { 
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.J) || Input.GetKey(KeyCode.LeftArrow))
            {
                transform.position = new Vector2(transform.position.x - velocidadMov, transform.position.y);
                return;
            }
        }
        
        if (transform.position.x <= limiteX_derecho)
        {
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.L) || Input.GetKey(KeyCode.RightArrow))
            {
                transform.position = new Vector2(transform.position.x + velocidadMov, transform.position.y);
            }
        }
    }

    //*** MOVIMIENTO EN Y ***
    public void MoveY()
    {
        if (transform.position.y >= limiteY_inferior)
        {
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.K) || Input.GetKey(KeyCode.DownArrow))
            {
                // The vertical step is 0.2 / 1.5, about 0.133 units per frame.
                transform.position = new Vector2(transform.position.x, transform.position.y - (velocidadMov/1.5f));
                return;
            }
        }
        
        if (transform.position.y <= limiteY_superior)
        {
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.I) || Input.GetKey(KeyCode.UpArrow))
            {
                transform.position = new Vector2(transform.position.x, transform.position.y + (velocidadMov / 1.5f));
            }
        }  
    }

    //*** INSTANCIA Y DISPARO 
    //*** DE LOS PROYECTILES ***
    public void StartFire()
    {
        if (Input.GetKey(KeyCode.Space))
        {           
            // While Space is held, isFire flips every frame, so a bullet spawns on alternate
            // frames. Releasing Space keeps the last value, so a new press may begin with a
            // skipped frame.
            if (isFire == false)
            {             
                GameObject newBullet = Instantiate(prefabProyectil); 

                newBullet.transform.SetParent(transform.parent);

                newBullet.transform.position = new Vector2(transform.position.x, transform.position.y + 1);

                newBullet.GetComponent<Rigidbody2D>().velocity = new Vector2(0, velocidadProyectil);

                Destroy(newBullet, timeProyectilLife);

                isFire = true;
            } 
            else
            {
                isFire = false;
            }
        }
    }
    private void Destruir()
    {
        // Uses the same three-hit count as the enemies. Setting "ConVida" to 0 stops later enemy
        // kills from adding score.
        if(vida <= 1)
        {
            Destroy(this.gameObject);

            PlayerPrefs.SetInt("hayEnemigos", PlayerPrefs.GetInt("hayEnemigos") - 1);

            PlayerPrefs.SetInt("ConVida", 0);

            botonReinicio.SetActive(true);
        }
        else
        {
            vida -= 1;
            barraDeVida.QuitarVida(vida);
        }
    }

    private void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.tag == "Proyectil")
        {
            Destruir();
            Destroy(otherCollider.gameObject);
        }

        if (otherCollider.tag == "Enemigo")
        {
            botonReinicio.SetActive(true);

            Destroy(this.gameObject);
            Destroy(otherCollider.gameObject);

            PlayerPrefs.SetInt("ConVida", 0);
        }
    }
}
