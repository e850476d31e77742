/*
 * Drives a tween that runs once or back and forth. Update waits out a start delay, then advances a
 * normalized time by deltaTime times speed. ProcessEffects smooth-steps the value, position, scale
 * and color from start to end and applies the enabled channels to this object. When time reaches 1
 * with invert set, Inverse swaps the endpoints and starts a new pass. Nothing moves until
 * StartEffect runs, either directly or through AutoStart.
 */
using UnityEngine;

public class E_SmoothEffect : MonoBehaviour 
{
    public bool AutoStart;
    public float StartDelay;
    private float startDelayCount;

    //############ TIPO EFFECT
    public bool scaleEffect;
	public bool translateEffect;
	public bool colorEffect;
	
    //############ INVERTER EFFECT
    public bool invert;
    private bool inverted;
    public int invertMaxCount;
    public float invertDelay;
    private float invertDelayCount;
    private int invertCount;
    private int tmpInvertCount;
	
    //################ SMOOTH STEP PARAMS ####################
    public float startValue;
	public float endValue;
	public float currentValue;

	//################ VECTORS #################
	public Vector3 startPos = Vector3.zero;
	public Vector3 endPos = Vector3.zero;
	public Vector3 currentPos = Vector3.zero;
	public Vector3 startScale = Vector3.zero;
	public Vector3 endScale = Vector3.zero;
	public Vector3 currentScale = Vector3.zero;
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public Color currentColor = Color.white;
      
	//################ INTERNAL STUFF #################
	public float speed = 1.0f;
    private bool effectRunning;
    private float timeElapsed;

	private SpriteRenderer spriteRenderer;
	private TextMesh textMesh;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        textMesh = GetComponent<TextMesh>();

        if(AutoStart){
            StartEffect();
        }
    }
		
    void Update()
    {
        if(!effectRunning){
            return;
        }

        startDelayCount += Time.deltaTime;
        // Both counters grow only while running and are zeroed by Inverse, so StartDelay is waited
        // again before every pass, not just the first.
        invertDelayCount += Time.deltaTime;

        if(startDelayCount < StartDelay){
            return;
        }

        // inverted becomes true only on the second counted Inverse, so the extra invertDelay pause
        // starts from the third pass on.
        if(inverted){
            if(invertDelayCount < invertDelay){
                return;
            }
        }

        timeElapsed += Time.deltaTime * speed;
		ProcessEffects();
	  
		if(timeElapsed >= 1.0f)
		{
			if(invert){
				Inverse(true);
                // invertMaxCount 0 loops forever. Otherwise invertCount rises once per round trip,
                // so a value of 2 runs forward, back, forward, back and then stops.
                if(invertMaxCount != 0){
                    if(invertCount >= invertMaxCount){
                        effectRunning = false;
                    }
                }
            }else{
                effectRunning = false;
            }
		}
	}
    
    private void ProcessEffects()
    {
        // Mathf.SmoothStep clamps t to 0..1, so a final frame that overshoots, such as 1.03, still
        // lands exactly on the end values.
        currentValue = Mathf.SmoothStep(startValue, endValue, timeElapsed);
        
		//Posição
		currentPos.x = Mathf.SmoothStep(startPos.x, endPos.x, timeElapsed);
		currentPos.y = Mathf.SmoothStep(startPos.y, endPos.y, timeElapsed);
		currentPos.z = Mathf.SmoothStep(startPos.z, endPos.z, timeElapsed);
		
		//Scale
		currentScale.x = Mathf.SmoothStep(startScale.x, endScale.x, timeElapsed);
		currentScale.y = Mathf.SmoothStep(startScale.y, endScale.y, timeElapsed);
		currentScale.z = Mathf.SmoothStep(startScale.z, endScale.z, timeElapsed);
		
		//Cor    
		currentColor.r = Mathf.SmoothStep(startColor.r, endColor.r, timeElapsed);
		currentColor.g = Mathf.SmoothStep(startColor.g, endColor.g, timeElapsed);
		currentColor.b = Mathf.SmoothStep(startColor.b, endColor.b, timeElapsed);
		currentColor.a = Mathf.SmoothStep(startColor.a, endColor.a, timeElapsed);
		
		// Aplicar recursos no objeto
        if(translateEffect)
		    transform.localPosition = currentPos;

        if(scaleEffect)
		    transform.localScale = currentScale;

        if(colorEffect)
        {
            if(spriteRenderer != null)
			    spriteRenderer.color = currentColor;

            if(textMesh != null)
			    textMesh.color = currentColor;
        }
	}
	
	//############################# METODOS PUBLICOS ##################################
	public void Inverse(bool incCounter = false)
    {
        // tmpInvertCount alternates between 0 and 1, so invertCount rises only on every second
        // counted call, once per full there-and-back.
        if(incCounter){
            if(tmpInvertCount != 0){
                inverted = true;
                invertCount++;
                tmpInvertCount = 0;
            }else{
                tmpInvertCount++;
            }
        }
		timeElapsed     = 0.0f;
        startDelayCount = 0.0f;
        invertDelayCount = 0.0f;
        
        // Inverter medidas
        float backup   = startValue;
        startValue     = endValue;
        endValue       = backup;
		// Current values jump to the new start at once, so readers such as E_ParentSmoothEffect
		// see the reset position before the next ProcessEffects.
		currentValue   = startValue;
		
        Vector3 backupV3  = startPos;
        startPos          = endPos;
        endPos            = backupV3;
		currentPos        = startPos;
		
        backupV3          = startScale;
        startScale        = endScale;
        endScale          = backupV3;
		currentScale      = startScale;
		
        Color backupColor = startColor;
        startColor        = endColor;
        endColor          = backupColor;
		currentColor      = startColor;
	}
	
	public void StartEffect()
	{
        // Endpoints are not restored and startDelayCount is not reset, so a restart after an odd
        // number of inversions runs in the swapped direction.
        tmpInvertCount = 0;
        invertCount = 0;
        inverted = false;
		timeElapsed = 0.0f;
		effectRunning = true;
	}
    
	/// <summary>
	/// Also returns true before the effect has ever been started.
	/// </summary>
	public bool IsFinished()
    {
        return !effectRunning;
    }
}
