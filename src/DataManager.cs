/*
 * Holds the player record and the static game tables, and moves the player record between memory
 * and one of two stores. loginState picks the store: 4 means an encrypted playerdata.json under
 * persistentDataPath, and any other value means the Realtime Database entry keyed by the Firebase
 * user id. A session starts with checkPlayerLoginState or LoginAnonymous, which lead to
 * loadPlayerData; for the remote store, SetUserData takes the JSON text, and the load paths report
 * to MainManager.checkCompletePlayerLoginState. After that, stageUp, the achievement methods and
 * SaveJson change and persist myPlayerData. LoadJson fills the tables that the find methods index
 * into.
 */
using System;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;
using System.Text;

public class DataManager : MonoBehaviour
{
    public RealtimeDatabase _rtDB;
    public Firebase1N1Manager _firebaseM;
    public MainManager _mainM;
    static DataManager Instance;

    public PlayerData myPlayerData;
    public DialogData myDialogData;
    public ShurikenData myShurikenData;
    public EventInformData myEventData;
    public StageSpawnInfromData myStageData;
    public TreasureInformData myTreasureData;
    public QuestInformData myQuestData;
    public MonsterInformData myMonsterData;
    public BossInformData myBossData;
    public LeagueInformData myLeagueData;

    /// <summary>
    /// Encrypt and Decrypt turn this text into the AES key. Because this is a public MonoBehaviour
    /// field, a value set in the Unity Inspector replaces this initializer, and changing it makes
    /// existing playerdata.json files undecryptable.
    /// </summary>
    public string crypt_key = "key";

    /// <summary>
    /// 4 selects the local encrypted file and every other value selects the database. On Windows it
    /// comes from the "Login" PlayerPrefs entry, and loadPlayerData forces it to 4 there.
    /// </summary>
    public int loginState;

    /// <summary>
    /// Reverses Encrypt: it Base64-decodes the text, then decrypts with AES-128 in CBC mode with
    /// PKCS7 padding. Text that is not Base64 throws FormatException, and a wrong key usually fails
    /// the padding check with CryptographicException; both propagate to the caller.
    /// </summary>
    public static string Decrypt(string textToDecrypt, string key)
    {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;

            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;
            byte[] encryptedData = Convert.FromBase64String(textToDecrypt);
            byte[] pwdBytes = Encoding.UTF8.GetBytes(key);
            // The key text becomes exactly 16 bytes. UTF-8 longer than 16 bytes is cut, so a
            // 20-byte key keeps bytes 0 to 15; shorter text is followed by zero bytes up to 16.
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
            {
                len = keyBytes.Length;
            }
            Array.Copy(pwdBytes, keyBytes, len);
            rijndaelCipher.Key = keyBytes;
            // The IV is the same 16 bytes as the key. Encrypt derives both the same way, and
            // output from one decrypts with the other only while the two derivations stay
            // identical.
            rijndaelCipher.IV = keyBytes;
            byte[] plainText = rijndaelCipher.CreateDecryptor().TransformFinalBlock(encryptedData, 0, encryptedData.Length);
            return Encoding.UTF8.GetString(plainText);
    }
    /// <summary>
    /// Mirror of Decrypt. The UTF-8 plaintext is padded, encrypted and returned as Base64, so the
    /// result can be written with File.WriteAllText and read back as text.
    /// </summary>
    public static string Encrypt(string textToEncrypt, string key)
    {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;

            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;



            byte[] pwdBytes = Encoding.UTF8.GetBytes(key);
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
            {
                len = keyBytes.Length;
            }
            Array.Copy(pwdBytes, keyBytes, len);
            rijndaelCipher.Key = keyBytes;
            rijndaelCipher.IV = keyBytes;
            ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
            byte[] plainText = Encoding.UTF8.GetBytes(textToEncrypt);
            return Convert.ToBase64String(transform.TransformFinalBlock(plainText, 0, plainText.Length));
    }

    /// <summary>
    /// Appends a purchase record stamped with the local time, formatted by the current culture. It
    /// does not call SaveJson, so the list reaches storage only when something else saves.
    /// </summary>
    public void AddIapInform(string m_purchase_id, string m_product_id)
    {
        InAppInform m_inapp = new InAppInform(m_purchase_id, m_product_id, System.DateTime.Now.ToString());

        myPlayerData.inappList.Add(m_inapp);
        _firebaseM.iapAnalytics(m_product_id);
    }

