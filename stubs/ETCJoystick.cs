// Stand-in for ETCJoystick, the touch joystick of an outside UI package that no registry serves:
// while enabled, it turns the transform it drives to face the way the host holds it.
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
    public Transform target;
    // Host: the direction held on the ground; zero when let go.
    public Vector3 direction;

    void Update()
    {
        if (direction != Vector3.zero)
        {
            target.LookAt(target.position + direction);
        }
    }
}
