/*
 * Moves this object's child prompts to the followed object's screen position and triggers a child
 * KeyboardPrompt when an input action matching its ActionString starts. It uses its own InputMap:
 * Start subscribes SelectPrompt to the started event of every PlayerControls action, and OnDestroy
 * removes it. The children are collected once in Start, and destroyed or inactive ones are
 * skipped.
 */
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.InputSystem;

public class PromptController : MonoBehaviour
{
    [SerializeField] private GameObject following;
    private GameObject[] promptObjects;
    
    private InputMap _inputMap;
    private RectTransform _rectTransform;
    
    void Awake()
    {
        _inputMap = new InputMap();
        _inputMap.Enable();
        _rectTransform = GetComponent<RectTransform>();
    }
    
    void Start()
    {
        promptObjects = new GameObject[transform.childCount];
        for (int i = 0; i < promptObjects.Length; i++)
        {
            promptObjects[i] = transform.GetChild(i).gameObject;
        }
        foreach (var action in _inputMap.PlayerControls.Get().actions)
        {
            action.started += SelectPrompt;
        }
    }

    private void SelectPrompt(InputAction.CallbackContext obj)
    {
        foreach (GameObject prompt in promptObjects)
        {
            if (prompt && !prompt.IsDestroyed() && prompt.activeSelf)
            {
                KeyboardPrompt keyboardItem = prompt.GetComponent<KeyboardPrompt>();
                if (keyboardItem != null)
                {
                    if (keyboardItem.ActionString == obj.action.name)
                    {
                        keyboardItem.TriggerPrompt();
                    }
                }
            }
        }
    }

    void Update()
    {
        Vector2 screenPosition = FlipsideHelper.Instance.ObjectToScreenPosition(following);
        foreach (GameObject prompt in promptObjects)
        {
            if (prompt && !prompt.IsDestroyed() && prompt.activeSelf)
            {
                // The screen position is turned into a fraction of the screen, scaled to this rect
                // and offset by this transform's position over its scale: x 960 of 1920 with a
                // width of 1600 gives 800 before that offset.
                float x = (screenPosition.x / Screen.width)* _rectTransform.sizeDelta.x - transform.position.x / _rectTransform.localScale.x;
                float y = (screenPosition.y / Screen.height)* _rectTransform.sizeDelta.y - transform.position.y / _rectTransform.localScale.y;
                prompt.transform.localPosition = new Vector3(x, y, transform.position.z);
            }
        }
    }
    
    private void OnDestroy()
    {
        foreach (var action in _inputMap.PlayerControls.Get().actions)
        {
            action.started -= SelectPrompt;
        }

        _inputMap.Disable();
    }
}
