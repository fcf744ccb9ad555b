/*
 * Holds inspector-set width and height resolutions, a directory and file prefix string, and shoot
 * and pause-after-shot flags, plus a private camera array and shooting flag.
 */
using UnityEngine;
using TordeRel;

public class Screenshooter2 : MonoBehaviour { 
    [System.Serializable]
    public class Resolution {
        public int width, height; 
    }

    private Camera[] cameras;
    
    [SerializeField]
    private Resolution[] resolutions;

    [SerializeField]
    private string directory = "Screenshots";
    [SerializeField]
    private string prefix = "Screenshot";

    [SerializeField]
    private bool shoot = false;

    [SerializeField]
    private bool pauseAfterShot = false;

    private bool isShooting = false;    
}
