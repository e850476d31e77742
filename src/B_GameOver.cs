/*
 * Shows the game-over panel. Start slides the panel in, takes the score left by the round, and
 * loads the stored record from score.bin. The larger of that record and the Facebook score becomes
 * the record; a higher round score replaces it, is saved, and is sent to Facebook. An ad is then
 * shown. Update greys out sharing when not logged in, plays the panel animations in reverse on
 * home or play, and loads that scene once they finish.
 */
using UnityEngine;
using System;

class B_GameOver: MonoBehaviour{

    public GameObject btShare;

    public E_SmoothEffect gameOverShadowsEffect;
    public E_SmoothEffect newShadowsEffect;

    public AudioClip menuClick;
    private AudioSource audioSource;

    public TextMesh scoreMesh;
    public TextMesh recordMesh;

    public GameObject newRecord;

    private E_SmoothEffect effect;

    public Vector2 ScreenSize;

    private int nextLevel;

    private bool btPressed;

    private bool FacebookChecked;

    private int score;
    private int record;
    private bool isRecord;

    void Start(){
        effect = GetComponent<E_SmoothEffect>();
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = menuClick;

        ScreenSize.x = Camera.main.orthographicSize * Camera.main.aspect;
        ScreenSize.y = Camera.main.orthographicSize;

        float scale = ScreenSize.x * 0.195f;

        transform.localScale = new Vector3(scale, scale, 1);

        // The panel starts four panel sizes below the bottom edge and slides to the center.
        effect.startPos = new Vector3(0, -(ScreenSize.y + (scale*4)), 0);
        effect.endPos = new Vector3(0, 0, 0);
        effect.StartEffect();

        gameOverShadowsEffect.StartEffect();
        newShadowsEffect.StartEffect();

        // This object carries the score from the finished round; it is destroyed once read.
        GameObject scoreGo = GameObject.FindGameObjectWithTag("ScoreObject");
        score = scoreGo.GetComponent<B_ScoreObject>().score;
        Destroy(scoreGo);

        string path = Application.persistentDataPath + "/score.bin";

        // The record is stored as (record + 3642854) ^ 2425481, and loading reverses that. A
        // missing file leaves record at 0, and a failed read or a value outside 0 to 9999 resets
        // it to 0.
        if(System.IO.File.Exists(path)){
            try {

                using var file = System.IO.File.Open(path, System.IO.FileMode.Open);
                var reader = new System.IO.BinaryReader(file);
                record = (reader.ReadInt32() ^ 2425481) -3642854;
                reader.Close();

                file.Close();
                file.Dispose();

                if(record < 0 || record > 9999) { 
                    record = 0; 
                }

            }
            catch {
                record = 0;
            }
        }

        B_Facebook b_facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<B_Facebook>();

        // A Facebook score above the loaded record replaces it and is saved.
        if(b_facebook.Score > record){
            record = b_facebook.Score;
            SaveRecord();

        }


        // isRecord tells a later share whether this score was a new best.
        if (score > record) {
            newRecord.SetActive(true);

            record = score;
            isRecord = true;

            SaveRecord();

            b_facebook.SetRecord(record);
            
        }

        scoreMesh.text = score.ToString();
        recordMesh.text = record.ToString();

        B_AdMob adMob = FindObjectOfType<B_AdMob>();
        adMob.ShowAd();
    }

    void SaveRecord(){
        string path = Application.persistentDataPath + "/score.bin";

        try {
            var file = System.IO.File.Open(path, System.IO.FileMode.Create);
            var writer = new System.IO.BinaryWriter(file);
            writer.Write(record + 3642854 ^ 2425481);
            writer.Close();
            file.Close();
            file.Dispose();
        }
        catch (Exception) { }
    }

    void Update(){


        // While not logged in, the share button fades in until its alpha reaches 0.29; then its
        // fade is switched off and the alpha stays there.
        if(!FB.IsLoggedIn && !FacebookChecked){
            SpriteRenderer srBtShare = btShare.GetComponent<SpriteRenderer>();
            if(srBtShare.color.a >= 0.29F){
                FacebookChecked = true;
                btShare.GetComponent<E_ParentSmoothEffect>().enabled = false;
                srBtShare.color = new Color(1, 1, 1, 0.29F);
            }
            
        }

        // After a press, leaving waits for the reverse slide to finish; then the ad is hidden and
        // scene 0 (home) or 1 (play) loads.
        if(btPressed && effect.IsFinished()){
            B_AdMob adMob = FindObjectOfType<B_AdMob>();
            adMob.HideAd();

            Application.LoadLevel(nextLevel);
        }else {
            if (Input.GetMouseButtonDown(0)) {
                Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                Collider2D collider = Physics2D.OverlapPoint(touch);

                if (collider) {
                    if (collider.gameObject.tag == "btHome") {
                        btPressed = true;
                        nextLevel = 0;

                        // The click sound plays only when the main camera's AudioListener is
                        // active and enabled.
                        if (Camera.main.GetComponent<AudioListener>().isActiveAndEnabled) {
                            audioSource.Play();
                        }

                        // Inverting each effect before restarting it plays the entry animations
                        // backwards.
                        effect.Inverse();
                        effect.StartEffect();
                        gameOverShadowsEffect.Inverse();
                        gameOverShadowsEffect.StartEffect();

                        newShadowsEffect.Inverse();
                        newShadowsEffect.StartEffect();

                    }else if(collider.gameObject.tag == "btPlay"){
                        btPressed = true;
                        nextLevel = 1;

                        if (Camera.main.GetComponent<AudioListener>().isActiveAndEnabled) {
                            audioSource.Play();
                        }

                        effect.Inverse();
                        effect.StartEffect();
                        gameOverShadowsEffect.Inverse();
                        gameOverShadowsEffect.StartEffect();

                        newShadowsEffect.Inverse();
                        newShadowsEffect.StartEffect();

                    }else if(collider.gameObject.tag == "btShare" && FB.IsLoggedIn){
                        B_Facebook b_facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<B_Facebook>();
                        b_facebook.PublishScore(isRecord, score);
                        }
                    
                }
            }
        }





 }
}
