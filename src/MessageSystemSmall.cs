/*
 * Exit deactivates this component's own GameObject, which hides it along with all its children.
 */
using UnityEngine;

public class MessageSystemSmall : MonoBehaviour
{
    public void Exit()
    {
        gameObject.SetActive(false);
    }
}