    /// <summary>
    /// Returns true only while adsremovetime is strictly later than the local time now; null or
    /// empty gives false. For example, a stored time one hour ahead gives true, and a time equal to
    /// now gives false. Text that Convert.ToDateTime cannot parse in the current culture throws
    /// FormatException.
    /// </summary>
    public bool getadstimestate()
    {
        if (myPlayerData.adsremovetime == "" || myPlayerData.adsremovetime == null)
        {
            return false;
        }

        System.DateTime datetime_get = System.Convert.ToDateTime(myPlayerData.adsremovetime);
        System.DateTime datetime_now = System.DateTime.Now;

        if(datetime_get > datetime_now)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any Inspector-assigned record with a fresh one, so that LoginAnonymous and
        // loadPlayerData can write myPlayerData.id without a null reference.
        myPlayerData = new PlayerData();
    }

    /// <summary>
    /// DataInit clears PlayerPrefs itself and calls Application.Quit, so this method's own
    /// DeleteAll runs before the erase.
    /// </summary>
    public void cleanSave()
    {
        PlayerPrefs.DeleteAll();
        DataInit();
        Application.Quit();
    }



    //익명 로그인.
    public void LoginAnonymous()
    {
        // The Windows editor and Windows player skip Firebase. Mode 4 is stored under "Login", so
        // checkPlayerLoginState restores it on the next launch.
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            PlayerPrefs.SetInt("Login",4);
            loginState = 4;

            myPlayerData.id = "test";
            loadPlayerData();
        }
        else
        {
            // On other platforms this method only hands off to the Firebase manager and loads
            // nothing itself.
            _firebaseM.anounymousLogin();
        }

    }

    /// <summary>
    /// Erases the player's data in the active store, then clears every PlayerPrefs key, "Login"
    /// included. On the next Windows launch, checkPlayerLoginState therefore reports "not logged
    /// in".
    /// </summary>
    public void DataInit()
    {
        if(loginState ==4)
        {
            //익명로그인이면
            //그냥 데이터만 지우면 될것같다.
            string path = Application.persistentDataPath + "/playerdata.json";
            if(File.Exists(path))
            {
                File.Delete(path);
            }
        }
        else
        {
            //현재 로그인 되어있는 모든 인증 및 db 삭제.
            _rtDB.RemoveUserData(_firebaseM.getUserID());
            _firebaseM.RemoveAuth();
        }
        

        PlayerPrefs.DeleteAll();
        Application.Quit();
    }


    //플레이어 로그인 여부 체크
    public void checkPlayerLoginState()
    {
        // Reports false when no login is known. Otherwise it goes on to loadPlayerData, which
        // reports the result.
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (!PlayerPrefs.HasKey("Login"))
            {
                _mainM.checkCompletePlayerLoginState(false);
            }
            else
            {
                // Restores the mode saved by LoginAnonymous. loadPlayerData then sets it to 4
                // again anyway on this platform.
                loginState = PlayerPrefs.GetInt("Login");
                loadPlayerData();
            }
        }
        else
        {
            // A null user, a null id and an empty id all count as logged out. The user is checked
            // first, so UserId is never read through a null user. On this path loginState is left
            // unchanged, so loadPlayerData uses the field's current value.
            if(_firebaseM.user == null || _firebaseM.user.UserId == null || _firebaseM.user.UserId == "")
            {
                _mainM.checkCompletePlayerLoginState(false);
            }
            else
            {
                loadPlayerData();
            }
        }
    }


    //플레이어 데이터 로딩
    public void loadPlayerData()
    {
        // Windows always uses the local file, whatever "Login" held.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        loginState = 4;

        //---------------------------------------------------------------오프라인 체크-------------------------------------
        if(_mainM.serverTime.offlineFlag)
        {
            _mainM.showAlert("네트워크 연결을 확인하세요..");
            _mainM.serverTime.GetNetworkTime();
            return;
        }

        //----------------------------------------------------------------------------------------

        if(loginState==4)
        {
            //로컬에서 로딩. 
            string path = Application.persistentDataPath + "/playerdata.json";
            if(File.Exists(path))
            {
               string code = File.ReadAllText(path);
                // An existing file replaces the whole in-memory record. Decrypt errors from a
                // corrupt file or a changed crypt_key are not caught here.
                string jsonString = Decrypt(code,crypt_key);

                myPlayerData = JsonUtility.FromJson<PlayerData>(jsonString);

            }
            else
            {
                // First run: the current in-memory record is written out with id "test", so the
                // next load takes the read branch above.
                myPlayerData.id = "test";
                string jsonString = JsonUtility.ToJson(myPlayerData);
                string code = Encrypt(jsonString,crypt_key);

                File.WriteAllText(path,code);
            }


            _mainM.checkCompletePlayerLoginState(true);
        }
        else
        {
            if(_mainM.serverTime.offlineFlag)
            {
                _mainM.showAlert("네트워크 연결을 확인하세요..");
                _mainM.serverTime.GetNetworkTime();
                return;
            }

            //파베에서 읽어옴.
            //RTDB에서 현재 접속중인 Firebase 로그인 유저의 정보를 로딩한다.
            _rtDB.ReadUserData(_firebaseM.user.UserId);
        }


    }

    //전달받은 json을 형변환해서 내 데이터에 넣느다.
    public void SetUserData(string user_json_data)
    {
        //userdata의 json이 비어있으면.
        if(user_json_data == "failed")
        {
            _mainM.ReLoadScene();

            return;
        }

        // Null or the literal text "null" is treated as a new user. The current record is kept,
        // and only a null or empty id is filled from the Firebase user before success is reported.
        if (user_json_data == null || user_json_data == "null")
        {
            Debug.Log("Cant Get User Data..");
            Debug.Log("New User??");

            if(myPlayerData.id == null)
            {
                Debug.Log("myPlayerData.id = null?");
                myPlayerData.id = _firebaseM.user.UserId;
            }
            else
            {
                if(myPlayerData.id == "")
                {
                    myPlayerData.id = _firebaseM.user.UserId;
                    Debug.Log("myPlayerData.id ="+ myPlayerData.id);
                    Debug.Log("_firebaseM.user.UserId ="+_firebaseM.user.UserId);
                }
                else
                {
                    Debug.Log("e myPlayerData.id ="+ myPlayerData.id);
                    Debug.Log("_firebaseM.user.UserId ="+_firebaseM.user.UserId);
                }
            }

            _mainM.checkCompletePlayerLoginState(true);

            return;
        }

        // The parsed record replaces the old one wholesale, so fields missing from the JSON take
        // PlayerData's own defaults, not the previous in-memory values.
        PlayerData nowPlayerData = JsonUtility.FromJson<PlayerData>(user_json_data);

        myPlayerData = nowPlayerData;

        if(myPlayerData.id == "")
        {
            Debug.Log("myplayerdata id is empty..");
            myPlayerData.id = _firebaseM.user.UserId;
        }

        _mainM.checkCompletePlayerLoginState(true);

        //끝나면 게임으로.
    }

    /// <summary>
    /// Android, iPhone and the Windows editor read TextAssets from Resources. Every other platform,
    /// the Windows player included, reads plain .json files from streamingAssetsPath.
    /// </summary>
    public void LoadJson()
    {
        if(Application.platform == RuntimePlatform.Android 
        || Application.platform == RuntimePlatform.IPhonePlayer 
        || Application.platform == RuntimePlatform.WindowsEditor)
        {
            var path = Application.streamingAssetsPath;

            if(Application.platform == RuntimePlatform.Android)
            {
                path = "jar:file://" + Application.dataPath + "!/assets/";
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = Application.dataPath + "/Raw";
            }
            // The folder comes from Application.systemLanguage: "ko/" for Korean and "en/" for
            // every other language. Resources.Load names leave out the file extension.
            string system_lang = "en/";

            if(Application.systemLanguage == SystemLanguage.Korean)
            {
                system_lang = "ko/";
            }

            TextAsset tmp_text;
            string tmp_str;

            tmp_text = Resources.Load(system_lang+"dialog") as TextAsset;
            // A missing asset is logged, and the field keeps its previous value, which is null on
            // the first call.
            if(tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myDialogData = JsonUtility.FromJson<DialogData>(tmp_str);
            }
            else
            {
                Debug.Log("No DialogData Data!!!");
            }
            tmp_text = null;

            tmp_text = Resources.Load(system_lang+"shuriken") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myShurikenData = JsonUtility.FromJson<ShurikenData>(tmp_str);
            }
            else
            {
                Debug.Log("No Shuriken Data!!!");
            }

            tmp_text = Resources.Load(system_lang+"event") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myEventData = JsonUtility.FromJson<EventInformData>(tmp_str);
            }
            else
            {
                Debug.Log("No Event Data!!!");
            }

            tmp_text = Resources.Load(system_lang+"stage") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myStageData = JsonUtility.FromJson<StageSpawnInfromData>(tmp_str);
            }
            else
            {
                Debug.Log("No Event Data!!!");
            }

            tmp_text = Resources.Load(system_lang+"treasure") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myTreasureData = JsonUtility.FromJson<TreasureInformData>(tmp_str);
            }
            else
            {
                Debug.Log("No Treasure Data!!!");
            }

            tmp_text = Resources.Load(system_lang+"quest") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myQuestData = JsonUtility.FromJson<QuestInformData>(tmp_str);
            }
            else
            {
                Debug.Log("No Treasure Data!!!");
            }
            
             tmp_text = Resources.Load(system_lang+"boss") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myBossData = JsonUtility.FromJson<BossInformData>(tmp_str);
            }
            else
            {
                Debug.Log("No Boss Data!!!");
            }

            tmp_text = Resources.Load(system_lang+"monster") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myMonsterData = JsonUtility.FromJson<MonsterInformData>(tmp_str);
            }
            else
            {
                Debug.Log("No Monster Data!!!");
            }
            tmp_text = Resources.Load(system_lang+"league") as TextAsset;
            if (tmp_text != null)
            {
                tmp_str = tmp_text.ToString();
                myLeagueData = JsonUtility.FromJson<LeagueInformData>(tmp_str);
            }
            else
            {
                Debug.Log("No League Data!!!");
            }
        }
        else
        {


            // This branch uses no language folder. Each table is reset to a new empty object
            // before its file is read, so a missing file leaves an empty object, not null or the
            // previous table.
            string path = Application.streamingAssetsPath;
            if(Application.platform == RuntimePlatform.Android)
            {
                path = "jar:file://" + Application.dataPath + "!/assets/";
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = Application.dataPath + "/Raw";
            }

            myDialogData = new DialogData();
            // For example, on the Windows player this is streamingAssetsPath followed by
            // "/dialog.json".
            string json_path = path + "/dialog.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myDialogData = JsonUtility.FromJson<DialogData>(jsonString);
            }
            else
            {
                Debug.Log("No Dialog Data!!!");
            }

            myShurikenData = new ShurikenData();
            json_path = path + "/shuriken.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myShurikenData = JsonUtility.FromJson<ShurikenData>(jsonString);
            }
            else
            {
                Debug.Log("No Shuriken Data!!!");
            }

            myEventData = new EventInformData();
            json_path = path + "/event.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myEventData = JsonUtility.FromJson<EventInformData>(jsonString);
            }
            else
            {
                Debug.Log("No Event Data!!!");
            }

            myStageData = new StageSpawnInfromData();
            json_path = path + "/stage.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myStageData = JsonUtility.FromJson<StageSpawnInfromData>(jsonString);
            }
            else
            {
                Debug.Log("No Event Data!!!");
            }

            myTreasureData = new TreasureInformData();
            json_path = path + "/treasure.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myTreasureData = JsonUtility.FromJson<TreasureInformData>(jsonString);
            }
            else
            {
                Debug.Log("No Treasure Data!!!");
            }

            myQuestData = new QuestInformData();
            json_path = path + "/quest.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myQuestData = JsonUtility.FromJson<QuestInformData>(jsonString);
            }
            else
            {
                Debug.Log("No Treasure Data!!!");
            }

            
            myBossData = new BossInformData();
            json_path = path + "/boss.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myBossData = JsonUtility.FromJson<BossInformData>(jsonString);
            }
            else
            {
                Debug.Log("No Boss Data!!!");
            }

            myMonsterData = new MonsterInformData();
            json_path = path + "/monster.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myMonsterData = JsonUtility.FromJson<MonsterInformData>(jsonString);
            }
            else
            {
                Debug.Log("No Monster Data!!!");
            }
            myLeagueData = new LeagueInformData();
            json_path = path + "/league.json";
            if (File.Exists(json_path))
            {
                string jsonString = File.ReadAllText(json_path);
                myLeagueData = JsonUtility.FromJson<LeagueInformData>(jsonString);
            }
            else
            {
                Debug.Log("No League Data!!!");
            }
        }
        
    }

    /// <summary>
    /// Mode 4 overwrites playerdata.json completely with the encrypted JSON that loadPlayerData
    /// decrypts. Any other mode sends unencrypted JSON to the database under the current Firebase
    /// user id.
    /// </summary>
    public void SaveJson()
    {
        //json 파일로 저장한다. PersistentData Path에 저장한다.

        if(myPlayerData.id == "" || myPlayerData.id == null)
        {
            //데이터 할당전이면 세이브하지 않는다.
            return;
        }

        
        if(loginState == 4)
        {
            string path = Application.persistentDataPath + "/playerdata.json";
            
            string jsonString = JsonUtility.ToJson(myPlayerData);
            string code = Encrypt(jsonString,crypt_key);

            File.WriteAllText(path,code);

            Debug.Log("Save Json!");
        }
        else
        {                   //실기기에서 처리해야할 내용.
            _rtDB.WriteUserData(_firebaseM.user.UserId, GetPlayerDataString());
        }

        

        
    }

    /// <summary>
    /// The whole record as unencrypted JsonUtility JSON, the same form SetUserData parses.
    /// </summary>
    public string GetPlayerDataString()
    {
        string jsonString = JsonUtility.ToJson(myPlayerData);
        return jsonString;
    }

    /// <summary>
    /// For example, a defenseLevel[0] of 7 gives 57.
    /// </summary>
    public int getDurability()
    {
        //기본 내구도는 50
        return (50+myPlayerData.defenseLevel[0]);
    }

    /// <summary>
    /// The search starts at 1 because events[0] is the fallback, the same entry dialogEvent
    /// returns. A match also needs the player to be on their highest reached stage. For example,
    /// with stage 5 and current_stage 5, an event with stage 5 is returned. Replaying stage 3
    /// returns events[0].
    /// </summary>
    public EventInform findEvent()
    {
        for(int i=1; i< myEventData.events.Length; i++)
        {
            if(myEventData.events[i].stage == myPlayerData.current_stage
            && myPlayerData.current_stage == myPlayerData.stage)
            {
                return myEventData.events[i];
            }
        }
        return myEventData.events[0];
    }

    public EventInform dialogEvent()
    {
        //dialogs만 관리하게끔 해놓은 이벤트 인포.
        return myEventData.events[0];
    }

    /// <summary>
    /// This only advances from the highest reached stage. Replaying a lower stage returns false and
    /// changes nothing.
    /// </summary>
    public bool stageUp()
    {
        if (myPlayerData.current_stage == myPlayerData.stage)
        {
            // The battle manager's durability is truncated by the int cast, so 37.9 is stored as
            // 37.
            myPlayerData.current_defensep = (int)_mainM._bM.currentDurability;

            // current_stage follows the new stage, so the next clear of that stage also advances.
            // The stage is incremented before SaveJson, so the saved record and the analytics call
            // both get the new number.
            myPlayerData.stage++;
            myPlayerData.current_stage = myPlayerData.stage;

            _mainM.ReportStage();
            SaveJson();

            _firebaseM.postScoreAnalytics(myPlayerData.stage);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 999 is the sentinel that makes AddAchieve return at once, so this achievement stops counting
    /// after its reward.
    /// </summary>
    public void RecievedArchiveReward(int m_target_num)
    {
        //업적을 처리했다는 뜻.
        myPlayerData.achiveCnt[m_target_num] = 999;
        SaveJson();
    }

    /// <summary>
    /// Targets 0, 1, 5 and 6 unlock at once without counting. Targets 2 and 4 unlock at 30, target
    /// 3 at 50, targets 7 and 8 at 100, and target 9 at 15. Other numbers do nothing. This method
    /// does not save, so count changes persist only on a later SaveJson.
    /// </summary>
    public void AddAchieve(int m_target_num)
    {
        if(myPlayerData.achiveCnt[m_target_num] >=999)
        {
            return;
        }
        if(m_target_num ==0)
        {
            //단니 획득
            _mainM.UnlockAchievement(m_target_num);
        }
        else if(m_target_num ==1)
        {
            //깨끗해 획득
            _mainM.UnlockAchievement(m_target_num);
        }
        else if( m_target_num == 2 || m_target_num ==4)
        {
            //총을 든 과학자 주을 과학자

            //조건 30개
            myPlayerData.achiveCnt[m_target_num]++;

            // For example, a count of 29 becomes 30 and unlocks. Each later call increments the
            // count and calls UnlockAchievement again, until RecievedArchiveReward sets it to 999.
            if(myPlayerData.achiveCnt[m_target_num] >=30)
            {
                _mainM.UnlockAchievement(m_target_num);
            }

            
        }
        else if( m_target_num == 3)
        {
            //도박왕

            //조건50개
            myPlayerData.achiveCnt[m_target_num]++;

            if(myPlayerData.achiveCnt[m_target_num] >=50)
            {
                _mainM.UnlockAchievement(m_target_num);
            }        
        }
        else if(m_target_num ==5)
        {
            //용의주도

            //별도 조건이 없다.
            _mainM.UnlockAchievement(m_target_num);
        }
        else if(m_target_num == 7 || m_target_num == 8 )
        {
            //부와 권력, 꼴보기싫은 예쁜녀석
            
            myPlayerData.achiveCnt[m_target_num]++;

            //조건 100개
            if(myPlayerData.achiveCnt[m_target_num] >=100)
            {
                _mainM.UnlockAchievement(m_target_num);
            }        
            
        }
        else if(m_target_num == 6 )
        {
            //싸움왕 / 사무라이는 조건 없음.
            _mainM.UnlockAchievement(m_target_num);

        }
        else if(m_target_num == 9)
        {
            //용돈 벌이

            myPlayerData.achiveCnt[m_target_num]++;

            if(myPlayerData.achiveCnt[m_target_num] >=15)
            {
                _mainM.UnlockAchievement(m_target_num);
            }        
        }
       
    }

    /// <summary>
    /// Returns the first match found from index 1 on. quests[0] is the fallback and is never
    /// matched itself.
    /// </summary>
    public QuestInform findQuest2(int part, int part_index)
    {
        for(int i=1; i<myQuestData.quests.Length; i++)
        {
            if(myQuestData.quests[i].part == part
            && myQuestData.quests[i].part_index == part_index)
            {
                return myQuestData.quests[i];
            }
        }
        return myQuestData.quests[0];
    }

    /// <summary>
    /// questState is read with the original slot number before any remapping, so each slot keeps
    /// its own progress index.
    /// </summary>
    public QuestInform findQuest(int part)
    {
        int current_part_index = myPlayerData.questState[part].current_part_index;

        // Slots 3 to 8 map to part % 3, so 3 maps to 0, 4 to 1, 5 to 2, 6 to 0, 7 to 1 and 8 to 2.
        // Slots 9 and above map to part - 6, so 9 maps to 3 and 10 to 4. Slots 0 to 2 are
        // unchanged.
        if(part > 2 && part < 9)
        {
            part = part % 3;
        }
        else if(part>= 9)
        {
            part = part -6;
        }
        
        
        return findQuest2(part,current_part_index);
        
    }

    /// <summary>
    /// Counts only levels above 0. Both -1 and 0 are excluded; EventManager moves a shuriken from
    /// -1 to 0 when it unlocks.
    /// </summary>
    public int GetShurikenCraftCount()
    {
        int crafted_count =0;
        for(int i=0;i<myPlayerData.shurikenLevel.Length;i++)
        {
            if(myPlayerData.shurikenLevel[i] >0 )
            {
                crafted_count++;
            }
        }
        return crafted_count;
    }

    /// <summary>
    /// True as soon as any placed slot holds the number.
    /// </summary>
    public bool checkPlacedShuriken(int m_shuriken_num)
    {
        for(int i=0; i< myPlayerData.placed_shuriken.Length; i++)
        {
            if(myPlayerData.placed_shuriken[i] == m_shuriken_num)
            {
                return true;
            }
        }
        return false;
    }

}
