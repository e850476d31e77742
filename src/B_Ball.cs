/*
 * Moves a ball down the screen each frame at gameCore.speed times gameCore.gameSpeed per second.
 * It marks the ball processed when it enters the check area and destroys it when it leaves. Once
 * the game core reports dying, the ball fades its sprite to transparent, and it does this only
 * once.
 */
using UnityEngine;

public class B_Ball : MonoBehaviour {
    public B_GameCore gameCore;
	public bool countMe;
	public int colorIndex;
	public bool processed;

    private bool effectStarted;
    
    void Update () {
        if(gameCore.dying && !effectStarted) {
            effectStarted = true;
            E_SmoothEffect effect = GetComponent<E_SmoothEffect>();
            effect.startColor = GetComponent<SpriteRenderer>().color;
            effect.endColor = new Color(effect.startColor.r, effect.startColor.g, effect.startColor.b, 0f);
            
            effect.StartEffect();
        }
        
        transform.Translate (Vector3.up * -gameCore.speed * gameCore.gameSpeed * Time.deltaTime);
	}

    void OnTriggerEnter2D(Collider2D other){
		if(other.gameObject.tag == "checkArea"){
			processed = true;
		}
	}
    
    void OnTriggerExit2D(Collider2D other){
		if(other.gameObject.tag == "checkArea"){
			Destroy(this.gameObject);
		}
	}
}
