using UnityEngine.InputSystem;

/// <summary>
/// The player's input actions, as Unity generates them from the game's input asset: one
/// "PlayerControls" map, with its own actions for every InputMap.
/// </summary>
public class InputMap
{
    private readonly InputActionMap m_PlayerControls;
    private readonly InputAction m_Movement;
    private readonly InputAction m_PullMovement;
    private readonly InputAction m_Jump;
    private readonly InputAction m_Swap;
    private readonly InputAction m_Pull;
    private readonly InputAction m_Interact;

    public InputMap()
    {
        m_PlayerControls = new InputActionMap("PlayerControls");
        m_Movement = m_PlayerControls.AddAction("Movement", InputActionType.Value);
        m_Movement.AddCompositeBinding("3DVector")
            .With("Left", "<Keyboard>/a")
            .With("Right", "<Keyboard>/d")
            .With("Forward", "<Keyboard>/w")
            .With("Backward", "<Keyboard>/s");
        m_PullMovement = m_PlayerControls.AddAction("PullMovement", InputActionType.Value);
        m_PullMovement.AddCompositeBinding("3DVector")
            .With("Left", "<Keyboard>/a")
            .With("Right", "<Keyboard>/d");
        m_Jump = m_PlayerControls.AddAction("Jump", InputActionType.Button, "<Keyboard>/space");
        m_Swap = m_PlayerControls.AddAction("Swap", InputActionType.Button, "<Keyboard>/q");
        m_Pull = m_PlayerControls.AddAction("Pull", InputActionType.Button, "<Keyboard>/f");
        m_Interact = m_PlayerControls.AddAction("Interact", InputActionType.Button, "<Keyboard>/e");
    }

    public PlayerControlsActions PlayerControls => new PlayerControlsActions(this);

    public void Enable()
    {
        m_PlayerControls.Enable();
    }

    public void Disable()
    {
        m_PlayerControls.Disable();
    }

    public struct PlayerControlsActions
    {
        private readonly InputMap m_Wrapper;

        public PlayerControlsActions(InputMap wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Movement => m_Wrapper.m_Movement;
        public InputAction PullMovement => m_Wrapper.m_PullMovement;
        public InputAction Jump => m_Wrapper.m_Jump;
        public InputAction Swap => m_Wrapper.m_Swap;
        public InputAction Pull => m_Wrapper.m_Pull;
        public InputAction Interact => m_Wrapper.m_Interact;

        public InputActionMap Get()
        {
            return m_Wrapper.m_PlayerControls;
        }
    }
}
