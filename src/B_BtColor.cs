/*
 * Drives the bottom color bar that the player clicks to cycle colors and match against falling
 * balls. Start sizes the bar from the screen, slides it and the score text in from below, and sets
 * the first color. Each click then moves to the next active color. A ball of another color plays
 * the loss sound, reverses both slide effects and sets dying, and once the bar's exit slide ends,
 * Update sets dead.
 */
using UnityEngine;

public class B_BtColor : MonoBehaviour {
	const float 
        BT_HEIGHT = 0.13f;
    public AudioClip
        getAudio,
        looseAudio;
    private AudioSource
        audioSource;
	private E_SmoothEffect 
		effect;
	public B_GameCore 
		gameCore;
	private SpriteRenderer 
        spriteRenderer;
    public GameObject
        score;
    private E_SmoothEffect
        scoreEffect;
    private TextMesh
        scoreMesh;

	public int 
		currentColor;
	private int 
		nextColor;
	
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer> ();
		effect = GetComponent<E_SmoothEffect> ();
        audioSource = GetComponent<AudioSource> ();
		//Screen
		float height = gameCore.screenSize.y * BT_HEIGHT;
        //Sprite
        effect.startPos = new Vector3 (0, -(gameCore.screenSize.y + height), -5);
		// The bar starts one bar height below the bottom edge and ends one height above it. For
		// example, a screen half-height of 5 gives a height of 0.65, so the bar moves from y -5.65
		// to y -4.35.
		effect.endPos = new Vector3 (0, -(gameCore.screenSize.y - height), -5);
		effect.StartEffect ();
		transform.localScale = new Vector3 (gameCore.screenSize.x * 100f, height * 100f, 1);
        //Score
        scoreMesh = score.GetComponent<TextMesh>();
        scoreEffect = score.GetComponent<E_SmoothEffect>();
        // The score text follows the bar's path, offset by 0.1 on z.
        scoreEffect.startPos = new Vector3 (effect.startPos.x, effect.startPos.y, effect.startPos.z - 0.1f);
        scoreEffect.endPos = new Vector3 (effect.endPos.x, effect.endPos.y, effect.endPos.z - 0.1f);
        scoreEffect.StartEffect();
        //Color
		UpdateColor ();
	}
	
	void Update () {        
        scoreMesh.text = string.Empty + gameCore.score;
        
        // dead is set only after dying, once the bar's reverse slide has finished; clicks stop
        // changing the color as soon as dying is set.
        if(gameCore.dying && effect.IsFinished ()){
			gameCore.dead = true;
		}else if(!gameCore.dying && Input.GetMouseButtonDown(0)){
			UpdateColor();
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		// A mismatched ball ends the game. A matching ball scores only when countMe is set. Once the
		// game is dying, balls change nothing.
		if(!gameCore.dying && other.gameObject.tag == "ball"){
			B_Ball ball = other.gameObject.GetComponent<B_Ball>();
			if(currentColor != ball.colorIndex){
				Destroy(other.gameObject);
                //som
                 if(Camera.main.GetComponent<AudioListener>().isActiveAndEnabled) {
                    audioSource.clip = looseAudio;
                    audioSource.Play();
                }
				//iniciar desativação
				effect.Inverse(false);
				effect.StartEffect ();
                scoreEffect.Inverse(false);
                scoreEffect.StartEffect();
				//marcar fim
				gameCore.dying = true;
			}else{
			    if(ball.countMe){
                    if(Camera.main.GetComponent<AudioListener>().isActiveAndEnabled) {
                        audioSource.clip = getAudio;
                        audioSource.Play();
                    }
                    //adicionar pontos
					gameCore.score++;
				}
			}
		}
	}

	/// <summary>
	/// Colors cycle through indices 0 to activeColors-1. With 3 active colors, nextColor goes 0, 1,
	/// 2 and then back to 0, and currentColor is the index being shown.
	/// </summary>
	void UpdateColor(){
		spriteRenderer.color = gameCore.colors [nextColor];
		currentColor = nextColor;
		nextColor++;
		if(nextColor >= gameCore.activeColors){
			nextColor = 0;
		}
	}
}
