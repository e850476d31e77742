/*
 * Shows one ranking row: Start fills the name and score text, and Update polls each frame until
 * the entry's picture arrives, then builds a 128 by 128 sprite from it once.
 */
using UnityEngine;
using UnityEngine.UI;

class B_RankingEntry : MonoBehaviour {

	public C_RankingEntry rankingEntry;
	public Text txtName;
	public Text txtScore;
	public Image picture;
	private bool spriteSet = false;

	// Use this for initialization
	void Start () {
		txtName.text = rankingEntry.name;
		txtScore.text = rankingEntry.score.ToString();
	}
	
	// Update is called once per frame
	void Update () {
        if (!spriteSet)
        {
            if (rankingEntry.picture != null)
            {
                spriteSet = true;

				TextureScale.Bilinear(rankingEntry.picture, 128, 128);
                picture.sprite = Sprite.Create(rankingEntry.picture, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
            }
        }
    }
}
