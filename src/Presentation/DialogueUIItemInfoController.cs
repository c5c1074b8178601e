/*
 * Relays pointer enter and exit on this UI object as plain C# events, which the tooltip controller
 * subscribes to. With no subscribers, nothing happens.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElleLia.VF.Dialogues.Presentation
{
    public class DialogueUIItemInfoController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action OnInfoPointerEnter;
        public event Action OnInfoPointerExit;
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            OnInfoPointerEnter?.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnInfoPointerExit?.Invoke();
        }
    }
}
