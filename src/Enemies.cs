/*
 * Moves an enemy down the screen through its Rigidbody2D while stepping its transform sideways
 * between two x limits, and lets about half of the enemies fire downward bullets on a timer. Hits
 * from "Proyectil" triggers go through Destruir, which counts down three lives on the health bar
 * and finally removes the enemy. Every removal lowers the shared PlayerPrefs counter "hayEnemigos"
 * that Spawner watches before starting the next wave.
 */
using UnityEngine;

public class Enemies : MonoBehaviour
{
    private float velocidadMovX = 0.05f;
    private float velocidadMovY = 1.5f;
    private float velocidadProyectil = 5.0f;
    private float shootingInterval = 1.0f;
    private float timeProyectilLife = 5f;
    private Vector2 vectorFinal = new Vector2(0, -4f);

    public GameObject bulletPrefab; 
    private float shootingTimer;

    public int _score = 1;

    private float limiteX_izquierdo = -7.9f;
    private float limiteX_derecho = 8.9f;

    private bool izquierda = true;

    private bool dispara; 

    private int vida = 3;

    public Vida barraDeVida;

    void Start()
    {
        // A random float offset from 0 to 1 second staggers the first shot, so enemies of one wave
        // do not all fire together.
        shootingTimer = Random.Range(0, shootingInterval);

        GetComponent<Rigidbody2D>().velocity = new Vector2(0f, -velocidadMovY);

        // Integer Random.Range excludes its maximum, so this yields 0 or 1, giving an even chance
        // of a non-shooting enemy.
        if (Random.Range(0, 2) == 0) //0 1
        {
            dispara = false;
        }
        else
        {
            dispara = true;
        }
    }
    void Update()
    {
        if (izquierda == true)
        {
            transform.position = new Vector2(transform.position.x - velocidadMovX, transform.position.y);
            if (transform.position.x <= limiteX_izquierdo)
            {
                izquierda = false;
            }
        }
        else
        {
            transform.position = new Vector2(transform.position.x + velocidadMovX, transform.position.y);
            if (transform.position.x >= limiteX_derecho)
            {
                izquierda = true;
            }
        }

        // Leaving the screen removes the enemy outright, unscored.
        if (transform.position.y < -6f)
        {
            Destroy(this.gameObject);
            // Destroy is deferred to the end of the frame, so this line still runs after it.
            PlayerPrefs.SetInt("hayEnemigos", PlayerPrefs.GetInt("hayEnemigos") - 1);
        }

        shootingTimer -= Time.deltaTime;

        if (shootingTimer <= 0f && dispara == true)
        {
            shootingTimer = shootingInterval;

            GameObject newBullet = Instantiate(bulletPrefab);

            newBullet.transform.SetParent(transform.parent);

            newBullet.transform.position = new Vector2(transform.position.x, transform.position.y - 1);

            newBullet.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, -velocidadProyectil);

            Destroy(newBullet, timeProyectilLife);
        }

    }
    private void Destruir()
    {
        // Lives start at 3: the first hit leaves 2, the second leaves 1, and the third reaches
        // this branch. Score is added only while "ConVida" is 1.
        if (vida <= 1)
        {
            Destroy(this.gameObject); 

            PlayerPrefs.SetInt("hayEnemigos", PlayerPrefs.GetInt("hayEnemigos") - 1);

            if (PlayerPrefs.GetInt("ConVida") == 1)
            {
                PlayerPrefs.SetInt("Puntaje", PlayerPrefs.GetInt("Puntaje") + _score);
            }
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
    }
}
