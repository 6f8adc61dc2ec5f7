/*
 * Whenever this object is enabled, makes selectThis the EventSystem's selected object, so
 * navigation starts there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectOnEnable : MonoBehaviour
{
    [SerializeField]
    private Selectable selectThis;

    void OnEnable()
    {
        EventSystem system = EventSystem.current;
        system.SetSelectedGameObject(selectThis.gameObject, new BaseEventData(system));
    }
}
