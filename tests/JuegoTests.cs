/*
 * Drives the game through Juego.Ejecutar and Pantalla, a frame or a held key at a time, and checks
 * positions, bar colors, counts and PlayerPrefs values on the stub engine. The constructor seeds
 * Random and reloads the menu before each test, since xUnit builds a new instance per test while
 * the engine's state is static. EnJuego and Golpear are the shared setup: the first enters the
 * level and lifts the first wave out of reach, the second lands hits by placing an enemy bullet on
 * a target each frame.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so the tests never share the engine at once.
public class JuegoTests
{
    public JuegoTests()
    {
        // Seed 3 fixes the stub's Random sequence, so any draws the game makes repeat from run to
        // run.
        Random.InitState(3);
        Juego.Preparar();
    }

    static GameObject Jugador => GameObject.FindGameObjectsWithTag("Player").FirstOrDefault();
    static GameObject[] Enemigos => GameObject.FindGameObjectsWithTag("Enemigo");
    static GameObject[] Balas => GameObject.FindGameObjectsWithTag("Proyectil");

    /// <summary>
    /// The Player bar is tried first, so an object with neither a Player nor an Enemies component
    /// throws.
    /// </summary>
    static string Color(GameObject objeto) => ColorUtility.ToHtmlStringRGB((objeto.GetComponent<Player>()?.barraDeVida
        ?? objeto.GetComponent<Enemies>().barraDeVida).GetComponent<SpriteRenderer>().color);

    // Starts the level and runs the frame that sends the first wave, then moves it far up.
    static void EnJuego()
    {
        Juego.Ejecutar("Iniciar");
        // Iniciar's frame builds the scene only at its end; this frame runs the Starts and
        // Updates.
        Juego.Ejecutar("1");
        foreach (GameObject enemigo in Enemigos)
        {
            enemigo.transform.position = new Vector2(enemigo.transform.position.x, 100f);
        }
    }

    // Drops bullets on the target, one a frame; returns the last.
    static GameObject Golpear(GameObject blanco, int veces = 1)
    {
        GameObject bala = null;
        for (int i = 0; i < veces; i++)
        {
            // Placed on the target's centre, the bullet overlaps it at once, so its trigger fires
            // in the collision pass of the next frame; Enemigos must not be empty.
            bala = MonoBehaviour.Instantiate(Enemigos[0].GetComponent<Enemies>().bulletPrefab, blanco.transform.position, Quaternion.identity);
            Juego.Ejecutar("1");
        }
        return bala;
    }

    [Fact]
    public void MenuCambiaDeEscenaRecargaYSale()
    {
        // QuitGame sets Application.quitting, so Main stops reading and the final 5 is never run;
        // hola prints the help line.
        System.Console.SetIn(new StringReader("Iniciar\nhola\nVolverAlMenu\nQuitGame\n5\n"));
        var salida = new StringWriter();
        System.Console.SetOut(salida);
        Juego.Main();
        // The first word of each printed line: the starting screen, then one line per command
        // read.
        Assert.Equal(new[] { "0_menu", "2_Inicio", "Comandos:", "0_menu", "0_menu" },
            salida.ToString().Split('\n').Where(l => l != "").Select(l => l.Split(' ')[0]));
        Assert.True(Application.quitting);

        EnJuego();
        Enemigos[0].transform.position = Jugador.transform.position;
        Juego.Ejecutar("1");
        // A stored score of 4 does not reach the reloaded level, whose score line starts at 0.
        PlayerPrefs.SetInt("Puntaje", 4);
        Juego.Ejecutar("RecargarNivel");
        Assert.StartsWith("2_Inicio | Puntaje: 0 | jugador: (0.00, -3.50) #FFFFFF | reinicio: oculto", Juego.Ejecutar("1"));
    }

    [Fact]
    public void JugadorSeMueveYSeDetieneEnLosLimites()
    {
        EnJuego();
        Transform jugador = Jugador.transform;
        // Three keys per direction, left, right, down, up; i / 3 picks the step, 0.2 across and
        // 0.2 / 1.5 up or down per frame, so K at i = 7 moves y by -0.1333.
        string[] teclas = "A J LeftArrow D L RightArrow S K DownArrow W I UpArrow".Split(' ');
        for (int i = 0; i < teclas.Length; i++)
        {
            Vector3 antes = jugador.position;
            Juego.Ejecutar("1 " + teclas[i]);
            Assert.Equal(antes.x + new[] { -0.2f, 0.2f, 0f, 0f }[i / 3], jugador.position.x, 4);
            Assert.Equal(antes.y + new[] { 0f, 0f, -0.2f, 0.2f }[i / 3] / 1.5f, jugador.position.y, 4);
        }
        // Each run covers more than the distance to its edge (80 frames left is 16 units from near
        // 0), so the player must have stopped inside the given band.
        Juego.Ejecutar("80 A");
        Assert.InRange(jugador.position.x, -8.1f, -7.9f);
        Juego.Ejecutar("100 D");
        Assert.InRange(jugador.position.x, 8.9f, 9.1f);
        Juego.Ejecutar("70 W");
        Assert.InRange(jugador.position.y, 4.4f, 4.54f);
        Juego.Ejecutar("80 S");
        Assert.InRange(jugador.position.y, -4.74f, -4.6f);
    }

    [Fact]
    public void EspacioDisparaCadaDosCuadros()
    {
        EnJuego();
        Juego.Ejecutar("10 Space");
        // Only bullets rising at 7.5 are the player's; enemy bullets fall at -5.
        GameObject[] balas = Balas.Where(b => b.GetComponent<Rigidbody2D>().velocity.y == 7.5f).ToArray();
        // Ten frames with Space held give five bullets, one every second frame.
        Assert.Equal(5, balas.Length);
        // The last one fired two frames ago.
        Assert.Equal(Jugador.transform.position.y + 1f + 2 * 7.5f / 60, balas.Min(b => b.transform.position.y), 4);
        // All five survive 120 frames and are gone ten frames later, which places a bullet's life
        // near 120 frames, two seconds at the stub's step.
        Juego.Ejecutar("110");
        Assert.Equal(5, balas.Intersect(Balas).Count());
        Juego.Ejecutar("10");
        Assert.Empty(balas.Intersect(Balas));
    }

    [Fact]
    public void PuntajeSubeConElValorDelEnemigoMientrasElJugadorVive()
    {
        EnJuego();
        Assert.Contains("Puntaje: 0", Juego.Pantalla());
        // Three hits kill the enemy worth 2, so the score line reads 2.
        Golpear(Enemigos.First(e => e.GetComponent<Enemies>()._score == 2), 3);
        Assert.Contains("Puntaje: 2", Juego.Ejecutar("1"));

        // The player dies on this contact; the next kill leaves the stored Puntaje at 2.
        Enemigos[0].transform.position = Jugador.transform.position;
        Juego.Ejecutar("1");
        GameObject otro = Enemigos[0];
        Golpear(otro, 3);
        Assert.DoesNotContain(otro, Enemigos);
        Assert.Equal(2, PlayerPrefs.GetInt("Puntaje"));
    }

    [Fact]
    public void SpawnerEnviaUnaOlaCuandoNoQuedanEnemigos()
    {
        Juego.Ejecutar("Iniciar");
        Juego.Ejecutar("1");
        GameObject[] ola = Enemigos;
        Assert.Equal(6, ola.Length);
        Assert.All(ola, e => Assert.InRange(e.transform.position.x, -9f, 9f));
        Assert.All(ola, e => Assert.InRange(e.transform.position.y, 6f, 9f));
        foreach (GameObject enemigo in ola.Skip(1))
        {
            // At y -7 five enemies leave play within five frames, and no new wave comes while one
            // remains.
            enemigo.transform.position = new Vector2(0f, -7f);
        }
        Juego.Ejecutar("5");
        Assert.Equal(new[] { ola[0] }, Enemigos);
        ola[0].transform.position = new Vector2(0f, -7f);
        Juego.Ejecutar("4");
        // Only once the last one leaves does a fresh wave of six arrive, sharing no object with
        // the old one.
        Assert.Equal(6, Enemigos.Length);
        Assert.Empty(ola.Intersect(Enemigos));
    }

    [Fact]
    public void EnemigosCaenGiranDisparanYSalenSinPuntaje()
    {
        EnJuego();
        Transform enemigo = Enemigos[0].transform;
        enemigo.position = new Vector2(-7.88f, 50f);
        Juego.Ejecutar("2");
        Assert.Equal(-7.88f, enemigo.position.x, 4);
        // Near both side limits x holds while y falls 1.5 per second, 0.05 over two frames.
        Assert.Equal(50f - 2 * 1.5f / 60, enemigo.position.y, 4);
        enemigo.position = new Vector2(8.88f, 50f);
        Juego.Ejecutar("2");
        Assert.Equal(8.88f, enemigo.position.x, 4);

        // Each second every shooter fires once, straight down.
        int antesBalas = Balas.Length;
        Juego.Ejecutar("60");
        // Sixty frames are one second at the stub's step, so the new bullets count the enemies
        // that fired.
        int tiradores = Balas.Length - antesBalas;
        Assert.InRange(tiradores, 1, 5);
        Assert.All(Balas, b => Assert.Equal(-5f, b.GetComponent<Rigidbody2D>().velocity.y));
        Juego.Ejecutar("60");
        Assert.Equal(antesBalas + 2 * tiradores, Balas.Length);

        enemigo.position = new Vector2(0f, -7f);
        // Leaving below the screen removes the enemy within three frames and adds no score.
        Juego.Ejecutar("3");
        Assert.DoesNotContain(enemigo.gameObject, Enemigos);
        Assert.Equal(0, PlayerPrefs.GetInt("Puntaje"));
    }

    [Fact]
    public void EnemigoGolpeadoPierdeVidasYMuereAlTercero()
    {
        EnJuego();
        GameObject enemigo = Enemigos[0];
        // The bullet that hits is removed in the same frame.
        Assert.DoesNotContain(Golpear(enemigo), Balas);
        Assert.Equal("D0F508", Color(enemigo));
        Golpear(enemigo);
        Assert.Equal("F51008", Color(enemigo));
        // Only the target's bar changes; the rest of the wave stays white.
        Assert.All(Enemigos.Skip(1), e => Assert.Equal("FFFFFF", Color(e)));
        Golpear(enemigo);
        Assert.DoesNotContain(enemigo, Enemigos);
        // The stored count is one fewer than the wave of six.
        Assert.Equal(5, PlayerPrefs.GetInt("hayEnemigos"));
    }

    [Fact]
    public void JugadorGolpeadoPierdeVidasYMuereAlTocarUnEnemigo()
    {
        EnJuego();
        GameObject jugador = Jugador;
        Golpear(jugador);
        Assert.Equal("D0F508", Color(jugador));
        Golpear(jugador);
        Assert.Equal("F51008", Color(jugador));
        Golpear(jugador);
        Assert.Equal(0, PlayerPrefs.GetInt("ConVida"));
        // After the third hit the player is gone and the restart button shows.
        Assert.Contains("Puntaje: 0 | jugador: destruido | reinicio: visible", Juego.Pantalla());

        Juego.Ejecutar("RecargarNivel");
        Juego.Ejecutar("1");
        GameObject enemigo = Enemigos[0];
        enemigo.transform.position = Jugador.transform.position;
        // After the reload, touching an enemy kills the player even at full health, and the enemy
        // goes too.
        Assert.Contains("Puntaje: 0 | jugador: destruido | reinicio: visible", Juego.Ejecutar("1"));
        Assert.DoesNotContain(enemigo, Enemigos);
    }

    [Fact]
    public void FondosBajanYVuelvenArriba()
    {
        EnJuego();
        // One Update has moved each background down 0.01: 27.55 / 3 = 9.1833 becomes 9.17.
        Assert.Contains("fondos: -0.01 9.17 18.36", Juego.Pantalla());
        Juego.fondos[1].transform.position = new Vector2(0f, -13.01f);
        Juego.Ejecutar("1");
        // One frame takes it to 14.54, which is -13.01 + 27.55, the wrap span, while the other two
        // fall another 0.01.
        Assert.Contains("fondos: -0.02 14.54 18.35", Juego.Pantalla());
    }
}
