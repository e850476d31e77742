/*
 * Lays out the main menu from the camera's visible area and starts an E_SmoothEffect on the
 * background, the play button and a bottom row of buttons. Update turns taps into actions by tag.
 * The play button, and the profile or ranking buttons when logged in to Facebook, call
 * CloseEffect, which restarts every effect after Inverse(false). The scene then loads once the
 * play button's effect reports finished. While logged out, the Facebook-only buttons first pulse
 * the Facebook button, then start a login.
 */
using UnityEngine;

public class B_MenuBehaviour : MonoBehaviour {

	private const float START_POS = 1f;

    public GameObject btPlay;
    private E_SmoothEffect btPlayEffect;
    public GameObject btFacebook;
    private E_SmoothEffect btFacebookEffect;
    private E_SmoothEffect btFacebookAlertEffect;

    private AudioSource audioSource;
    public AudioClip btPlaySound;
    public GameObject btSound;

    /// <summary>
    /// Counts DoFacebookAlertEffect calls and is never reset; once it is above zero, logged-out
    /// taps start a login instead of another pulse.
    /// </summary>
    private int facebookEffectCount = 0;

	private E_SmoothEffect effect;
	public GameObject[] bts;
	private Vector2 screenSize;
	private bool dataUpdated;
	private bool playStarted = false;
	private bool profileStarted = false;
	private bool rankStarted = false;
    private bool hideFacebookBt = false;

	// Use this for initialization
	private void Start () {
        effect = GetComponent<E_SmoothEffect>();
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = btPlaySound;

        // init screen size
        screenSize.x = Camera.main.orthographicSize * Camera.main.aspect;
        // screenSize is half the visible width and height in world units, e.g. (8, 5) for
        // orthographicSize 5 and aspect 1.6; all sizes below scale from it.
        screenSize.y = Camera.main.orthographicSize;

        // init purple background
        float scale = screenSize.x * 0.165f;
        transform.localScale = new Vector3(scale, scale, 1f);
        effect.startPos = new Vector3(0f, screenSize.y + scale, 0f);
        effect.endPos = new Vector3(0f, 3f, 0f);
        effect.StartEffect();

        // init play button
        float btPlayScale = screenSize.x * 0.35f;
        btPlayEffect = btPlay.GetComponent<E_SmoothEffect>();
        // The play button starts at ten times its end scale, e.g. 28 against 2.8 for a half-width
        // of 8.
        btPlayEffect.startScale = new Vector3(btPlayScale * 10f, btPlayScale * 10f, 1f);
        btPlayEffect.endScale = new Vector3(btPlayScale, btPlayScale, 1f);

        btPlayEffect.StartEffect();

        // init connect button
        float btConnectScale = screenSize.x * 0.12f;
		// With s = 0.12 of the half-width, the row sits 3s above the bottom edge: half-width 8 and
		// half-height 5 give s = 0.96 and y = -2.12.
		float commonPosY = -(screenSize.y - (btConnectScale * 3f));
        float btFacebookPosY = btConnectScale * 2.85f;

        btFacebook.transform.localPosition = new Vector3(0f, commonPosY + btFacebookPosY);
        btFacebookEffect = btFacebook.GetComponent<E_SmoothEffect>();
        btFacebookEffect.endScale = new Vector2(btFacebookPosY, btFacebookPosY);

        if (!FindObjectOfType<B_Facebook>().CheckFacebookBt())
        {
            btFacebook.SetActive(false);
        }


		// For four buttons, pos takes -2, -1, 1, 2 and skips 0, and subPos moves each slot 1.5s
		// toward the centre. This gives x = -4.5s, -1.5s, 1.5s, 4.5s, evenly spaced around 0, and
		// each button rises from one unit below the bottom edge.
		int pos = -2;
		for (int i = 0; i < bts.Length; i++)
		{
            float subPos = ( pos < 0 ) ? btConnectScale * 1.5f : -btConnectScale * 1.5f;

			E_SmoothEffect effect = bts[i].GetComponent<E_SmoothEffect>();
            effect.startPos = new Vector3((pos * btConnectScale * 3f) + subPos, -(screenSize.y + btConnectScale), 0f);
            effect.endPos = new Vector3((pos * btConnectScale * 3f) + subPos, commonPosY, 0f);
			effect.StartEffect();
            bts[i].transform.localPosition = new Vector3((pos * btConnectScale * 3f) + subPos, commonPosY, 0f);
            bts[i].transform.localScale = new Vector3(btConnectScale, btConnectScale, 1f);

			pos++;

			if (pos == 0)
			{
				pos = 1;
			}
		}

        GameObject music = GameObject.FindGameObjectWithTag("Music");
        if (music)
        {
            // Matches the sound button's sprite to the persistent music object's soundOn.
            music.GetComponent<B_Music>().UpdateSprite(btSound);
        }
	}

