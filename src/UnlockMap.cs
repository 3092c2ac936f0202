using UnityEngine;

/// <summary>
/// Each map stays locked while the saved gold is below its price.
/// </summary>
public class UnlockMap : MonoBehaviour
{
    public GameObject[] locks;
    public int[] price;

    private void Start()
    {
        UpdateUnlock();
    }

    public void UpdateUnlock()
    {
        for (int i = 0; i < locks.Length; i++)
        {
            locks[i].SetActive(PlayerSave.GetInt("Gold") < price[i]);
        }
    }
}
