/*
 * Measures the frame rate into the shared static fps value and displays it in this object's Text
 * label every frame.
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
        fps = Mathf.RoundToInt(1f / Time.deltaTime);
        fpsText.text = fps.ToString();
    }

}
