/*
 * Starts a wave of six random enemies whenever the shared "hayEnemigos" counter in PlayerPrefs is
 * zero or below. Each spawn raises the counter and enemies lower it as they leave.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject[] enemigos;
    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.SetInt("hayEnemigos", 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.GetInt("hayEnemigos") <= 0)
        {
            SpawnEnemigos();
        }

    }
    private void SpawnEnemigos()
    {
        for(int i = 0; i < 6; i++)
        {
            PlayerPrefs.SetInt("hayEnemigos", PlayerPrefs.GetInt("hayEnemigos") + 1);

            // Integer ranges exclude the maximum, so x runs from -9 to 9 and y from 6 to 9.
            int randomX = Random.Range(-9, 10);
            int randomY = Random.Range(6, 10);

            Vector2 positionToSpawn = new Vector2(randomX, randomY);

            Instantiate(enemigos[GetRandomEnemigo()], positionToSpawn, Quaternion.identity);
        }
        
    }
    private int GetRandomEnemigo()
    {
        return Random.Range(0, this.enemigos.Length);
    }
}
