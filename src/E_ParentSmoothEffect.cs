/*
 * Copies another object's running smooth effect onto this one. Each frame it reads the source
 * effect's current position, scale or color and applies each channel only when it is enabled both
 * here and on the source. Color goes to whichever SpriteRenderer, TextMesh or Image this object
 * has.
 */
using UnityEngine;
using UnityEngine.UI;

internal class E_ParentSmoothEffect : MonoBehaviour
{
	public GameObject parentOverride;
	public bool scaleEffect;
	public bool translateEffect;
	public bool colorEffect;

	private E_SmoothEffect effect;
	private SpriteRenderer spriteRenderer;
	private TextMesh textMesh;
	private Image image;

	void Start()
    {
		// With no override, the source is looked up on this object and then up the parent chain,
		// and only once at Start.
		if(parentOverride == null){
			effect = gameObject.GetComponentInParent<E_SmoothEffect>();
		}else{
			effect = parentOverride.GetComponent<E_SmoothEffect>();
		}
		spriteRenderer = GetComponent<SpriteRenderer>();
		textMesh = GetComponent<TextMesh>();
		image = GetComponent<Image>();
	}

	void Update()
    {
		if(effect == null){
			return;
		}
		if(translateEffect && effect.translateEffect){
			transform.localPosition = effect.currentPos;
		}
		if(scaleEffect && effect.scaleEffect){
			transform.localScale = effect.currentScale;
		}
		if(colorEffect && effect.colorEffect){
			if(spriteRenderer != null){
				spriteRenderer.color = effect.currentColor;
			}
			if(textMesh != null){
				textMesh.color = effect.currentColor;
			}
            if(image != null){
                image.color = effect.currentColor;
            }
		}
	}
}
