/*
 * Displays the shared static fps value in this object's Text label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSShow : MonoBehaviour
{
    public static int fps = -1;
    
    private Text fpsText;

    void Start()
    {       
        // Update assumes a Text component sits on this object.
        fpsText = GetComponent<Text>();
    }

    void Update()
    {
        fpsText.text = fps.ToString();
    }

}
