/*
 * Player progress fields and one save method. save_on_android writes five of the integers to
 * PlayerPrefs under their field names and leaves the star counts, FlashBackUsed and Pause unsaved.
 */
using UnityEngine;

public class Save_score : MonoBehaviour
{
    public bool FlashBackUsed;
    public int StarsCollected;
    public bool Pause;
    public int Money;
    public int current_lvl;
    public int TotalLevelsPlayed;
    public int SelectedCar;
    public int PlayArea;
    public int TotalStars;

    public void save_on_android()
    {
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.SetInt("TotalLevelsPlayed", TotalLevelsPlayed);
        PlayerPrefs.SetInt("current_lvl", current_lvl);
        PlayerPrefs.SetInt("SelectedCar", SelectedCar);
        PlayerPrefs.SetInt("PlayArea", PlayArea);
    }
}
