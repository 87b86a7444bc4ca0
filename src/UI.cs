/*
 * Holds the UI singleton that Fire writes to; UpdateFuelText truncates toward zero, so 12.9 shows
 * as Fuel 12 and -0.5 as Fuel 0.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UI : MonoBehaviour
{
    public static UI Instance;
    List<Burnable> burnableList = new();
    public TextMeshProUGUI fuelText;
    public GameObject gameOver;
    public TextMeshProUGUI pickupHelpText;
    public TextMeshProUGUI score;

    void Awake()
    {
        Instance = this;
    }

    public void UpdateFuelText(float fuel)
    {
        fuelText.text = "Fuel " + (int)fuel;
    }
}
