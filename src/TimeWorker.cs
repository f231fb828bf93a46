using System;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// Онлайн-часы: защита таймера подарка от переведённых часов устройства
/// </summary>
public static class TimeWorker
{
    /// <summary>
    /// The time server, whose HTTP response carries the current time in its Date header.
    /// </summary>
    public static string timeServerUrl = "https://www.google.com";

    private const int TIMEOUT_SECONDS = 3;

    /// <summary>
    /// The local time from the time server's Date header, or the device's time when the request
    /// fails, as offline.
    /// </summary>
    public static DateTime GetTimeFromGoogle()
    {
        try
        {
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(TIMEOUT_SECONDS) })
            using (HttpResponseMessage response = client.GetAsync(timeServerUrl, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
            {
                if (response.Headers.Date.HasValue)
                    return response.Headers.Date.Value.LocalDateTime;
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("[TimeWorker] " + e.Message);
        }
        return DateTime.Now;
    }
}
