/*
 * Shows a terms window on launch unless PlayerPrefs already holds an acceptance time. The window
 * and the Space, A and D keys share the hasReadTerms flag: Space or the toggle flips it, accepting
 * does nothing until it is set, and declining quits the application. Acceptance stores the current
 * time in PlayerPrefs so later launches skip the window.
 */
using UnityEngine;
using System;

public class TermsOfServiceWindow : MonoBehaviour
{
    private bool showTOSWindow = true;
    private bool acceptedTerms = false;
    private bool hasReadTerms = false;

    private readonly string lastAcceptedDateKey = "LastAcceptedDate";
    private readonly string termsURL = "https://terms.example/documents/";
    public GUISkin customSkin;

    void Start()
    {

        if (PlayerPrefs.HasKey(lastAcceptedDateKey))
        {
            DateTime lastAcceptedDate = DateTime.Parse(PlayerPrefs.GetString(lastAcceptedDateKey));
            showTOSWindow = false;
        }
    }

    void Update()
    {
        if (showTOSWindow)
        {
            // Keys are read only while the window is shown, so they do nothing after acceptance.
            if (Input.GetKeyDown(KeyCode.Space)) hasReadTerms = !hasReadTerms;
            if (Input.GetKeyDown(KeyCode.D)) DeclineTerms();
            if (Input.GetKeyDown(KeyCode.A)) AcceptTerms();
        }
    }

    void OnGUI()
    {
        if (!showTOSWindow) return;

        if (customSkin != null)
        {
            GUI.skin = customSkin;
        }

        GUI.Window(0, new Rect(Screen.width / 2 - 200, Screen.height / 2 - 100, 400, 120), DrawTOSWindow, "Terms of Service");
    }

    private void DrawTOSWindow(int windowID)
    {
        GUILayout.BeginVertical();

        hasReadTerms = GUILayout.Toggle(hasReadTerms, "I agree to the terms of services");
        if (GUILayout.Button("Read the terms of service", GUI.skin.label)) Application.OpenURL(termsURL);

        GUILayout.Space(20);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Decline (D)")) DeclineTerms();
        // Only the Accept button gets the blue and white colors; the colors set afterwards carry
        // over to any GUI drawing that follows.
        GUI.backgroundColor = Color.blue;
        GUI.contentColor = Color.white;
        if (GUILayout.Button("Accept (A)")) AcceptTerms();
        GUI.backgroundColor = Color.white;
        GUI.contentColor = Color.black;
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }

    private void AcceptTerms()
    {
        // Without the agreement flag the call returns early and the window stays open.
        if (!hasReadTerms) return;
        PlayerPrefs.SetString(lastAcceptedDateKey, DateTime.Now.ToString());
        PlayerPrefs.Save();
        showTOSWindow = false;
        acceptedTerms = true;
        Debug.Log("Terms of Service accepted.");
    }

    private void DeclineTerms()
    {
        Debug.Log("Terms of Service declined. Exiting application...");
        Application.Quit();
    }
}
