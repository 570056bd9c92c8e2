using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the engine's part on the stand-in of stubs/. It builds the game's two scenes from
// its classes and plays them from typed commands, one a line.
public static class Juego
{
    // Prefabs, made once and outside any scene; Player and Enemies share the bullet.
    static readonly GameObject proyectil = Cuerpo("Proyectil", 0.2f);
    static readonly GameObject[] enemigos = { Enemigo(1), Enemigo(2) };

    static readonly string[] botones = { "Iniciar", "VolverAlMenu", "RecargarNivel", "QuitGame" };

    // Parts of the running scene that the buttons and the screen line use.
    static Menu menu;
    public static TextMeshProUGUI puntaje;
    public static GameObject botonReinicio;
    public static GameObject[] fondos;

    static Juego()
    {
        // Build order: 0_menu, then 2_Inicio.
        SceneManager.Register("0_menu", MenuPrincipal);
        SceneManager.Register("2_Inicio", Inicio);
    }

    public static void Main()
    {
        Preparar();
        Console.WriteLine(Pantalla());
        for (string linea; !Application.quitting && (linea = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Ejecutar(linea));
        }
    }

    // Loads the first scene of the build, as the engine does at launch.
    public static void Preparar()
    {
        Application.quitting = false;
        SceneManager.LoadScene("0_menu");
        SceneManager.RunFrame();
    }

    // Clicks a button of the scene's Menu and runs one frame, or holds keys down for some frames;
    // then tells what the screen shows.
    public static string Ejecutar(string linea)
    {
        string[] partes = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 1 && botones.Contains(partes[0]))
        {
            typeof(Menu).GetMethod(partes[0]).Invoke(menu, null);
            SceneManager.RunFrame();
        }
        else if (partes.Length > 0 && int.TryParse(partes[0], out int cuadros)
            && partes.Skip(1).All(tecla => Enum.TryParse(tecla, out KeyCode _)))
        {
            foreach (string tecla in partes.Skip(1))
            {
                Input.held.Add(Enum.Parse<KeyCode>(tecla));
            }
            for (int i = 0; i < cuadros; i++)
            {
                SceneManager.RunFrame();
            }
            Input.held.Clear();
        }
        else
        {
            return "Comandos: " + string.Join(", ", botones) + " o <cuadros> [teclas], como 30 Space";
        }
        return Pantalla();
    }

    // One line of what the screen would show.
    public static string Pantalla()
    {
        string escena = SceneManager.GetActiveScene().name;
        if (puntaje == null)
        {
            return escena;
        }
        GameObject jugador = GameObject.FindGameObjectsWithTag("Player").FirstOrDefault();
        return escena + " | " + puntaje.text
            + " | jugador: " + (jugador == null ? "destruido" : Describir(jugador, jugador.GetComponent<Player>().barraDeVida))
            + " | reinicio: " + (botonReinicio.activeSelf ? "visible" : "oculto")
            + " | enemigos: " + string.Join(" ", GameObject.FindGameObjectsWithTag("Enemigo").Select(e => Describir(e, e.GetComponent<Enemies>().barraDeVida)))
            + " | proyectiles: " + GameObject.FindGameObjectsWithTag("Proyectil").Length
            + " | fondos: " + string.Join(" ", fondos.Select(f => f.transform.position.y.ToString("0.00")));
    }

    static string Describir(GameObject objeto, Vida barra)
    {
        Vector3 p = objeto.transform.position;
        return $"({p.x:0.00}, {p.y:0.00}) #{ColorUtility.ToHtmlStringRGB(barra.GetComponent<SpriteRenderer>().color)}";
    }

    static void MenuPrincipal()
    {
        menu = new GameObject().AddComponent<Menu>();
        puntaje = null;
    }

    static void Inicio()
    {
        menu = new GameObject().AddComponent<Menu>();
        botonReinicio = new GameObject();
        botonReinicio.SetActive(false);

        Player jugador = Cuerpo("Player", 1f).AddComponent<Player>();
        jugador.transform.position = new Vector2(0f, -3.5f);
        jugador.prefabProyectil = proyectil;
        jugador.barraDeVida = Barra(new GameObject());
        puntaje = new GameObject().AddComponent<TextMeshProUGUI>();
        puntaje.text = "Puntaje: 0";
        jugador.puntaje = puntaje;
        jugador.botonReinicio = botonReinicio;

        // Spaced a third of the 27.55 wrap span apart, so no gap appears.
        Parallax parallax = new GameObject().AddComponent<Parallax>();
        fondos = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            fondos[i] = new GameObject();
            fondos[i].transform.position = new Vector2(0f, i * 27.55f / 3);
        }
        parallax.fondo1 = fondos[0];
        parallax.fondo2 = fondos[1];
        parallax.fondo3 = fondos[2];

        new GameObject().AddComponent<Spawner>().enemigos = enemigos;
    }

    // A tagged body with a square box collider.
    static GameObject Cuerpo(string tag, float lado)
    {
        GameObject objeto = new GameObject { tag = tag };
        objeto.AddComponent<Rigidbody2D>();
        objeto.AddComponent<BoxCollider2D>().size = new Vector2(lado, lado);
        return objeto;
    }

    static Vida Barra(GameObject objeto)
    {
        objeto.AddComponent<SpriteRenderer>();
        return objeto.AddComponent<Vida>();
    }

    static GameObject Enemigo(int score)
    {
        Enemies enemigo = Cuerpo("Enemigo", 1f).AddComponent<Enemies>();
        enemigo.bulletPrefab = proyectil;
        enemigo.barraDeVida = Barra(enemigo.gameObject);
        enemigo._score = score;
        return enemigo.gameObject;
    }
}
