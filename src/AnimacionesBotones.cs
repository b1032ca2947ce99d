/*
 * Fires the "Agrandar" trigger when the pointer enters this object and "Achicar" when it leaves,
 * but only while the Button on the same object is interactable; that Button is looked up once in
 * Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnimacionesBotones : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Animator animatorBoton;
    private Button boton;

    void Start()
    {
        boton = gameObject.GetComponent<Button>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (boton.interactable)
        {
            animatorBoton.SetTrigger("Agrandar");
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (boton.interactable)
        {
            animatorBoton.SetTrigger("Achicar");
        }
    }
}
