/*
 * Shows a Facebook ranking: entries from B_Facebook are sorted by descending score and one row is
 * instantiated per entry under the scroll view. Pictures are then requested one at a time, each
 * callback starting the next request, while rows poll their shared C_RankingEntry for the picture.
 * A tap on no collider closes the panel and returns to scene 0; a tap on the sync button publishes
 * the player's score.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

class B_Ranking : MonoBehaviour {

	public GameObject rankingEntry;
	public GameObject scrollViewEntries;
	private List<C_RankingEntry> rankingEntries;
	private int myScore = 0;

	private bool failed;

    public Vector2 ScreenSize;
    private E_SmoothEffect effect;
    private bool pressed = false;

	private int currentPictureLoading = 0;

	// picture have to be load in query way
	// 1: opened. fill entries with score, id, name (texture will be null)
	// 2: request a picture. fill with texture when finish
	// 3: repeat two steps until load et the pictures

	void Start () {
		currentPictureLoading = 0;

        effect = GetComponent<E_SmoothEffect>();

        // init center
        ScreenSize.x = Camera.main.orthographicSize * Camera.main.aspect;
        ScreenSize.y = Camera.main.orthographicSize;

        float scale = ScreenSize.x * 0.185f;
        transform.localScale = new Vector3(scale, scale, 1f);
        effect.startPos = new Vector3(0f, -(ScreenSize.y + (scale * 4f)), 0f);
        effect.endPos = Vector3.zero;
        effect.StartEffect();

		// fill entries
		C_RankingEntry[] entries = FindObjectOfType<B_Facebook>().rankingEntry;
		// The player's score is read from the last element before sorting, so B_Facebook must put
		// it last; an empty array throws here.
		myScore = entries[entries.Length - 1].score;
		rankingEntries = new List<C_RankingEntry>();
		for (int i = 0; i < entries.Length; i++)
		{
			rankingEntries.Add(entries[i]);
		}
		// Higher scores come first: scores 5, 12, 8 become 12, 8, 5.
		rankingEntries.Sort(delegate(C_RankingEntry x, C_RankingEntry y){
			if (x.score > y.score)
				return -1;
			if (x.score < y.score)
				return 1;
			return 0;
		}); 

		// fill entries in the view		
		for (int i = 0; i < rankingEntries.Count; i++)
		{
			GameObject o = Instantiate(rankingEntry);
            o.transform.SetParent(scrollViewEntries.transform);
			o.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            B_RankingEntry r = o.GetComponent<B_RankingEntry>();
            // The row holds the same C_RankingEntry object as the list, so a picture stored later
            // by PictureCallback reaches it.
            r.rankingEntry = rankingEntries[i];
		}

		// The content height grows by 1.4 units per entry, e.g. 14 for ten entries.
		scrollViewEntries.GetComponent<RectTransform>().sizeDelta = new Vector2(10f, entries.Length * 1.4f);

		// fill entries with picture
		// params: View is web, 128x128
		FindObjectOfType<B_Facebook>().LoadPictureAPI(Util.GetPictureURL(rankingEntries[currentPictureLoading].id, 128, 128, null), PictureCallback);

		FindObjectOfType<B_AdMob>().ShowAd();
    }

    // Update is called once per frame
    void Update () {
        if (pressed && effect.IsFinished())
        {
			FindObjectOfType<B_AdMob>().HideAd();
            Application.LoadLevel(0);
        }
        else if (Input.GetMouseButtonDown(0))
        {
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D collider = Physics2D.OverlapPoint(mousePosition);
			if (collider && collider.gameObject.tag == "BtSyncFace")
			{
                FindObjectOfType<B_Facebook>().RequestPublishAndSetRecord(myScore);
				GameObject.FindGameObjectWithTag("FBWarning").SetActive(false);
			}
			
			// Only a tap that hits no collider starts the close, and only once.
			if(!collider && !pressed)
			{
	            pressed = true;
	            effect.Inverse(false);
	            effect.StartEffect();
			}
        }
    }

	public void PictureCallback(Texture2D texture)
	{
		// A missing texture is retried once for the same entry; a second failure stores null and
		// moves on, so each picture gets at most two requests.
		if (!texture && !failed)
		{
			failed = true;
			FindObjectOfType<B_Facebook>().LoadPictureAPI(Util.GetPictureURL(rankingEntries[currentPictureLoading].id, 128, 128, null), PictureCallback);
			return;
		}
		
		rankingEntries[currentPictureLoading].picture = texture;
		currentPictureLoading++;
		failed = false;
		if (currentPictureLoading < rankingEntries.Count)
		{
			FindObjectOfType<B_Facebook>().LoadPictureAPI(Util.GetPictureURL(rankingEntries[currentPictureLoading].id, 128, 128, null), PictureCallback);
		}
	}
}
