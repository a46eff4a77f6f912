/*
 * When clicked, copies Parameters by index into onClick's existing parameter slots, sets slots
 * beyond Parameters' length to null, then executes the delegate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOnClick : MonoBehaviour
{
    public EventDelegate onClick;
    public Object[] Parameters;

    void OnClick()
    {
        // The delegate's own parameter count decides how many slots are filled.
        if (onClick.parameters != null)
        {
            for (int i = 0; i < onClick.parameters.Length; i++)
            {
                if (Parameters.Length > i)
                {
                    onClick.parameters[i] = new EventDelegate.Parameter(Parameters[i]);
                }
                else
                {
                    onClick.parameters[i] = new EventDelegate.Parameter(null);
                }
            }
        }

        onClick.Execute();
    }
}
