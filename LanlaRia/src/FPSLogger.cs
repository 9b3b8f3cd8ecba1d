/*
 * Two on-screen debug tools. DebugLogger is a singleton, found or created on first use, that
 * collects text through Log, PrintLine and Print and draws it in a box with a Clear button.
 * FPSLogger averages frames per second over updateInterval and shows the result in its GUIText,
 * coloured by threshold, or as a centred label when there is no GUIText.
 */
using UnityEngine;

public class DebugLogger : MonoBehaviour
{
    private static DebugLogger _instance;

    public static DebugLogger instance
    {
        get
        {
            if (_instance == null)
            {
                // Reuses a logger already in the scene; otherwise it creates one on a new object
                // that survives scene loads.
                _instance = FindObjectOfType<DebugLogger>();

                if (_instance == null)
                {
                    GameObject logger = new GameObject("DebugLogger");
                    _instance = logger.AddComponent<DebugLogger>();
                    DontDestroyOnLoad(logger);
                }
            }

            return _instance;
        }
    }

    public static void Log(string msg)
    {      
        instance.PrintLine(msg);
    }

    public void PrintLine(string msg)
    {
        // Each message ends in CRLF, so the box shows one message per line.
        _msg += msg + "\r\n";
    }

    public void Print(string msg)
    {
        _msg += msg;
    }

    public void Clear()
    {
        _msg = string.Empty;
    }

    string _msg;

    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Box(_msg);

        if (GUILayout.Button("Clear"))
        {
            Clear();
        }
        GUILayout.EndHorizontal();
    }
}

public class FPSLogger : MonoBehaviour
{   
    public float updateInterval = 0.5f;
  
    private float accum; 
    private int frames; 
    private float timeleft;

    private string format;

    void Start()
    {
        if (!guiText)
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
        }
       
        timeleft = updateInterval;
    }


    void Update()
    {
        // A paused frame (time scale 0) has no delta, so it is not counted.
        if (Time.deltaTime == 0) return;
        timeleft -= Time.deltaTime;
  
        // Adds each frame's rate scaled by timeScale, so a time scale of 0.5 halves the reported
        // FPS; the reading is accum divided by frames.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
  
        if( timeleft <= 0.0 )
        {        
            float fps = accum/frames;

            format = System.String.Format("{0:F2} FPS",fps);

            if (guiText)
            {
                guiText.text = format;

                // Below 10 is red, 10 up to 30 is yellow, and 30 or more is green.
                if (fps < 10)
                {
                    guiText.material.color = Color.red;
                }
                else
                    if (fps < 30)
                    {
                        guiText.material.color = Color.yellow;
                    }       
                    else
                    {
                        guiText.material.color = Color.green;
                    }
            }

            // Resets the window so each reading covers only the last interval.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    void OnGUI()
    {
        if (!guiText)
        {
           GUI.Label(new Rect (Screen.width / 2, Screen.height / 2, 100, 100), format);   
        }
    }
}
