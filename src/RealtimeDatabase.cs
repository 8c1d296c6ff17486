/*
 * Wraps Firebase Realtime Database access for player data and coupons. DatabaseInit, called from
 * Start, stores the app and the root reference and applies editor settings on every platform
 * except the macOS editor and player. Writes and removals use that stored root reference, while
 * reads go through DefaultInstance and continue on the main thread. Each read outcome is passed
 * back through the data manager: SetUserData for the user node, and alerts or a coupon reward for
 * coupons. A coupon whose use_id is still "empty" is claimed by writing the player's id into it.
 */
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Firebase;

public class RealtimeDatabase : MonoBehaviour {
    public  DataManager _dM;

    Firebase.FirebaseApp firebaseApp;
    Firebase.Database.DatabaseReference databaseReference;




    public void DatabaseInit(){
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer){
            firebaseApp = Firebase.Database.FirebaseDatabase.DefaultInstance.App;
            FirebaseEditorExtensions.SetEditorDatabaseUrl(firebaseApp, "https://game-database.example/");
            databaseReference = Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference;
            FirebaseEditorExtensions.SetEditorP12FileName(FirebaseApp.DefaultInstance, "P12_FILE_PLACEHOLDER.p12");
            FirebaseEditorExtensions.SetEditorP12Password(FirebaseApp.DefaultInstance, "P12_PASSWORD_PLACEHOLDER");
        }
    }

    void Start(){
        DatabaseInit();
    }

    /// <summary>
    /// Overwrites the whole users/&lt;userId&gt; node with the raw JSON, and the returned task is
    /// not awaited.
    /// </summary>
    public void WriteUserData(string userId, string json){
        databaseReference.Child("users").Child(userId).SetRawJsonValueAsync(json);
    }


    /// <summary>
    /// SetUserData later gets the JSON on success, null for a null snapshot, and the strings
    /// "failed" or "else" otherwise, so it has to tell these apart.
    /// </summary>
    public void ReadUserData(string userId){
        Debug.Log("ReadUserData");
        DataSnapshot snapshot;
        FirebaseDatabase.DefaultInstance
            .GetReference("users")
            .Child(userId)
            .GetValueAsync().ContinueWithOnMainThread(task => {
                if (task.IsFaulted) {
                    // Handle the error...
                    Debug.LogError("Faulted.. ReadUserData");
                    _dM.SetUserData("failed");
                }
                else if (task.IsCanceled){
                    // Handle the error...
                    Debug.LogError("Cancel.. ReadUserData");
                    _dM.SetUserData("failed");
                }
                else if (task.IsCompleted) {
                    // Do something with snapshot...
                    snapshot = task.Result;
                    if (snapshot == null){
                        Debug.Log("snapshot is null");
                        _dM.SetUserData(null);
                        return;
                    }
                    string json = snapshot.GetRawJsonValue();
                    _dM.SetUserData(json);
                }
                else{
                    // Handle the error...
                    Debug.LogError("Else.. ReadUserData");
                    _dM.SetUserData("else");
                }
            }
        );
    }


    // Check Latest Time
    public void CheckLatesttime (string userId)
    {
        // check Internet Connection
        StartCoroutine(ServerTime.checkInternetConnection((isConnected) => {
            // When connected, the main manager resumes; when offline, the scene is reloaded.
            if (isConnected)
            {
                _dM._mainM.ApplicationResume();
            }
            else
            {
                Debug.Log("Cancel Network Check!");
                _dM._mainM.ReLoadScene();
            }
        }));

    }


    /**
     * delete user data at firebase
     * @userId user unique id
     */
    public void RemoveUserData(string userId){
        // Deletes the users/<userId> node without waiting for the result.
        databaseReference.Child("users").Child(userId).RemoveValueAsync();
    }






    
    /// <summary>
    /// A failed read shows "Invalid Coupon2", a missing node shows "Invalid Coupon", and any use_id
    /// other than "empty" counts as already used.
    /// </summary>
    public void CouponValidCheck(string m_coupon_id){
        DataSnapshot snapshot;
        FirebaseDatabase.DefaultInstance
            .GetReference("coupons")
            .Child(m_coupon_id)
            .GetValueAsync().ContinueWithOnMainThread(task => {
                if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled) {
                    // Do something with snapshot...
                    snapshot = task.Result;
                    if (snapshot == null || !snapshot.Exists){
                        Debug.Log("snapshot is null");
                        _dM._mainM.showAlert("Invalid Coupon");
                        return;
                    }
                    // JsonUtility maps the stored keys onto CouponInform fields by name.
                    CouponInform m_couponInform = JsonUtility.FromJson<CouponInform>(snapshot.GetRawJsonValue());

                    if (m_couponInform.use_id == "empty"){
                        CouponUse(m_coupon_id, m_couponInform);
                    }
                    else{
                        Debug.Log("already Used coupon");
                        _dM._mainM.showAlert("Coupon Has Expired");
                        return;

                    }
                }
                else{
                    // Handle the error...
                    Debug.LogError("Else.. checkCouponUsable");
                    _dM._mainM.showAlert("Invalid Coupon2");
                }
            }
        );
    }

    public void CouponUse(string coupon_id, CouponInform m_couponInform){
        Debug.Log("CouponUse Start");
        // The coupon is marked used by storing the player's id and writing back the whole object.
        // The reward is granted right away, without waiting for that write.
        m_couponInform.use_id = _dM.myPlayerData.id;
        string json = JsonUtility.ToJson(m_couponInform);
        databaseReference.Child("coupons").Child(coupon_id).SetRawJsonValueAsync(json);
        _dM._mainM.showCouponReward(m_couponInform.gold, m_couponInform.jewel);
        Debug.Log("CouponUse End");
    }
}
