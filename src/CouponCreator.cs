/*
 * Creates coupon codes and stores them in Firebase Realtime Database under coupons, each as JSON
 * holding gold and jewel amounts. Start calls DatabaseInit, which is skipped on macOS. On other
 * platforms it reads the stored serial counter asynchronously. MakeCoupon does nothing until that
 * read lands, then writes a batch and stores the advanced counter.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;

[System.Serializable]
public class CouponInform
{
    public int gold;
    public int jewel;
    /// <summary>
    /// Starts as the text "empty" for every new coupon.
    /// </summary>
    public string use_id;
    public CouponInform(int m_gold, int m_jewel)
    {
        gold = m_gold;
        jewel = m_jewel;
        use_id = "empty";
    }
}

public class CouponCreater : MonoBehaviour
{
    private Firebase.FirebaseApp firebaseApp;
    DatabaseReference databaseReference;

    public List<CouponInform> couponLists;

    public Text tempText;
    public Text propertyText;
    public Text goldText;
    public Text jewelText;
    public Text countText;

    private CouponInform currentCouponInform;

    // -1 until the stored serial is read.
    private int coupon_latest_num = -1;


    public void DatabaseInit()
    {
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer)
        {
            firebaseApp = FirebaseDatabase.DefaultInstance.App;
            FirebaseEditorExtensions.SetEditorDatabaseUrl(firebaseApp, "https://your-project.firebaseio.example/");
            databaseReference = FirebaseDatabase.DefaultInstance.RootReference;

            FirebaseEditorExtensions.SetEditorP12FileName(Firebase.FirebaseApp.DefaultInstance, "your-service-account.p12");
            FirebaseEditorExtensions.SetEditorP12Password(Firebase.FirebaseApp.DefaultInstance, "YOUR_P12_PASSWORD");

            GetCouponPropertyNum();
        }
    }

    void Start()
    {
        DatabaseInit();
    }

    public void GetCouponList()
    {
    }

    public void GetCouponPropertyNum()
    {
        FirebaseDatabase.DefaultInstance
     .GetReference("coupon_latest_num").GetValueAsync().ContinueWithOnMainThread(task1 =>
     {
         if (task1.IsCompleted && !task1.IsFaulted && !task1.IsCanceled)
         {
             // A missing key (no coupon made yet) reads as 0.
             coupon_latest_num = Convert.ToInt32(task1.Result.Value);
             tempText.text = coupon_latest_num.ToString();
         }
         else
         {
             Debug.LogError("Else.. GetCouponList");
         }
     });
    }

    public void MakeCoupon()
    {
        // The inputs are parsed before the guard, so non-numeric text throws a FormatException
        // here.
        int count = Convert.ToInt32(countText.text);
        int gold = Convert.ToInt32(goldText.text);
        int jewel = Convert.ToInt32(jewelText.text);
        int property = Convert.ToInt32(propertyText.text);
        // Without the stored serial, the batch would reuse serials and write back a lower one.
        if (coupon_latest_num < 0)
            return;
        currentCouponInform = new CouponInform(gold, jewel);
        string jsonStr = JsonUtility.ToJson(currentCouponInform);
        // Each ID takes the next serial. The writes are started without waiting for their results.
        for (int i = 0; i < count; i++)
        {
            string couponID = MakeRandomCouponID(property);
            Debug.Log(couponID);
            Debug.Log(jsonStr);
            databaseReference.Child("coupons").Child(couponID).SetRawJsonValueAsync(jsonStr);
            
        }
        // After the loop the counter equals the old serial plus count, so the next batch continues
        // from there.
        databaseReference.Child("coupon_latest_num").SetValueAsync(coupon_latest_num);
    }


    /// <summary>
    /// Builds the ID as a 3-digit property, a 7-digit random part and a 5-digit serial. Property
    /// 12, random 345 and serial 7 give 012000034500007. The D formats only pad, so larger values
    /// lengthen the ID.
    /// </summary>
    public string MakeRandomCouponID(int m_property_num)
    {
        byte[] randomBytes = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(randomBytes);
        }
        // The modulus keeps the random part in 0..9999998.
        int randomNum = (int)(BitConverter.ToUInt32(randomBytes, 0) % 9999999);
        return String.Format("{0:D3}{1:D7}{2:D5}", m_property_num, randomNum, coupon_latest_num++);
    }
}
