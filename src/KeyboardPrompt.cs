/*
 * Fades and enlarges a UI prompt each frame once TriggerPrompt is called, then destroys it or
 * restores the alpha and scale recorded in Start and deactivates it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

//funky super cool keyboard prompts I'm so proud
[RequireComponent(typeof(CanvasGroup))]
public class KeyboardPrompt : MonoBehaviour {
	[SerializeField] private float animationSpeed;
	[SerializeField] private string actionString;

	public string ActionString { get { return actionString; } }
	[SerializeField] private bool destroyOnSuccess;

	private CanvasGroup _canvasGroup;
	private bool _triggered;

	//we'll use these for resetting the prompt
	private float _initialAlpha;
	private Vector3 _initialScale;

	private void Awake() {
		_canvasGroup = GetComponent<CanvasGroup>();
		_triggered = false;
	}

	private void Start() {
		_initialScale = transform.localScale;
		_initialAlpha = _canvasGroup.alpha;
	}

	// Update is called once per frame
	void Update() {
		if (!_triggered) {
			return;
		}

		ActivatedAnimation();

		if (_canvasGroup.alpha <= 0)
			if (destroyOnSuccess) {
				Destroy(gameObject);
			} else {
				ResetPrompt();
			}

	}

	public void TriggerPrompt() {
		_triggered = true;
	}

	private void ActivatedAnimation() {
		// Alpha falls at twice the rate the scale grows: with speed 1 and a starting alpha of 1,
		// it reaches zero after about half a second, by which time x and y scale have grown by
		// about 0.5.
		_canvasGroup.alpha -= 2 * animationSpeed * Time.deltaTime;
		transform.localScale +=  (new Vector3(animationSpeed, animationSpeed)) * Time.deltaTime;
	}

	private void ResetPrompt() {
		_canvasGroup.alpha = _initialAlpha;
		transform.localScale = _initialScale;
		// Without clearing this, the prompt would start animating again as soon as it is
		// reactivated.
		_triggered = false;
		gameObject.SetActive(false);
	}
}
