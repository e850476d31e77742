/*
 * Keeps one persistent Facebook session object that logs in, loads the player's profile, the
 * friends' scores and the player's picture, and posts scores and feed stories. After FB.Init,
 * FBInit logs in right away if a session exists or the fb.bin marker file is present; otherwise it
 * asks the menu to show the login screen. OnLoggedIn writes the marker and starts the profile
 * query and the picture download. APICallback builds rankingEntry from the friends plus the
 * player, and PermissionsCallback updates HasPublishActions. PublishScore and
 * RequestPublishAndSetRecord hand their values through pScore, pRecord and m_iRecord to callbacks
 * that run after a login asking for publish permission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using Facebook;

internal class B_Facebook : MonoBehaviour {
    public string
        id = "id",
        FirstName = "Your",
        LastName = "Name";
    public bool
        HasPublishActions = true;
    private bool
        initFailed;
    public Texture2D
        myPicture;
    public int
        Score;
    public C_RankingEntry[]
        rankingEntry;
    private int
        m_iRecord;
    private bool
        pRecord;
    private int
        pScore;
    private int
        apiRetries,
        pictureRetries;

    void Awake() {
        //Unity problem
		if(GameObject.FindGameObjectsWithTag ("Facebook").Length != 1) {
			Destroy(this.gameObject);
		
		}else{
            DontDestroyOnLoad(this.gameObject);
            //Facebook Init
            FB.Init(FBInit, OnHideUnity);
        }
    }
    void Update() {
        // Because this object persists, Escape, which is also the Android back key, quits the app
        // from any scene.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    void OnHideUnity(bool isgameShown) {
    }

    void FBInit() {
        //Se já foi logado, logar
        if(FB.IsLoggedIn) {
            OnLoggedIn();
        }else { //tentar logar
            //se não estiver marcado para não tentar logar automaticamente
            if(File.Exists(Application.persistentDataPath + "/fb.bin") == true) {
                DoLogin();
            }else {
                initFailed = true;
                //abrir tela de login
                CheckFacebookBt();
            }
        }
    }
    //verificar se login facebook e iniciar tentativa
    public bool CheckFacebookBt() {
        // Returns true only when init found no saved login, the user is still logged out, and a
        // menu object exists to show the login screen.
        if(initFailed && !FB.IsLoggedIn) {
            B_MenuBehaviour menu = FindObjectOfType<B_MenuBehaviour>();
            if(menu) {
                menu.ShowFacebookLogin();
                return true;
            }else {
                return false;
            }
        }else {
            return false;
        }
    }
    //Login e subscribe callback
    public void DoLogin() {
        FB.Login("user_friends,email", LoginCallback);
    }
    //Open invite dialog
    public void InviteFriends() {
        if(Application.systemLanguage == SystemLanguage.Portuguese)
            FB.AppRequest(FirstName + " convidou você para jogar 4Round");
        else if(Application.systemLanguage == SystemLanguage.Spanish)
            FB.AppRequest(FirstName + " te ha invitado a jugar 4Round");
        else
            FB.AppRequest(FirstName + " invited you to play 4Round");
    }

    void LoginCallback(FBResult result) {
        //se logado sucesso, chamar OnLoggedIn
        if(FB.IsLoggedIn) {
            OnLoggedIn();
        }else { //logar falhou
            Debug.LogError("Login failed: " + result.Text);
        }
    }

    void APICallback(FBResult result) {
        // On an error the same profile query is sent again right away, three times at most in a row.
        if(result.Error != null) {
            Debug.LogError(result.Error);
            //Recomeçar query
            if(apiRetries++ < 3)
                FB.API("/me?fields=id,first_name,last_name,scores,friends.fields(id,first_name,last_name,scores)", HttpMethod.GET, APICallback);
            return;
        }
        // A success resets the retry counter; PermissionsCallback increments and resets this same
        // counter.
        apiRetries = 0;
        var dict = Util.DeserializeJSONProfile(result.Text);

        id = (string)dict["id"];
        FirstName = (string)dict["first_name"];
        LastName = (string)dict["last_name"];
        if(dict.ContainsKey("scores")) {
            Score = Util.GetScore(dict["scores"]);
        }

        List<object> friends = Util.DeserializeJSONFriends(result.Text);
        // The array has one slot for each friend plus a last slot for the player, so 4 friends
        // give 5 entries, with the player at index 4.
        rankingEntry = new C_RankingEntry[friends.Count + 1];

        for(int i = 0; i < friends.Count; i++) {
            Dictionary<string, object> friend = (Dictionary<string, object>)(friends[i]);
            rankingEntry[i] = new C_RankingEntry();
            rankingEntry[i].picture = null;

            rankingEntry[i].id = (string)friend["id"];
            rankingEntry[i].name = friend["first_name"] + " " + friend["last_name"];
            if(friend.ContainsKey("scores")) {
                rankingEntry[i].score = Util.GetScore(friend["scores"]);
            }else {
                rankingEntry[i].score = 0;
            }
        }

        rankingEntry[friends.Count] = new C_RankingEntry();
        rankingEntry[friends.Count].picture = null;
        rankingEntry[friends.Count].id = id;
        rankingEntry[friends.Count].name = FirstName + " " + LastName;
        // A missing score.bin or a failed read leaves the local record at 0.
        int FBRecord = 0;
        string FilePath = Application.persistentDataPath + "/score.bin";
        if(File.Exists(FilePath)) {
            try {
                using FileStream file = File.Open(FilePath, FileMode.Open);
                BinaryReader reader = new BinaryReader(file);

                // The stored int is turned into the record with a fixed XOR and a subtraction, so
                // the file must have been written with the matching inverse transform.
                FBRecord = (reader.ReadInt32() ^ 2425481) - 3642854;
                reader.Close();
                file.Close();
                file.Dispose();
            }catch(Exception) {
            }
        }

        // Permissions are queried only when the profile returned scores; without scores,
        // HasPublishActions keeps its previous value, which is true by default.
        if(dict.ContainsKey("scores")) {
            FB.API("/me/permissions", HttpMethod.GET, PermissionsCallback);
        }
        // The player's entry takes the larger score. A Facebook score of 40 with a local record of
        // 55 gives 55, and a Facebook score of 60 gives 60. When the profile has no scores, the
        // local record is always used.
        if(dict.ContainsKey("scores") && Score > FBRecord) {
            rankingEntry[friends.Count].score = Score;
        }else {
            rankingEntry[friends.Count].score = FBRecord;
        }
    }

    void PermissionsCallback(FBResult result) {
        if(result.Error != null) {
            Debug.LogError(result.Error);
            if(apiRetries++ < 3)
                FB.API("/me/permissions", HttpMethod.GET, PermissionsCallback);
            return;
        }
        apiRetries = 0;
        // HasPublishActions decides whether B_FBWarning shows its warning and whether PublishScore
        // asks for a new login first.
        HasPublishActions = Util.HasPublishPermission(result.Text);
    }

    //Codigo apos login
    void OnLoggedIn() {
        if(FB.IsLoggedIn) {
            //marcar para logar automaticamente na proxima vez
            if(File.Exists(Application.persistentDataPath + "/fb.bin") == false) {
                try {
                    FileStream file = File.Open(Application.persistentDataPath + "/fb.bin", FileMode.Create);
                    BinaryWriter writer = new BinaryWriter(file);

                    writer.Write(1);
                    writer.Close();
                    file.Close();
                    file.Dispose();
                }catch(Exception) {
                }
            }

            // The profile query and the picture request run at the same time, and each keeps its
            // own retry counter.
            FB.API("/me?fields=id,first_name,last_name,scores,friends.fields(id,first_name,last_name,scores)", HttpMethod.GET, APICallback);
            LoadPictureAPI(Util.GetPictureURL("me", 256, 256), MyPictureCallback);
        }
    }

    /// <summary>
    /// Reruns the whole post-login sequence, including the marker check, the profile query and the
    /// picture download; it does nothing while logged out.
    /// </summary>
    public void UpdateData() {
        OnLoggedIn();
    }

    public delegate void LoadPictureCallback(Texture2D texture);

    IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback) {
        WWW www = new WWW(url);
        yield return www;
        callback(www.texture);
    }

    public void LoadPictureAPI(string url, LoadPictureCallback callback) {
        // Loading a picture takes two steps: the API call returns JSON holding the image URL, and
        // that URL is then downloaded in a coroutine. An API error is logged and stops there
        // without calling the callback, so MyPictureCallback gets no retry in that case.
        FB.API(url, HttpMethod.GET, result => {
            if(result.Error != null) {
                Util.LogError(result.Error);
                return;
            }
            string pictureURL = Util.DeserializePictureURLString(result.Text);
            StartCoroutine(LoadPictureEnumerator(pictureURL, callback));
        });
    }

    void LoadPictureURL(string url, LoadPictureCallback callback) {
        StartCoroutine(LoadPictureEnumerator(url, callback));
    }

    void MyPictureCallback(Texture2D texture) {
        // A failed download leads to another request, three times at most in a row.
        if(texture == null) {
            if(pictureRetries++ < 3)
                LoadPictureAPI(Util.GetPictureURL("me", 256, 256), MyPictureCallback);
            return;
        }
        pictureRetries = 0;
        myPicture = texture;
    }

    /// <summary>
    /// Stores the record for later use by PostLoginCallback and, when logged in, posts it to
    /// /me/scores; the response is only logged.
    /// </summary>
    public void SetRecord(int record) {
        m_iRecord = record;
        if(FB.IsLoggedIn) {
            Dictionary<string, string> query = new Dictionary<string, string>();
            query["score"] = record.ToString();
            FB.API("/me/scores", Facebook.HttpMethod.POST, r => {
                Debug.Log("Result: " + r.Text);
            }, query);
        }
    }

    /// <summary>
    /// Without publish permission, it first logs in again asking for publish_actions and continues
    /// in PostLoginCallback. With the permission, that callback runs at once with a null result,
    /// which it never reads.
    /// </summary>
    public void PublishScore(bool record, int score) {
        pRecord = record;
        pScore = score;
        if(!HasPublishActions) {
            FB.Login("user_friends,email,publish_actions", PostLoginCallback);
        }else {
            this.PostLoginCallback(null);
        }
    }

    /// <summary>
    /// Record travels through pScore to SetRecordCallback, which posts it only if the publish login
    /// returned no error.
    /// </summary>
    public void RequestPublishAndSetRecord(int Record) {
        pScore = Record;
        FB.Login("user_friends,email,publish_actions", SetRecordCallback);
    }
    void SetRecordCallback(FBResult result) {
        if(result.Error == null) {
            SetRecord(pScore);
        }
    }

    /// <summary>
    /// The caption and message are chosen by pRecord and the system language. The feed post goes to
    /// the player's id, and afterwards the stored m_iRecord, not pScore, is submitted as the score.
    /// </summary>
    void PostLoginCallback(FBResult result) {
        if(FB.IsLoggedIn) {
            string caption = string.Empty, message=string.Empty;

            if(pRecord) {
                if(Application.systemLanguage == SystemLanguage.Portuguese) {
                    caption = "Outro recorde!";
                    message = "Eu acabei de fazer " + pScore + " pontos e quebrei meu recorde. Consegue me superar?";
                }else if(Application.systemLanguage == SystemLanguage.Spanish) {
                    caption = "Otro récord!";
                    message = "Acabo de hacer " + pScore + " puntos y pasé mi registro. Me puede vencer?";
                }else {
                    caption = "Another record!";
                    message = "I just made " + pScore + " points and hit my record. Can you beat me?";
                }
            }else {
                if(Application.systemLanguage == SystemLanguage.Portuguese) {
                    caption = "Acabei de jogar!";
                    message = "Eu acabei de fazer " + pScore + " pontos. Consegue me superar?";
                }else if(Application.systemLanguage == SystemLanguage.Spanish) {
                    caption = "Otro juego terminado!";
                    message = "Acabo de hacer " + pScore + " puntos. Me puede vencer?";
                }else {
                    caption = "Another game completed!";
                    message = "I just made " + pScore + " points. Can you beat me?";
                }
            }
            FB.Feed(id,
                link: "https://game.example/4RoundGame",
                linkName: caption,
                linkCaption: null,
                linkDescription: message,
                picture: "http://game.example/4round.png",
                callback: null
            );
            SetRecord(m_iRecord);
        }
    }
}
