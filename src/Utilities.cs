using Cinemachine;
using UnityEngine;

public static class Utilities
{
    /// <summary>
    /// Finds the child of that name at any depth below the parent, also while it is inactive.
    /// </summary>
    /// <returns>The child, or null when there is none.</returns>
    public static GameObject FindChild(GameObject parent, string name)
    {
        foreach (Transform child in parent.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }

            var found = FindChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    /// <summary>
    /// Makes an axis value -1, 0 or 1.
    /// </summary>
    public static float NormalizeInput(float input)
    {
        if (input > 0)
        {
            return 1;
        }

        return input < 0 ? -1 : 0;
    }

    /// <summary>
    /// Makes the "to" camera the live one in place of the "from" camera.
    /// </summary>
    public static void BlendTo(CinemachineVirtualCamera from, CinemachineVirtualCamera to)
    {
        from.gameObject.SetActive(false);
        to.gameObject.SetActive(true);
    }
}
