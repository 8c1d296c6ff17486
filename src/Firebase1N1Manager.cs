/*
 * Signs the player in to Firebase anonymously, through Google Play Games or through Facebook, and
 * logs analytics events. The Google and Facebook paths turn their token into a credential for
 * credentialLogin, and every path ends in loginTask, which reports to MainManager: loginSuccess
 * with the user id, or loginFail, which ends the log-in state and shows an alert. InitAuth must
 * run before any log-in, since it sets auth.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Unity;
using Firebase.Analytics;
using Firebase.Auth;
using Firebase.Extensions;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Firebase sign-in and analytics. A log-in while a user is already signed in (from the option
/// panel) links the new credential to that user instead of signing in again.
/// </summary>
public class Firebase1N1Manager : MonoBehaviour
{
    public MainManager _mainM;

    public FirebaseUser user;

    FirebaseAuth auth;

    /// <summary>
    /// A user signed in on an earlier run is kept by FirebaseAuth and is still signed in here.
    /// </summary>
    public void InitAuth()
    {
        auth = FirebaseAuth.DefaultInstance;
        // CurrentUser is null when nobody is signed in, and credentialLogin then signs in instead
        // of linking.
        user = auth.CurrentUser;
    }

    public void anounymousLogin()
    {
        loginTask( auth.SignInAnonymouslyAsync() );
    }

    public void googleLogin()
    {
        Social.localUser.Authenticate( ( bool success ) =>
        {
            if( !success )
            {
                loginFail();
                return;
            }
            credentialLogin( PlayGamesAuthProvider.GetCredential( PlayGamesPlatform.Instance.GetServerAuthCode() ) );
        } );
    }

    public void facebookLogin()
    {
        if( !FB.IsInitialized )
        {
            // facebookLogin is passed as FB.Init's callback, so it runs again once the SDK is
            // ready and then takes the log-in path.
            FB.Init( facebookLogin );
            return;
        }
        FB.ActivateApp();
        FB.LogInWithReadPermissions( new List<string>() { "public_profile" } , facebookLoginResult );
    }

    void facebookLoginResult( ILoginResult m_result )
    {
        if( m_result.Error != null || m_result.Cancelled )
        {
            loginFail();
            return;
        }
        credentialLogin( FacebookAuthProvider.GetCredential( m_result.AccessToken.TokenString ) );
    }

    void credentialLogin( Credential m_credential )
    {
        // Linking keeps the signed-in user, so its UserId stays the same after the new provider is
        // added.
        if( user != null )
            loginTask( user.LinkWithCredentialAsync( m_credential ) );
        else
            loginTask( auth.SignInWithCredentialAsync( m_credential ) );
    }

    void loginTask( Task<FirebaseUser> m_task )
    {
        // The continuation runs on Unity's main thread, where MainManager's UI calls can be made.
        m_task.ContinueWithOnMainThread( task =>
        {
            if( task.IsCanceled || task.IsFaulted )
            {
                Debug.LogError( "Login failed: " + task.Exception );
                loginFail();
                return;
            }
            // On success user is replaced by the task's user, which credentialLogin then links to
            // on later log-ins.
            user = task.Result;
            _mainM.loginSuccess( user.UserId );
        } );
    }

    void loginFail()
    {
        _mainM.inLoginingEnd();
        _mainM.showAlert( "로그인에 실패했습니다.\n잠시 후 다시 시도해주세요." );
    }

    public string getUserID()
    {
        return user.UserId;
    }

    public void RemoveAuth()
    {
        user.DeleteAsync();
        auth.SignOut();
        user = null;
    }

    public void adsAnalytics( int m_ads_gubun )
    {
        FirebaseAnalytics.LogEvent( "ads_reward" , "ads_gubun" , m_ads_gubun );
    }

    public void iapAnalytics( string m_product_id )
    {
        FirebaseAnalytics.LogEvent( "iap_purchase" , "product_id" , m_product_id );
    }

    public void postScoreAnalytics( int m_stage )
    {
        FirebaseAnalytics.LogEvent( "post_score" , "score" , m_stage );
    }
}
