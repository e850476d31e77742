/*
 * Runs the falling-ball round. Each frame it advances a spawn timer scaled by gameSpeed, speeds up
 * the balls and the spawn rate, and adds a third and then a fourth color as the score grows. At
 * spawn counts 10 and 25 it spawns full rows of balls, one row per color. A tut.bin file in
 * persistent storage marks the tutorial as passed; while the tutorial runs, the round freezes with
 * a hint until the player's color matches the lowest ball. When dead is set, the score is handed
 * on and scene 2 loads.
 */
using UnityEngine;

public class B_GameCore : MonoBehaviour {

    private const float BALL_SCALE = 0.15f;
    private const float SPEED_MODIFIER = 0.01f;
    private const float SPAWN_MODIFIER = 0.0025f;
    private const int START_THIRD_COLOR = 10;
    /// <summary>
    /// These spawn counts start the row bursts, and the same values are the score thresholds for
    /// adding the third and fourth colors.
    /// </summary>
    private const int START_FOURTH_COLOR = 25;

    public GameObject scoreObject;
    public GameObject ball;
    public GameObject mahoe;

    private GameObject mahoeObj;

    public float speed = 2.5f;
    public float gameSpeed = 1.0f;

    public B_BtColor bt;

    public Vector2 screenSize;
    public int score;

    public float timeToSpawn = 1.2f;
    private float spawnTime;
    private int spawnCounter;

    /// <summary>
    /// SpawnBall picks random colors from this many entries: 2 up to score 10, 3 from 11 to 25, 4
    /// above 25. It is never lowered.
    /// </summary>
    public int activeColors = 2;
    public Color[] colorsToUse;
    public Color[] colors;

    private int lineColorSpawned;
    private bool thirdLineSpawned;
    private bool fourthLineSpawned;

    public bool isTutorial;

    public bool dying;
    public bool dead;

	void Start () {
	    screenSize.x = Camera.main.orthographicSize * Camera.main.aspect;
	    screenSize.y = Camera.main.orthographicSize;

	    colors = new Color[colorsToUse.Length];
	    int[] colorIndex = new int[colorsToUse.Length];

	    gameSpeed = 1;

	    // Picks four distinct indices by drawing again until one is not yet taken, so colorsToUse
	    // must hold at least four colors.
	    for(int i = 0; i < 4; i++){
	        bool unused = false;
	        int index = 0;
	        while(!unused){
	            unused = true;
	            index = Random.Range(0, colors.Length);
	            for(int j = 0; j < i; j ++){
	                if(colorIndex[j] == index){
	                    unused = false;
	                }
	            }
	        }
	        colors[i] = colorsToUse[index];
	        colorIndex[i] = index;
	    }
        
        string path = Application.persistentDataPath + "/tut.bin";

	    // FileMode.Open throws when tut.bin is absent, so a missing file means the tutorial has
	    // not been passed.
	    try{
	        var file = System.IO.File.Open(path, System.IO.FileMode.Open);
	        file.Close();
            file.Dispose();
             
            isTutorial = false;
	    } catch(System.Exception) {
	        isTutorial = true;
	    }
	}
	
