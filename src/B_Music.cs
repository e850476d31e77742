/*
 * Keeps one music player alive across scene loads. A tap on the object tagged btSound toggles
 * soundOn, which starts or stops the music and swaps that button's sprite. Each frame, soundOn
 * also sets whether the main camera's AudioListener is enabled.
 */
using UnityEngine;

class B_Music : MonoBehaviour {

	private AudioSource audioSource;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public bool soundOn = true;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Any count other than one destroys this copy, so a second music object arriving with a
        // scene is removed and the first one persists.
        if (GameObject.FindGameObjectsWithTag("Music").Length != 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The listener is fetched every frame so that the main camera of a newly loaded scene also
        // follows soundOn.
        AudioListener listener = Camera.main.GetComponent<AudioListener>();
        if (listener.enabled != soundOn)
        {
            listener.enabled = soundOn;
        }

        // check mouse press
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D collider = Physics2D.OverlapPoint(mousePosition);
            if (collider)
            {
                if (collider.gameObject.tag == "btSound")
                {
                    soundOn = !soundOn;

                    UpdateSprite(collider.gameObject);

                    if (soundOn)
                    {
                        audioSource.Play();
                    }
                    else
                    {
                        audioSource.Stop();
                    }
                }
            }
        }
    }

    public void UpdateSprite(GameObject o)
    {
        if (soundOn)
            o.GetComponent<SpriteRenderer>().sprite = soundOnSprite;
        else
            o.GetComponent<SpriteRenderer>().sprite = soundOffSprite;
    }
}
