using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TiltFive;
using Input = TiltFive.Input;
using WandButton = TiltFive.Input.WandButton;

public class TiltFiveBaseInput : BaseInput
{
    public PlayerIndex playerIndex;
    public ControllerIndex controllerIndex;
    public WandOrientation wandOrientation = WandOrientation.Normal;

    public Input.WandButton[] SubmitButtons;
    public Input.WandButton[] CancelButtons;

    // Wand trigger can be used as a submit option
    public bool UseWandTriggerSubmit = true;
    public float triggerThreshold = 0.5f;

    // Wand stick can be used as an axis input
    public bool UseWandStick = true;

    // Cache wand stick info
    private Vector2 stickTilt = Vector2.zero;

    // Cache trigger value
    private float previousTriggerValue = 0.0f;
    private float currentTriggerValue = 0.0f;
    private bool waitingForTriggerReset = false;

    private bool triggerDown
    {
        get
        {
            // A rising edge across the threshold that is also blocked until the trigger has reset.
            return currentTriggerValue >= triggerThreshold && previousTriggerValue < triggerThreshold && !waitingForTriggerReset;
        }
    }

    private void Update()
    {
        // Cache trigger values so we can determine when the trigger is pressed
        previousTriggerValue = currentTriggerValue;
        currentTriggerValue = Input.GetTrigger(controllerIndex, playerIndex);

        // Re-arms below half the threshold. Example: with 0.5 it re-arms under 0.25.
        if (waitingForTriggerReset && currentTriggerValue < triggerThreshold / 2.0f)
        {
            waitingForTriggerReset = false;
        }

        // Cache inputs here, because you can only query them once a frame
        stickTilt = Input.GetStickTilt(controllerIndex, playerIndex);

        // We cannot rotate the input module like we do the Original input module because 
        // we have 4 seperate input modules, so we just adjust the vector to the odjusted orientation.

        if (wandOrientation != WandOrientation.Normal)
        {
            switch (wandOrientation)
            {
                case WandOrientation.Clockwise90:
                    stickTilt = MathTools.Rotate(stickTilt, +90.0f);
                    break;
                case WandOrientation.Counterclockwise90:
                    stickTilt = MathTools.Rotate(stickTilt, -90.0f);
                    break;
                case WandOrientation.UpsideDown:
                    stickTilt = stickTilt * -1.0f;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns whether or not a button was pressed. 
    /// Requires either buttons to be mapped in "Edit->ProjectSettings->Input Manager" 
    /// OR TiltFive inputs must be used via the Input::GetButtonDown via the enum, OR TiltFiveEvent add component
    /// </summary>
    public override bool GetButtonDown(string buttonName)
    {
        // Submit events using TiltFive Input
        if (buttonName.ToLower().Equals("submit"))
        {
            foreach (WandButton submitButton in SubmitButtons)
            {
                if (Input.GetButtonDown(submitButton, controllerIndex, playerIndex))
                {
                    return true;
                }
            }

            // Check for the trigger being used as a submit button
            if (UseWandTriggerSubmit && triggerDown)
            {
                // Consuming the edge stops a second query in the same frame from firing again.
                waitingForTriggerReset = true;
                return true;
            }
        }

        // Get if the raw tilt event exists
        if (Enum.TryParse(buttonName, true, out WandButton wandButton))
        {
            return Input.GetButtonDown(wandButton, controllerIndex, playerIndex);
        }

        if (buttonName.ToLower().Equals("trigger"))
        {
            if (triggerDown)
            {
                waitingForTriggerReset = true;
                return true;
            }
        }

        // try and get the regular event
        try
        {
            // Unknown names make the base input throw; only the two axis names are swallowed, and
            // all others are rethrown.
            return base.GetButtonDown(buttonName);
        }
        catch (Exception)
        {
            // Default to axis being false, submit keyboard input could be missing
            if (buttonName.ToLower().Equals("horizontal") || buttonName.ToLower().Equals("vertical"))
            {
                return false;
            }

            throw;
        }
    }

    /// <summary>
    /// Gets the raw value of the mouse delta. this is Input.GetAxisRaw("Horizontal") and Input.GetAxisRaw("Vertical") combined with the tilt stick
    /// which cannot be set by game code.
    /// </summary>
    public override float GetAxisRaw(string axisName)
    {
        // tilt stick support
        if (axisName.ToLower().Equals("horizontal"))
        {
            // Stick and keyboard or gamepad axis are added together, then clamped to [-1, 1].
            return Mathf.Clamp(stickTilt.x + base.GetAxisRaw(axisName), -1.0f, 1.0f);
        }

        if (axisName.ToLower().Equals("vertical"))
        {
            return Mathf.Clamp(stickTilt.y + base.GetAxisRaw(axisName), -1.0f, 1.0f);
        }

        return base.GetAxisRaw(axisName);
    }
}
