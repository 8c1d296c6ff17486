using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Asks the time server (timeServerUrl, set by the scene) for its Date header. offlineFlag is set
/// while the last request failed; loading player data is refused until an answer clears it.
/// </summary>
public class ServerTime : MonoBehaviour
{
    public string timeServerUrl;

    public bool offlineFlag;
    public bool pauseFlag;
    public DateTime networkTime;

    // The static check needs the same server; it is copied from the scene's setting at Start.
    static string url;

    void Start()
    {
        url = timeServerUrl;
        GetNetworkTime();
    }

    public void GetNetworkTime()
    {
        StartCoroutine( GetNetworkTimeCoroutine() );
    }

    IEnumerator GetNetworkTimeCoroutine()
    {
        UnityWebRequest request = UnityWebRequest.Get( url );
        yield return request.SendWebRequest();
        if( request.isNetworkError || request.isHttpError )
        {
            Debug.Log( "GetNetworkTime error: " + request.error );
            offlineFlag = true;
        }
        else
        {
            networkTime = DateTime.Parse( request.GetResponseHeader( "Date" ) );
            offlineFlag = false;
        }
    }

    public void OnPauseApp()
    {
        pauseFlag = true;
    }

    public void OnFocusApp()
    {
        pauseFlag = false;
        GetNetworkTime();
    }

    public static IEnumerator checkInternetConnection( Action<bool> action )
    {
        UnityWebRequest request = UnityWebRequest.Get( url );
        yield return request.SendWebRequest();
        action( !request.isNetworkError && !request.isHttpError );
    }
}