	// Update is called once per frame
	private void Update () {

        // update facebook credentials
        if (!dataUpdated)
		{
			// B_Facebook.UpdateData runs on the first frame only.
			dataUpdated = true;
            FindObjectOfType<B_Facebook>().UpdateData();
		}

        // The 0.2 check stops the Facebook button's effect from being restarted again once its
        // scale is at or below 0.2; the next block deactivates the button when that run finishes.
        if (FB.IsLoggedIn && btFacebookEffect.IsFinished() && btFacebookEffect.currentScale.x > 0.2f)
        {
            // close connect effect after connected
            btFacebookEffect.Inverse(false);
            btFacebookEffect.StartEffect();
            hideFacebookBt = true;
        }

        if (hideFacebookBt && btFacebookEffect.IsFinished())
        {
            btFacebook.SetActive(false);
        }

		// check to start
		if (playStarted && btPlayEffect.IsFinished())
		{
			// Each load waits on btPlayEffect, which CloseEffect restarts, so the menu's effects
			// run before the change to build index 1, 3 or 4.
			Application.LoadLevel(1);
		}

		// check to profile
		if (profileStarted && btPlayEffect.IsFinished())
		{
			Application.LoadLevel(3);
		}

		// check to ranking
		if (rankStarted && btPlayEffect.IsFinished())
		{
			Application.LoadLevel(4);
		}

		// check mouse press
		if (Input.GetMouseButtonDown(0))
		{
			// Each branch also needs the play button's effect finished, so taps during the opening
			// or closing runs are ignored.
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D collider = Physics2D.OverlapPoint(mousePosition);
			if (collider)
			{
				if (collider.gameObject.tag == "play" && btPlayEffect.IsFinished())
				{
                    // play button
					if (Camera.main.GetComponent<AudioListener>().isActiveAndEnabled)
                    {
                        // Plays only while the main camera's AudioListener is active and enabled,
                        // which B_Music keeps equal to soundOn.
                        audioSource.Play();
                    }

					playStarted = true;
					CloseEffect();
				}
				else if (collider.gameObject.tag == "btProfile" && btPlayEffect.IsFinished())
				{
                    // profile button
					if (FB.IsLoggedIn)
					{
						profileStarted = true;
						CloseEffect();
					}
                    else if (facebookEffectCount > 0)
					{
                        // Logged out, the first tap only pulses the Facebook button and later taps
                        // start a login; the ranking and invite branches follow the same order.
                        FindObjectOfType<B_Facebook>().DoLogin();
					}
					else
					{
						DoFacebookAlertEffect();
					}
				}
				else if (collider.gameObject.tag == "btRank" && btPlayEffect.IsFinished())
				{
                    // ranking button
					if (FB.IsLoggedIn)
					{
						rankStarted = true;
						CloseEffect();
					}
                    else if (facebookEffectCount > 0)
					{
                        FindObjectOfType<B_Facebook>().DoLogin();
					}
					else
					{
						DoFacebookAlertEffect();
					}
				}
				else if (collider.gameObject.tag == "btInvite" && btPlayEffect.IsFinished())
				{
                    // invite button
					if (FB.IsLoggedIn)
					{
                        FindObjectOfType<B_Facebook>().InviteFriends();
					}
                    else if (facebookEffectCount > 0)
                    {
                        FindObjectOfType<B_Facebook>().DoLogin();
                    }
					else 
					{
						DoFacebookAlertEffect();
					}
				}
                else if (collider.gameObject.tag == "btFacebook" && btPlayEffect.IsFinished() && !FB.IsLoggedIn)
                {
                    FindObjectOfType<B_Facebook>().DoLogin();
                }
			}
		}
	}

	private void DoFacebookAlertEffect()
	{
		facebookEffectCount++;

		if (btFacebookAlertEffect == null)
		{
			// The pulse effect is added on the first call only; its range runs from the button's
			// scale at that moment to 1.1 times it, e.g. 2 to 2.2.
			btFacebookAlertEffect = btFacebook.AddComponent<E_SmoothEffect>();

			btFacebookAlertEffect.speed = 10f;
			btFacebookAlertEffect.invertMaxCount = 2;
			btFacebookAlertEffect.invert = true;
			btFacebookAlertEffect.scaleEffect = true;
			btFacebookAlertEffect.startScale = btFacebook.transform.localScale;
			btFacebookAlertEffect.endScale = btFacebookAlertEffect.startScale * 1.1f;
		}
		
		// A running pulse is not restarted by repeated taps.
		if (btFacebookAlertEffect.IsFinished())
		{
			btFacebookAlertEffect.StartEffect();	
		}
	}

    private void CloseEffect()
    {
        btPlayEffect.Inverse(false);
        btPlayEffect.StartEffect();

        effect.Inverse(false);
        effect.StartEffect();

        btFacebookEffect.Inverse(false);
        btFacebookEffect.StartEffect();

        for (int i = 0; i < bts.Length; i++)
        {
            E_SmoothEffect effect = bts[i].GetComponent<E_SmoothEffect>();

            effect.Inverse(false);
            effect.StartEffect();
        }
    }

    public void ShowFacebookLogin()
    {
        // Reactivates the button that Start may have hidden and restarts its effect.
        btFacebook.SetActive(true);
        btFacebookEffect.StartEffect();
    }
}
