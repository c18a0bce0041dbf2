/*
 * Shows or hides a help panel when Shift+Slash is pressed, by switching its child objects "Text"
 * and "Image" on or off. While the panel is visible, each frame shifts the text hue slowly and
 * rebuilds a status list from CameraControls, LineCircle and GlobalTwoD. LC and CC must be
 * assigned, because the status lines read from them.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

public class HelpUI : MonoBehaviour {

	public LineCircle LC;
	public CameraControls CC;

	Text helpText;
	GameObject textObj;
	GameObject imageObj;

	/// <summary>
	/// Starts false, so Start hides the panel.
	/// </summary>
	bool showing;


	// Use this for initialization
	void Start () {
		textObj = transform.FindChild("Text").gameObject;
		imageObj = transform.FindChild("Image").gameObject;

		helpText = textObj.GetComponent<Text>();

		if(showing) {
			textObj.SetActive(true);
			imageObj.SetActive(true);
		}
		else {
			textObj.SetActive(false);
			imageObj.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Slash)) {
			// Slash with either Shift key is the '?' key on US layouts.
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
				showing = !showing;
				if(showing) {
					textObj.SetActive(true);
					imageObj.SetActive(true);
				}
				else {
					textObj.SetActive(false);
					imageObj.SetActive(false);
				}
			}
		}

		if(showing) {

			// The hue advances 0.08 per second and wraps at 1, so one full color cycle takes 12.5
			// seconds.
			HSBColor hsb = HSBColor.FromColor(helpText.color);
			hsb.h += Time.deltaTime * 0.08f;
			hsb.h %= 1;
			helpText.color = hsb.ToColor();


			string s = "Status:";
			// The mode names follow CameraControls' values 0, 1 and 2.
			s += "\nCamera Mode:    " + (CC.cameraMode == 0 ? "Static" : (CC.cameraMode == 1 ? "Fixed Dynamic" : "Mobile Dynamic"));
			s += "\nBlur:           " + (LC.blurEnabled ? "ON" : "OFF");
			s += "\nGlow:           " + (LC.bloomEnabled ? "ON" : "OFF");
			s += "\nLines:          " + (GlobalTwoD.drawLines ? "ON" : "OFF");
			s += "\nFill:           " + (GlobalTwoD.drawBase ? "ON" : "OFF");
			// The fill material's _Factor is shown as a percentage with one decimal: 0.05 becomes
			// round(50)/10 = 5%.
			s += "\nOpacity:        " + Mathf.Round(LC.meshBuilder.baseMaterial.GetFloat("_Factor")*1000)/10 + "%";
			s += "\n";
			s += "\nControls:";
			s += "\nMouse Drag:     Move around (Static mode)";
			s += "\nMouse Scroll:   Zoom(Static + Fixed Dynamic mode)";
			s += "\nShift + C:      Next Pattern";
			s += "\nC:              Don't auto-skip this pattern";
			s += "\nB:              Toggle Blur";
			s += "\nG:              Toggle Glow";
			s += "\nL:              Toggle Lines";
			s += "\nF:              Toggle Fill";
			s += "\nUp / Down:      Increase / Decrease Opacity";
			s += "\nV:              Cycle Camera Mode";
			s += "\nF12:            Screenshot";
			s += "\nEscape:         Exit";
			s += "\n?:              Show / Hide this dialog";

			helpText.text = s;
		}
	}
}
