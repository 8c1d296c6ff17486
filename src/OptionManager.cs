using UnityEngine;

/// <summary>
/// The option panel: hides its log-in buttons once the account is linked, and switches sound and
/// music through the "Sound" and "Music" preferences (1 on, 0 off) that MainManager reads.
/// </summary>
public class OptionManager : MonoBehaviour
{
    public MainManager _mainM;

    public GameObject googleLoginBtn;
    public GameObject facebookLoginBtn;

    public void LoginSuccess()
    {
        googleLoginBtn.SetActive( false );
        facebookLoginBtn.SetActive( false );
    }

    public void switchSound()
    {
        PlayerPrefs.SetInt( "Sound" , PlayerPrefs.GetInt( "Sound" ) == 1 ? 0 : 1 );
        _mainM.refreshSound();
    }

    public void switchMusic()
    {
        PlayerPrefs.SetInt( "Music" , PlayerPrefs.GetInt( "Music" ) == 1 ? 0 : 1 );
        _mainM.refreshMusic();
    }
}
