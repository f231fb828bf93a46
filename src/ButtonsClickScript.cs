/*
 * Public handlers for UI button events: opening a non-empty URL, showing or hiding a non-null
 * GameObject, and sending one analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class ButtonsClickScript : MonoBehaviour
{
    #region many buttons
    public void gotoURL(string _url)
    {
        if (_url.Length > 0)
            Application.OpenURL(_url);
    }

    public void hide(GameObject _obj)
    {
        if (_obj != null)
            _obj.SetActive(false);
    }

    public void show(GameObject _obj)
    {
        if (_obj != null)
            _obj.SetActive(true);
    }
    #endregion
    #region analytics

    // кнопка, клик по которой отличается от других
    public void openAbout()
    {
        // Custom event clickBtn with payload About=open.
        string eventName = "clickBtn";
        var eventData = new Dictionary<string, object>();
        eventData.Add("About", "open");

        Analytics.CustomEvent(eventName, eventData);
    }

    #endregion
}
