/*
 * Slides a profile panel in from below and fills it with the Facebook picture and names from
 * B_Facebook when logged in, then shows an ad. A tap after the effect finishes restarts it after
 * Inverse(false). When that run finishes, the ad is hidden and scene 0 loads.
 */
using UnityEngine;
using UnityEngine.UI;

class B_Profile : MonoBehaviour {

	public SpriteRenderer picture;
	public Text firstName;
	public Text lastName;

    public Vector2 ScreenSize;
	private E_SmoothEffect effect;
	private bool pressed = false;

	// Use this for initialization
	private void Start () {
		effect = GetComponent<E_SmoothEffect>();

		// init center
		ScreenSize.x = Camera.main.orthographicSize * Camera.main.aspect;
		ScreenSize.y = Camera.main.orthographicSize;
			
		float scale = ScreenSize.x * 0.185f;
		transform.localScale = new Vector3(scale, scale, 1f);
		effect.startPos = new Vector3(0f, -(ScreenSize.y + (scale * 4f)), 0f);
		effect.endPos = Vector3.zero;
		effect.StartEffect();

        if (FB.IsLoggedIn)
        {
			B_Facebook fb = FindObjectOfType<B_Facebook>();

			// The sprite rect is 256 by 256 pixels, matching the size passed to
			// TextureScale.Bilinear just before.
			TextureScale.Bilinear(fb.myPicture, 256, 256);
			picture.sprite = Sprite.Create(fb.myPicture, new Rect(0f, 0f, 256f, 256f), new Vector2(0.5f, 0.5f));
			firstName.text = fb.FirstName;
			lastName.text = fb.LastName;
        }

		FindObjectOfType<B_AdMob>().ShowAd();
	}
	
	// Update is called once per frame
	private void Update () {

		if (pressed && effect.IsFinished())
		{
			FindObjectOfType<B_AdMob>().HideAd();
            Application.LoadLevel(0);
		}
		else if (Input.GetMouseButtonDown(0) && effect.IsFinished())
		{
			// Once pressed is set, the first branch waits for the run to finish, and taps during
			// it are ignored.
			pressed = true;
			effect.Inverse(false);
			effect.StartEffect();
		}
	}
}
