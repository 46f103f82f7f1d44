/*
 * Gates the session behind a license key kept in PlayerPrefs: Start accepts a previously saved
 * valid key, otherwise checks a saved lockout time and either quits or opens the entry window.
 * OnGUI draws that window while showLicenseWindow is set, F8 toggles it, and Submit sends the
 * typed key to ValidateLicense, which saves a valid key or counts failures and, on the third,
 * records the time and quits.
 */
using UnityEngine;
using System;

public class LicenseWindow : MonoBehaviour
{
    private bool showLicenseWindow = false;
    private string licenseKey = "";
    private string message = "";
    private int invalidAttempts = 0;

    private readonly string lastAttemptDateKey = "LastAttemptDate";
    private readonly string savedLicenseKey = "SavedLicenseKey";

    void Start()
    {

        if (PlayerPrefs.HasKey(savedLicenseKey))
        {
            string existingKey = PlayerPrefs.GetString(savedLicenseKey);
            if (IsLicenseValid(existingKey))
            {
                Debug.Log("Valid license found. Continuing...");
                return;
            }
        }

        // The lockout entry is written only after three failures; it blocks for three days from
        // that time, after which it is deleted so entry opens again.
        if (PlayerPrefs.HasKey(lastAttemptDateKey))
        {
            DateTime lastAttemptDate = DateTime.Parse(PlayerPrefs.GetString(lastAttemptDateKey));
            if ((DateTime.Now - lastAttemptDate).TotalDays < 3)
            {
                message = "Too many invalid attempts. Please try again in 3 days.";
                Debug.Log(message);
                Application.Quit();
                return;
            }
            else
            {
                PlayerPrefs.DeleteKey(lastAttemptDateKey);
                invalidAttempts = 0;
            }
        }

        showLicenseWindow = true;
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.F8))
        {
            showLicenseWindow = !showLicenseWindow;
        }
    }

    void OnGUI()
    {
        if (!showLicenseWindow) return;

        GUI.Window(0, new Rect(Screen.width / 2 - 150, Screen.height / 2 - 100, 300, 150), DrawLicenseWindow, "Enter License Key");
    }

    private void DrawLicenseWindow(int windowID)
    {
        GUILayout.BeginVertical();

        GUILayout.Label("Please enter your product license key:");
        licenseKey = GUILayout.TextField(licenseKey);

        if (!string.IsNullOrEmpty(message))
        {
            GUILayout.Label(message, GUI.skin.label);
        }

        GUILayout.Space(20);

        if (GUILayout.Button("Submit"))
        {
            ValidateLicense();
        }

        GUILayout.EndVertical();
    }

    private void ValidateLicense()
    {
        if (IsLicenseValid(licenseKey))
        {
            PlayerPrefs.SetString(savedLicenseKey, licenseKey);
            PlayerPrefs.Save();
            message = "License activated.";
            showLicenseWindow = false;
            Debug.Log("License accepted. Continuing...");
        }
        else
        {
            invalidAttempts++;
            // Shows the tries left out of three, e.g. after the first failure the label reads 2.
            message = "Invalid License. Attempts remaining: " + (3 - invalidAttempts);

            if (invalidAttempts >= 3)
            {
                // Stored as a string that Start reads back with DateTime.Parse to measure the
                // three-day wait.
                PlayerPrefs.SetString(lastAttemptDateKey, DateTime.Now.ToString());
                PlayerPrefs.Save();
                message = "Too many invalid attempts. Please try again in 3 days.";
                Debug.Log(message);
                Application.Quit();
            }
        }
    }

    private bool IsLicenseValid(string key)
    {
        return key == "VALID-LICENSE-KEY";
    }
}
