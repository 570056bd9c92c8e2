/*
 * Button handlers that switch scenes by name or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public void Iniciar()
    {
        SceneManager.LoadScene("2_Inicio");
    }

    public void VolverAlMenu()
    {
        SceneManager.LoadScene("0_menu");
    }
    public void RecargarNivel()
    {
        // Reloads the active scene by its build index, which restarts it.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