	void Update () {
	    if(dead){
	        var scoreGo = Instantiate(scoreObject);
            scoreGo.GetComponent<B_ScoreObject>().score = score;
	        Application.LoadLevel(2);
	        return;
	    }

	    // With gameSpeed 0 (the tutorial pause) nothing advances. Growth is proportional to the
	    // interval: at timeToSpawn 1.2, one second adds 0.012 to speed and removes 0.003 from the
	    // interval.
	    float addTime = Time.deltaTime * gameSpeed;
	    spawnTime += addTime;
	    speed += addTime * (SPEED_MODIFIER * timeToSpawn);
	    timeToSpawn -= addTime * (SPAWN_MODIFIER * timeToSpawn);

	    if(score > START_THIRD_COLOR){
	        if(score <= START_FOURTH_COLOR){
	            activeColors = 3;
	        }else{
                activeColors = 4;
	        }
	    }

        if(spawnTime >= timeToSpawn){
	        float scale = screenSize.x * BALL_SCALE;
            // The counter is not advanced during a burst, so this branch repeats for each row, and
            // spawnTime starts at half the interval so the rows follow at half spacing.
            if((spawnCounter == START_THIRD_COLOR && !thirdLineSpawned) || (spawnCounter == START_FOURTH_COLOR && !fourthLineSpawned)){
	            spawnTime = timeToSpawn/2;
                // Only the center ball counts; the six side balls sit at ±1.75, ±3.5 and ±5.25
                // ball sizes.
                SpawnBall(scale, new Vector3(0, screenSize.y + scale), true, lineColorSpawned);
                for(int i = 1; i < 4; i++){
                    float scaleX = scale* 1.75f;
                    SpawnBall(scale, new Vector3((-i * scaleX), screenSize.y + scale), false, lineColorSpawned);
                    SpawnBall(scale, new Vector3((i * scaleX), screenSize.y + scale), false, lineColorSpawned);
                }

                lineColorSpawned++;

                // The burst at 10 spawns rows in colors 0 to 2 and then moves the counter to 13.
                // The burst at 25 spawns four rows and then moves it to 29.
                if(!thirdLineSpawned){
                    if(lineColorSpawned > 2){
                        spawnCounter += 3;
                        spawnTime = 0;
                        lineColorSpawned = 0;
                        thirdLineSpawned = true;
                    }
                }else{
                    if(lineColorSpawned > 3){
                        spawnCounter += 4;
                        spawnTime = 0;
                        lineColorSpawned = 0;
                        fourthLineSpawned = true;
                    }
                }

            }else{
                spawnCounter++;
                spawnTime = 0;
	            SpawnBall(scale, Vector3.zero);
	        }
            
	    }

	    // From score 20 on, the tutorial ends and tut.bin is created on each frame, so later
	    // rounds skip the tutorial.
	    if(score >= 20){
	        isTutorial = false;
            
            string path = Application.persistentDataPath + "/tut.bin";
    
            try{
                var file = System.IO.File.Open(path, System.IO.FileMode.Create);
                file.Close();
                file.Dispose();
     
            } catch(System.Exception) { }
	    }

	    if(isTutorial){
	        // Finds the lowest unprocessed ball; on ties the later ball in the array wins.
	        int index = -1; int colorIndexBall = -1; float posY = 9999999;
	        B_Ball[] ballObjects = FindObjectsOfType<B_Ball>();

	        for(int i = 0; i < ballObjects.Length; i++){
	            if(!ballObjects[i].processed){
	                if(ballObjects[i].transform.position.y <= posY){
	                    index = i;
	                    colorIndexBall = ballObjects[i].colorIndex;
	                    posY = ballObjects[i].transform.position.y;
	                }
	            }
	        }

	        if(index != -1){
        
	            // When a mismatched ball falls below 0.666 of the player's y, the round pauses
	            // once: the hint appears, the ball stops counting and the counter steps back. The
	            // return holds the pause.
	            if(colorIndexBall != bt.currentColor){
	                if(posY < (bt.transform.position.y * 0.666f)){
	                    if(gameSpeed == 1){
	                        mahoeObj = Instantiate(mahoe);
	                        gameSpeed = 0;
                            ballObjects[index].countMe = false;
	                        spawnCounter--;
	                    }
	                    return;
	                }
	            } 

	            if(gameSpeed == 0){
	                DestroyImmediate(mahoeObj);
	                mahoeObj = null;
	                gameSpeed = 1;
	            }  

	        } 

	    }

	}

    /// <summary>
    /// color -1 means a random color among the first activeColors entries. The default position is
    /// a random x inside the side edges, just above the top; a non-zero position overrides it.
    /// </summary>
    void SpawnBall(float scale, Vector3 position, bool count = true, int color = -1){
        int colorIndex = Random.Range(0, activeColors);

        if(color != -1){
            colorIndex = color;
        }

        var ballGo = Instantiate(ball);
        ballGo.GetComponent<B_Ball>().colorIndex = colorIndex;
        ballGo.GetComponent<B_Ball>().countMe = count;
        ballGo.GetComponent<SpriteRenderer>().color = colors[colorIndex];
        ballGo.GetComponent<B_Ball>().gameCore = this;
        ballGo.transform.position = new Vector3(Random.Range(-(screenSize.x - scale), screenSize.x - scale), screenSize.y + scale, 0);
        ballGo.transform.localScale = new Vector3(scale, scale, 1);
        if(position != Vector3.zero){
            ballGo.transform.position = position;
        }
    }
   
	

}
