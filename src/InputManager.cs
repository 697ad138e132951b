using System;
using System.Linq;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private static InputManager _Instance;

    /// <summary>
    /// The input manager of the scene, looked up again once the one found is destroyed.
    /// </summary>
    public static InputManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<InputManager>();
            }

            return _Instance;
        }
    }

    public Constants.InputState InputState { get; private set; }

    public event EventHandler<InputStateChangedEventArgs> InputStateChanged;

    public class InputStateChangedEventArgs : EventArgs
    {
        public Constants.InputState NewState { get; set; }
    }

    private void Awake()
    {
        InputState = ReadInputState();
    }

    // Update is called once per frame
    void Update()
    {
        var newState = ReadInputState();
        if (newState != InputState)
        {
            InputState = newState;
            InputStateChanged?.Invoke(this, new InputStateChangedEventArgs { NewState = newState });
        }
    }

    private static Constants.InputState ReadInputState()
    {
        // An unplugged controller stays in the list as an empty name.
        return Input.GetJoystickNames().Any(name => !string.IsNullOrEmpty(name)) ? Constants.InputState.Controller : Constants.InputState.MouseAndKeyboard;
    }
}
